using Microsoft.Maui.Graphics;
using Syncfusion.Pdf;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Primitives;
using Color = Microsoft.Maui.Graphics.Color;
using PdfBorderStyle = Syncfusion.Pdf.Interactive.PdfBorderStyle;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a highlight annotation in the PDF document.
    /// </summary>
    public sealed class HighlightAnnotation : Annotation
    {
        #region Internal Properties

        /// <summary>
        /// Gets or sets a collection of rectangles associated with text layout.
        /// </summary>
        internal List<RectF> TextBoundsCollection { get; set; }

        #endregion Internal Properties

        /// <summary>
        /// Gets or sets the rotation for highlight annotation.
        /// </summary>
        internal PdfPageRotateAngle Rotation { get; set; }

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="HighlightAnnotation"/> class.
        /// </summary>
        /// <param name="pageNumber">Indicates the page number to be highlighted.</param>
        /// <param name="textBoundsCollection">Indicates the list of rectangles to draw while rendering.</param>
        /// <param name="bounds">Bounds of the annotation.</param>
        internal HighlightAnnotation(int pageNumber, List<RectF> textBoundsCollection, RectF bounds)
        {
            PageNumber = pageNumber;
            // The list is stored as passed, not copied, so later changes by the caller show up
            // here. The bounds come separately from the bounds argument.
            this.TextBoundsCollection = textBoundsCollection;
            SetBounds(bounds);
        }

        #endregion
    }
}
