/*
 * Shows a popup that returns a bool and closes itself when its view model sends a view-action
 * message. On open it subscribes to the messenger, using the binding context's hash code as the
 * channel token. On close it removes every subscription for this popup, so messages only arrive
 * while it is showing. "Save" closes it with true, "ExitPage" closes it with false, and "ScrollTo"
 * is ignored.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.ViewModel;

namespace RensaTix.Views.Common;

public partial class EmojiBrowserPopup : Popup<bool>
{
    public EmojiBrowserPopup()
    {
        InitializeComponent();
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first avoids registering the same recipient and token twice when the popup
        // reopens, which the messenger rejects.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // A sender must use the same hash-code string as its token, so only the view model bound
        // to this popup reaches the handler.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "ScrollTo":
                // Nothing special needed for this popup
                break;
            case "Save":
                try
                {
                    // The five-second token limits how long closing may take, and any failure,
                    // including a timeout, is only written to the trace.
                    var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cancellationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }

                break;
            case "ExitPage":
                try
                {
                    var cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cancellationTokenSource.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }

                break;
        }
    }
}
