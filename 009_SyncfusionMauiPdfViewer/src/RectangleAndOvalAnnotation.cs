/*
 * Circle and square views that only fix the shape type passed to ShapeAnnotationView: Ellipse for
 * circles and Square for squares.
 */
using Syncfusion.Maui.Core.Annotations;

namespace Syncfusion.Maui.PdfViewer
{
    #region Circle

    internal sealed class CircleAnnotationView : ShapeAnnotationView
    {
        #region Constructor
        internal CircleAnnotationView(CircleAnnotation circle,AnnotationSettings annotationSettings) : base(circle, Core.Annotations.ShapeType.Ellipse,annotationSettings)
        {
          
        }
            
        #endregion

    }

    #endregion Circle

    #region Square

    internal sealed class SquareAnnotationView : ShapeAnnotationView
    {
        #region Constructor

        /// <summary>
        /// The base maps the square's border style; circles get no border style from it.
        /// </summary>
        internal SquareAnnotationView(SquareAnnotation square, AnnotationSettings annotationSettings) : base(square, Core.Annotations.ShapeType.Square, annotationSettings)
        {
           
        }

        #endregion
    }

    #endregion Square
}
