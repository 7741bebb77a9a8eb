namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines behavior and visual elements of more option toolbar shown in the  <see cref="CalvaRo" />  control.
    /// </summary>
    internal sealed class MoreOptionToolbarView : Toolbar
    {
    }
}
