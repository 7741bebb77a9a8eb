using Microsoft.Maui.Graphics;
using Syncfusion.Pdf;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Class for SquigglyAnnotation.
    /// </summary>
    public sealed class SquigglyAnnotation : Annotation
    {
        #region Internal Properties

        /// <summary>
        /// Gets or sets TextBoundsCollection.
        /// </summary>
        internal List<RectF> TextBoundsCollection { get; set; }

        /// <summary>
        /// Gets or sets rotation of a page.
        /// </summary>
        internal PdfPageRotateAngle Rotation { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="SquigglyAnnotation"/> class.
        /// </summary>
        /// <param name="pageIndex">The page index where the annotation added.</param>
        /// <param name="textBoundsCollection">The text bounds collection of a selected text.</param>
        /// <param name="bounds">The bounds of the squiggly annotation.</param>
        internal SquigglyAnnotation(int pageIndex, List<RectF> textBoundsCollection, RectF bounds) : base()
        {
            this.PageNumber = pageIndex;
            // The list is kept by reference; the bounds passed in are stored separately and are
            // not derived from it.
            this.TextBoundsCollection = textBoundsCollection;
            this.SetBounds(bounds);
        }

        #endregion
    }
}
