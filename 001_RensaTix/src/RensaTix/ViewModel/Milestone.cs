namespace RensaTix.ViewModel;

/// <summary>
/// A shell tab whose title carries a count: PopupView keeps the count and gives the title to show.
/// </summary>
public class Milestone : ShellItem
{
    public MilestonePopupView PopupView { get; set; } = new MilestonePopupView();
}

/// <summary>
/// The view behind a Milestone tab: its base title and the number of pending entries.
/// </summary>
public class MilestonePopupView : ContentView
{
    public string BaseTitle { get; set; } = string.Empty;

    public int Count { get; set; }

    /// <summary>The base title, followed by the count in parentheses while it is above 0.</summary>
    public string UpdateTitle_Count()
    {
        return Count > 0 ? $"{BaseTitle} ({Count})" : BaseTitle;
    }
}
