// Stands for the toolkit popup's open and close hooks that app popups override.
namespace CommunityToolkit.Maui.Views;

public partial class Popup
{
    /// <summary>
    /// Hook for a popup that has been opened.
    /// </summary>
    protected virtual Task OnOpened(CancellationToken token) => Task.CompletedTask;

    /// <summary>
    /// Hook for a popup that has been closed with a yes/no result.
    /// </summary>
    protected virtual Task OnClosed(bool? result, bool wasDismissedByTappingOutsideOfPopup, CancellationToken token) => Task.CompletedTask;
}
