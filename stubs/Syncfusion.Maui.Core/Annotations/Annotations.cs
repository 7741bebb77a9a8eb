// Stand-in for the control vendor's annotation drawing layer (Syncfusion.Maui.Core.Annotations), written from its callers in this repo.
// Generic pieces only: views that draw a shape or ink strokes, canvases that collect a drawing from
// touches, and a container that holds the views, selects them and scales them with a zoom factor.
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Core.Annotations
{
    public enum ShapeType
    {
        Line,
        Arrow,
        Rectangle,
        Square,
        Circle,
        Ellipse,
        Polygon,
        Polyline,
        PolyLine,
        Distance,
    }

    public enum BorderStyle
    {
        Solid,
        Cloudy,
    }

    /// <summary>Data of an event about one annotation view.</summary>
    public partial class AnnotationViewEventArgs : EventArgs
    {
        public AnnotationViewEventArgs(InteractiveGraphicsView annotationView)
        {
            this.AnnotationView = annotationView;
        }

        public InteractiveGraphicsView AnnotationView { get; }
    }

    /// <summary>Data of an edit (move or resize) of an annotation view.</summary>
    public partial class AnnotationViewEditedEventArgs : AnnotationViewEventArgs
    {
        public AnnotationViewEditedEventArgs(InteractiveGraphicsView annotationView, RectF oldBounds, RectF newBounds)
            : base(annotationView)
        {
            this.OldBounds = oldBounds;
            this.NewBounds = newBounds;
        }

        public RectF OldBounds { get; }

        public RectF NewBounds { get; }
    }

    /// <summary>Data of an erase over ink views.</summary>
    public partial class InkErasedEventArgs : EventArgs
    {
        public InkErasedEventArgs(IList<InkDrawableView> erasedInkViews)
        {
            this.ErasedInkViews = erasedInkViews;
        }

        public IList<InkDrawableView> ErasedInkViews { get; }
    }

    /// <summary>A drawn annotation that can be selected, moved and resized.</summary>
    public partial class InteractiveGraphicsView : SfView
    {
        /// <summary>Size of the resize handles drawn on the selection border.</summary>
        public const float BubbleSize = 10;

        public InteractiveGraphicsView()
        {
            this.DrawingOrder = DrawingOrder.AboveContent;
        }

        public bool IsSelected { get; internal set; }

        internal virtual float StrokeThickness => 1;

        internal virtual float OriginalScale => 1;

        internal virtual Color SelectorColor => Color.FromArgb("#0078D7");

        internal virtual int OriginalZIndex => 0;

        internal virtual Color StrokeColor => Colors.Black;

        internal new virtual float Opacity => 1;

        internal virtual Color FillColor => Colors.Transparent;

        internal virtual float PageMultiplier => 1;

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            if (this.IsSelected)
            {
                this.DrawSelectionBorder(canvas);
            }
        }

        /// <summary>Draws the dashed selection frame with its handles.</summary>
        protected virtual void DrawSelectionBorder(ICanvas canvas)
        {
            var rect = new RectF(BubbleSize / 2, BubbleSize / 2, (float)this.Width - BubbleSize, (float)this.Height - BubbleSize);
            canvas.StrokeColor = this.SelectorColor;
            canvas.StrokeSize = 1;
            canvas.StrokeDashPattern = new float[] { 3, 3 };
            canvas.DrawRectangle(rect);
            canvas.StrokeDashPattern = null;
            canvas.FillColor = Colors.White;
            foreach (PointF corner in new[] { new PointF(rect.Left, rect.Top), new PointF(rect.Right, rect.Top), new PointF(rect.Left, rect.Bottom), new PointF(rect.Right, rect.Bottom) })
            {
                canvas.FillCircle(corner, BubbleSize / 2);
                canvas.DrawCircle(corner, BubbleSize / 2);
            }
        }
    }

    /// <summary>An annotation drawing a shape (line, arrow, rectangle, ellipse, polygon, polyline).</summary>
    public partial class ShapeDrawableView : InteractiveGraphicsView
    {
        readonly float thickness = 1;
        readonly float opacity = 1;
        readonly Color color = Colors.Black;
        readonly Color fillColor = Colors.Transparent;

        public ShapeDrawableView()
        {
        }

        public ShapeDrawableView(ShapeType shapeType, float thickness, float opacity, Color color, Color fillColor)
        {
            this.ShapeType = shapeType;
            this.thickness = thickness;
            this.opacity = opacity;
            this.color = color;
            this.fillColor = fillColor;
        }

        public ShapeType ShapeType { get; set; }

        /// <summary>Points of a line or arrow, in view coordinates.</summary>
        public List<PointF> LinePoints { get; set; }

        /// <summary>Points of a polygon or polyline, in view coordinates.</summary>
        public List<PointF> PolylinePoints { get; set; }

        internal override float StrokeThickness => this.thickness;

        internal override float Opacity => this.opacity;

        internal override Color StrokeColor => this.color;

        internal override Color FillColor => this.fillColor;

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            float inset = this.StrokeThickness / 2;
            RectF r = dirtyRect.Inflate(-inset, -inset);
            canvas.SaveState();
            canvas.Alpha = this.Opacity;
            canvas.StrokeColor = this.StrokeColor;
            canvas.StrokeSize = this.StrokeThickness;
            canvas.FillColor = this.FillColor ?? Colors.Transparent;
            switch (this.ShapeType)
            {
                case ShapeType.Rectangle:
                case ShapeType.Square:
                    canvas.FillRectangle(r);
                    canvas.DrawRectangle(r);
                    break;
                case ShapeType.Circle:
                case ShapeType.Ellipse:
                    canvas.FillEllipse(r);
                    canvas.DrawEllipse(r);
                    break;
                case ShapeType.Polygon:
                case ShapeType.Polyline:
                case ShapeType.PolyLine:
                    DrawPoints(canvas, this.PolylinePoints, this.ShapeType == ShapeType.Polygon);
                    break;
                default:
                    List<PointF> points = this.LinePoints ?? new List<PointF> { new PointF(r.Left, r.Top), new PointF(r.Right, r.Bottom) };
                    DrawPoints(canvas, points, false);
                    break;
            }

            canvas.RestoreState();
            base.OnDraw(canvas, dirtyRect);
        }

        static void DrawPoints(ICanvas canvas, List<PointF> points, bool closed)
        {
            if (points == null || points.Count < 2)
            {
                return;
            }

            var path = new PathF(points[0]);
            for (int i = 1; i < points.Count; i++)
            {
                path.LineTo(points[i]);
            }

            if (closed)
            {
                path.Close();
                canvas.FillPath(path);
            }

            canvas.DrawPath(path);
        }
    }

    /// <summary>An annotation drawing freehand ink strokes.</summary>
    public partial class InkDrawableView : InteractiveGraphicsView
    {
        List<List<PointF>> strokes = new();

        /// <summary>The strokes, each a list of points in view coordinates.</summary>
        public List<List<PointF>> PointsCollection => this.strokes;

        public void SetPointsCollection(List<List<PointF>> points)
        {
            this.strokes = points ?? new List<List<PointF>>();
            this.InvalidateDrawable();
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            canvas.SaveState();
            canvas.Alpha = this.Opacity;
            canvas.StrokeColor = this.StrokeColor;
            canvas.StrokeSize = this.StrokeThickness;
            canvas.StrokeLineCap = LineCap.Round;
            canvas.StrokeLineJoin = LineJoin.Round;
            foreach (List<PointF> stroke in this.strokes)
            {
                for (int i = 1; i < stroke.Count; i++)
                {
                    canvas.DrawLine(stroke[i - 1], stroke[i]);
                }
            }

            canvas.RestoreState();
            base.OnDraw(canvas, dirtyRect);
        }
    }

    /// <summary>The round pointer showing where the ink eraser works.</summary>
    public partial class InkEraserView : SfView
    {
        public InkEraserView(float thickness)
        {
            this.Thickness = thickness;
            this.DrawingOrder = DrawingOrder.AboveContent;
            this.InputTransparent = true;
        }

        public float Thickness { get; set; }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            canvas.StrokeColor = Colors.Gray;
            canvas.StrokeSize = 1;
            canvas.DrawCircle(dirtyRect.Center, Math.Max(1, Math.Min(this.Thickness, Math.Min(dirtyRect.Width, dirtyRect.Height)) / 2));
        }
    }

    /// <summary>A rubber-band rectangle shown while an area is being selected.</summary>
    public partial class RectangleSelectionView : SfView
    {
        public RectangleSelectionView()
        {
            this.DrawingOrder = DrawingOrder.AboveContent;
            this.InputTransparent = true;
        }

        public RectF SelectionRect { get; set; }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            canvas.StrokeColor = Color.FromArgb("#0078D7");
            canvas.FillColor = Color.FromArgb("#330078D7");
            canvas.FillRectangle(this.SelectionRect);
            canvas.DrawRectangle(this.SelectionRect);
        }
    }

    /// <summary>A surface that turns touches into a new annotation drawing.</summary>
    public partial class AnnotationCanvas : SfView, ITouchListener
    {
        public AnnotationCanvas()
        {
            this.DrawingOrder = DrawingOrder.AboveContent;
            this.AddTouchListener(this);
        }

        public event EventHandler<AnnotationViewEventArgs> DrawingCompleted;

        public event EventHandler<PointerEventArgs> DragBegan;

        public event EventHandler<PointerEventArgs> DragEnded;

        protected virtual Color StrokeColor => Colors.Black;

        protected virtual float StrokeThickness => 1;

        protected virtual float Opacity => 1;

        public virtual void OnTouch(PointerEventArgs e)
        {
        }

        internal virtual void Reset()
        {
            this.InvalidateDrawable();
        }

        internal virtual void OnShapeCompleted(PointerEventArgs e, ShapeDrawableView drawableView, RectF bounds, float[] points, List<PointF> polylinePoints)
        {
        }

        protected virtual void OnDragBegan(PointerEventArgs e) => this.DragBegan?.Invoke(this, e);

        protected virtual void OnDragEnded(PointerEventArgs e) => this.DragEnded?.Invoke(this, e);

        protected virtual void OnDrawingCompleted(AnnotationViewEventArgs e) => this.DrawingCompleted?.Invoke(this, e);
    }

    /// <summary>A canvas drawing a shape from a drag; derived canvases finish the shape in OnShapeCompleted.</summary>
    public partial class ShapeCanvas : AnnotationCanvas
    {
        Point start;
        Point end;
        bool isDragging;

        protected virtual BorderStyle BorderStyle => BorderStyle.Solid;

        protected virtual Color FillColor => Colors.Transparent;

        public ShapeType ShapeType { get; set; } = ShapeType.Rectangle;

        public override void OnTouch(PointerEventArgs e)
        {
            switch (e.Action)
            {
                case PointerActions.Pressed:
                    this.start = this.end = e.TouchPoint;
                    this.isDragging = true;
                    this.OnDragBegan(e);
                    break;
                case PointerActions.Moved when this.isDragging:
                    this.end = e.TouchPoint;
                    this.InvalidateDrawable();
                    break;
                case PointerActions.Released when this.isDragging:
                    this.isDragging = false;
                    this.end = e.TouchPoint;
                    RectF bounds = this.CurrentBounds;
                    var view = new ShapeDrawableView(this.ShapeType, this.StrokeThickness, this.Opacity, this.StrokeColor, this.FillColor)
                    {
                        LinePoints = new List<PointF> { new PointF((float)this.start.X, (float)this.start.Y), new PointF((float)this.end.X, (float)this.end.Y) },
                    };
                    this.OnShapeCompleted(e, view, bounds, new[] { (float)this.start.X, (float)this.start.Y, (float)this.end.X, (float)this.end.Y }, view.LinePoints);
                    this.OnDrawingCompleted(new AnnotationViewEventArgs(view));
                    this.OnDragEnded(e);
                    this.InvalidateDrawable();
                    break;
            }
        }

        RectF CurrentBounds => new RectF(
            (float)Math.Min(this.start.X, this.end.X),
            (float)Math.Min(this.start.Y, this.end.Y),
            (float)Math.Abs(this.end.X - this.start.X),
            (float)Math.Abs(this.end.Y - this.start.Y));

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            if (!this.isDragging)
            {
                return;
            }

            canvas.Alpha = this.Opacity;
            canvas.StrokeColor = this.StrokeColor;
            canvas.StrokeSize = this.StrokeThickness;
            if (this.ShapeType == ShapeType.Circle || this.ShapeType == ShapeType.Ellipse)
            {
                canvas.DrawEllipse(this.CurrentBounds);
            }
            else if (this.ShapeType == ShapeType.Rectangle || this.ShapeType == ShapeType.Square)
            {
                canvas.DrawRectangle(this.CurrentBounds);
            }
            else
            {
                canvas.DrawLine(this.start, this.end);
            }
        }
    }

    /// <summary>A canvas collecting freehand ink strokes.</summary>
    public partial class InkCanvas : AnnotationCanvas
    {
        readonly List<List<PointF>> strokes = new();
        List<PointF> currentStroke;

        public List<List<PointF>> Strokes => this.strokes;

        public override void OnTouch(PointerEventArgs e)
        {
            var point = new PointF((float)e.TouchPoint.X, (float)e.TouchPoint.Y);
            switch (e.Action)
            {
                case PointerActions.Pressed:
                    this.currentStroke = new List<PointF> { point };
                    this.strokes.Add(this.currentStroke);
                    this.OnDragBegan(e);
                    break;
                case PointerActions.Moved:
                    this.currentStroke?.Add(point);
                    this.InvalidateDrawable();
                    break;
                case PointerActions.Released:
                    this.currentStroke = null;
                    this.OnSingleStrokeCompleted(e);
                    this.OnDragEnded(e);
                    break;
            }
        }

        internal virtual void OnSingleStrokeCompleted(PointerEventArgs e, InkDrawableView drawableView = null)
        {
        }

        internal override void Reset()
        {
            this.strokes.Clear();
            this.currentStroke = null;
            base.Reset();
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            canvas.Alpha = this.Opacity;
            canvas.StrokeColor = this.StrokeColor;
            canvas.StrokeSize = this.StrokeThickness;
            canvas.StrokeLineCap = LineCap.Round;
            foreach (List<PointF> stroke in this.strokes)
            {
                for (int i = 1; i < stroke.Count; i++)
                {
                    canvas.DrawLine(stroke[i - 1], stroke[i]);
                }
            }
        }
    }

    /// <summary>
    /// Holds annotation views at their bounds (scaled by <see cref="ZoomFactor"/>), selects one
    /// on tap and raises events as views are added, selected, edited or erased.
    /// </summary>
    public partial class AnnotationContainer : AbsoluteLayout, ITouchListener
    {
        public AnnotationContainer()
        {
            this.AddTouchListener(this);
        }

        public event EventHandler<AnnotationViewEventArgs> AnnotationAdded;

        public event EventHandler<AnnotationViewEventArgs> AnnotationSelected;

        public event EventHandler<AnnotationViewEventArgs> AnnotationDeselected;

        public event EventHandler<AnnotationViewEditedEventArgs> AnnotationEdited;

        public event EventHandler<InkErasedEventArgs> InkErased;

        internal virtual float ZoomFactor => 1;

        public InteractiveGraphicsView SelectedView { get; private set; }

        /// <summary>The eraser pointer while erasing; null otherwise.</summary>
        public InkEraserView InkEraserView { get; set; }

        /// <summary>Adds an annotation view at the given unscaled bounds.</summary>
        public void AddAnnotation(InteractiveGraphicsView view, RectF bounds)
        {
            SetLayoutBounds((BindableObject)view, new Rect(bounds.X * this.ZoomFactor, bounds.Y * this.ZoomFactor, bounds.Width * this.ZoomFactor, bounds.Height * this.ZoomFactor));
            this.Children.Add(view);
            this.AnnotationAdded?.Invoke(this, new AnnotationViewEventArgs(view));
        }

        public void SelectAnnotation(InteractiveGraphicsView view)
        {
            if (this.SelectedView == view)
            {
                return;
            }

            this.DeselectAnnotation();
            if (view != null)
            {
                this.SelectedView = view;
                view.IsSelected = true;
                view.InvalidateDrawable();
                this.AnnotationSelected?.Invoke(this, new AnnotationViewEventArgs(view));
            }
        }

        public void DeselectAnnotation()
        {
            InteractiveGraphicsView view = this.SelectedView;
            if (view == null)
            {
                return;
            }

            this.SelectedView = null;
            view.IsSelected = false;
            view.InvalidateDrawable();
            this.AnnotationDeselected?.Invoke(this, new AnnotationViewEventArgs(view));
        }

        /// <summary>Bounds of a view in this container.</summary>
        public RectF GetAnnotationBounds(InteractiveGraphicsView view)
        {
            Rect bounds = GetLayoutBounds((BindableObject)view);
            return new RectF((float)bounds.X, (float)bounds.Y, (float)bounds.Width, (float)bounds.Height);
        }

        /// <summary>Index of a child view, or -1.</summary>
        public int GetChildIndex(IView child) => this.Children.IndexOf(child);

        /// <summary>Moves or resizes a view and reports the edit.</summary>
        public void EditAnnotation(InteractiveGraphicsView view, RectF newBounds)
        {
            RectF old = this.GetAnnotationBounds(view);
            SetLayoutBounds((BindableObject)view, newBounds);
            this.AnnotationEdited?.Invoke(this, new AnnotationViewEditedEventArgs(view, old, newBounds));
        }

        /// <summary>Removes the ink views the eraser touched and reports them.</summary>
        public void EraseInk(Point point)
        {
            var erased = new List<InkDrawableView>();
            foreach (InkDrawableView ink in this.Children.OfType<InkDrawableView>().ToList())
            {
                if (this.GetAnnotationBounds(ink).Contains(point) && this.CanEraseInkView(ink))
                {
                    this.Children.Remove(ink);
                    erased.Add(ink);
                }
            }

            if (erased.Count > 0)
            {
                this.InkErased?.Invoke(this, new InkErasedEventArgs(erased));
            }
        }

        internal virtual bool IsZooming => false;

        internal virtual double PageSizeMultiplier => 1;

        internal virtual bool CanMoveSelectedAnnotation => true;

        internal virtual bool CanResizeSelectedAnnotation => true;

        internal virtual Size AnnotationMaxSize => new Size(double.PositiveInfinity, double.PositiveInfinity);

        internal virtual Size AnnotationMinimumSize => new Size(10, 10);

        internal virtual bool IsStylusMode => false;

        /// <summary>Width over height kept while resizing; 1 leaves the sides free.</summary>
        internal virtual float SelectedAnnotationAspectRatio => 1;

        internal virtual bool CanEraseInkView(InteractiveGraphicsView child) => true;

        internal virtual bool CanSelectAnnotationOnTap(IView child, Point point) => child is InteractiveGraphicsView view && view.IsEnabled && view.IsVisible;

        /// <summary>Selects the topmost annotation under the tap; false when none is there.</summary>
        internal virtual bool OnTapToSelect(TapEventArgs e)
        {
            for (int i = this.Children.Count - 1; i >= 0; i--)
            {
                if (this.Children[i] is InteractiveGraphicsView view && this.GetAnnotationBounds(view).Contains(e.TapPoint) && this.CanSelectAnnotationOnTap(view, e.TapPoint))
                {
                    this.SelectAnnotation(view);
                    return true;
                }
            }

            this.DeselectAnnotation();
            return false;
        }

        public virtual void OnTouch(PointerEventArgs e)
        {
            if (this.InkEraserView != null && (e.Action == PointerActions.Pressed || e.Action == PointerActions.Moved))
            {
                this.EraseInk(e.TouchPoint);
            }
        }

        /// <summary>Removes every annotation view.</summary>
        public void Clear()
        {
            this.DeselectAnnotation();
            this.Children.Clear();
        }
    }
}
