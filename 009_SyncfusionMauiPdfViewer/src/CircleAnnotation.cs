using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a CircleAnnotation in the PDF document.
    /// A circle annotation is represented in the <see cref="PdfViewer"/> by a circle.
    /// </summary>
    public sealed class CircleAnnotation : ShapeAnnotation
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CircleAnnotation"/> class.
        /// </summary>        
        /// <param name="bounds">Specifies the bounds of the annotation.</param>
        /// <param name="pageNumber">Specifies the page on which the annotation is to be added.</param>
        public CircleAnnotation(RectF bounds, int pageNumber)
        {
            // Bounds go through SetBounds instead of a direct assignment, so the shape base class
            // handles them in one place.
            SetBounds(bounds);
            this.PageNumber = pageNumber;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CircleAnnotation"/> class.
        /// </summary>
        /// <param name="bounds">Specifies the bounds of the annotation.</param>
        internal CircleAnnotation(RectF bounds)
        {
            // This internal overload leaves PageNumber at its default, so the caller must set the
            // page before the annotation is used.
            SetBounds(bounds);
        }
    }
}
