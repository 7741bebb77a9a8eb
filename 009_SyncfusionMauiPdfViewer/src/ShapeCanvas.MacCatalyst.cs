/*
 * Draws shape annotations on a page canvas and turns each finished shape into a page-space
 * annotation. The current ShapeType picks one shape's settings from the shared AnnotationSettings.
 * The stroke, fill, opacity and border-style overrides read from those settings and fall back to
 * AnnotationConstants defaults when no shape settings apply. When drawing ends, OnShapeCompleted
 * divides view coordinates by PageSizeMultiplier, builds the matching annotation, raises
 * AnnotationDrawingCompleted, and then redraws and ends the drag. Polyline and polygon taps are
 * checked and reset through the PdfPageView two levels up the parent chain.
 */
using Syncfusion.Maui.Core.Internals;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Platform;
using System;
using System.Collections.Generic;
using PointerEventArgs = Syncfusion.Maui.Core.Internals.PointerEventArgs;

namespace Syncfusion.Maui.PdfViewer
{
    #region ShapeCanvas
    internal sealed class ShapeCanvasExt : Syncfusion.Maui.Core.Annotations.ShapeCanvas
    {
        #region Fields
        /// <summary>
        /// Shared settings given by the constructor; the members below dereference it with ! and so
        /// rely on it being non-null.
        /// </summary>
        private AnnotationSettings? settings;

        /// <summary>
        /// Event raised when shape annotation drawing is added.
        /// </summary>
        internal event EventHandler<AnnotationEventArgs>? AnnotationDrawingCompleted;
        #endregion

        #region Properties

        /// <summary>
        /// Maps ShapeType to its own settings instance for Square, Circle, Line, Arrow, Polyline
        /// and Polygon; any other type yields null, which sends the overrides below to their
        /// constant defaults.
        /// </summary>
        private AnnotationAppearanceSettings? AppearanceSettings
        {
            get
            {
                switch (this.ShapeType)
                {
                    case Core.Annotations.ShapeType.Square:
                        return settings!.Square;
                    case Core.Annotations.ShapeType.Circle:
                        return settings!.Circle;
                    case Core.Annotations.ShapeType.Line:
                        return settings!.Line;
                    case Core.Annotations.ShapeType.Arrow:
                        return settings!.Arrow;
                    case Core.Annotations.ShapeType.Polyline:
                        return settings!.Polyline;
                    case Core.Annotations.ShapeType.Polygon:
                        return settings!.Polygon;
                    default:
                        return null;
                }
            }
        }

        protected sealed override Color StrokeColor => AppearanceSettings == null ? AnnotationConstants.DefaultStrokeColor : AppearanceSettings.Color;

        protected sealed override float StrokeThickness
        {
            get
            {
                if (this.AppearanceSettings is ShapeAnnotationSettings stroke)
                {
                    
                    // View-scale width is BorderWidth times the multiplier, so a width of 4 at
                    // multiplier 0.5 draws 2 units wide.
                    return (stroke.BorderWidth * (float)settings!.PageSizeMultiplier);
                }
                else
                {
                    return AnnotationConstants.DefaultStrokeThickness;
                }
            }
        }

        protected sealed override float Opacity => AppearanceSettings?.Opacity ?? AnnotationConstants.DefaultOpacity;

        protected sealed override Color FillColor
        {
            get
            {
                if (this.AppearanceSettings is ShapeAnnotationSettings fill)
                {
                    return fill.FillColor;
                }
                else
                {
                    return AnnotationConstants.DefaultFillColor;
                }

            }
        }

        protected sealed override Core.Annotations.BorderStyle BorderStyle
        {
            get
            {
                if (this.AppearanceSettings is ShapeAnnotationSettings borderStyle)
                {
                    // The cast keeps the underlying enum value, so the two BorderStyle enums must
                    // use matching values.
                    return (Core.Annotations.BorderStyle)borderStyle.BorderStyle;
                }
                else
                {
                    return (Core.Annotations.BorderStyle)AnnotationConstants.DefaultBorderStyle;
                }
            }
        }

        #endregion

        #region Constructor

        internal ShapeCanvasExt(AnnotationSettings settings, Core.Annotations.ShapeType shapeType)
        {
            this.settings = settings;
            this.ShapeType = shapeType;
        }
        #endregion

