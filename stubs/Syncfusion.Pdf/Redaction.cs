// Stand-in for the vendor's redaction: each area is painted over with its fill colour in the page content
// when the document is saved. Text and images under the area stay in the file (covered, not removed).
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using Color = Syncfusion.Drawing.Color;
using RectangleF = Syncfusion.Drawing.RectangleF;

namespace Syncfusion.Pdf.Redaction
{
    public partial class PdfRedactionAppearance
    {
        internal PdfRedactionAppearance(RectangleF bounds) { Graphics = new PdfGraphics { ClientSize = bounds.Size }; }
        public PdfGraphics Graphics { get; }
    }

    public partial class PdfRedaction
    {
        public PdfRedaction(RectangleF bounds) { Bounds = bounds; Appearance = new PdfRedactionAppearance(bounds); }
        public PdfRedaction(RectangleF bounds, Color fillColor) : this(bounds) { FillColor = fillColor; }
        public RectangleF Bounds { get; set; }
        public Color FillColor { get; set; } = Color.Black;
        public PdfRedactionAppearance Appearance { get; }
        internal PdfLoadedPage Page { get; set; }
    }

    public partial class PdfRedactionResult
    {
        internal PdfRedactionResult(int pageNumber, RectangleF bounds, bool success) { PageNumber = pageNumber; RedactionBounds = bounds; IsRedactionSuccess = success; }
        public int PageNumber { get; }
        public RectangleF RedactionBounds { get; }
        public bool IsRedactionSuccess { get; }
    }

    public static partial class PdfRedactionExtension
    {
        private static readonly System.Runtime.CompilerServices.ConditionalWeakTable<PdfLoadedDocument, List<PdfRedaction>> Pending = new();

        public static void AddRedaction(this PdfLoadedPage page, PdfRedaction redaction)
        {
            redaction.Page = page;
            Pending.GetOrCreateValue(page.Document).Add(redaction);
        }

        /// <summary>Turns every added area into a filled rectangle drawn into its page when the document is saved.</summary>
        public static List<PdfRedactionResult> Redact(this PdfLoadedDocument document)
        {
            var results = new List<PdfRedactionResult>();
            if (!Pending.TryGetValue(document, out var list)) return results;
            foreach (var redaction in list)
            {
                var cover = new PdfSquareAnnotation(redaction.Bounds)
                {
                    Color = new PdfColor(redaction.FillColor),
                    InnerColor = new PdfColor(redaction.FillColor),
                    Flatten = true,
                };
                cover.Border.Width = 0;
                redaction.Page.Annotations.Add(cover);
                results.Add(new PdfRedactionResult(redaction.Page.Index + 1, redaction.Bounds, true));
            }
            list.Clear();
            return results;
        }
    }
}

namespace Syncfusion.Pdf.Navigation { internal static class NamespaceMarker { } }
namespace Syncfusion.Pdf.Annotations { internal static class NamespaceMarker { } }
namespace Syncfusion.Pdf.Security { internal static class NamespaceMarker { } }
namespace Syncfusion.Compression { internal static class NamespaceMarker { } }

namespace Syncfusion.PdfViewerCore
{
    /// <summary>Colour spaces a page image can be produced in.</summary>
    public enum ColorSpace { RGB, CMYK, GrayScale }

    /// <summary>An annotation as the desktop viewer core describes it: kind, page and bounds.</summary>
    public partial class AnnotationModel
    {
        public string Type { get; set; }
        public int PageIndex { get; set; }
        public RectangleF Bounds { get; set; }
    }

    /// <summary>A text match as the desktop viewer core describes it: page and bounds.</summary>
    public partial class SearchResult
    {
        public int PageIndex { get; set; }
        public RectangleF Bounds { get; set; }
    }
}
