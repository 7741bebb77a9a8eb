// Stands in for the vendor's SfSignaturePad: a pad that records the strokes drawn on it with a pen color and thickness.
namespace Syncfusion.Maui.SignaturePad
{
    public partial class SfSignaturePad : GraphicsView, IDrawable
    {
        public static readonly BindableProperty StrokeColorProperty = BindableProperty.Create(nameof(StrokeColor), typeof(Color), typeof(SfSignaturePad), Colors.Black, propertyChanged: (b, o, n) => ((SfSignaturePad)b).Invalidate());
        /// <summary>
        /// Every stroke is drawn at this one width in this stub, whereas the vendor pad varies the
        /// line width between a minimum and a maximum stroke thickness.
        /// </summary>
        public static readonly BindableProperty StrokeThicknessProperty = BindableProperty.Create(nameof(StrokeThickness), typeof(double), typeof(SfSignaturePad), 2d, propertyChanged: (b, o, n) => ((SfSignaturePad)b).Invalidate());

        readonly List<List<PointF>> strokes = new List<List<PointF>>();

        public SfSignaturePad()
        {
            Drawable = this;
            StartInteraction += (s, e) => { DrawStarted?.Invoke(this, EventArgs.Empty); strokes.Add(e.Touches.ToList()); Invalidate(); };
            DragInteraction += (s, e) => { strokes.LastOrDefault()?.AddRange(e.Touches); Invalidate(); };
            EndInteraction += (s, e) => DrawCompleted?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler DrawStarted;

        public event EventHandler DrawCompleted;

        public Color StrokeColor { get => (Color)GetValue(StrokeColorProperty); set => SetValue(StrokeColorProperty, value); }
        public double StrokeThickness { get => (double)GetValue(StrokeThicknessProperty); set => SetValue(StrokeThicknessProperty, value); }

        /// <summary>The strokes drawn so far, each a list of points.</summary>
        public IReadOnlyList<IReadOnlyList<PointF>> Strokes => strokes;

        /// <summary>Removes every stroke.</summary>
        public void Clear()
        {
            strokes.Clear();
            Invalidate();
        }

        void IDrawable.Draw(ICanvas canvas, RectF dirtyRect)
        {
            canvas.StrokeColor = StrokeColor;
            canvas.StrokeSize = (float)StrokeThickness;
            canvas.StrokeLineCap = LineCap.Round;
            foreach (var stroke in strokes.Where(s => s.Count > 1))
            {
                var path = new PathF(stroke[0]);
                foreach (var point in stroke.Skip(1))
                {
                    path.LineTo(point);
                }

                canvas.DrawPath(path);
            }
        }
    }
}
