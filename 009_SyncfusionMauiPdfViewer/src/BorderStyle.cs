namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the style for the annotation border.
    /// </summary>
    public enum BorderStyle
    {
        /// <summary>
        /// Specifies that the annotation border is displayed as a solid line.
        /// </summary>
        Solid,

        /// <summary>
        /// Specifies that the annotation border is displayed in a cloudy style.
        /// </summary>
        Cloudy
    }
}
