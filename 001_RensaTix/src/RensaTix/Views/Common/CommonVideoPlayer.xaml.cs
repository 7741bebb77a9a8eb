/*
 * Wraps a MediaElement named videoController in a reusable view. Callers drive it through the
 * bindable Source, IsPlay and Position properties. Source and IsPlay changes are queued to the
 * main thread and applied to the player. The player's position events write Position back through
 * the two-way binding and update a mm:ss label. Window Stopped and Resumed events pause the video
 * and later restore it; they are hooked on Loaded and unhooked on Unloaded. The player is torn
 * down only when its handler is removed and its bound view model reports IsDisposed.
 */
using CommunityToolkit.Maui.Views;
using System.Diagnostics;
using System.Windows.Input;

namespace RensaTix.Views.Common;

public partial class CommonVideoPlayer : ContentView
{
    /// <summary>
    /// Set by Window_Stopped from the player's state at the moment the window stops, and read by
    /// Window_Resumed. It only has meaning between those two events.
    /// </summary>
    private bool _wasPlayingBeforeSleep = false;
    /// <summary>
    /// Two-way, so the seconds value written in videoController_PositionChanged flows back to the
    /// bound source. For example, a position of 1:05 becomes 65.0.
    /// </summary>
    public static readonly BindableProperty PositionProperty =
    BindableProperty.Create(
         propertyName: "Position",
         returnType: typeof(double),
         declaringType: typeof(CommonVideoPlayer),
         defaultValue: 0.0,
         defaultBindingMode: BindingMode.TwoWay,
         validateValue: null,
         propertyChanged: OnPositionChanged);

    private static void OnPositionChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (CommonVideoPlayer)bindable;
    }

    public double Position
    {
        get => (double)GetValue(PositionProperty);
        set => SetValue(PositionProperty, value);
    }

    /// <summary>
    /// One-way: changes coming from the binding reach the player through OnSourceChanged, but the
    /// control never pushes a value back.
    /// </summary>
    public static readonly BindableProperty SourceProperty =
    BindableProperty.Create(
        propertyName: "Source",
        returnType: typeof(string),
        declaringType: typeof(ShotVideoPlayer),
        defaultValue: string.Empty,
        defaultBindingMode: BindingMode.OneWay,
        validateValue: null,
        propertyChanged: OnSourceChanged,
        propertyChanging: null,
        coerceValue: null);

    /// <summary>
    /// Every change of Source runs SetSource, including a change to null.
    /// </summary>
    private static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (CommonVideoPlayer)bindable;
        control.SetSource();
    }


    private static void OnCoerceChanged(BindableObject bindable, object oldValue)
    {
        var control = (CommonVideoPlayer)bindable;
        control.SetSource();
    }

    public string Source
    {
        get => (string)GetValue(SourceProperty);
        set => SetValue(SourceProperty, value);
    }

    /// <summary>
    /// Changes are applied by SetPayMode. The default of false fires no change callback, so nothing
    /// is paused until a value actually changes.
    /// </summary>
    public static readonly BindableProperty IsPlayProperty =
