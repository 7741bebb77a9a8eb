/*
 * A popup bound to a QuickTextFormatViewModel that closes itself with a bool result when a
 * view-action message arrives: true for "Save" and false for "ExitPage". It registers with the
 * default weak-reference messenger on Opened and unregisters on Closed, so it only receives
 * messages while shown.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.Common;

public partial class TextFormatEditorPopup : Popup<bool>
{
	public TextFormatEditorPopup(QuickTextFormatViewModel viewmodel)
	{
		InitializeComponent();

		BindingContext = viewmodel;
		Closed += Popup_Closed;
		Opened += Popup_Opened;	
    }

    void Popup_Opened(Object? sender, System.EventArgs e)
    {
		// Paired with UnregisterAll in Popup_Closed, so reopening the popup registers again.
		WeakReferenceMessenger.Default.Register<ViewActionMessage>(this, OnViewAction);
        Dispatcher.Dispatch(async () =>
		{
        });
    }

	void Popup_Closed(Object? sender, System.EventArgs e)
	{
		WeakReferenceMessenger.Default.UnregisterAll(this);
		MainThread.BeginInvokeOnMainThread(() =>
		{
			
		});
	}

    async void OnViewAction(object recipient, ViewActionMessage message)
	{
		// Any other command value is ignored and leaves the popup open.
		switch (message.Value.CommandParam)
		{
			case "Save":
				{
					try
					{
						// Closing gets five seconds; a cancellation or any other exception is only
						// written to the trace, not rethrown.
						CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
						await CloseAsync(true, cts.Token);
					}
					catch (Exception ex)
					{
						System.Diagnostics.Trace.WriteLine(ex.Message+ex.InnerException?.Message + " " + ex.StackTrace);
					}
				}
				break;
			case "ExitPage":
				{
					try
					{
						CancellationTokenSource cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
						await CloseAsync(false, cts.Token);
					}
					catch (Exception ex)
					{
						System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
					}
				}
				break;
		}
	}

}
