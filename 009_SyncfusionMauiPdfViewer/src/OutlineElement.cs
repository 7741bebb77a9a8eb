namespace Syncfusion.Maui.PdfViewer
{
    using Microsoft.Maui.Graphics;
    using Syncfusion.Pdf.Interactive;

    /// <summary>
    /// Outlines the element.
    /// </summary>
    public sealed class OutlineElement
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OutlineElement" /> class.
        /// </summary>
        /// <param name="e">The PDF bookmark.</param>
        internal OutlineElement(PdfBookmark e)
        {
            this.bookmark = e;
            Title = e.Title;

            // A named destination takes precedence over the bookmark's direct destination. When
            // neither is set, PageIndex stays 0 and Destination stays the default point (0, 0).
            if (e.NamedDestination is not null && e.NamedDestination.Destination is not null)
            {
                _ = e.NamedDestination.Destination.Page; int pageIndex = e.NamedDestination.Destination.PageIndex;
                PageIndex = pageIndex;
                // X and Y are copied into a new PointF, so this element holds its own location
                // values.
                Destination = new PointF(e.NamedDestination.Destination.Location.X, e.NamedDestination.Destination.Location.Y);
            }
            else if (e.Destination is not null)
            {
                _ = e.Destination.Page; int pageIndex = e.Destination.PageIndex;
                PageIndex = pageIndex;
                Destination = new PointF(e.Destination.Location.X, e.Destination.Location.Y);
            }
        }

        /// <summary>
        /// Gets or sets the title of the bookmark outline.
        /// </summary>
        /// <value>The title of the bookmark outline.</value>
        public string Title
        {
            // The title is held in the private field.
            get
            {
                return title ?? string.Empty;
            }

            set
            {
                title = value;
            }
        }

        /// <summary>
        /// Gets or sets the page index.
        /// </summary>
        /// <value>The page index.</value>
        internal int PageIndex { get; set; }

        /// <summary>
        /// Gets or sets the destination.
        /// </summary>
        /// <value>The destination.</value>
        internal PointF Destination { get; set; }

        #region Fields

        /// <summary>
        /// Store the bookmark.
        /// </summary>
        private PdfBookmark bookmark;

        /// <summary>
        /// Store the title.
        /// </summary>
        private string? title;
        #endregion
    }
}
