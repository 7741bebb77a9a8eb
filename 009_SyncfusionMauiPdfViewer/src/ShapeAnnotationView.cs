/*
 * Adapts shape annotations to the shared shape drawable. The constructor scales the annotation's
 * geometry by PageSizeMultiplier into view units: the first four line values, or the polyline and
 * polygon point lists. It also converts the border style for polygons and squares. Color, fill,
 * opacity, z-order and selector color are read live from the annotation and settings. The zoom
 * factor falls back to a constant until AssignViewportManager supplies a manager.
 */
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Annotations;

namespace Syncfusion.Maui.PdfViewer
{
    internal class ShapeAnnotationView : ShapeDrawableView, IAnnotationView
    {
        #region Fields
        private  AnnotationSettings? annotationSettings;
        private ViewportManager? m_viewportManager;

        #endregion

        #region Properties

        /// <summary>
        /// Falls back to AnnotationConstants.PageSizeMultiplier when no settings are present.
        /// </summary>
        internal override float PageMultiplier => (float)(annotationSettings?.PageSizeMultiplier ?? AnnotationConstants.PageSizeMultiplier);
        
        private double viewPortZoomFactor
        {
            get
            {
                if (m_viewportManager == null)
                {
                    return AnnotationConstants.ZoomFactor;
                }
                else
                {
                    return m_viewportManager.ZoomFactor;
                }
            }
        }        

        internal override Color SelectorColor
        {
            get
            {
                if (annotationSettings != null)
                {
                    // Annotations that the settings do not allow to be edited show the locked
                    // selector color.
                    return annotationSettings.CanEdit(Annotation) ? annotationSettings.Selector.Color : annotationSettings.Selector.LockedColor;
                }
                else
                {
                        return Colors.Transparent;
                }
            }
        }  

        internal override int OriginalZIndex
        {
            get
            {
                return Annotation.ZOrder;
            }
        }

        public Annotation Annotation { get; set; }
        internal override Color StrokeColor => Annotation.Color;
        internal override float Opacity => Annotation.Opacity;
        internal override Color FillColor => Annotation.FillColor;
        /// <summary>
        /// Stroke width in view units; BorderWidth 2 with multiplier 1.5 gives 3, and any
        /// annotation that is not a ShapeAnnotation gives 0.
        /// </summary>
        internal override float StrokeThickness => Annotation is ShapeAnnotation shape1 ? (float)shape1.BorderWidth * (float)(annotationSettings?.PageSizeMultiplier ?? AnnotationConstants.PageSizeMultiplier) : 0;
        internal override float OriginalScale { get { return (float)viewPortZoomFactor; } }

        #endregion

        #region Constructors

        /// <summary>
        /// The base receives the unscaled BorderWidth. Annotation must be assigned before
        /// SetAutomationId, which reads its type.
        /// </summary>
        internal ShapeAnnotationView(ShapeAnnotation annotation, Core.Annotations.ShapeType shapeType, AnnotationSettings settings) : base(shapeType, annotation.BorderWidth, annotation.Opacity, annotation.Color, annotation.FillColor)
        {
            this.Annotation = annotation;
            AnchorX = 0;
            AnchorY = 0;
            SetAutomationId();
            annotationSettings = settings;
            double multiplier = settings?.PageSizeMultiplier ?? AnnotationConstants.PageSizeMultiplier;
            if (annotation is LineAnnotation line)
            {
                // Each of the first four values of line.Points is multiplied by the multiplier;
                // with multiplier 2, values 10, 20, 30, 40 become 20, 40, 60, 80.
                this.LinePoints = new float[] { (float)(line.Points[0] * multiplier), (float)(line.Points[1] * multiplier), (float)(line.Points[2] * multiplier), (float)(line.Points[3] * multiplier) };
            }
            else if (annotation is PolylineAnnotation polyLine)
            {
                List<PointF> polyPoints = new();
                for (int i1 = 0; i1 < polyLine?.Points.Count; i1++)
                {
                    polyPoints.Add(new PointF((float)(polyLine.Points[i1].X * multiplier), (float)(polyLine.Points[i1].Y * multiplier)));
                }
                this.PolylinePoints = polyPoints;
            }
            else if (annotation is PolygonAnnotation polyGon)
            {
                // Border style must be converted into the drawable's own enum before assignment.
                this.BorderStyle = ConvertBorderStyle(polyGon.BorderStyle);
                if (polyGon is PolygonAnnotation polyg)
                {
                    List<PointF> points = new();
                    for (int i1 = 0; i1 < polyg?.Points.Count; i1++)
                    {
                        points.Add(new PointF((float)(polyg.Points[i1].X * multiplier), (float)(polyg.Points[i1].Y * multiplier)));
                    }
                    this.PolylinePoints = points;
                }
            }
            else if (annotation is SquareAnnotation squareAnnotation)
            {
                this.BorderStyle = ConvertBorderStyle(squareAnnotation.BorderStyle);
            }
        }
        /// <summary>
        /// Uses the annotation's type name with the Syncfusion.Maui.PdfViewer. prefix removed. An
        /// AutomationId that is already set is kept.
        /// </summary>
        public void SetAutomationId()
        {
            if (string.IsNullOrEmpty(AutomationId))
            {
                AutomationId = Annotation.GetType().ToString().Replace($"{nameof(Syncfusion)}.{nameof(Maui)}.{nameof(PdfViewer)}.", string.Empty);
            }
        }

        internal void AssignViewportManager(ViewportManager viewportManager)
        {
            m_viewportManager = viewportManager;
        }

        /// <summary>
        /// Maps Solid and Cloudy to their drawable counterparts; any other value yields Solid.
        /// </summary>
        internal Core.Annotations.BorderStyle ConvertBorderStyle(Syncfusion.Maui.PdfViewer.BorderStyle borderStyle)
        {
            Core.Annotations.BorderStyle style = Core.Annotations.BorderStyle.Solid;
            switch (borderStyle)
            {
                case Syncfusion.Maui.PdfViewer.BorderStyle.Solid:
                    style = Core.Annotations.BorderStyle.Solid;
                    break;
                case Syncfusion.Maui.PdfViewer.BorderStyle.Cloudy:
                    style = Core.Annotations.BorderStyle.Cloudy;
                    break;
            }
            return style;
        }
        #endregion
    }
}
