/*
 * Hosts a video player that is driven by messages instead of direct calls: while loaded, it
 * listens for ViewActionMessage under a token taken from its binding context and maps the command
 * string to play, stop, save or exit. Save and exit complete ResultTask with true or false and
 * close the modal page, so a caller can await the outcome.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using System;
using System.Threading.Tasks;

namespace RensaTix.Views.SelviMex.Viewer;

public partial class VideoViewPage : ContentPage, IDisposable
{
    public Task<bool> ResultTask => _resultTcs.Task;

    /// <summary>
    /// Continuations run asynchronously, so a caller awaiting ResultTask does not resume inside
    /// TrySetResult before PopModalAsync has started.
    /// </summary>
    readonly TaskCompletionSource<bool> _resultTcs =
       new(TaskCreationOptions.RunContinuationsAsynchronously);

    public void Dispose()
    {
    }


    public VideoViewPage(SelviMexVideoViewerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;

        Loaded += _Loaded;
        Unloaded += _Unloaded;
    }

    private void _Unloaded(object sender, EventArgs e)
    {
        // [추가] - Messenger에서 이 페이지의 메시지 수신 해제
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void _Loaded(object sender, EventArgs e)
    {
        // [추가] - Messenger에서 이 페이지의 모든 메시지 수신 등록 해제
        WeakReferenceMessenger.Default.UnregisterAll(this);

        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            this,
            BindingContext.GetHashCode().ToString(),
            OnViewAction
        );
    }

    /// <summary>
    /// A command string that matches no case falls through the switch and is ignored.
    /// </summary>
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        var param = message.Value.CommandParam;

        switch (param)
        {
            case "PlayVideo":

                try
                {
                    // Play is posted to the UI thread, because the message handler can run on
                    // whichever thread sent the message.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        mediaElement.Play();
                    });
                }
                catch (Exception)
                {
                }

                break;

            case "StopVideo":

                try
                {
                    mediaElement.Stop();
                }
                catch (Exception)
                {
                }

                break;

            case "Save":

                try
                {
                    // - TrySetResult - "취소" 버튼을 클릭해도 TaskCompletionSource 의 Task가 완료되지 않아 아이템 편집 프로세스가 중단되는 현상 제거
                    _resultTcs.TrySetResult(true);

                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }


                break;

            case "ExitPage":

                try
                {
                    // - 비디오 종료
                    mediaElement.Stop();
                    mediaElement.Source = null;


                    // - TrySetResult - "취소" 버튼을 클릭해도 TaskCompletionSource 의 Task가 완료되지 않아 아이템 편집 프로세스가 중단되는 현상 제거
                    _resultTcs.TrySetResult(false);

                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }


                break;
        }
    }
}
