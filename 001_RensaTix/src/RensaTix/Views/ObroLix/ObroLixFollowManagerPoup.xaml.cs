/*
 * Shows a popup bound to the given view model that closes with a bool result. While open, it
 * handles view-action messages keyed to the view model's hash code: "Save" closes with true and
 * "ExitPage" with false.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Maui.Views;
using System.Diagnostics;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixFollowManagerPoup : Popup<bool>
{
	public ObroLixFollowManagerPoup(ObroLixFollowManagerViewModel viewmodel)
	{
		InitializeComponent();

        BindingContext = viewmodel;
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Clearing first prevents a duplicate-registration error if the popup opens again without
        // an intervening close.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Only messages sent with this token reach the handler.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", OnViewAction);
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }


    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Other command parameters are ignored and the popup stays open.
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    // Closing is cancelled after five seconds; any failure is only traced.
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;
            case "ExitPage":
                try
                {
                    var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;
        }
    }
}
