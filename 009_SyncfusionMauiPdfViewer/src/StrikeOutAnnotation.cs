using Microsoft.Maui.Graphics;
using Syncfusion.Pdf;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A text markup annotation that strikes through the marked text lines.
    /// </summary>
    public sealed class StrikeOutAnnotation : Annotation
    {
        /// <summary>
        /// The bounds of each marked text line, in page units.
        /// </summary>
        internal List<RectF> TextBoundsCollection { get; set; }

        internal PdfPageRotateAngle Rotation { get; set; }

        internal StrikeOutAnnotation(int pageNumber, List<RectF> textBoundsCollection, RectF bounds)
        {
            PageNumber = pageNumber;
            this.TextBoundsCollection = textBoundsCollection;
            SetBounds(bounds);
        }
    }
}
