using RensaTix.ViewModel;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Diagnostics;
namespace RensaTix.Views.Common;

public partial class SelviMexToCSelector : Popup<bool>
{
    /// <summary>
    /// RunContinuationsAsynchronously keeps awaiters of ResultTask from running inline inside
    /// whoever completes it. The popup holds no objet, so ResultTask completes with null once it
    /// closes; the choice is the view model's GetSelectedDataItem.
    /// </summary>
    readonly TaskCompletionSource<ObroLixDataEntity?> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);
    public Task<ObroLixDataEntity?> ResultTask => _resultTcs.Task;

    public SelviMexToCSelector(SelviMexToCSelectorViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;
        Closed += Popup_Closed;
        Opened += Popup_Opened;
    }

    /// <summary>
    /// Clearing earlier registrations first keeps a reopened popup from receiving each message
    /// twice; the token is the view model's hash code, so only messages sent with that same token
    /// reach this popup.
    /// </summary>
    void Popup_Opened(object? sender, EventArgs e)
    {
        // ✅ 이전 바인딩 메시지 전부 제거
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // ✅ 새로 등록 (고유 토큰 사용)
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            this,
            BindingContext.GetHashCode().ToString(),
            OnViewAction);
    }

    void Popup_Closed(object? sender, EventArgs e)
    {
        // ✅ 중복 방지를 위해, 리스너 해제! 
        WeakReferenceMessenger.Default.UnregisterAll(this);
        _resultTcs.TrySetResult(null);
    }


    //ViewActionMessage 타입의 메시지를 수신할 수 있습니다.
    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        // Only "ExpandAll", "Save" and "ExitPage" are handled here; any other parameter, including
        // the "Apply" sent by the select button, is ignored by this view.
        switch (message.Value.CommandParam)
        {
            case "ExpandAll": // TreeView를 전체 확장
                // Tree expansion touches UI, so it is marshalled to the main thread.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    treeView.ExpandAll();
                });
                break;
            case "Save": // 저장하고, 팝업을 닫음

                //결과 돌려주는 방법의 하나. Popup처럼 닫는 시점에 결과값 '반환'이 필요한 경우에 사용할 수 있음
                //Popup? 형태로 타입 지정을 하였음.
                // 닫기 + 결과 반환
                try
                {
                    // Closing is bounded to five seconds; a timeout or failure is only traced, and
                    // the popup may then stay open.
                    using CancellationTokenSource cts = new(TimeSpan.FromSeconds(5));
                    await CloseAsync(true, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }
                break;

            case "ExitPage": // 저장하지 않고, 팝업을 닫음

                //결과 돌려주는 방법의 하나. Popup처럼 닫는 시점에 결과값 '반환'이 필요한 경우에 사용할 수 있음
                //Popup? 형태로 타입 지정을 하였음.
                // 닫기 + 결과 반환
                try
                {
                    using CancellationTokenSource cts = new(TimeSpan.FromSeconds(5));
                    await CloseAsync(false, cts.Token);
                }
                catch (Exception ex)
                {
                    Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                }

                break;
        }
    }
}
