namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the <see cref="Syncfusion.Maui.PdfViewer.CalvaRo"/> class ZoomMode to increase or decrease the annotation sizes.
    /// </summary>
    public enum ZoomMode
    {
        /// <summary>
        /// The default zoom mode.
        /// </summary>
        Default,

        /// <summary>
        /// Specifies the zoom mode as fit to width.
        /// </summary>
        FitToWidth,

        /// <summary>
        /// Specifies the zoom mode as fit to page.
        /// </summary>
        FitToPage
    }
}
