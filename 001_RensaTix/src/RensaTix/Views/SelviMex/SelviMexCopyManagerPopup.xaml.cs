/*
 * Shows a popup that returns a bool and closes itself when its view model sends a matching view
 * action message. On opening, it subscribes using the view model's hash code string as the token,
 * so only messages sent with that token reach it. Closing the popup removes the subscription.
 * "Select" closes with true, and "ExitPage" closes with false.
 */
using System.Diagnostics;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexCopyManagerPopup : Popup<bool>
{
	//-------------------------------------------------------------------------
	public SelviMexCopyManagerPopup(SelviMexCopyManagerViewModel viewmodel)
	{
		this.InitializeComponent();

		this.BindingContext = viewmodel;

		this.Closed += Popup_Closed;
		this.Opened += Popup_Opened;
	}

	//-------------------------------------------------------------------------
	private void Popup_Opened(object? sender, EventArgs e)
	{
		// Clears any earlier subscription first, because registering the same recipient twice for
		// one message type and token throws.
		WeakReferenceMessenger.Default.UnregisterAll(this);
		
		WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
			this, BindingContext.GetHashCode().ToString() ?? "", OnViewAction);
	}
	
	//-------------------------------------------------------------------------
	private void Popup_Closed(object? sender, EventArgs e)
	{
		WeakReferenceMessenger.Default.UnregisterAll(this);
	}

	//-------------------------------------------------------------------------
	private async void OnViewAction(object recipient, ViewActionMessage message)
	{
		switch (message.Value.CommandParam)
		{
			case "Select":
				try
				{
					// The close gets five seconds before the token cancels it. Any failure is only
					// traced, since an exception escaping this async void handler would not reach
					// a caller.
					CancellationTokenSource source = new CancellationTokenSource(TimeSpan.FromSeconds(5));
					await this.CloseAsync(true, source.Token);
				}
				catch (Exception ex) 
				{ 
					Trace.WriteLine(ex.Message 
						+ ex.InnerException?.Message
						+ " " + ex.StackTrace); 
				}
				break;

			case "ExitPage":
				try
				{
					CancellationTokenSource source = new CancellationTokenSource(TimeSpan.FromSeconds(5));
					await this.CloseAsync(false, source.Token);
				}
				catch (Exception ex)
				{
					Trace.WriteLine(ex.Message
						+ ex.InnerException?.Message
						+ " " + ex.StackTrace);
				}
				break;
        }
	}
}
