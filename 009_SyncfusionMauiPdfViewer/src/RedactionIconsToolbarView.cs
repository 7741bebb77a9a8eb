namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines behavior and visual elements of redaction toolbar shown in the <see cref="CalvaRo"/> control.
    /// </summary>
    internal sealed class RedactionIconsToolbarView : Toolbar
    {
    }
}
