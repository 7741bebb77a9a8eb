namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the  <see cref="Syncfusion.Maui.PdfViewer.CalvaRo"/> Print quality for CalvaRo.
    /// </summary>
    public enum PrintQuality
    {
        /// <summary>
        ///  Specifies the low print quality for the CalvaRo.
        /// </summary>
        Low,

        /// <summary>
        /// Specifies the default print quality for the CalvaRo.
        /// </summary>
        Default,

        /// <summary>
        /// Specifies the medium print quality for the CalvaRo.
        /// </summary>
        Medium,

        /// <summary>
        /// Specifies the high print quality for the CalvaRo.
        /// </summary>
        High,

        /// <summary>
        /// Specifies the ultra print quality for the CalvaRo.
        /// </summary>
        Ultra
    }
}
