// Stands in for the vendor's SfRadialGauge: draws its radial axes with their colored ranges and needle pointers.
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.Gauges
{
    [ContentProperty(nameof(Axes))]
    public partial class SfRadialGauge : ContentView, IDrawable
    {
        readonly GraphicsView canvas = new GraphicsView { MinimumHeightRequest = 120, MinimumWidthRequest = 120 };

        public SfRadialGauge()
        {
            canvas.Drawable = this;
            Axes = new ObservableCollection<RadialAxis>();
            Axes.CollectionChanged += (s, e) =>
            {
                foreach (var axis in Axes)
                {
                    axis.Owner = this;
                    SetInheritedBindingContext(axis, BindingContext);
                }

                canvas.Invalidate();
            };
            Content = canvas;
        }

        public ObservableCollection<RadialAxis> Axes { get; }

        internal void Redraw() => canvas.Invalidate();

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            foreach (var axis in Axes)
            {
                axis.SetContext(BindingContext);
            }
        }

        void IDrawable.Draw(ICanvas canvas, RectF dirtyRect)
        {
            var size = Math.Min(dirtyRect.Width, dirtyRect.Height) - 20;
            if (size <= 0)
            {
                return;
            }

            var box = new RectF(dirtyRect.Center.X - (size / 2), dirtyRect.Center.Y - (size / 2), size, size);
            foreach (var axis in Axes)
            {
                axis.Draw(canvas, box);
            }
        }
    }

    /// <summary>A circular scale from Minimum to Maximum swept from StartAngle to EndAngle (clockwise, 0 = 3 o'clock).</summary>
    public partial class RadialAxis : BindableObject
    {
        public static readonly BindableProperty MinimumProperty = BindableProperty.Create(nameof(Minimum), typeof(double), typeof(RadialAxis), 0d, propertyChanged: (b, o, n) => ((RadialAxis)b).Owner?.Redraw());
        public static readonly BindableProperty MaximumProperty = BindableProperty.Create(nameof(Maximum), typeof(double), typeof(RadialAxis), 100d, propertyChanged: (b, o, n) => ((RadialAxis)b).Owner?.Redraw());
        public static readonly BindableProperty IntervalProperty = BindableProperty.Create(nameof(Interval), typeof(double), typeof(RadialAxis), 10d, propertyChanged: (b, o, n) => ((RadialAxis)b).Owner?.Redraw());
        /// <summary>
        /// Changing StartAngle or EndAngle does not redraw the gauge in this stub, unlike the
        /// vendor's axis, which updates when they change.
        /// </summary>
        public static readonly BindableProperty StartAngleProperty = BindableProperty.Create(nameof(StartAngle), typeof(double), typeof(RadialAxis), 130d);
        public static readonly BindableProperty EndAngleProperty = BindableProperty.Create(nameof(EndAngle), typeof(double), typeof(RadialAxis), 50d);

        public RadialAxis()
        {
            Pointers = new ObservableCollection<NeedlePointer>();
            Ranges = new ObservableCollection<RadialRange>();
            Pointers.CollectionChanged += (s, e) => Attach();
            Ranges.CollectionChanged += (s, e) => Attach();
        }

        public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
        public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
        public double Interval { get => (double)GetValue(IntervalProperty); set => SetValue(IntervalProperty, value); }
        public double StartAngle { get => (double)GetValue(StartAngleProperty); set => SetValue(StartAngleProperty, value); }
        public double EndAngle { get => (double)GetValue(EndAngleProperty); set => SetValue(EndAngleProperty, value); }

        public ObservableCollection<NeedlePointer> Pointers { get; }

        public ObservableCollection<RadialRange> Ranges { get; }

        internal SfRadialGauge Owner { get; set; }

        /// <summary>Sweep of the axis in degrees.</summary>
        internal double Sweep => ((EndAngle - StartAngle) + 360) % 360 == 0 ? 360 : ((EndAngle - StartAngle) + 360) % 360;

        /// <summary>Angle (degrees, clockwise from 3 o'clock) of a value on this axis.</summary>
        internal double AngleOf(double value)
        {
            var range = Maximum - Minimum;
            var ratio = range > 0 ? Math.Min(Math.Max((value - Minimum) / range, 0), 1) : 0;
            return StartAngle + (Sweep * ratio);
        }

        internal void SetContext(object context)
        {
            SetInheritedBindingContext(this, context);
            Attach();
        }

        /// <summary>
        /// Only the axis arc, ranges and needles are drawn, with fixed stroke sizes and colors, and
        /// no ticks or labels, so Interval only triggers a redraw, unlike the vendor's gauge, whose
        /// axis shows ticks and labels by default.
        /// </summary>
        internal void Draw(ICanvas canvas, RectF box)
        {
            canvas.StrokeSize = 10;
            canvas.StrokeColor = Colors.LightGray;
            DrawArc(canvas, box, Minimum, Maximum);
            foreach (var range in Ranges)
            {
                canvas.StrokeColor = (range.Fill as SolidColorBrush)?.Color ?? Colors.Gray;
                DrawArc(canvas, box, range.StartValue, range.EndValue);
            }

            foreach (var pointer in Pointers)
            {
                var angle = AngleOf(pointer.Value) * Math.PI / 180;
                var length = box.Width / 2 * 0.8f;
                canvas.StrokeColor = Colors.Black;
                canvas.StrokeSize = 3;
                canvas.DrawLine(box.Center.X, box.Center.Y, box.Center.X + (float)(Math.Cos(angle) * length), box.Center.Y + (float)(Math.Sin(angle) * length));
                canvas.FillColor = Colors.Black;
                canvas.FillCircle(box.Center.X, box.Center.Y, 5);
            }
        }

        void DrawArc(ICanvas canvas, RectF box, double from, double to)
        {
            // ICanvas measures angles counter-clockwise, the axis clockwise.
            canvas.DrawArc(box.X, box.Y, box.Width, box.Height, (float)-AngleOf(from), (float)-AngleOf(to), true, false);
        }

        void Attach()
        {
            foreach (var pointer in Pointers)
            {
                pointer.Axis = this;
                SetInheritedBindingContext(pointer, BindingContext);
            }

            foreach (var range in Ranges)
            {
                range.Axis = this;
                SetInheritedBindingContext(range, BindingContext);
            }

            Owner?.Redraw();
        }
    }

    /// <summary>A needle that points at Value on its axis.</summary>
    public partial class NeedlePointer : BindableObject
    {
        public static readonly BindableProperty ValueProperty = BindableProperty.Create(nameof(Value), typeof(double), typeof(NeedlePointer), 0d, propertyChanged: (b, o, n) => ((NeedlePointer)b).Axis?.Owner?.Redraw());

        public double Value { get => (double)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }

        internal RadialAxis Axis { get; set; }
    }

    /// <summary>A colored band of the axis from StartValue to EndValue.</summary>
    public partial class RadialRange : BindableObject
    {
        public static readonly BindableProperty StartValueProperty = BindableProperty.Create(nameof(StartValue), typeof(double), typeof(RadialRange), 0d, propertyChanged: (b, o, n) => ((RadialRange)b).Axis?.Owner?.Redraw());
        public static readonly BindableProperty EndValueProperty = BindableProperty.Create(nameof(EndValue), typeof(double), typeof(RadialRange), 0d, propertyChanged: (b, o, n) => ((RadialRange)b).Axis?.Owner?.Redraw());
        public static readonly BindableProperty FillProperty = BindableProperty.Create(nameof(Fill), typeof(Brush), typeof(RadialRange), null, propertyChanged: (b, o, n) => ((RadialRange)b).Axis?.Owner?.Redraw());

        public double StartValue { get => (double)GetValue(StartValueProperty); set => SetValue(StartValueProperty, value); }
        public double EndValue { get => (double)GetValue(EndValueProperty); set => SetValue(EndValueProperty, value); }
        public Brush Fill { get => (Brush)GetValue(FillProperty); set => SetValue(FillProperty, value); }

        internal RadialAxis Axis { get; set; }
    }
}
