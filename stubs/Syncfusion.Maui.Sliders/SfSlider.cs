// Stands in for the vendor's SfSlider: a slider between Minimum and Maximum that keeps its Value and reports changes.
namespace Syncfusion.Maui.Sliders
{
    public enum SliderOrientation
    {
        Horizontal,
        Vertical,
    }

    public enum SliderTooltipPosition
    {
        Default,
        Left,
        Right,
        Top,
        Bottom,
    }

    public partial class SfSlider : ContentView
    {
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(SfSlider), 0d, propertyChanged: (b, o, n) => ((SfSlider)b).OnRangeChanged());
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(SfSlider), 1d, propertyChanged: (b, o, n) => ((SfSlider)b).OnRangeChanged());
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(SfSlider), 0d, BindingMode.TwoWay, coerceValue: (b, v) => ((SfSlider)b).Coerce((double)v), propertyChanged: (b, o, n) => ((SfSlider)b).OnValueChanged((double)o, (double)n));
        public static readonly BindableProperty IntervalProperty = BindableProperty.Create(nameof(Interval), typeof(double), typeof(SfSlider), 0d);
        /// <summary>
        /// Vertical only turns the inner MAUI slider by -90 degrees in this stub, so the layout
        /// still reserves a horizontal box, whereas the vendor slider lays itself out vertically.
        /// </summary>
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(SliderOrientation), typeof(SfSlider), SliderOrientation.Horizontal, propertyChanged: (b, o, n) => ((SfSlider)b).slider.Rotation = (SliderOrientation)n == SliderOrientation.Vertical ? -90 : 0);
        public static readonly BindableProperty EnableLiquidGlassEffectProperty = BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SfSlider), false);

        readonly Slider slider = new Slider { Minimum = 0, Maximum = 1 };
        SliderTrackStyle trackStyle;
        SliderThumbStyle thumbStyle;
        bool syncing;

        public SfSlider()
        {
            slider.ValueChanged += (s, e) => { if (!syncing) Value = e.NewValue; };
            slider.DragStarted += (s, e) => ValueChangeStart?.Invoke(this, EventArgs.Empty);
            slider.DragCompleted += (s, e) => ValueChangeEnd?.Invoke(this, EventArgs.Empty);
            Content = slider;
            TrackStyle = new SliderTrackStyle();
            ThumbStyle = new SliderThumbStyle();
            ThumbOverlayStyle = new SliderThumbOverlayStyle();
            Tooltip = new SliderTooltip();
        }

        /// <summary>The slider a toolbar hosts.</summary>
        public SfSlider(bool isToolbarSlider)
            : this()
        {
        }

        public event EventHandler<SliderValueChangedEventArgs> ValueChanged;

        public event EventHandler ValueChangeStart;

        public event EventHandler ValueChangeEnd;

        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        /// <summary>Step the value snaps to (0 for none).</summary>
        public double Interval { get => (double)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }
        public SliderOrientation Orientation { get => (SliderOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public bool EnableLiquidGlassEffect { get => (bool)GetValue(EnableLiquidGlassEffectProperty); set => SetValue(EnableLiquidGlassEffectProperty, value); }

        /// <summary>
        /// EnableDeferredUpdate and DeferredUpdateDelay are plain properties nothing reads here, so
        /// ValueChanged fires on every move, whereas the vendor slider holds back updates during a
        /// drag until the delay passes.
        /// </summary>
        public bool EnableDeferredUpdate { get; set; }

        public int DeferredUpdateDelay { get; set; }

        public SliderTrackStyle TrackStyle
        {
            get => trackStyle;
            set { trackStyle = value ?? new SliderTrackStyle(); trackStyle.Changed = ApplyStyles; ApplyStyles(); }
        }

        public SliderThumbStyle ThumbStyle
        {
            get => thumbStyle;
            set { thumbStyle = value ?? new SliderThumbStyle(); thumbStyle.Changed = ApplyStyles; ApplyStyles(); }
        }

        public SliderThumbOverlayStyle ThumbOverlayStyle { get; set; }

        public SliderTooltip Tooltip { get; set; }

        object Coerce(double value)
        {
            var min = Math.Min(Minimum, Maximum);
            var max = Math.Max(Minimum, Maximum);
            value = Math.Min(Math.Max(value, min), max);
            if (Interval > 0)
            {
                value = Math.Min(max, min + (Math.Round((value - min) / Interval) * Interval));
            }

            return value;
        }

        void OnRangeChanged()
        {
            syncing = true;
            var min = Math.Min(Minimum, Maximum);
            var max = Math.Max(Minimum, Maximum);
            if (max > slider.Minimum)
            {
                slider.Maximum = max;
                slider.Minimum = min;
            }
            else
            {
                slider.Minimum = min;
                slider.Maximum = max;
            }

            syncing = false;
            CoerceValue(ValueProperty);
            slider.Value = Value;
        }

        void OnValueChanged(double oldValue, double newValue)
        {
            syncing = true;
            slider.Value = newValue;
            syncing = false;
            ValueChanged?.Invoke(this, new SliderValueChangedEventArgs(oldValue, newValue));
        }

        void ApplyStyles()
        {
            if (trackStyle?.ActiveFill is SolidColorBrush active)
            {
                slider.MinimumTrackColor = active.Color;
            }

            if (trackStyle?.InactiveFill is SolidColorBrush inactive)
            {
                slider.MaximumTrackColor = inactive.Color;
            }

            if (thumbStyle?.Fill is SolidColorBrush thumb)
            {
                slider.ThumbColor = thumb.Color;
            }
        }
    }

    /// <summary>Old and new value of a slider.</summary>
    public partial class SliderValueChangedEventArgs : EventArgs
    {
        public SliderValueChangedEventArgs(double oldValue, double newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double OldValue { get; }

        public double NewValue { get; }
    }
}
