/*
 * Shows a popup whose bool result tells the caller how it was closed. While open, it listens for
 * view action messages keyed to its view model, closing with true on "Save" or false on
 * "ExitPage", and stops listening once closed.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using System.Diagnostics;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexKindSelectorPopup : Popup<bool>
{
	public SelviMexKindSelectorPopup(SelviMexKindSelectorPopupViewModel viewmodel)
	{
		InitializeComponent();
		BindingContext = viewmodel;
		Closed += Popup_Closed;
		Opened += Popup_Opened;
	}



    #region "Popup Close Open Page"
    /// <summary>
    /// 팝업 오픈하면서 뷰모델의 액션 이벤트를 받음
    /// </summary>
    private void Popup_Opened(object sender, System.EventArgs e)
    {
        // Clearing first keeps a repeated open from registering the same recipient twice, which
        // the messenger rejects.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The token is the view model's hash code as text, so only messages sent with that token
        // reach this popup.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, (BindingContext).GetHashCode().ToString() ?? "", OnViewAction);
    }

    /// <summary>
    /// 팝업이 닫히면서 뷰모델의 액션 이벤트 Unregister
    /// </summary>
    private void Popup_Closed(object sender, System.EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }
    #endregion
    #region "View Action Message Receive"
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Any other command parameter is ignored and the popup stays open.
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    // The close is bounded to five seconds; a timeout or other failure is only
                    // traced, not rethrown.
                    using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                }
                break;
            case "ExitPage":
                try
                {
                    using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"{ex.Message}{ex.InnerException?.Message} {ex.StackTrace}");
                }
                break;
        }
    }
    #endregion
}
