/*
 * Turns a single drag on the page canvas into a shape annotation. A press stores the start point
 * and a move stores the end point, each kept inside the canvas, and each move redraws. A release
 * or cancel that follows a move converts the points to page units and takes stroke, thickness,
 * opacity and fill from the settings for the current shape mode. It then passes a new drawable
 * view to the drawing-completed handler. The pressed and moved flags and the four-slot point
 * buffer carry state across pointer events, so a release without an earlier press and move creates
 * nothing.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Annotations;
using Syncfusion.Maui.Core.Internals;
using System;
using System.Linq;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

namespace Syncfusion.Maui.PdfViewer.Annotations
{
    /// <summary>
    /// Canvas for drawing shapes
    /// </summary>
    internal class ShapeCanvas : AnnotationCanvas
    {
        /// <summary>
        /// Gets or sets the annotation mode
        /// </summary>
        ShapeType annotationMode { get; set; }

        /// <summary>
        /// Supplies the page scale factor and the per-shape styling; it is set once in the
        /// constructor.
        /// </summary>
        AnnotationSettings settings;

        /// <summary>
        /// Holds the start x and y at indices 0 and 1 and the end x and y at indices 2 and 3, in
        /// canvas coordinates.
        /// </summary>
        float[] drawPoints = new float[4];
        float[] arrowPoints = new float[4];

        /// <summary>
        /// Initializes a new instance of the ShapeCanvas class
        /// </summary>
        public ShapeCanvas(AnnotationSettings settings) { this.settings = settings; }

        /// <summary>
        /// Used to trigger when pointer is used on the drawable canvas
        /// </summary>
        /// <param name="e"></param>
        public override void OnTouch(PointerEventArgs e)
        {
            // Canvas coordinates are divided by this on release to get page coordinates; for
            // example, with a multiplier of 2, canvas x 300 becomes page x 150.
            float pageSizeMultiplier = (float)this.settings.PageSizeMultiplier;

            switch (e.Action)
            {
                case PointerActions.Pressed:
                    float pressedX = (float)e.TouchPoint.X, pressedY = (float)e.TouchPoint.Y;
                    // Clamps the point to the range 0 to Width and 0 to Height, so a press outside
                    // the canvas starts on its edge; for example, x = -5 becomes 0.
                    pressedX = pressedX < Width ? pressedX : (float)Width;
                    pressedY = pressedY < Height ? pressedY : (float)Height;
                    pressedX = pressedX > 0 ? pressedX : 0;
                    pressedY = pressedY > 0 ? pressedY : 0;
                    this.drawPoints[0] = pressedX;
                    this.drawPoints[1] = pressedY;
                    this.IsPressed = true;
                    break;

                case PointerActions.Moved:
                    if (IsPressed)
                    {
                        IsMoved = true;
                        float movedX = (float)e.TouchPoint.X, movedY = (float)e.TouchPoint.Y;
                        // Uses the same clamping as the press, so both ends of the shape lie
                        // within the canvas.
                        movedX = movedX < Width ? movedX : (float)Width;
                        movedY = movedY < Height ? movedY : (float)Height;
                        movedX = movedX > 0 ? movedX : 0;
                        movedY = movedY > 0 ? movedY : 0;
                        drawPoints[2] = movedX;
                        drawPoints[3] = movedY;
                        InvalidateDrawable();
                        // Raised on every move while pressed, not only on the first one.
                        base.OnDragBegan(e);
                    }
                    break;
                case PointerActions.Released:
                case PointerActions.Cancelled:
                    // A tap with no movement creates no shape, but the flags are still reset
                    // below.
                    if (IsPressed && IsMoved)
                    {
                        Color color = AnnotationConstants.DefaultStrokeColor;
                        float thickness = AnnotationConstants.DefaultStrokeThickness;
                        float opacity = AnnotationConstants.DefaultOpacity;
                        Color fillColor = AnnotationConstants.DefaultFillColor;
                        // Min and max order the corners so the box has a positive size whatever
                        // the drag direction; a drag from (200,100) to (50,300) with multiplier 1
                        // gives top-left (50,100) and bottom-right (200,300).
                        float pointX0 = Math.Min(drawPoints[0], drawPoints[2]) / pageSizeMultiplier;
                        float pointY0 = Math.Min(drawPoints[1], drawPoints[3]) / pageSizeMultiplier;
                        float pointX1 = Math.Max(drawPoints[0], drawPoints[2]) / pageSizeMultiplier;
                        float pointY1 = Math.Max(drawPoints[1], drawPoints[3]) / pageSizeMultiplier;
                        // These unordered endpoints keep the drag direction, which a box made from
                        // min and max would lose.
                        float point0X = drawPoints[0] / pageSizeMultiplier;
                        float point0Y = drawPoints[1] / pageSizeMultiplier;
                        float point1X = drawPoints[2] / pageSizeMultiplier;
                        float point1Y = drawPoints[3] / pageSizeMultiplier;

                        float[] points = { point0X, point0Y, point1X, point1Y };
                        if (annotationMode == ShapeType.Square)
                        {
                            // Grows the box by the border width on every side; with width 2 the
                            // example box becomes (48,98) to (202,302), so 154 by 204.
                            pointX0 -= (float)settings.Square.BorderWidth;
                            pointY0 -= (float)settings.Square.BorderWidth;
                            pointX1 += (float)settings.Square.BorderWidth;
                            pointY1 += (float)settings.Square.BorderWidth;

                            RectF bounds = new RectF(pointX0, pointY0, pointX1 - pointX0, pointY1 - pointY0);
                            color = settings.Square.Color;
                            thickness = settings.Square.BorderWidth;
                            opacity = settings.Square.Opacity;
                            fillColor = settings.Square.FillColor;
                        }
                        else if (annotationMode == ShapeType.Circle)
                        {
                            pointX0 -= (float)settings.Circle.BorderWidth;
                            pointY0 -= (float)settings.Circle.BorderWidth;
                            pointX1 += (float)settings.Circle.BorderWidth;
                            pointY1 += (float)settings.Circle.BorderWidth;

                            RectF bounds = new RectF(pointX0, pointY0, pointX1 - pointX0, pointY1 - pointY0);
                            color = settings.Circle.Color;
                            thickness = settings.Circle.BorderWidth;
                            opacity = settings.Circle.Opacity;
                            fillColor = settings.Circle.FillColor;
                        }
                        else if (annotationMode == ShapeType.Line || annotationMode == ShapeType.Distance)
                        {
                            color = settings.Line.Color;
                            thickness = settings.Line.BorderWidth;
                            opacity = settings.Line.Opacity;
                        }
                        else if (annotationMode == ShapeType.Arrow)
                        {
                            color = settings.Arrow.Color;
                            thickness = settings.Arrow.BorderWidth;
                            opacity = settings.Arrow.Opacity;
                        }
                        if (this is ShapeCanvas)
                        {
                            // The view receives the mode and the chosen style values; any mode not
                            // matched above keeps the default constants.
                            var args = new AnnotationViewEventArgs(new ShapeDrawableView(annotationMode, thickness, opacity, color, fillColor));
                            base.OnDrawingCompleted(args);
                        }
                        InvalidateDrawable();

                        base.OnDragEnded(e);
                    }
                    // Reset on every release or cancel so the next gesture starts with a fresh
                    // press.
                    IsPressed = IsMoved = false;
                    break;
            }
        }
    }
}
