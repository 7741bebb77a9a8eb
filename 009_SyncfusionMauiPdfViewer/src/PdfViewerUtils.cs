namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Unit conversions between PDF points (1/72 inch) and device-independent view units (1/96 inch).
    /// </summary>
    internal static class PdfViewerUtils
    {
        internal static float FromPdfUnit(float value) => value * 96f / 72f;

        internal static float ToPdfUnit(float value) => value * 72f / 96f;
    }
}
