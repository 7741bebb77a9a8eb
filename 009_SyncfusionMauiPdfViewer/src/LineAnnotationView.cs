/*
 * Line annotation view; all drawing and scaling come from ShapeAnnotationView, with the shape type
 * chosen by the caller.
 */
using Syncfusion.Maui.Core.Annotations;

namespace Syncfusion.Maui.PdfViewer
{
    #region Line
    internal sealed class LineAnnotationView : ShapeAnnotationView
    {
        #region Constructor

        internal LineAnnotationView(LineAnnotation line, Core.Annotations.ShapeType shapeType, AnnotationSettings annotationSettings) : base(line,shapeType, annotationSettings)
        {

        }

        #endregion

    }

    #endregion Line

}