        #region Methods
#nullable disable
        /// <summary>
        /// The page view checks against its own page number first, and the status is read only
        /// after that check has run. Returns false when the grandparent is not a PdfPageView.
        /// </summary>
        internal sealed override bool IsTappedOnSamePage(TapEventArgs e)
        {
            if (Parent?.Parent is PdfPageView pageView)
            {
                pageView.CheckPolylineOrPolygonTappedOnSamePage(pageView.PageNumber);
                return pageView.GetPolylineOrPolygonTappedStatus();
            }

            return false;
        }

        internal sealed override void ResetTappedPageNumber(TapEventArgs e)
        {
            if (this.Parent.Parent is PdfPageView pageView)
            {
                pageView.ResetPolylineAndPolygonStatus();
            }
        }

        internal sealed override void OnShapeCompleted(PointerEventArgs e, Core.Annotations.ShapeDrawableView drawableView, RectF bounds, float[] points, List<PointF> pointsCollection)
        {
            #region Fields
            ShapeAnnotation? annotation = null;
            var pageSizeMultiplier = (float)settings!.PageSizeMultiplier;
            // Scales the view rectangle back to page size; for example, Left 200 and Width 80 at
            // multiplier 2 become 100 and 40. The multiplier must be nonzero, or the float
            // division yields infinities or NaN.
            var updatedBounds = new Microsoft.Maui.Graphics.RectF(bounds.Left / pageSizeMultiplier, bounds.Top / pageSizeMultiplier, bounds.Width / pageSizeMultiplier, bounds.Height / pageSizeMultiplier);
            // Reads four entries for every shape type, so points must hold at least four values
            // even for squares and circles.
            var updatedPoints = new float[] { points[0] / pageSizeMultiplier, points[1] / pageSizeMultiplier, points[2] / pageSizeMultiplier, points[3] / pageSizeMultiplier };
            var updatedPointsCollection = new List<PointF>();
            #endregion

            #region Implementation

            //convert points based on the page size multiplier
            for (int i = 0; i < pointsCollection?.Count; i++)
            {
                updatedPointsCollection.Add(new PointF(pointsCollection[i].X / pageSizeMultiplier, pointsCollection[i].Y / pageSizeMultiplier));
            }

            // A ShapeType outside these six cases leaves annotation null. The setters below are
            // then skipped, but the event still fires with a null Annotation.
            switch (this.ShapeType)
            {
                case Core.Annotations.ShapeType.Square:
                    annotation = new SquareAnnotation(updatedBounds);
                    break;
                case Core.Annotations.ShapeType.Circle:
                    annotation = new CircleAnnotation(updatedBounds);
                    break;
                case Core.Annotations.ShapeType.Line:
                    annotation = new LineAnnotation(updatedPoints, (StrokeThickness / pageSizeMultiplier), LineEndingStyle.None);
                    break;
                case Core.Annotations.ShapeType.Arrow:
                    annotation = new LineAnnotation(updatedPoints, (StrokeThickness / pageSizeMultiplier), LineEndingStyle.Open);
                    break;
                case Core.Annotations.ShapeType.Polyline:
                    annotation = new PolylineAnnotation(updatedPointsCollection, StrokeThickness);
                    break;
                case Core.Annotations.ShapeType.Polygon:
                    annotation = new PolygonAnnotation(updatedPointsCollection, StrokeThickness);
                    break;
            }

            annotation?.SetColor(StrokeColor);

            if (annotation != null)
            {
                // Every created annotation ends with the unscaled BorderWidth, because dividing
                // StrokeThickness by the multiplier undoes the scaling; for example, 3 at
                // multiplier 1.5 gives back 2.
                annotation.SetThickness(StrokeThickness / pageSizeMultiplier);
            }

            annotation?.SetFillColor(FillColor);
            annotation?.SetOpacity(Opacity);
            // Only polygon and square annotations receive the border style here; no border style
            // is set on circles, lines or polylines in this method.
            if (annotation is PolygonAnnotation polygonAnnotation)
            {
                polygonAnnotation.SetBorderStyleWithoutNotification((BorderStyle)this.BorderStyle);
            }
            if (annotation is SquareAnnotation squareAnnotation)
            {
                squareAnnotation.SetBorderStyleWithoutNotification((BorderStyle)this.BorderStyle);
            }
            AnnotationEventArgs args = new AnnotationEventArgs(annotation);
            AnnotationDrawingCompleted?.Invoke(this, args);
            // Redrawing and ending the drag come after listeners have handled the new annotation.
            base.InvalidateDrawable();
            base.OnDragEnded(e);
            #endregion
        }
#nullable enable
        #endregion
    }
    #endregion
}
