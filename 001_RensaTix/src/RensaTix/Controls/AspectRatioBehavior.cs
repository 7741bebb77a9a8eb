/*
 * Keeps an attached view's height equal to its width times Ratio, recomputing on each resize and
 * each Ratio change. OnAttachedTo stores the view and subscribes to SizeChanged, OnDetachingFrom
 * unsubscribes and clears the stored view, and Update is the shared step that writes
 * HeightRequest.
 */
namespace RensaTix.Controls;
public sealed class AspectRatioBehavior : Behavior<Microsoft.Maui.Controls.View>
{
    public static readonly BindableProperty RatioProperty =
        BindableProperty.Create(
            nameof(Ratio),
            typeof(double),
            typeof(AspectRatioBehavior),
            1.0,
            BindingMode.OneWay,
            propertyChanged: OnRatioChanged);

    public double Ratio
    {
        get => (double)GetValue(RatioProperty);
        set => SetValue(RatioProperty, value);
    }

    private Microsoft.Maui.Controls.View _view;

    /// <summary>
    /// A Ratio set before attachment finds no view in Update and is applied when the behavior
    /// attaches.
    /// </summary>
    private static void OnRatioChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is AspectRatioBehavior self)
            self.Update();
    }

    protected override void OnAttachedTo(Microsoft.Maui.Controls.View bindable)
    {
        base.OnAttachedTo(bindable);
        _view = bindable;
        _view.SizeChanged += OnSizeChanged;
        Update();
    }

    protected override void OnDetachingFrom(Microsoft.Maui.Controls.View bindable)
    {
        base.OnDetachingFrom(bindable);
        if (_view is not null)
            _view.SizeChanged -= OnSizeChanged;
        _view = null;
    }

    private void OnSizeChanged(object sender, EventArgs e) => Update();

    private void Update()
    {
        if (_view is null) return;
        // Before layout the width is zero or negative, so the height waits for the first
        // SizeChanged.
        if (_view.Width <= 0) return; // 아직 레이아웃 계산 전이면 건너뜀
        // For example, width 300 with Ratio 0.5 sets HeightRequest to 150.
        _view.HeightRequest = _view.Width * Ratio;
    }
}
