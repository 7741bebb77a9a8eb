/*
 * Wraps a toolkit MediaElement (videoController) in a reusable view whose clip and play state are
 * driven by bindable properties: a change to Source or IsPlay schedules SetSource or SetPayMode on
 * the main thread, which load the clip or play and pause it according to the controller's current
 * state. Controller events flow the other way, updating the position label, the two-way Position
 * property and the replay overlay. NavigateCommand, bound from the control and overlay grids,
 * handles mute, play/pause and replay taps. Window stop and resume events pause and restore
 * playback, and the controller is torn down once the handler goes away for a disposed item view
 * model.
 */
using RensaTix.Views.SelviMex;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Maui.Views;
using DravaRen;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Devices;
using System.Diagnostics;
using System.IO;
using System.Windows.Input;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Maui.Core;
using RensaTix.Helpers;

namespace RensaTix.Views.Common
{
    public partial class ShotVideoPlayer : ContentView
    {
        #region Properties
        /// <summary>
        /// Two-way, so the playback time in seconds written by the PositionChanged handler flows
        /// back to whatever the property is bound to; the default is 0.0.
        /// </summary>
        public static readonly BindableProperty PositionProperty =
                                      BindableProperty.Create(nameof(Position), typeof(double), typeof(ShotVideoPlayer),
                                      0.0, BindingMode.TwoWay,
                                      propertyChanged: OnPositionChanged);

        public double Position
        {
            get => (double)GetValue(PositionProperty);
            set => SetValue(PositionProperty, value);
        }
        private static void OnPositionChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (ShotVideoPlayer)bindable;
        }

        /// <summary>
        /// One-way from the binding source; every change runs SetSource, so binding a new value
        /// swaps the clip, except that the value "default" is ignored.
        /// </summary>
        public static readonly BindableProperty SourceProperty =
                                   BindableProperty.Create(nameof(Source), typeof(string), typeof(ShotVideoPlayer),
                                   string.Empty, BindingMode.OneWay,
                                   propertyChanged: OnSourceChanged);

        public string Source
        {
            get => (string)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        private static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var item = (ShotVideoPlayer)bindable;
            item.SetSource();
        }
        private static void OnCoerceChanged(BindableObject bindable, object oldValue)
        {
            var item = (ShotVideoPlayer)bindable;
            item.SetSource();

        }