BindableProperty.Create(
    propertyName: "IsPlay",
    returnType: typeof(bool),
    declaringType: typeof(CommonVideoPlayer),
    defaultValue: false,
    defaultBindingMode: BindingMode.OneWay,
    validateValue: null,
    propertyChanged: OnIsPlayChanged,
    propertyChanging: null,
    coerceValue: null);

    private static void OnIsPlayChanged(BindableObject bindable, object oldValue, object newValue)
    {
        CommonVideoPlayer control = (CommonVideoPlayer)bindable;
        control.SetPayMode();

    }

    public bool IsPlay
    {
        get => (bool)GetValue(IsPlayProperty);
        set => SetValue(IsPlayProperty, value);
    }

    /// <summary>
    /// The work is queued with BeginInvokeOnMainThread, so it runs after this method returns and
    /// reads Source at that later time. Exceptions inside the queued work are logged; the outer
    /// catch covers only the queuing call.
    /// </summary>
    public void SetSource()
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // A null source stops playback before the source is cleared.
                    if (Source == null)
                    {
                        videoController.Stop();
                        videoController.Source = Source;
                    }
                    else
                    {
                        // The string "default" leaves the player's current source in place.
                        if (Source == "default")
                            return;
                        videoController.Source = Source;
                    }
                }
                catch (Exception ex)
                {

                    RensaTix.Helpers.LogHelper.CreateLogWithException(GetType().Name ?? "", "SetSource", ex);
                }
            });

        }
        catch (Exception)
        {
        }

    }

    /// <summary>
    /// Queued to the main thread, so it reads IsPlay when it runs. Play is called only when the
    /// state is not already Playing, so repeated true values do not restart the video.
    /// </summary>
    public void SetPayMode()
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            try
            {
                if (IsPlay == true)
                {
                    if (videoController.CurrentState != CommunityToolkit.Maui.Core.MediaElementState.Playing)
                    {
                        videoController.Play();
                    }
                }
                else
                {
                    // Pause is called only while the player is Opening, Playing or Buffering;
                    // every other state is left as it is.
                    switch (videoController.CurrentState)
                    {
                        case CommunityToolkit.Maui.Core.MediaElementState.Opening:
                        case CommunityToolkit.Maui.Core.MediaElementState.Playing:
                        case CommunityToolkit.Maui.Core.MediaElementState.Buffering:
                            videoController.Pause();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {

                RensaTix.Helpers.LogHelper.CreateLogWithException(GetType().Name ?? "", "SetPayMode", ex);
            }
            
            });
    }

    /// <summary>
    /// A plain property with no change notification of its own; the MuteORPlay command raises
    /// OnPropertyChanged by name after setting it.
    /// </summary>
    public ImageSource PlayStopIcon { get; set; } = "play_w_96.png";

    public CommonVideoPlayer()
    {
        InitializeComponent();
        InitPage();
        // The two grids get this control as their context explicitly. Their bindings then keep
        // pointing here even if this view's BindingContext is later replaced, and HandlerChanged
        // expects a view model there.
        controlGrid.BindingContext = this;
        overlayGrid.BindingContext = this;

        // 이벤트 구독 해서 화면이 전환되거나 종료되는 경우 비디오 일시정지
        this.Loaded += (s, e) =>
        {
            // Window is checked for null here; when it is null, no lifecycle events are hooked and
            // the video is not paused automatically.
            if (this.Window != null)
            {
                this.Window.Stopped += Window_Stopped;
                this.Window.Resumed += Window_Resumed;
            }
        };

        this.Unloaded += (s, e) =>
        {
            if (this.Window != null)
            {
                // Unsubscribing keeps the window's events from calling into this control after it
                // leaves the visual tree.
                this.Window.Stopped -= Window_Stopped;
                this.Window.Resumed -= Window_Resumed;
            }
            Trace.WriteLine($" CommonVideoPlayer Unloaded: {IsPlay} - Source: CommonVideoPlayer");
            // 참고: Metal 리소스 정리는 HandlerChanged에서 처리 (Handler가 null이 되는 시점)
            // Unloaded는 Window 숨김/복원 시에도 발생하므로 여기서 handler 해제 시 재생 불가
        };

        // Handler가 null이 되는 시점에 Metal 리소스 정리 (메모리 관리)
        this.HandlerChanged += (s, e) =>
        {
            // Teardown needs all of these: the handler is removed, the context is that view model,
            // IsDisposed is true and a source is set. Otherwise the player is left intact so it
            // can be reattached.
            if (this.Handler == null)
            {
                var viewModel = this.BindingContext as ViewModel.PELTAVIASocialFeedDataItemViewModel;
                if (viewModel != null && viewModel.IsDisposed && videoController.Source != null)
                {
                    videoPositionLabel.Text = "Disposed";
                    // The order is stop, clear the source, disconnect handlers, then dispose.
                    videoController.Stop();
                    videoController.Source = null;
                    // 핸들러 연결 해제 후 Metal 리소스 정리
                    videoController.DisconnectHandlers();
                    videoController.Dispose();
                    Trace.WriteLine($" CommonVideoPlayer HandlerChanged: {IsPlay} - Source: CommonVideoPlayer");
                }
            }
        };
    }

    private void Window_Stopped(object sender, EventArgs e)
    {
        try
        {
            // The state is recorded before pausing, because after Pause the player can no longer
            // report whether it was playing.
            _wasPlayingBeforeSleep = videoController.CurrentState == CommunityToolkit.Maui.Core.MediaElementState.Playing;
            videoController.Pause();   // 잠들기 전에 멈춤
        }
        catch (Exception)
        {
        }
    }

    private void Window_Resumed(object sender, EventArgs e)
    {
        try
        {
            // Playback resumes only if the video was playing and IsPlay is still true. If a
            // binding turned IsPlay off while the window was stopped, the video stays paused.
            if (_wasPlayingBeforeSleep && IsPlay)
            {
                // 잠들기 전에 재생 중이었다면 다시 재생
                videoController.Play();
            }
        }
        catch (Exception)
        {
        }
    }

    public ICommand NavigateCommand { get; set; }

    void InitPage()
    {
        // Unknown parameter strings fall through the switch and do nothing. The can-execute
        // delegate always returns true.
        NavigateCommand = new Command<string>(async (string param) =>
        {

            switch (param)
            {
                case "MuteORPlay":
                    // While unmuted the icon is mute_w_96.png; while muted it is play_w_96.png.
                    if (videoController.ShouldMute == true)
                    {
                        videoController.ShouldMute = false;
                        PlayStopIcon = "mute_w_96.png";
                    }
                    else
                    {
                        videoController.ShouldMute = true;
                        PlayStopIcon = "play_w_96.png";
                    }

                    OnPropertyChanged("PlayStopIcon");
                    break;
                case "PlayOrPause":
                    // Toggles only the player. IsPlay is not updated, so the bound value can
                    // disagree with the actual state.
                    if (videoController.CurrentState != CommunityToolkit.Maui.Core.MediaElementState.Playing)
                    {
                        videoController.Play();
                    }
                    else
                    {
                        videoController.Pause();
                    }
                    break;
                case "Replay":
                    overlayGrid.IsVisible = false;
                    // The seek is awaited before Play so that playback starts from zero.
                    await videoController.SeekTo(TimeSpan.Zero);
                    videoController.Play();
                    break;
            }
        }, (arg) => { return true; });
        BindingContext = this;

    }

    private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
    {

    }

    private void videoController_StateChanged(object sender, CommunityToolkit.Maui.Core.MediaStateChangedEventArgs e)
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                // Only Playing is handled: it hides the overlay that MediaEnded or MediaFailed
                // showed. The inner BeginInvokeOnMainThread queues the work a second time.
                switch (e.NewState)
                {
                    case CommunityToolkit.Maui.Core.MediaElementState.Playing:
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            if (overlayGrid.IsVisible == true)
                            {
                                overlayGrid.IsVisible = false;
                            }

                            return;
                        });
                        break;
                }
            });

        }
        catch (Exception ex)
        {
        }
    }
    public string VideoPositionText { get; set; }
    private void videoController_PositionChanged(object sender, CommunityToolkit.Maui.Core.MediaPositionChangedEventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            try
            {
                // The "mm" format is the minutes component only, 0 to 59. So 75 seconds shows
                // "01:15", while 3725 seconds shows "02:05".
                this.videoPositionLabel.Text = e.Position.ToString(@"mm\:ss");
                this.Position = e.Position.TotalSeconds;
            }
            catch (Exception)
            {

            }
        });
    }

    private void videoController_MediaEnded(object sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // The overlay stays visible until the Replay command runs or the player reports
            // Playing again.
            overlayGrid.IsVisible = true;
        });
    }

    private void videoController_MediaFailed(object sender, CommunityToolkit.Maui.Core.MediaFailedEventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // A failure shows the same overlay as the end of the media.
            overlayGrid.IsVisible = true;
            ;
        });
    }

    private void videoController_MediaOpened(object sender, EventArgs e)
    {
        try
        {
            var tmpvideo = sender as MediaElement;
            if (tmpvideo != null)
            {
                var width = tmpvideo.MediaWidth;
                var height = tmpvideo.MediaHeight;
            }
        }
        catch (Exception ex)
        {
        }
    }

    private void TouchBehavior_TouchGestureCompleted(object sender, CommunityToolkit.Maui.Core.TouchGestureCompletedEventArgs e)
    {

    }

    private void TouchBehavior_CurrentTouchStateChanged(object sender, CommunityToolkit.Maui.Core.TouchStateChangedEventArgs e)
    {
    }

    private void TouchBehavior_CurrentTouchStatusChanged(object sender, CommunityToolkit.Maui.Core.TouchStatusChangedEventArgs e)
    {
    }



}
