// Stands in for the vendor's ProgressBarBase: the Progress/Minimum/Maximum state and drawing settings the progress bars share.
namespace Syncfusion.Maui.ProgressBar
{
    public abstract partial class ProgressBarBase : ContentView, IDrawable
    {
        public static readonly BindableProperty ProgressProperty = BindableProperty.Create(nameof(Progress), typeof(double), typeof(ProgressBarBase), 0d, coerceValue: (b, v) => ((ProgressBarBase)b).Coerce((double)v), propertyChanged: (b, o, n) => ((ProgressBarBase)b).OnProgressChanged((double)n));
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(ProgressBarBase), 0d, propertyChanged: (b, o, n) => ((ProgressBarBase)b).OnRangeChanged());
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(ProgressBarBase), 100d, propertyChanged: (b, o, n) => ((ProgressBarBase)b).OnRangeChanged());
        public static readonly BindableProperty IsIndeterminateProperty = BindableProperty.Create(nameof(IsIndeterminate), typeof(bool), typeof(ProgressBarBase), false, propertyChanged: (b, o, n) => ((ProgressBarBase)b).Redraw());
        public static readonly BindableProperty ProgressFillProperty = BindableProperty.Create(nameof(ProgressFill), typeof(Brush), typeof(ProgressBarBase), new SolidColorBrush(Colors.DodgerBlue), propertyChanged: (b, o, n) => ((ProgressBarBase)b).Redraw());
        public static readonly BindableProperty TrackFillProperty = BindableProperty.Create(nameof(TrackFill), typeof(Brush), typeof(ProgressBarBase), new SolidColorBrush(Color.FromRgba(0, 0, 0, 0.15)), propertyChanged: (b, o, n) => ((ProgressBarBase)b).Redraw());
        /// <summary>
        /// AnimationDuration is stored but nothing in this stub reads it, so each new Progress is
        /// drawn at once, whereas the vendor progress bars animate the change over this many
        /// milliseconds.
        /// </summary>
        public static readonly BindableProperty AnimationDurationProperty = BindableProperty.Create(nameof(AnimationDuration), typeof(double), typeof(ProgressBarBase), 1500d);

        internal readonly GraphicsView canvas = new GraphicsView();

        protected ProgressBarBase()
        {
            canvas.Drawable = this;
        }

        public event EventHandler<ProgressValueEventArgs> ProgressChanged;

        public event EventHandler<ProgressValueEventArgs> ProgressCompleted;

        public double Progress { get => (double)GetValue(ProgressProperty); set => SetValue(ProgressProperty, value); }
        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public bool IsIndeterminate { get => (bool)GetValue(IsIndeterminateProperty); set => SetValue(IsIndeterminateProperty, value); }
        public Brush ProgressFill { get => (Brush)GetValue(ProgressFillProperty); set => SetValue(ProgressFillProperty, value); }
        public Brush TrackFill { get => (Brush)GetValue(TrackFillProperty); set => SetValue(TrackFillProperty, value); }
        public double AnimationDuration { get => (double)GetValue(AnimationDurationProperty); set => SetValue(AnimationDurationProperty, value); }

        /// <summary>Progress as a share of the range (0..1).</summary>
        internal double Ratio => Maximum > Minimum ? (Progress - Minimum) / (Maximum - Minimum) : 0;

        internal static Color ColorOf(Brush brush, Color fallback) => (brush as SolidColorBrush)?.Color ?? fallback;

        public abstract void Draw(ICanvas canvas, RectF dirtyRect);

        internal void Redraw() => canvas.Invalidate();

        object Coerce(double value) => Math.Min(Math.Max(value, Math.Min(Minimum, Maximum)), Math.Max(Minimum, Maximum));

        void OnRangeChanged()
        {
            CoerceValue(ProgressProperty);
            Redraw();
        }

        void OnProgressChanged(double value)
        {
            Redraw();
            ProgressChanged?.Invoke(this, new ProgressValueEventArgs(value));
            if (value >= Maximum)
            {
                ProgressCompleted?.Invoke(this, new ProgressValueEventArgs(value));
            }
        }
    }

    /// <summary>The progress value a progress bar reports.</summary>
    public partial class ProgressValueEventArgs : EventArgs
    {
        public ProgressValueEventArgs(double progress)
        {
            Progress = progress;
        }

        public double Progress { get; }
    }
}