        /// <summary>
        /// Desired play state from the binding source; each change runs SetPayMode, which
        /// reconciles it with the controller's actual state rather than toggling.
        /// </summary>
        public static readonly BindableProperty IsPlayProperty =
                                   BindableProperty.Create(nameof(IsPlay), typeof(bool), typeof(ShotVideoPlayer),
                                   false, BindingMode.OneWay,
                                   propertyChanged: OnIsPlayChanged
                                  );
        public bool IsPlay
        {
            get => (bool)GetValue(IsPlayProperty);
            set => SetValue(IsPlayProperty, value);
        }
        private static void OnIsPlayChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((ShotVideoPlayer)bindable).SetPayMode();
        }
        /// <summary>
        /// The work is posted to the main thread, so the source is applied after this method
        /// returns, not during it.
        /// </summary>
        public void SetSource()
        {

            // The outer catch only covers scheduling the callback; failures inside it are logged
            // by the inner catch with the type name and "SetSource".
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    try
            {
                        if (Source is null)
                {
                            videoController.Stop();
                            // Only reached when Source is null; the controller is stopped and its
                            // source cleared, and it stays usable for the next clip (HandlerChanged
                            // releases it once its item is disposed).
                            videoController.Source = (MediaSource)Source;
                }else
                {
                            // The "default" marker returns early, so whatever clip the controller
                            // already has stays loaded and keeps its state.
                            if (Source == "default")
                        {
                                return;
                    }

                            // The string is turned into a MediaSource by the toolkit's string
                            // conversion before it is assigned.
                            videoController.Source = (MediaSource)Source;
                        }
            }
                    catch (Exception ex) { Helpers.LogHelper.CreateLogWithException(this.GetType().Name ?? "", "SetSource", ex); }
                });
        }
        catch (Exception)
        {
        }
	}

        /// <summary>
        /// Reconciles IsPlay with the controller on the main thread. Example: IsPlay true while
        /// Paused or Stopped calls Play, while already Playing does nothing; IsPlay false pauses
        /// only from Playing, Opening or Buffering, leaving Paused, Stopped or failed states
        /// untouched. Errors are swallowed.
        /// </summary>
        public void SetPayMode()
        {
            MainThread.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
      
                        if (IsPlay)
                        {
                            switch (videoController.CurrentState)
                            {
                                case MediaElementState.Playing:
                                    break;
                                default:
                                    videoController.Play();
                                    break;
                            }
                        }
                        else
                        {
                            switch (videoController.CurrentState)
                            {
                                case MediaElementState.Playing:
                                    videoController.Pause();
                                    break;
                                // Opening and Buffering are paused too, not only Playing, so a
                                // clip that is still loading also receives the pause.
                                case MediaElementState.Opening:
                                    videoController.Pause();
                                    break;
                                case MediaElementState.Buffering:
                                    videoController.Pause();
                                    break;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }


                });
        }


        /// <summary>
        /// Play Pause Icon regard as VideoCompleted, VideoPause
        /// </summary>
        public ImageSource PlayStopIcon { get; set; } = "play_w_96.png";
        #endregion

        #region Constructors
        public ShotVideoPlayer()
        {
            InitializeComponent();
            // InitPage has to run before the grids get this view as context, since it creates
            // NavigateCommand, which raises no change notification for their bindings; it also
            // sets the view's own BindingContext to itself.
            InitPage();

            // Set explicitly on the grids so their command bindings keep pointing at this view
            // even after the view's BindingContext is replaced with an item view model, as
            // HandlerChanged expects.
            controlGrid.BindingContext = this; // for mute button command
            overlayGrid.BindingContext = this;  // for replay button command
            // Window is only read once loaded, so the stop and resume handlers are attached here
            // and detached in Unloaded, keeping each pair balanced.
            Loaded += (s, e) =>
            {
                if (Window != null)
                {
                    Window.Stopped += Window_Stopped;
                    Window.Resumed += Window_Resumed;
                }
            };
            Unloaded += (s, e) =>
            {
                if (Window != null)
                {
                    Window.Stopped -= Window_Stopped;
                    Window.Resumed -= Window_Resumed;
                }
            };
            
            BindingContextChanged += (s, e) =>
            {
                
            };

            // A null Handler means the platform view is being detached. The controller is torn
            // down only when the bound SelviMexContentViewItemViewModel reports IsDisposed; a view
            // detached while its item is still live keeps its controller and source.
            HandlerChanged += (s, e) =>
            {
                if (Handler == null)
                {
                    var viewmodel = BindingContext as SelviMexContentViewItemViewModel;
                    
                    if (viewmodel != null)
                    {
                        if (viewmodel.IsDisposed)
                        {
                            
                            // Stopping and clearing the source run first, while the native handler
                            // still exists; DisconnectHandlers then removes it before Dispose.
                            videoController.Stop();
                            videoController.Source = null;

                            videoController.DisconnectHandlers();
                            // Kullandığınız nesneleri temizleme (opsiyonel)
                            videoController.Dispose();


                            Trace.WriteLine($" ShotVideoPlayer HandlerChanged: {IsPlay} - Source: ShotVideoPlayer");
                        }

                    }





                }


            };


        }

        /// <summary>
        /// Set on each window stop and read on resume; it records whether the controller itself was
        /// playing, independent of IsPlay.
        /// </summary>
        private bool _wasPlayingBeforeSleep = false;

        private void Window_Stopped(object sender, EventArgs e)
        {
            try
            {
                _wasPlayingBeforeSleep = videoController.CurrentState == MediaElementState.Playing;
                videoController.Pause();
            }
            catch (Exception)
            {
            }
        }

        private void Window_Resumed(object sender, EventArgs e)
        {
            try
            {
                // Both conditions are needed: a clip playing at stop whose IsPlay turned false in
                // the background stays paused, and a clip the user had paused before the stop also
                // stays paused.
                if (_wasPlayingBeforeSleep && IsPlay)
                {
                    videoController.Play();
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Properties
        public ICommand NavigateCommand { get; set; }
        #endregion


        #region Methods
        private void InitPage()
        {
            // The command parameter selects the action; unknown values fall through to default and
            // do nothing, and canExecute always returns true so the buttons are never disabled.
            NavigateCommand = new Command<string>(async (string param) =>
            {
                switch (param)
                {
                    case "MuteORPlay":
                        {
                            // Toggles mute and swaps the icon: unmuting shows "mute_w_96.png",
                            // muting shows "play_w_96.png".
                            if (videoController.ShouldMute)
                            {
                                videoController.ShouldMute = false;
                                PlayStopIcon = "mute_w_96.png";
                            }
                            else
                            {
                                videoController.ShouldMute = true;
                                PlayStopIcon = "play_w_96.png";
                            }

                            // PlayStopIcon is a plain auto-property, so bindings only refresh when
                            // this notification is raised by hand.
                            OnPropertyChanged("PlayStopIcon");
                        }
                        break;
                    case "PlayOrPause":
                        {
                            // Drives the controller directly without changing IsPlay, so a later
                            // IsPlay change can override the user's choice through SetPayMode.
                            if (videoController.CurrentState == MediaElementState.Playing)
                            {
                                videoController.Pause();
                            
                            }
                            else
                            {
                                videoController.Play();
                            }
                        }
                        break;
                
                    case "Replay":
                        {
                            // The overlay is hidden before the seek is awaited, then playback
                            // restarts from zero; the StateChanged handler would also hide it on
                            // Playing.
                            overlayGrid.IsVisible = false; // reset for UX!
                            await videoController.SeekTo(TimeSpan.Zero);
                            videoController.Play();
                        }
                        break;
                    default:
                        break;
                }

            }, (arg) =>
            {
                return true;
            });

            BindingContext = this;
        }
        private void TapGestureRecognizer_Tapped(object sender, TappedEventArgs e)
        {

        }

        /// <summary>
        /// Only the Playing state acts: it hides the replay overlay that MediaEnded or MediaFailed
        /// showed, so the overlay disappears whenever playback starts again by any route.
        /// </summary>
        private void videoController_StateChanged(object sender, MediaStateChangedEventArgs e)
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    switch (e.NewState)
                    {
                        case MediaElementState.Buffering:
                            break;
                        case MediaElementState.Opening:
                            break;
                        case MediaElementState.Playing:
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                if (overlayGrid.IsVisible)
                                {
                                    overlayGrid.IsVisible = false;
                                }
                            });


                            break;
                        case MediaElementState.Paused:
                            break;
                        default:
                            break;
                    }


                });
            }
            catch (Exception)
            {
            }

        }

        public string VideoPositionText { get; set; }
        private void videoController_PositionChanged(object sender, MediaPositionChangedEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    // The mm format is the minutes component only, e.g. 75.4 seconds shows "01:15"
                    // and 65 minutes 3 seconds shows "05:03".
                    videoPositionLabel.Text = e.Position.ToString(@"mm\:ss");
                    // Writing Position pushes the time in seconds, here 75.4, back through the
                    // two-way binding.
                    Position = e.Position.TotalSeconds;

                }
                catch (Exception)
                {
                }

            });
        }
        /// <summary>
        /// Showing the overlay exposes the replay button, whose Replay command hides it again.
        /// </summary>
        private void videoController_MediaEnded(object sender, EventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                overlayGrid.IsVisible = true; // UI replay butonu' gösterecek
            });
        }


        /// <summary>
        /// A failed load shows the same overlay as a finished clip, so the user can try Replay.
        /// </summary>
        private void videoController_MediaFailed(object sender, MediaFailedEventArgs e)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                overlayGrid.IsVisible = true; // UI replay butonu' gösterecek
            });
        }


        private void videoController_MediaOpened(object sender, EventArgs e)
        {
            try
            {
                // The cast yields null when the sender is not a MediaElement, and then nothing is
                // read.
                var player = sender as MediaElement;

                if (player != null)
                {
                    var width = player.MediaWidth;
                    var height = player.MediaHeight;
                }
            }
            catch (Exception)
            {
            }



        }

        private void TouchBehavior_TouchGestureCompleted(object sender, TouchGestureCompletedEventArgs e)
        {

        }

        private void TouchBehavior_CurrentTouchStateChanged(object sender, TouchStateChangedEventArgs e)
        {
        }

        private void TouchBehavior_CurrentTouchStatusChanged(object sender, TouchStatusChangedEventArgs e)
        {
        }



        #endregion
    }
}
