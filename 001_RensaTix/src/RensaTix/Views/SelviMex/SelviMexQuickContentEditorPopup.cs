/*
 * A popup bound to a content editor view model closes itself with a true or false result when that
 * view model sends matching action messages. While open, it listens on the shared messenger, using
 * the view model's hash code as the channel token, and closing drops that subscription.
 */
using System.Diagnostics;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.SelviMex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelviMexQuickContentEditorPopup : Popup<bool>
{
	public SelviMexQuickContentEditorPopup(SelviMexContentEditorViewModel vm)
	{
		InitializeComponent();

		BindingContext = vm;

		Closed += Popup_Closed;
		Opened += Popup_Opened;
	}

	private void Popup_Opened(object sender, EventArgs e)
	{
		// Clearing first lets a repeated open register again, because the messenger rejects a
		// second registration for the same message type and token.
		WeakReferenceMessenger.Default.UnregisterAll(this);
		// Only messages sent with this exact view model's hash code string reach this popup.
		WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this,
			BindingContext.GetHashCode().ToString() ?? "", OnViewAction);
	}

	private void Popup_Closed(object sender, EventArgs e)
	{
		WeakReferenceMessenger.Default.UnregisterAll(this);
	}

	async void OnViewAction(object recipient, ViewActionMessage message)
	{
		// Command params other than these two are ignored.
		switch (message.Value.CommandParam)
		{
			case "Save":
			{
				try
				{
					// use to cover up UI defect
					var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
					await CloseAsync(true, cts.Token);
				}
				catch (Exception e)
				{
					Trace.WriteLine(e.Message + e.InnerException?.Message + " " + e.StackTrace);
				}

				break;
			}

			case "ExitPage":
			{
				try
				{
					// use to cover up UI defect
					var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
					// Same as Save, but the popup's result is false.
					await CloseAsync(false, cts.Token);
				}
				catch (Exception e)
				{
					Trace.WriteLine(e.Message + e.InnerException?.Message + " " + e.StackTrace);
				}

				break;
			}
		}
	}
}
