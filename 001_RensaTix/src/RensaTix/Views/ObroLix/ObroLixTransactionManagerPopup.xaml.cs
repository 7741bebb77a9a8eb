/*
 * Closes a popup bound to the given view model, with a bool result, when matching view-action
 * messages arrive. On open it subscribes on a token made from the binding context's hash code, and
 * on close it drops every subscription. "CompleteObroLixTransfer" and "Select" give true,
 * "ExitPage" gives false, and other values are ignored.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Syncfusion.Maui.Core;
using RensaTix.ViewModel;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixTransactionManagerPopup : Popup<bool>
{
	public ObroLixTransactionManagerPopup(ObroLixTransactionManagerViewModel viewmodel)
	{
		InitializeComponent();
		BindingContext = viewmodel;
        
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

	void Popup_Opened(object sender, EventArgs e)
	{
		// Clears any earlier registration first, because the messenger throws if this recipient
		// registers twice on one token, as a repeated open would.
		WeakReferenceMessenger.Default.UnregisterAll(this);

        // The token is read at open time, so changing BindingContext later leaves the current
        // subscription unchanged.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", OnViewAction);
    }

	void Popup_Closed(object sender, EventArgs e)
	{
		WeakReferenceMessenger.Default.UnregisterAll(this);
	}

    /// <summary>
    /// Async void, so exceptions must be caught here; each close may take up to five seconds before
    /// its token cancels, and failures only go to trace output.
    /// </summary>
    async void OnViewAction(object recipient, ViewActionMessage message)
    {
       switch (message.Value.CommandParam)
        {
            case "CompleteObroLixTransfer":
              try
                {
                    var tokenSourceExit = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, tokenSourceExit.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }

                break;
            case "Select":
                try
                {
                    var tokenSourceExit = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, tokenSourceExit.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }

                break;
            case "ExitPage":
                try
                {
                    var tokenSourceExit = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, tokenSourceExit.Token);
                }
                catch (Exception ex)
                {
                    System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }

                break;
        }
    }
}
