namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Specifies the  <see cref="Syncfusion.Maui.PdfViewer.CalvaRo"/> class DisplayPosition for the form field.
    /// </summary>
    internal enum DisplayPosition
    {
        /// <summary>
        /// Auto leaves the position to be chosen by the code that uses it.
        /// </summary>
        Start,
        Center,
        End,
        Auto
    }
}
