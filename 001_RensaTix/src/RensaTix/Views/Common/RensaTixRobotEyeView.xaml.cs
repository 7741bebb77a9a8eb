/*
 * Animates the view's pupils and lids. A dispatcher timer is started when the view loads and
 * stopped when it unloads, and it fires every 700 ms. Each tick may shift both pupils to a shared
 * random offset, run a blink, or do both. The _isMoving and _isBlinking flags keep a move or blink
 * from overlapping one still running, so ticks that land mid-animation skip it.
 */
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.Common;
public partial class RensaTixRobotEyeView : ContentView
{
    private readonly BoxView _leftPupil;

    private readonly BoxView _rightPupil;

    private readonly BoxView _leftLid;

    private readonly BoxView _rightLid;

    private IDispatcherTimer? _timer;
    private readonly Random _random = new();
    private bool _isBlinking;
    private bool _isMoving;
    private int _tick;

    public RensaTixRobotEyeView()
    {
        InitializeComponent();

        Loaded += (_, _) => StartAnimation();
        Unloaded += (_, _) => StopAnimation();
    }

    public void StartAnimation()
    {
        // Guards against a second timer when Loaded fires again, which would double the tick rate.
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

        // Unhooking before dropping the reference lets a later StartAnimation build a fresh timer
        // without the old handler attached.
        _timer.Tick -= OnTick;
        _timer.Stop();
        _timer = null;
    }

    private void OnTick(object? sender, EventArgs e)
    {
        _tick++;

        // 眼球軌跡事件 - 每 1.4 秒觸發
        if (_tick % 2 == 0)
        {
            _ = MoveEyesAsync();
        }

        // 眨眼事件 - 每 4.2 秒觸發，或 18% 機率
        if (_tick % 6 == 0 || _random.NextDouble() < 0.18)
        {
            _ = BlinkAsync();
        }
    }

    private async Task MoveEyesAsync()
    {
        if (_isMoving)
            return;

        _isMoving = true;

        try
        {
            // Next's upper bound is exclusive, so X spans -8..6 and Y spans -4..4. Both pupils get
            // the same offset.
            double newX = _random.Next(-8, 7);
            double newY = _random.Next(-4, 5);

            await Task.WhenAll(
                 leftPupil.TranslateToAsync(newX, newY, 340, Easing.SinInOut),
                rightPupil.TranslateToAsync(newX, newY, 340, Easing.SinInOut)
            );
        }
        finally
        {
            _isMoving = false;
        }
    }

    private async Task BlinkAsync()
    {
        if (_isBlinking)
            return;

        _isBlinking = true;

        try
        {
            // Lids close in 85 ms, hold for 60 ms, then reopen in 110 ms, so each blink lasts
            // about 255 ms.
            await Task.WhenAll(
                leftLid.ScaleYToAsync(1, 85, Easing.CubicIn),
                rightLid.ScaleYToAsync(1, 85, Easing.CubicIn)
            );

            await Task.Delay(60);

            await Task.WhenAll(
                leftLid.ScaleYToAsync(0, 110, Easing.CubicOut),
                rightLid.ScaleYToAsync(0, 110, Easing.CubicOut)
            );
        }
        finally
        {
            // Reset in finally so a faulted animation cannot block blinking for good.
            _isBlinking = false;
        }
    }
}
