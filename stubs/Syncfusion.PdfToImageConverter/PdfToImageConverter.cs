// Stand-in for the vendor's page-to-image converter: renders PDF pages to PNG streams with PdfPig.Rendering.Skia.
namespace Syncfusion.Maui.PdfToImageConverter
{
    public partial class PdfToImageConverter { }
}
namespace Syncfusion.PdfToImageConverter
{
    internal static class ConverterNamespace { }
}
