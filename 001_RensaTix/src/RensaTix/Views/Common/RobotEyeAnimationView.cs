/*
 * Draws a pair of cartoon eyes and animates them while the view is on screen. The constructor
 * builds two round white borders, each holding a black pupil with a white lid stacked over it.
 * Loaded starts a dispatcher timer and Unloaded stops it. Each 700 ms tick may start a pupil move
 * and a blink as fire-and-forget animations. Each kind of animation has its own busy flag, so
 * overlapping ticks never stack two animations of the same kind.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.Common
{
    public class RobotEyeAnimationView : ContentView
    {
        private readonly Microsoft.Maui.Controls.BoxView _leftPupil;
        private readonly Microsoft.Maui.Controls.BoxView _rightPupil;
        private readonly Microsoft.Maui.Controls.BoxView _leftLid;
        private readonly Microsoft.Maui.Controls.BoxView _rightLid;

        /// <summary>
        /// Non-null exactly while the animation runs. StartAnimation and StopAnimation treat it as
        /// the running flag, so repeated calls to either one do nothing.
        /// </summary>
        private IDispatcherTimer? _timer;
        private readonly Random _random = new();
        /// <summary>
        /// Stays true for a whole blink, so a tick arriving mid-blink can't start a competing lid
        /// animation; _isMoving does the same for pupil moves.
        /// </summary>
        private bool _isBlinking;
        private bool _isMoving;
        /// <summary>
        /// Drives the every-second and every-sixth tick cadence. It is never reset, so the cadence
        /// continues across a stop and restart.
        /// </summary>
        private int _tick;

        public RobotEyeAnimationView()
        {
            WidthRequest = 300;
            HeightRequest = 140;

            var leftEye = new Border
            {
                Stroke = Colors.Black,
                StrokeThickness = 4,
                BackgroundColor = Colors.White,
                WidthRequest = 130,
                HeightRequest = 130,
                StrokeShape = new RoundRectangle { CornerRadius = 65 },
                Padding = new Thickness(0)
            };

            _leftPupil = new Microsoft.Maui.Controls.BoxView
            {
                WidthRequest = 46,
                HeightRequest = 46,
                CornerRadius = 23,
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            // Starts collapsed at ScaleY 0. AnchorY 0 makes it grow downward from the top edge, so
            // at ScaleY 1 it covers the upper 66 of the eye's 130 units. It is added after the
            // pupil in the grid, so it draws over it.
            _leftLid = new Microsoft.Maui.Controls.BoxView
            {
                BackgroundColor = Colors.White,
                HeightRequest = 66,
                ScaleY = 0,
                AnchorY = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            leftEye.Content = new Grid
            {
                Children =
                {
                    _leftPupil,
                    _leftLid
                }
            };

            var rightEye = new Border
            {
                Stroke = Colors.Black,
                StrokeThickness = 4,
                BackgroundColor = Colors.White,
                WidthRequest = 130,
                HeightRequest = 130,
                StrokeShape = new RoundRectangle { CornerRadius = 65 },
                Padding = new Thickness(0)
            };

            _rightPupil = new Microsoft.Maui.Controls.BoxView
            {
                WidthRequest = 46,
                HeightRequest = 46,
                CornerRadius = 23,
                BackgroundColor = Colors.Black,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            _rightLid = new Microsoft.Maui.Controls.BoxView
            {
                BackgroundColor = Colors.White,
                HeightRequest = 66,
                ScaleY = 0,
                AnchorY = 0,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };

            rightEye.Content = new Grid
            {
                Children =
                {
                    _rightPupil,
                    _rightLid
                }
            };

            // Two equal star columns of 130-wide eyes plus 18 spacing need 278 units, which fits
            // inside the 300 width request.
            var eyesGrid = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                },
                ColumnSpacing = 18,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };

            eyesGrid.Children.Add(leftEye);
            Grid.SetColumn(leftEye, 0);
            eyesGrid.Children.Add(rightEye);
            Grid.SetColumn(rightEye, 1);

            Content = eyesGrid;

            // Ties the timer to the visual tree. Reloading restarts it because StopAnimation
            // clears _timer.
            Loaded += (_, _) => StartAnimation();
            Unloaded += (_, _) => StopAnimation();
        }

        public void StartAnimation()
        {
            if (_timer is not null)
                return;

            _timer = Dispatcher.CreateTimer();
            _timer.Interval = TimeSpan.FromMilliseconds(700);
            _timer.Tick += OnTick;
            _timer.Start();
        }

        public void StopAnimation()
        {
            if (_timer is null)
                return;

            _timer.Tick -= OnTick;
            _timer.Stop();
            _timer = null;
        }

        /// <summary>
        /// At 700 ms per tick, a move is attempted on even ticks (every 1.4 s). A blink is forced
        /// every sixth tick (4.2 s), and any tick also has an 18% random chance of one. The
        /// returned tasks are discarded.
        /// </summary>
        private void OnTick(object? sender, EventArgs e)
        {
            _tick++;

            // Move eyes frequently and slowly
            if (_tick % 2 == 0)
                _ = MoveEyesAsync();

            // Blink occasionally
            if (_tick % 6 == 0 || _random.NextDouble() < 0.18)
                _ = BlinkAsync();
        }

        private async Task MoveEyesAsync()
        {
            if (_isMoving) return;
            _isMoving = true;

            try
            {
                // Random.Next's upper bound is exclusive, so offsets range from -16..16
                // horizontally and -8..8 vertically. Both pupils get the same offset, so they look
                // the same way. TranslateToAsync sets an absolute offset from the layout position,
                // so the pupils never drift.
                var x = _random.Next(-16, 17);
                var y = _random.Next(-8, 9);

                await Task.WhenAll(
                    _leftPupil.TranslateToAsync(x, y, 240, Easing.SinInOut),
                    _rightPupil.TranslateToAsync(x, y, 240, Easing.SinInOut));
            }
            finally
            {
                // Cleared in finally even if the animation throws; otherwise the eyes would stop
                // moving for good.
                _isMoving = false;
            }
        }

        private async Task BlinkAsync()
        {
            if (_isBlinking) return;
            _isBlinking = true;

            try
            {
                // Close lids
                await Task.WhenAll(
                    _leftLid.ScaleYToAsync(1.0, 85, Easing.CubicIn),
                    _rightLid.ScaleYToAsync(1.0, 85, Easing.CubicIn));

                // Holds the lids shut briefly. A whole blink takes about 85 + 60 + 110 = 255 ms,
                // well inside one 700 ms tick.
                await Task.Delay(60);

                // Reopen
                await Task.WhenAll(
                    _leftLid.ScaleYToAsync(0.0, 110, Easing.CubicOut),
                    _rightLid.ScaleYToAsync(0.0, 110, Easing.CubicOut));
            }
            finally
            {
                // Cleared in finally for the same reason as _isMoving, so a failed blink can't
                // block all later blinks.
                _isBlinking = false;
            }
        }
    }
}
