/*
 * Shows a popup that returns a bool and closes itself when its view model sends a message. Opening
 * subscribes it to a message channel tied to its view model, and closing unsubscribes it. A "Save"
 * message closes the popup with true, and "ExitPage" closes it with false.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
namespace RensaTix.Views.SelviMex;

public partial class SelviMexHistoryManagerPopup : Popup<bool>
{
    public SelviMexHistoryManagerPopup(SelviMexHistoryManagerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;


        this.Closed += Popup_Closed;
        this.Opened += Popup_Opened;
    }

    /// <summary>
    /// view와 통신 : 뷰모델이 보내는 메시지를 받도록 등록
    /// </summary>
    private void Popup_Opened(object sender, EventArgs e)
    {
        // Clears any earlier subscription so that reopening does not register this recipient twice
        // for the same message and token.
        WeakReferenceMessenger.Default.UnregisterAll(this);

        // The token is the view model's hash code as a string, so the view model must send on that
        // same token for this popup to react.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            this,
            BindingContext.GetHashCode().ToString() ?? "",
            OnViewAction
        );
    }

    private void Popup_Closed(object sender, EventArgs e)
    {
        // Stops listening after close, so a late message cannot try to close the popup again.
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Any other command value is ignored.
        switch (message.Value.CommandParam)
        {
            case "Save":
                {
                    try
                    {
                        // 1) 5초 뒤 자동 취소
                        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        // Passes true as the popup's result. Any failure, including cancellation
                        // after five seconds, is only traced and not rethrown.
                        await CloseAsync(true, cts.Token);

                    }
                    catch (Exception ex) 
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                    }
                }
                break;
            case "ExitPage":
                {
                    try
                    {
                        // 1) 5초 뒤 자동 취소
                        var cts = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                        // Passes false as the result for leaving without saving.
                        await CloseAsync(false, cts.Token);

                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                    }

                }
                break;
            default: break;
        }
    }
}
