// Stands in for the vendor's SfCircularProgressBar: a ring that shows Progress, with optional Content in its centre.
namespace Syncfusion.Maui.ProgressBar
{
    public partial class SfCircularProgressBar : ProgressBarBase
    {
        public static readonly BindableProperty ProgressThicknessProperty = BindableProperty.Create(nameof(ProgressThickness), typeof(double), typeof(SfCircularProgressBar), 5d, propertyChanged: (b, o, n) => ((SfCircularProgressBar)b).Redraw());
        public static readonly BindableProperty TrackThicknessProperty = BindableProperty.Create(nameof(TrackThickness), typeof(double), typeof(SfCircularProgressBar), 5d, propertyChanged: (b, o, n) => ((SfCircularProgressBar)b).Redraw());
        public SfCircularProgressBar()
        {
            // The ring is drawn behind whatever Content the bar holds.
            ControlTemplate = new ControlTemplate(() => new Grid { Children = { canvas, new ContentPresenter() } });
        }

        public double ProgressThickness { get => (double)GetValue(ProgressThicknessProperty); set => SetValue(ProgressThicknessProperty, value); }
        public double TrackThickness { get => (double)GetValue(TrackThicknessProperty); set => SetValue(TrackThicknessProperty, value); }

        public override void Draw(ICanvas canvas, RectF dirtyRect)
        {
            var thickness = (float)Math.Max(ProgressThickness, TrackThickness);
            var size = Math.Min(dirtyRect.Width, dirtyRect.Height) - thickness;
            if (size <= 0)
            {
                return;
            }

            var x = dirtyRect.Center.X - (size / 2);
            var y = dirtyRect.Center.Y - (size / 2);
            canvas.StrokeColor = ColorOf(TrackFill, Colors.LightGray);
            canvas.StrokeSize = (float)TrackThickness;
            canvas.DrawEllipse(x, y, size, size);
            // In this stub an indeterminate ring is a fixed 90-degree arc drawn once, whereas the
            // vendor control animates an indeterminate ring continuously.
            var sweep = IsIndeterminate ? 90f : (float)(360 * Ratio);
            if (sweep > 0)
            {
                canvas.StrokeColor = ColorOf(ProgressFill, Colors.DodgerBlue);
                canvas.StrokeSize = (float)ProgressThickness;
                canvas.StrokeLineCap = LineCap.Round;
                canvas.DrawArc(x, y, size, size, 90, 90 - sweep, true, false);
            }
        }
    }
}
