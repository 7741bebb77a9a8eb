using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using System.Diagnostics;
using System.Windows.Input;

namespace RensaTix.Views.Common;

public partial class NumberInputModeManager : Popup<bool>
{
	public ICommand NavigateCommand { get; set; }

	public NumberInputModeManager(NumberInputModeManagerViewModel viewmodel)
	{ 
		InitializeComponent();
		BindingContext = viewmodel;

		// Registration follows the open/close cycle rather than the constructor, so a closed popup
		// stops receiving view model messages.
		Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

	private void Popup_Opened(object? sender, EventArgs e)
	{
		// Always start by unregistering all messages in case the popup was not de-registering properly
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The token is the view model's hash code as text, so only messages sent with that same
        // token reach this popup. The "?? """ never applies, since ToString does not return null
        // here.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString() ?? "", OnViewAction);
    }

    /// <summary>
    /// De-register from all messages.
    /// </summary>
    private void Popup_Closed(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    /// <summary>
    /// Messaging System to Close The View from the ViewModel (as per MVVM this Close should not be in the ViewModel but some messaging makes this sort of thing easier to handle)
    /// </summary>
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Command names other than "Save" and "ExitPage" are ignored and leave the popup open.
        switch (message.Value.CommandParam)
        {
	        case "Save":
	            try
	            {
	                // If closing takes longer than five seconds the token cancels it; the
	                // resulting exception is traced rather than left to escape an async void
	                // handler.
	                CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cts.Token);
	            }
                catch (Exception Ex)
	            {
		            Trace.WriteLine(Ex.Message + Ex.InnerException?.Message + " " + Ex.StackTrace);
	            }
	            break;
	        case "ExitPage":
	            try
	            {
		            CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
					await CloseAsync(false, cts.Token);
                }
	            catch (Exception Ex)
	            {
		            Trace.WriteLine(Ex.Message + Ex.InnerException?.Message + " " + Ex.StackTrace);
	            }
	            break;
        }
    }
}
