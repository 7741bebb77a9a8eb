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
            this.OldValue = (Rect)oldBounds;
            this.NewValue = (Rect)newBounds;
        }

        /// <summary>The view's bounds before the edit (a Rect).</summary>
        public object OldValue { get; }

        /// <summary>The view's bounds after the edit (a Rect).</summary>
        public object NewValue { get; }
    }

    /// <summary>Data of an erase over ink views.</summary>
    public partial class InkErasedEventArgs : EventArgs
    {
        public InkErasedEventArgs(IList<InkDrawableView> erasedInkViews, List<List<List<float>>> oldValue, List<List<List<float>>> newValue)
        {
            this.ErasedInkViews = erasedInkViews;
            this.OldValue = oldValue;
            this.NewValue = newValue;
        }

        public IList<InkDrawableView> ErasedInkViews { get; }

        /// <summary>Each erased view's strokes before the erase, in page units.</summary>
        public List<List<List<float>>> OldValue { get; }

        /// <summary>Each erased view's strokes after the erase, in page units.</summary>
        public List<List<List<float>>> NewValue { get; }
    }

    /// <summary>A drawn annotation that can be selected, moved and resized.</summary>
    public partial class InteractiveGraphicsView : SfView
    {
        /// <summary>Size of the resize handles drawn on the selection border.</summary>
        public const float BubbleSize = 10;

        readonly float initialThickness = 1;
        readonly float initialOpacity = 1;
        readonly Color initialStrokeColor = Colors.Black;
        readonly Color initialFillColor = Colors.Transparent;

        /// <summary>A view drawn with the given stroke thickness, opacity, stroke and fill colours.</summary>
        public InteractiveGraphicsView(float thickness, float opacity, Color strokeColor, Color fillColor)
            : this()
        {
            this.initialThickness = thickness;
            this.initialOpacity = opacity;
            this.initialStrokeColor = strokeColor ?? Colors.Black;
            this.initialFillColor = fillColor ?? Colors.Transparent;
        }

        public InteractiveGraphicsView()
        {
            this.DrawingOrder = DrawingOrder.AboveContent;
        }

        public bool IsSelected { get; internal set; }

        internal virtual float StrokeThickness => this.initialThickness;

        internal virtual float OriginalScale => 1;

        internal virtual Color SelectorColor => Color.FromArgb("#0078D7");

        internal virtual int OriginalZIndex => 0;

        internal virtual Color StrokeColor => this.initialStrokeColor;

        internal new virtual float Opacity => this.initialOpacity;

        internal virtual Color FillColor => this.initialFillColor;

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

        /// <summary>Start and end of a line or arrow (x1, y1, x2, y2), in view coordinates.</summary>
        public float[] LinePoints { get; set; }

        /// <summary>Solid or cloudy edges of a rectangle or polygon.</summary>
        public BorderStyle BorderStyle { get; set; }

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
                    List<PointF> points = this.LinePoints is { Length: 4 } l ? new List<PointF> { new PointF(l[0], l[1]), new PointF(l[2], l[3]) } : new List<PointF> { new PointF(r.Left, r.Top), new PointF(r.Right, r.Bottom) };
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
        readonly float thickness = 1;
        readonly float opacity = 1;
        readonly Color color = Colors.Black;
        List<List<float>> strokes = new();

        public InkDrawableView()
        {
        }

        public InkDrawableView(float thickness, float opacity, Color color)
        {
            this.thickness = thickness;
            this.opacity = opacity;
            this.color = color;
        }

        /// <summary>Whether the strokes are a handwritten signature.</summary>
        public bool IsSignature { get; set; }

        /// <summary>The strokes, each a flat list of x, y pairs in view coordinates.</summary>
        public List<List<float>> PointsCollection => this.strokes;

        internal override float StrokeThickness => this.thickness;

        internal override float Opacity => this.opacity;

        internal override Color StrokeColor => this.color;

        public void SetPointsCollection(List<List<float>> points)
        {
            this.strokes = points ?? new List<List<float>>();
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
            foreach (List<float> stroke in this.strokes)
            {
                for (int i = 3; i < stroke.Count; i += 2)
                {
                    canvas.DrawLine(stroke[i - 3], stroke[i - 2], stroke[i - 1], stroke[i]);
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
                        LinePoints = new[] { (float)this.start.X, (float)this.start.Y, (float)this.end.X, (float)this.end.Y },
                    };
                    this.OnShapeCompleted(e, view, bounds, view.LinePoints, new List<PointF> { new PointF((float)this.start.X, (float)this.start.Y), new PointF((float)this.end.X, (float)this.end.Y) });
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

        /// <summary>The stroke just finished, as a flat list of x, y pairs in view coordinates.</summary>
        protected List<float> StrokePoints { get; private set; }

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
                    this.StrokePoints = this.currentStroke?.SelectMany(p => new[] { p.X, p.Y }).ToList();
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

        public event EventHandler<AnnotationViewEventArgs> AnnotationViewAdded;

        public event EventHandler<AnnotationViewEventArgs> AnnotationViewSelected;

        public event EventHandler<AnnotationViewEventArgs> AnnotationViewDeselected;

        public event EventHandler<AnnotationViewEditedEventArgs> AnnotationViewEdited;

        public event EventHandler<PointerEventArgs> AnnotationDragBegan;

        public event EventHandler<PointerEventArgs> AnnotationDragEnded;

        public event EventHandler<InkErasedEventArgs> InkErased;

        internal virtual float ZoomFactor => 1;

        public InteractiveGraphicsView SelectedAnnotationView { get; set; }

        /// <summary>The eraser pointer while erasing; null otherwise.</summary>
        public InkEraserView InkEraserView { get; set; }

        /// <summary>Whether a drawing canvas (ink or shape) takes the touches instead of the annotation views.</summary>
        public bool IsDrawingModeOn { get; set; }

        /// <summary>Adds an annotation view at the given view bounds, at the place its z-order asks for.</summary>
        public void AddAnnotationView(View view, RectF bounds, int zOrder)
        {
            SetLayoutBounds((BindableObject)view, new Rect(bounds.X, bounds.Y, bounds.Width, bounds.Height));
            this.Children.Insert(this.GetChildIndex(zOrder), view);
        }

        /// <summary>Reports a view that has been added to the container.</summary>
        protected void OnAnnotationViewAdded(InteractiveGraphicsView view)
        {
            if (view != null)
            {
                this.AnnotationViewAdded?.Invoke(this, new AnnotationViewEventArgs(view));
            }
        }

        /// <summary>Selects a view (the previous one is deselected); with focus, the view also takes the keyboard focus.</summary>
        public void Select(InteractiveGraphicsView view, bool focus)
        {
            if (view == null || this.SelectedAnnotationView == view)
            {
                return;
            }

            this.Deselect(this.SelectedAnnotationView);
            this.SelectedAnnotationView = view;
            view.IsSelected = true;
            view.InvalidateDrawable();
            if (focus)
            {
                view.Focus();
            }

            this.AnnotationViewSelected?.Invoke(this, new AnnotationViewEventArgs(view));
        }

        /// <summary>Deselects the view if it is the selected one.</summary>
        public void Deselect(InteractiveGraphicsView view)
        {
            if (view == null || this.SelectedAnnotationView != view)
            {
                return;
            }

            this.SelectedAnnotationView = null;
            view.IsSelected = false;
            view.InvalidateDrawable();
            this.AnnotationViewDeselected?.Invoke(this, new AnnotationViewEventArgs(view));
        }

        /// <summary>Bounds of a view in this container, at the view's scale about its anchor where it is shrunk (laid out enlarged and counter-scaled).</summary>
        public RectF GetAnnotationBounds(InteractiveGraphicsView view)
        {
            Rect bounds = GetLayoutBounds((BindableObject)view);
            double scale = view.Scale < 1 ? view.Scale : 1;
            return new RectF((float)(bounds.X + bounds.Width * view.AnchorX * (1 - scale)), (float)(bounds.Y + bounds.Height * view.AnchorY * (1 - scale)), (float)(bounds.Width * scale), (float)(bounds.Height * scale));
        }

        /// <summary>The child index a stored z-order lands on: the z-order itself, kept within the children.</summary>
        public int GetChildIndex(int zOrder) => Math.Clamp(zOrder, 0, this.Children.Count);

        /// <summary>A sticky note's bounds without the counter-scaling that keeps its icon at screen size.</summary>
        public RectF GetUnscalableStickyAnnotationBounds(Rect bounds)
        {
            float zoom = this.ZoomFactor <= 0 ? 1 : this.ZoomFactor;
            return new RectF((float)bounds.X, (float)bounds.Y, (float)(bounds.Width / zoom), (float)(bounds.Height / zoom));
        }

        /// <summary>Moves or resizes a view and reports the edit.</summary>
        public void EditAnnotation(InteractiveGraphicsView view, RectF newBounds)
        {
            RectF old = this.GetAnnotationBounds(view);
            SetLayoutBounds((BindableObject)view, newBounds);
            this.AnnotationViewEdited?.Invoke(this, new AnnotationViewEditedEventArgs(view, old, newBounds));
        }

        /// <summary>Shows the eraser pointer of the given width.</summary>
        public void AddInkEraserView(float thickness)
        {
            this.RemoveInkEraserView();
            this.InkEraserView = new InkEraserView(thickness);
            SetLayoutBounds((BindableObject)this.InkEraserView, new Rect(0, 0, thickness, thickness));
            this.Children.Add(this.InkEraserView);
        }

        public void RemoveInkEraserView()
        {
            if (this.InkEraserView != null)
            {
                this.Children.Remove(this.InkEraserView);
                this.InkEraserView = null;
            }
        }

        /// <summary>
        /// Erases the points of an ink view within the eraser around the location (view units): strokes are cut where
        /// points go, the view keeps what is left, and the rest is returned in page units.
        /// </summary>
        protected List<List<float>> EraseInkPoints(PointF location, InkDrawableView view, float thickness)
        {
            float radius = Math.Max(1, thickness / 2);
            var remaining = new List<List<float>>();
            foreach (List<float> stroke in view.PointsCollection)
            {
                List<float> current = new();
                for (int i = 0; i + 1 < stroke.Count; i += 2)
                {
                    float dx = stroke[i] - location.X, dy = stroke[i + 1] - location.Y;
                    if (dx * dx + dy * dy <= radius * radius)
                    {
                        if (current.Count > 0)
                        {
                            remaining.Add(current);
                            current = new List<float>();
                        }
                    }
                    else
                    {
                        current.Add(stroke[i]);
                        current.Add(stroke[i + 1]);
                    }
                }

                if (current.Count > 0)
                {
                    remaining.Add(current);
                }
            }

            view.SetPointsCollection(remaining);
            double multiplier = this.PageSizeMultiplier <= 0 ? 1 : this.PageSizeMultiplier;
            return remaining.Select(stroke => stroke.Select(v => (float)(v / multiplier)).ToList()).ToList();
        }

        /// <summary>Erases ink around the point from every erasable ink view under it and reports the changed views.</summary>
        public void EraseInk(Point point)
        {
            float thickness = this.InkEraserView?.Thickness ?? 10;
            double multiplier = this.PageSizeMultiplier <= 0 ? 1 : this.PageSizeMultiplier;
            var erased = new List<InkDrawableView>();
            var oldValue = new List<List<List<float>>>();
            var newValue = new List<List<List<float>>>();
            foreach (InkDrawableView ink in this.Children.OfType<InkDrawableView>().ToList())
            {
                RectF area = this.GetAnnotationBounds(ink);
                area = area.Inflate(thickness / 2, thickness / 2);
                if (!area.Contains(point) || !this.CanEraseInkView(ink))
                {
                    continue;
                }

                var before = ink.PointsCollection.Select(stroke => stroke.Select(v => (float)(v / multiplier)).ToList()).ToList();
                int countBefore = ink.PointsCollection.Sum(stroke => stroke.Count);
                var after = this.EraseInkPoints(new PointF((float)point.X, (float)point.Y), ink, thickness);
                if (after.Sum(stroke => stroke.Count) != countBefore)
                {
                    erased.Add(ink);
                    oldValue.Add(before);
                    newValue.Add(after);
                }
            }

            if (erased.Count > 0)
            {
                this.InkErased?.Invoke(this, new InkErasedEventArgs(erased, oldValue, newValue));
            }
        }

        protected void OnAnnotationDragBegan(PointerEventArgs e) => this.AnnotationDragBegan?.Invoke(this, e);

        protected void OnAnnotationDragEnded(PointerEventArgs e) => this.AnnotationDragEnded?.Invoke(this, e);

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
                    this.Select(view, false);
                    return true;
                }
            }

            this.Deselect(this.SelectedAnnotationView);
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
            this.Deselect(this.SelectedAnnotationView);
            this.Children.Clear();
        }
    }
}
