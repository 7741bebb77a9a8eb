/*
 * Two-state ink enum; Dry is the zero value, so default.
 */
namespace Syncfusion.Maui.PdfViewer
{
    internal enum InkState
    {
        Dry,
        Wet,
    }
}
