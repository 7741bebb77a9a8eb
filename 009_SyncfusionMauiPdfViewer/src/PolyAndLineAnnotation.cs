/*
 * Polygon and polyline views that only fix the shape type passed to ShapeAnnotationView, which
 * scales their point lists.
 */
using Syncfusion.Maui.Core.Annotations;

namespace Syncfusion.Maui.PdfViewer
{
    #region Polygon

    internal sealed class PolygonAnnotationView : ShapeAnnotationView
    {
        #region Constructor
        /// <summary>
        /// Passes ShapeType.Polygon; the base also maps the polygon's border style.
        /// </summary>
        internal PolygonAnnotationView(PolygonAnnotation line, AnnotationSettings annotationSettings) : base(line, Core.Annotations.ShapeType.Polygon, annotationSettings)
        {
            
        }

        #endregion

    }

    #endregion Polygon

    #region Polyline

    internal sealed class PolylineAnnotationView :ShapeAnnotationView
    {
        #region Constructor
        /// <summary>
        /// Passes ShapeType.Polyline; the base scales its points into PolylinePoints.
        /// </summary>
        internal PolylineAnnotationView(PolylineAnnotation line, AnnotationSettings annotationSettings) : base(line, Core.Annotations.ShapeType.Polyline, annotationSettings)
        {

        }

        #endregion
    }

    #endregion PolylineAnnotation
}
