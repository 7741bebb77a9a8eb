using Microsoft.Maui.Graphics;
using Syncfusion.Pdf;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A text markup annotation that underlines the marked text lines.
    /// </summary>
    public sealed class UnderlineAnnotation : Annotation
    {
        /// <summary>
        /// The bounds of each marked text line, in page units.
        /// </summary>
        internal List<RectF> TextBoundsCollection { get; set; }

        internal PdfPageRotateAngle Rotation { get; set; }

        internal UnderlineAnnotation(int pageNumber, List<RectF> textBoundsCollection, RectF bounds)
        {
            PageNumber = pageNumber;
            this.TextBoundsCollection = textBoundsCollection;
            SetBounds(bounds);
        }
    }
}
