/*
 * Shows a popup that returns a bool result. When built with a view model, it listens for
 * view-action messages only while open, closing with true on "Save" and false on "ExitPage".
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using System.Diagnostics;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixSearchManagerPopup : Popup<bool>
{
    /// <summary>
    /// Without a view model, no open or close handlers are attached, so this instance never reacts
    /// to messages.
    /// </summary>
    public ObroLixSearchManagerPopup()
	{
		InitializeComponent();
	}

    public ObroLixSearchManagerPopup(ObroLixSearchManagerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;

        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    private void Popup_Opened(object? sender, EventArgs e)
    {
        // Register throws if this recipient already holds a registration for the same message type
        // and token, so clearing first lets the popup reopen.
        WeakReferenceMessenger.Default.UnregisterAll(this);

        // Register to receive messages.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            recipient: this,
            token: BindingContext.GetHashCode().ToString(),
            handler: OnViewAction);
    }

    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }


    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    // The close is cancelled after five seconds. Any exception is traced rather
                    // than rethrown, because it would escape an async void handler.
                    CancellationTokenSource cts = new(TimeSpan.FromSeconds(5));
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
                    CancellationTokenSource cts = new(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;

            // Any other command parameter leaves the popup open.
            default:
                break;
        }

    }
}
