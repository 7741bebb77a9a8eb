/*
 * Turns a press and a release seen by one pointer recognizer into a horizontal swipe command.
 * OnAttachedTo adds the recognizer to the view. Its press handler stores the start point in
 * _pressedAt. Its release handler reads and clears that point, measures the end point against the
 * same view and passes the difference to Swipe, which checks threshold, direction and command.
 * Swipe is public, so a move can also be fed in directly.
 */
using System.Windows.Input;

namespace RensaTix.Controls;

/// <summary>
/// A swipe made with a mouse (or pen) on the view: pressed, moved sideways by at least Threshold
/// and released runs SwipeCommand with LeftCommandParameter (moved left) or RightCommandParameter
/// (moved right). A shorter or mostly vertical move does nothing.
/// </summary>
public class MouseSwipeBehavior : Behavior<View>
{
    /// <summary>
    /// The threshold is checked against the absolute horizontal distance, so with the default of 50
    /// a move of exactly 50 still counts.
    /// </summary>
    public static readonly BindableProperty ThresholdProperty = BindableProperty.Create(nameof(Threshold), typeof(double), typeof(MouseSwipeBehavior), 50d);
    public static readonly BindableProperty SwipeCommandProperty = BindableProperty.Create(nameof(SwipeCommand), typeof(ICommand), typeof(MouseSwipeBehavior));
    public static readonly BindableProperty LeftCommandParameterProperty = BindableProperty.Create(nameof(LeftCommandParameter), typeof(object), typeof(MouseSwipeBehavior));
    public static readonly BindableProperty RightCommandParameterProperty = BindableProperty.Create(nameof(RightCommandParameter), typeof(object), typeof(MouseSwipeBehavior));
    public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(MouseSwipeBehavior), true);

    public double Threshold { get => (double)GetValue(ThresholdProperty); set => SetValue(ThresholdProperty, value); }
    public ICommand SwipeCommand { get => (ICommand)GetValue(SwipeCommandProperty); set => SetValue(SwipeCommandProperty, value); }
    public object LeftCommandParameter { get => GetValue(LeftCommandParameterProperty); set => SetValue(LeftCommandParameterProperty, value); }
    public object RightCommandParameter { get => GetValue(RightCommandParameterProperty); set => SetValue(RightCommandParameterProperty, value); }
    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }

    readonly PointerGestureRecognizer _pointer = new();
    View _view;
    /// <summary>
    /// Null while no press is pending, so a release with no recorded press does nothing.
    /// </summary>
    Point? _pressedAt;

    public MouseSwipeBehavior()
    {
        _pointer.PointerPressed += (s, e) => _pressedAt = e.GetPosition(_view);
        _pointer.PointerReleased += (s, e) =>
        {
            // The start point is cleared before the check, so a stale press can never pair with a
            // later release.
            var start = _pressedAt;
            _pressedAt = null;
            var end = e.GetPosition(_view);
            if (start is Point from && end is Point to)
                Swipe(to.X - from.X, to.Y - from.Y);
        };
    }

    /// <summary>Runs the command for a move of (dx, dy); true when it ran.</summary>
    public bool Swipe(double dx, double dy)
    {
        // Here is a worked case with Threshold 50. A move of dx -60, dy 20 passes and uses
        // LeftCommandParameter. A move of dx 40 fails the threshold. A move of dx 60, dy 60 fails
        // because the horizontal part must be strictly larger than the vertical part.
        if (!IsEnabled || Math.Abs(dx) < Threshold || Math.Abs(dx) <= Math.Abs(dy))
            return false;
        var parameter = dx < 0 ? LeftCommandParameter : RightCommandParameter;
        if (SwipeCommand is null || !SwipeCommand.CanExecute(parameter))
            return false;
        SwipeCommand.Execute(parameter);
        return true;
    }

    protected override void OnAttachedTo(View bindable)
    {
        base.OnAttachedTo(bindable);
        // Both press and release positions are taken relative to this view, so their difference is
        // a move within one coordinate frame.
        _view = bindable;
        bindable.GestureRecognizers.Add(_pointer);
    }

    protected override void OnDetachingFrom(View bindable)
    {
        bindable.GestureRecognizers.Remove(_pointer);
        _view = null;
        base.OnDetachingFrom(bindable);
    }
}
