// Stand-in for CommunityToolkit.Maui's TouchBehavior: a tap runs Command, a press held LongPressDuration ms runs LongPressCommand; pressed scale/opacity are animated.
using System.ComponentModel;
using System.Globalization;
using System.Windows.Input;
using CommunityToolkit.Maui.Core;

namespace CommunityToolkit.Maui.Behaviors;

public partial class TouchBehavior : BaseBehavior<VisualElement>
{
    public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(TouchBehavior), true);
    public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TouchBehavior));
    public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TouchBehavior));
    public static readonly BindableProperty LongPressCommandProperty = BindableProperty.Create(nameof(LongPressCommand), typeof(ICommand), typeof(TouchBehavior));
    public static readonly BindableProperty LongPressCommandParameterProperty = BindableProperty.Create(nameof(LongPressCommandParameter), typeof(object), typeof(TouchBehavior));
    public static readonly BindableProperty LongPressDurationProperty = BindableProperty.Create(nameof(LongPressDuration), typeof(int), typeof(TouchBehavior), 500);
    public static readonly BindableProperty ShouldMakeChildrenInputTransparentProperty = BindableProperty.Create(nameof(ShouldMakeChildrenInputTransparent), typeof(bool), typeof(TouchBehavior), true);
    public static readonly BindableProperty PressedScaleProperty = BindableProperty.Create(nameof(PressedScale), typeof(double), typeof(TouchBehavior), 1d);
    public static readonly BindableProperty PressedOpacityProperty = BindableProperty.Create(nameof(PressedOpacity), typeof(double), typeof(TouchBehavior), 1d);
    public static readonly BindableProperty DefaultAnimationDurationProperty = BindableProperty.Create(nameof(DefaultAnimationDuration), typeof(int), typeof(TouchBehavior), 0);
    public static readonly BindableProperty DefaultAnimationEasingProperty = BindableProperty.Create(nameof(DefaultAnimationEasing), typeof(Easing), typeof(TouchBehavior));
    public static readonly BindableProperty NormalBackgroundColorProperty = BindableProperty.Create(nameof(NormalBackgroundColor), typeof(Color), typeof(TouchBehavior));
    public static readonly BindableProperty PressedBackgroundColorProperty = BindableProperty.Create(nameof(PressedBackgroundColor), typeof(Color), typeof(TouchBehavior));

    readonly TapGestureRecognizer tap = new();
    readonly PointerGestureRecognizer pointer = new();
    DateTime pressedAt;
    bool longPressRan;

    public TouchBehavior()
    {
        tap.Tapped += (_, _) => OnTapped();
        pointer.PointerPressed += (_, _) => _ = OnPressedAsync();
        pointer.PointerReleased += (_, _) => _ = OnReleasedAsync();
    }

    public event EventHandler<TouchGestureCompletedEventArgs> TouchGestureCompleted;
    public event EventHandler<LongPressCompletedEventArgs> LongPressCompleted;
    public event EventHandler<TouchStateChangedEventArgs> CurrentTouchStateChanged;
    public event EventHandler<TouchStatusChangedEventArgs> CurrentTouchStatusChanged;

    public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
    public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
    public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
    public ICommand LongPressCommand { get => (ICommand)GetValue(LongPressCommandProperty); set => SetValue(LongPressCommandProperty, value); }
    public object LongPressCommandParameter { get => GetValue(LongPressCommandParameterProperty); set => SetValue(LongPressCommandParameterProperty, value); }
    public int LongPressDuration { get => (int)GetValue(LongPressDurationProperty); set => SetValue(LongPressDurationProperty, value); }
    public bool ShouldMakeChildrenInputTransparent { get => (bool)GetValue(ShouldMakeChildrenInputTransparentProperty); set => SetValue(ShouldMakeChildrenInputTransparentProperty, value); }
    public double PressedScale { get => (double)GetValue(PressedScaleProperty); set => SetValue(PressedScaleProperty, value); }
    public double PressedOpacity { get => (double)GetValue(PressedOpacityProperty); set => SetValue(PressedOpacityProperty, value); }
    public int DefaultAnimationDuration { get => (int)GetValue(DefaultAnimationDurationProperty); set => SetValue(DefaultAnimationDurationProperty, value); }
    [TypeConverter(typeof(EasingNameConverter))]
    public Easing DefaultAnimationEasing { get => (Easing)GetValue(DefaultAnimationEasingProperty); set => SetValue(DefaultAnimationEasingProperty, value); }
    public Color NormalBackgroundColor { get => (Color)GetValue(NormalBackgroundColorProperty); set => SetValue(NormalBackgroundColorProperty, value); }
    public Color PressedBackgroundColor { get => (Color)GetValue(PressedBackgroundColorProperty); set => SetValue(PressedBackgroundColorProperty, value); }

    protected override void OnAttachedTo(VisualElement bindable)
    {
        base.OnAttachedTo(bindable);
        if (bindable is View view)
        {
            view.GestureRecognizers.Add(tap);
            view.GestureRecognizers.Add(pointer);
        }
        if (ShouldMakeChildrenInputTransparent && bindable is Layout layout)
        {
            foreach (var child in layout.Children.OfType<VisualElement>())
            {
                child.InputTransparent = true;
            }
        }
    }

    protected override void OnDetachingFrom(VisualElement bindable)
    {
        if (bindable is View view)
        {
            view.GestureRecognizers.Remove(tap);
            view.GestureRecognizers.Remove(pointer);
        }
        base.OnDetachingFrom(bindable);
    }

    void OnTapped()
    {
        if (longPressRan)
        {
            longPressRan = false;
            return;
        }
        if (Run(Command, CommandParameter))
        {
            TouchGestureCompleted?.Invoke(this, new TouchGestureCompletedEventArgs(CommandParameter));
        }
    }

    async Task OnPressedAsync()
    {
        pressedAt = DateTime.UtcNow;
        longPressRan = false;
        CurrentTouchStatusChanged?.Invoke(this, new TouchStatusChangedEventArgs(TouchStatus.Started));
        CurrentTouchStateChanged?.Invoke(this, new TouchStateChangedEventArgs(TouchState.Pressed));
        if (View is { } view && IsEnabled)
        {
            if (PressedBackgroundColor is not null)
            {
                view.BackgroundColor = PressedBackgroundColor;
            }
            await AnimateAsync(view, PressedScale, PressedOpacity);
        }
    }

    async Task OnReleasedAsync()
    {
        // Here a long press is checked only on release: a 700 ms hold with the default 500 ms runs
        // LongPressCommand as the finger lifts, and the tap that follows is skipped through
        // longPressRan. CommunityToolkit.Maui's TouchBehavior instead fires the long press while
        // the press is still held, as soon as LongPressDuration has passed.
        if (LongPressCommand is not null && (DateTime.UtcNow - pressedAt).TotalMilliseconds >= LongPressDuration)
        {
            longPressRan = Run(LongPressCommand, LongPressCommandParameter ?? CommandParameter);
            if (longPressRan)
            {
                LongPressCompleted?.Invoke(this, new LongPressCompletedEventArgs(LongPressCommandParameter ?? CommandParameter));
            }
        }
        CurrentTouchStateChanged?.Invoke(this, new TouchStateChangedEventArgs(TouchState.Default));
        CurrentTouchStatusChanged?.Invoke(this, new TouchStatusChangedEventArgs(TouchStatus.Completed));
        if (View is { } view)
        {
            if (NormalBackgroundColor is not null)
            {
                view.BackgroundColor = NormalBackgroundColor;
            }
            await AnimateAsync(view, 1, 1);
        }
    }

    Task AnimateAsync(VisualElement view, double scale, double opacity)
    {
        uint length = (uint)Math.Max(0, DefaultAnimationDuration);
        if (length == 0 || view.Handler is null)
        {
            view.Scale = scale;
            view.Opacity = opacity;
            return Task.CompletedTask;
        }
        return Task.WhenAll(view.ScaleTo(scale, length, DefaultAnimationEasing), view.FadeTo(opacity, length, DefaultAnimationEasing));
    }

    bool Run(ICommand command, object parameter)
    {
        if (!IsEnabled || command is null || !command.CanExecute(parameter))
        {
            return false;
        }
        command.Execute(parameter);
        return true;
    }
}

// XAML gives the easing by name ("CubicInOut"); converted at load time by MAUI's own easing converter
// (XamlC's compiled easing converter does not resolve Easing in this build).
public class EasingNameConverter : TypeConverter
{
    readonly Microsoft.Maui.Converters.EasingTypeConverter inner = new();

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) => inner.CanConvertFrom(context, sourceType);

    public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value) => inner.ConvertFrom(context, culture, value);
}
