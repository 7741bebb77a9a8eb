namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the  <see cref="Syncfusion.Maui.PdfViewer.CalvaRo"/> class  LineEndingStyle for annotations.
    /// </summary>
    public enum LineEndingStyle
    {
        /// <summary>
        /// Specifies the annotation ending style with no line.
        /// </summary>
        None,

        /// <summary>
        /// Specifies the annotation ending style Open.
        /// </summary>
        Open
    }
}
