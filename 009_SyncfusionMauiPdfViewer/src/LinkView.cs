namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a UI element that displays hyperlink information for a page within a document.
    /// </summary>
    internal sealed class LinkView : InteractiveElement
    {
        /// <summary>
        /// Gets or sets the URI of the hyperlink.
        /// </summary>
        /// <value>The URI.</value>
        internal string? Uri { get; set; }

        /// <summary>
        /// Gets or sets the destination of the hyperlink.
        /// </summary>
        /// <value>The destination.</value>
        internal Point? Destination { get; set; }

        /// <summary>
        /// Gets or sets the page number that the hyperlink points to.
        /// </summary>
        /// <value>The number of the page that the hyperlink refers to.</value>
        internal int DestinationPageNumber { get; set; }
    }
}
