namespace RensaTix.ViewModel;

/// <summary>
/// The message the canvas history popup (ObroLixHistoryManagerPopup) is opened for; the popup only
/// holds it for its bindings.
/// </summary>
public partial class MessageViewModel
{
}
