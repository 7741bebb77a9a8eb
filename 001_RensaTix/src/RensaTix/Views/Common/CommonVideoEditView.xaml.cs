/*
 * Drives the media element videoController from the bindable IsPlay property, and pauses it while
 * the window is stopped. On resume it plays again only if it was playing before and IsPlay is
 * still true. Window events are attached on Loaded and detached on Unloaded. Once the element
 * loads, it is handed to a SelviMexContentEditorViewModel binding context.
 */
using RensaTix.Helpers;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core;
using System;

namespace RensaTix.Views.Common;

public partial class CommonVideoEditView : ContentView
{
    #region IsPlay 바인딩 프로퍼티
    /// <summary>
    /// 비디오 재생 여부 바인딩 프로퍼티
    /// </summary>
    public static readonly BindableProperty IsPlayProperty = BindableProperty.Create(nameof(IsPlay), typeof(bool), typeof(CommonVideoEditView), defaultValue: false, propertyChanged: OnIsPlayChanged);
    /// <summary>
    /// 비디오 재생 여부 속성
    /// </summary>
    public bool IsPlay
    {
        get => (bool)GetValue(IsPlayProperty);
        set => SetValue(IsPlayProperty, value);
    }
    /// <summary>
    /// Runs on every IsPlay change, including binding updates. SetPayMode reads the current IsPlay
    /// value rather than newValue.
    /// </summary>
    private static void OnIsPlayChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (CommonVideoEditView)bindable;
        control.SetPayMode();
    }
    public void SetPayMode()
    {
        // Player calls are posted to the main thread. Any exception is logged and not rethrown.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            try
            {
                if (IsPlay)
                {
                    switch (videoController.CurrentState)
                    {
                        case CommunityToolkit.Maui.Core.MediaElementState.Opening:
                            break;
                        case CommunityToolkit.Maui.Core.MediaElementState.Buffering:
                            break;
                        // When the element is already Playing, this returns early so Play is not
                        // called again. Every other state falls through to Play.
                        case CommunityToolkit.Maui.Core.MediaElementState.Playing:
                            return;
                        case CommunityToolkit.Maui.Core.MediaElementState.Paused:
                            break;
                        default:
                            // 기본 동작
                            break;
                    }
                    videoController.Play();
                }
                else
                {
                    // With IsPlay false, Pause is called only in Opening, Buffering or Playing.
                    // Paused, Stopped and any other state are left unchanged.
                    switch (videoController.CurrentState)
                    {
                        case CommunityToolkit.Maui.Core.MediaElementState.Opening:
                            videoController.Pause();
                            break;
                        case CommunityToolkit.Maui.Core.MediaElementState.Buffering:
                            videoController.Pause();
                            break;
                        case CommunityToolkit.Maui.Core.MediaElementState.Playing:
                            videoController.Pause();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.CreateLogWithException("CommonVideoEditView", "SetPayMode", ex);
            }
        });
    }
    #endregion
    public CommonVideoEditView()
    {
        InitializeComponent();
        // Window is only known once the view is loaded, so subscription waits for Loaded. Unloaded
        // removes the same handlers so they are not left attached to the window.
        Loaded += (s, e) =>
        {
            if (this.Window != null)
            {
                this.Window.Stopped += Window_Stopped;
                this.Window.Resumed += Window_Resumed;
            }
        };
        Unloaded += (s, e) =>
        {
            if (this.Window != null)
            {
                this.Window.Stopped -= Window_Stopped;
                this.Window.Resumed -= Window_Resumed;
            }
        };
    }
    #region 유휴화면
    // 이전 상태 저장 변수
    private bool _wasPlayingBeforeSleep = false;

    // 슬립 진입
    private void Window_Stopped(object sender, EventArgs e)
    {
        try
        {
            // 현재 재생 상태 저장
            _wasPlayingBeforeSleep = (videoController.CurrentState == MediaElementState.Playing);

            // 비디오 일시정지
            videoController.Pause();
        }
        catch (Exception)
        {

        }
    }

    // 슬립 복귀
    private void Window_Resumed(object sender, EventArgs e)
    {
        try
        {
            // 이전에 재생 중이었다면 자동 재생
            if (_wasPlayingBeforeSleep)
            {
                // Both checks must pass. For example, if IsPlay was set to false while the window
                // was stopped, resuming does not restart playback.
                if (IsPlay)
                    videoController.Play();
            }
        }
        catch (Exception)
        {

        }
    }
    #endregion

    private void videoController_Loaded(object sender, EventArgs e)
    {
        // The reference is passed only when the binding context is that view model type. Otherwise
        // nothing happens.
        if (this.BindingContext is SelviMexContentEditorViewModel viewModel)
        {
            viewModel.CurrentMediaElement = videoController;
        }
    }
}
