/*
 * Shows an order page for markers in an embedded web view and closes with true or false when its
 * view model sends a message. The page address carries the current entity's code and the user's
 * key. Opening registers the popup for messages tagged with the view model's hash code and then
 * loads the page, closing unregisters it. Navigation events show and hide the activity indicator.
 */
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.ViewModel;
using System.Diagnostics;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixMarkerManagerPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
	string _url = "https://www.objetmarker.example/objetmarkerorder";
	public ObroLixMarkerManagerPopup(ObroLixMarkerManagerViewModel viewmodel)
	{
		InitializeComponent();

		// Null-conditional access leaves a parameter empty rather than throwing when the entity or
		// user is missing.
		_url = $"https://www.objetmarker.example/spobjetmarkerorder?"
			+ $"obrolixcode={viewmodel.CurrentObroLixDataEntity?.ObroLixCode}"
			+ $"&userguid={DravaRen.Helpers.GlobalParameters.Instance.UserEntity?.RowKey}"
			+ $"&option=nocookie";

		this.BindingContext = viewmodel;

		this.Closed += Popup_Closed;
		this.Opened += Popup_Opened;

		this.WebContent.Navigating += (s, e) =>
		{
			this.Dispatcher.Dispatch(async () =>
			{
				this.activityIndicator.IsVisible = true;
				this.activityIndicator.IsRunning = true;
			});
		};

		this.WebContent.Navigated += (s, e) =>
		{
			this.Dispatcher.Dispatch(() =>
			{
				this.activityIndicator.IsVisible = false;
				this.activityIndicator.IsRunning = false;
			});
		};
	}

	private void Popup_Opened(object sender, EventArgs e)
	{
		// Clearing earlier registrations first stops a repeated open from registering twice, which
		// the messenger rejects.
		WeakReferenceMessenger.Default.UnregisterAll(this);
		// Only messages sent with this same hash-code token reach the popup.
		WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, this.BindingContext.GetHashCode().ToString(), OnViewAction);


		this.Dispatcher.Dispatch(async () =>
		{
			// The page loads half a second after the popup opens.
			await Task.Delay(500);
			if (!string.IsNullOrEmpty(_url))
				this.WebContent.Source = _url;
		});
	}

	private void Popup_Closed(object sender, EventArgs e)
	{
		WeakReferenceMessenger.Default.UnregisterAll(this);

		MainThread.BeginInvokeOnMainThread(async () =>
		{
		});
	}

	private async void OnViewAction(object recipient, ViewActionMessage message)
	{
		switch (message.Value.CommandParam)
		{
			case "Save":
				try
				{
					// The token cancels the close after five seconds, and exceptions are logged
					// because this async void handler cannot pass them to a caller.
					CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
					await this.CloseAsync(true, _cancellationTokenSource.Token);
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
				}
				break;
			case "ExitPage":
				try
				{
					CancellationTokenSource _cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
					await this.CloseAsync(false, _cancellationTokenSource.Token);
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
				}
				break;



			// Any other command is ignored.
			default:
				break;

		}
	}

}
