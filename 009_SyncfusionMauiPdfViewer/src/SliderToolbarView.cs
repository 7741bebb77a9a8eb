namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Defines the slider toolbar shown in the <see cref="CalvaRo"/> control.
    /// </summary>
    internal sealed partial class SliderToolbarView
    {
    }
}
