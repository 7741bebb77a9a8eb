/*
 * Draws a shape annotation whose points are stored in relative form and converted to absolute
 * positions for drawing, hit testing and handles. Lines, arrows and poly shapes expose each stored
 * point as a handle that moves that point directly. Pen strokes have no handles. Rectangles and
 * circles use the base class's handles and hit test. While a pen stroke is drawn it grows through
 * AddStrokePoint, and OnDraw picks the primitive from the shape type and then draws the selection
 * on top.
 */
namespace Syncfusion.Maui.ImageEditor
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// A drawn shape annotation: rectangle, circle, (dotted) line or arrow, polygon, polyline or a
    /// pen stroke. Rectangles and circles keep two corner points, lines and arrows their start
    /// and end, polygons and polylines their vertices and pen strokes every point of the stroke.
    /// </summary>
    internal sealed class ShapeView : AnnotationViewBase
    {
        /// <summary>
        /// Fixed at construction; it selects the drawing, hit testing and handle behaviour.
        /// </summary>
        private readonly AnnotationShape shapeType;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShapeView"/> class.
        /// </summary>
        internal ShapeView(AnnotationsLayout owner, IImageEditor imageEditor, IToolbarActions toolbarActions, AnnotationShape shapeType, ImageEditorShapeSettings settings, IEnumerable<Point> points, object? annotationId = null)
            : base(owner, imageEditor, toolbarActions, settings, annotationId)
        {
            this.shapeType = shapeType;
            // The points are copied into a list so that strokes can be extended and handles moved
            // in place.
            this.Points = points.ToList();
        }

        public override AnnotationShape AnnotationShape => this.shapeType;

        internal override ToolbarAction ToolbarAction => ToolbarAction.Shape;

        private ImageEditorShapeSettings ShapeSettings => (ImageEditorShapeSettings)this.Settings;

        /// <summary>
        /// All six straight-line variants share the two-point drawing, hit test and handles.
        /// </summary>
        private bool IsLine => this.shapeType is AnnotationShape.Line or AnnotationShape.Arrow or AnnotationShape.DoubleArrow
            or AnnotationShape.Dotted or AnnotationShape.DottedArrow or AnnotationShape.DottedDoubleArrow;

        /// <summary>
        /// Adds a point to the pen stroke being drawn.
        /// </summary>
        internal void AddStrokePoint(Point relativePoint)
        {
            this.Points.Add(relativePoint);
            // Redraws after each added point so the stroke is shown as it grows.
            this.InvalidateDrawable();
        }

        public override bool ContainsTouchPoint(Point point)
        {
            // The stored points are converted to absolute positions before testing.
            var points = new PointCollection(this.AbsolutePoints(this.Points).ToArray());
            double thickness = this.ShapeSettings.StrokeThickness;
            // Lines, arrows, polylines and pen strokes are all tested as an open polyline, using
            // the stroke thickness.
            if (this.IsLine || this.shapeType is AnnotationShape.Polyline or AnnotationShape.Pen)
            {
                return ImageHelper.IsTouchInsidePolyLine(point, AnnotationShape.Polyline, points, thickness);
            }

            if (this.shapeType == AnnotationShape.Polygon)
            {
                // A polygon counts as hit inside its area or on its outline, so even an unfilled
                // polygon can be picked by tapping its interior.
                return ImageHelper.IsTouchInsidePolygon(point, points) || ImageHelper.IsTouchInsidePolyLine(point, AnnotationShape.Polygon, points, thickness);
            }

            // Rectangles and circles use the base test.
            return base.ContainsTouchPoint(point);
        }

        protected override ImageEditorAnnotationSettings CloneSettings()
        {
            return ImageHelper.CloneShapeSettings(this.ShapeSettings);
        }

        protected override Point[] GetHandles()
        {
            // Pen strokes get no handles, so they cannot be reshaped point by point.
            if (this.shapeType == AnnotationShape.Pen)
            {
                return Array.Empty<Point>();
            }

            // Here the handle indices equal the Points indices, which MoveHandle relies on.
            return this.IsLine || ImageHelper.IsPolyShape(this.shapeType) ? this.AbsolutePoints(this.Points).ToArray() : base.GetHandles();
        }

        protected override void MoveHandle(int handle, Point point)
        {
            if (this.IsLine || ImageHelper.IsPolyShape(this.shapeType))
            {
                // The handle index is used directly as the point index.
                this.Points[handle] = point;
            }
            else
            {
                base.MoveHandle(handle, point);
            }
        }

        protected override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            var settings = this.ShapeSettings;
            var points = this.AbsolutePoints(this.Points).ToList();
            // With no points yet, nothing is drawn, not even the selection.
            if (points.Count == 0)
            {
                return;
            }

            // The state is saved so that the stroke, fill and dash settings do not carry over into
            // DrawSelection.
            canvas.SaveState();
            // Opacity is folded into one color that both the stroke and the fill use.
            var color = ImageHelper.GetColorWithAlpha(settings.Color ?? ImageHelper.GetAnnotationDefaultColor(), settings.Opacity);
            canvas.StrokeColor = color;
            canvas.FillColor = color;
            canvas.StrokeSize = (float)settings.StrokeThickness;
            // Round caps and joins keep pen strokes and polyline corners smooth.
            canvas.StrokeLineCap = LineCap.Round;
            canvas.StrokeLineJoin = LineJoin.Round;
            // Rectangles and circles are drawn from the view's bounds, not from the points.
            var bounds = this.Bounds;
            switch (this.shapeType)
            {
                case AnnotationShape.Rectangle:
                    // Filled shapes still get their outline drawn over the fill.
                    if (settings.IsFilled)
                    {
                        canvas.FillRectangle(bounds);
                    }

                    canvas.DrawRectangle(bounds);
                    break;
                case AnnotationShape.Circle:
                    if (settings.IsFilled)
                    {
                        canvas.FillEllipse(bounds);
                    }

                    canvas.DrawEllipse(bounds);
                    break;
                case AnnotationShape.Polygon:
                case AnnotationShape.Polyline:
                // Points are joined in order; only a polygon closes back to the first point and
                // can be filled.
                case AnnotationShape.Pen:
                    var path = new PathF();
                    path.MoveTo(points[0]);
                    foreach (var point in points.Skip(1))
                    {
                        path.LineTo(point);
                    }

                    if (this.shapeType == AnnotationShape.Polygon)
                    {
                        path.Close();
                        if (settings.IsFilled)
                        {
                            canvas.FillPath(path);
                        }
                    }

                    canvas.DrawPath(path);
                    break;
                default:
                    // Line variants need a start and an end, so with one point nothing is drawn
                    // yet.
                    if (points.Count > 1)
                    {
                        this.DrawLine(canvas, points[0], points[1]);
                    }

                    break;
            }

            canvas.RestoreState();
            this.DrawSelection(canvas);
        }

        private void DrawLine(ICanvas canvas, Point start, Point end)
        {
            if (this.shapeType is AnnotationShape.Dotted or AnnotationShape.DottedArrow or AnnotationShape.DottedDoubleArrow)
            {
                // The pattern 2,2 gives equal dashes and gaps.
                canvas.StrokeDashPattern = new float[] { 2, 2 };
            }

            canvas.DrawLine(start, end);
            // The dash pattern is cleared before the arrow heads so that the heads are drawn
            // solid.
            canvas.StrokeDashPattern = null;
            if (this.shapeType is AnnotationShape.Arrow or AnnotationShape.DoubleArrow or AnnotationShape.DottedArrow or AnnotationShape.DottedDoubleArrow)
            {
                // The first head sits at the end point; double arrows get a second head at the
                // start by swapping the points.
                this.DrawArrowHead(canvas, start, end);
            }

            if (this.shapeType is AnnotationShape.DoubleArrow or AnnotationShape.DottedDoubleArrow)
            {
                this.DrawArrowHead(canvas, end, start);
            }
        }

        private void DrawArrowHead(ICanvas canvas, Point from, Point to)
        {
            // Direction of the line, pointing into the head's tip.
            double angle = Math.Atan2(to.Y - from.Y, to.X - from.X);
            // The head grows with the stroke: a thickness of 3 gives 10 + 6 = 16.
            double length = 10 + (this.ShapeSettings.StrokeThickness * 2);
            for (int side = -1; side <= 1; side += 2)
            {
                // Turning back by pi and then 30 degrees to each side gives two wings 60 degrees
                // apart. For a rightward line (angle 0) of length 16, the wings end about 13.9
                // behind the tip and 8 to either side.
                double wing = angle + Math.PI + (side * Math.PI / 6);
                canvas.DrawLine(to, new Point(to.X + (length * Math.Cos(wing)), to.Y + (length * Math.Sin(wing))));
            }
        }
    }
}
