namespace RensaTix.Views.Common;

/// <summary>
/// A story's cover (its SelviMexCoverViewModel as BindingContext), as the link block editor shows
/// the linked story.
/// </summary>
public partial class SelviMexCoverView : ContentView
{
    public SelviMexCoverView()
    {
        InitializeComponent();
    }
}
