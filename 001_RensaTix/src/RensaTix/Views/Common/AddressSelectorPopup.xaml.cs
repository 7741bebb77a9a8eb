/*
 * Shows address choices in a popup that returns a bool result: a "Save" view action closes it with
 * true and "ExitPage" closes it with false. Both actions arrive through the weak-reference
 * messenger, under a token built from the binding context's hash code, so only its own view model
 * reaches it. It registers on each open and unregisters on close. Picking an item copies the first
 * selected address into the view model and into this popup's property, where callers can read it.
 */
using System.Diagnostics;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.ViewModel;

namespace RensaTix.Views.Common;

/// <summary>
/// 주소 검색 기능 Contents Page
/// </summary>
public partial class AddressSelectorPopup : CommunityToolkit.Maui.Views.Popup<bool> 
{
    public AddressItemViewModel? SelectedAddressItemViewModel { get; set; }

	public AddressSelectorPopup()
	{
		InitializeComponent();

		this.Closed += Popup_Closed;
		this.Opened += Popup_Opened;
	}

	
	private void Popup_Opened(object? sender, EventArgs e)
	{
		// Clearing first keeps a reopened popup from registering the same message type and token
		// twice, which the messenger would reject with an exception.
		WeakReferenceMessenger.Default.UnregisterAll(this);
		// WeakReferenceMessenger 데이터를 주고, 받기 위해서 메세지 구독과 발행을 설정하는 부분이다.
		WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString()??"", OnViewAction);
		
	}

	private void Popup_Closed(object? sender, EventArgs e)
	{
		WeakReferenceMessenger.Default.UnregisterAll(this);
	}

	
	/// <summary>
	/// 팝업창 View/ ViewModel간 커멘드를 이용한 서로 연결하는 메세지  수신 및 처리 부분
	/// </summary>
	/// <param name="recipient"></param>
	/// <param name="message"></param>
	private async void OnViewAction(object recipient, ViewActionMessage message)
	{
		
		switch(message.Value.CommandParam)
		{
			
			case "Save" :

                try
                {
                    // The five-second token bounds the close; any failure or cancellation is only
                    // traced.
                    CancellationTokenSource cts = new (TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                }
			
			break;

			case "ExitPage" :

                try
                {
                    CancellationTokenSource cts = new (TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                }
			
			break;
			
		}
		
	}

	private void selvimexHistoryCollection_SelectionChanged(object? sender, SelectionChangedEventArgs e)
	{
		if(BindingContext is AddressSelectorViewModel viewModel)
		{
			// FirstOrDefault yields null on a cleared selection, and the cast yields null for
			// other item types, so both properties then become null.
			viewModel.SelectedAddressItemViewModel = e.CurrentSelection.FirstOrDefault() as AddressItemViewModel;
			this.SelectedAddressItemViewModel = viewModel.SelectedAddressItemViewModel;
		}
	}
}
