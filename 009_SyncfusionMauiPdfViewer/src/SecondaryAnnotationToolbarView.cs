namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines behavior and visual elements of quick toolbar shown in the <see cref="CalvaRo"/> control.
    /// </summary>
    internal sealed class SecondaryAnnotationToolbarView : Toolbar
    {
    }
}
