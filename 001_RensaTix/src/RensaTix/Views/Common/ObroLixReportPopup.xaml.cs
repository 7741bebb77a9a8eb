/*
 * Shows a popup that yields a bool result and closes itself when a view-action message arrives
 * through the weak-reference messenger. The view-model constructor binds the context and ties
 * messenger registration to the popup's open and close events. "PostAction" closes with true,
 * "ExitPage" with false, and any other command parameter is ignored.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.Common;

public partial class ObroLixReportPopup : Popup<bool>
{
	public ObroLixReportPopup()
	{
		InitializeComponent();
	}

	public ObroLixReportPopup(ObroLixSocialPostReportViewModel viewmodel)
	{
		InitializeComponent();
		BindingContext = viewmodel;
		Closed += Popup_Closed;
        Opened += Popup_Opened;
	}

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first keeps a repeated Opened event from registering the same recipient and
        // token twice, which the messenger rejects with an exception.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The token is the binding context's hash code as a string, so only messages sent with
        // that token reach this popup.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode() + "", OnViewAction);
    }
    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "PostAction":
                try
                {
                    // The close attempt is cancelled after five seconds, and any exception is only
                    // traced, never rethrown.
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cts.Token);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.InnerException?.Message + " " + e.StackTrace);
                }
                break;
            case "ExitPage":
                try
                {
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cts.Token);
                }
                catch (Exception e)
                {
                    System.Diagnostics.Trace.WriteLine(e.Message + e.InnerException?.Message + " " + e.StackTrace);
                }
                break;

        }
    }
}
