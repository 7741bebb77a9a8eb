namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the  <see cref="Syncfusion.Maui.PdfViewer.CalvaRo"/> class ColorTarget for the Annotation Properties changes.
    /// </summary>
    internal enum ColorTarget
    {
        /// <summary>
        /// None means no colour target is selected.
        /// </summary>
        None,
        AppearanceFill,
        AppearanceLine,
        GeneralFill,
        FontColor,
    }
}
