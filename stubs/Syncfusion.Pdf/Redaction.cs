// Stand-in for the vendor's redaction: the text under each area is taken out of the page content (each glyph
// whose centre lies in the area; the text after it keeps its place) and the area is painted over with its fill
// colour when the document is saved. Images under the area stay in the file (covered, not removed).
using System.Globalization;
using System.Text;
using Syncfusion.Pdf.Graphics;
using Syncfusion.Pdf.Interactive;
using Syncfusion.Pdf.Parsing;
using Color = Syncfusion.Drawing.Color;
using RectangleF = Syncfusion.Drawing.RectangleF;
using UglyToad.PdfPig.Graphics.Operations.TextShowing;
using UglyToad.PdfPig.Graphics.Operations.TextState;
using UglyToad.PdfPig.Tokens;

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

        /// <summary>
        /// Takes the text under every added area out of its page and turns the area into a filled rectangle drawn
        /// into the page when the document is saved.
        /// </summary>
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
                redaction.Page.RedactedAreas.Add(redaction.Bounds);
                redaction.Page.Annotations.Add(cover);
                results.Add(new PdfRedactionResult(redaction.Page.Index + 1, redaction.Bounds, true));
            }
            list.Clear();
            return results;
        }
    }
}

namespace Syncfusion.Pdf
{
    /// <summary>Writes a page's content without the glyphs under its redacted areas.</summary>
    internal static class TextRedactor
    {
        private static string N(double v) => v.ToString("0.###", CultureInfo.InvariantCulture);

        /// <summary>Whether the letter's centre lies in one of the page's redacted areas.</summary>
        internal static bool IsRedacted(PdfLoadedPage page, UglyToad.PdfPig.Content.Letter letter)
        {
            var box = page.FromPdf(letter.GlyphRectangle);
            return page.RedactedAreas.Any(area => area.Contains(box.X + box.Width / 2, box.Y + box.Height / 2));
        }

        /// <summary>
        /// The page's content operations, each text-showing one with its redacted glyphs replaced by the space they
        /// took (as a TJ array). The page's letters stand in the order its text operations show them.
        /// </summary>
        internal static byte[] Content(PdfLoadedPage page)
        {
            var doc = page.Document;
            var letters = page.PigPage.Letters;
            var fonts = Tokens.Get<DictionaryToken>(doc, Tokens.Get<DictionaryToken>(doc, page.PigPage.Dictionary, "Resources"), "Font");
            int next = 0, codeLength = 1;
            using var output = new MemoryStream();
            foreach (var operation in page.PigPage.Operations)
            {
                if (operation is SetFontAndSize font)
                {
                    codeLength = Tokens.Text(doc, Tokens.Get<DictionaryToken>(doc, fonts, font.Font.Data), "Subtype") == "Type0" ? 2 : 1;
                }

                IReadOnlyList<IToken> shown = operation switch
                {
                    ShowText tj => new IToken[] { new HexToken(Hex(Shown(tj.Text, tj.Bytes))) },
                    MoveToNextLineShowText quote => new IToken[] { new HexToken(Hex(Shown(quote.Text, quote.Bytes))) },
                    MoveToNextLineShowTextWithSpacing spaced => new IToken[] { new HexToken(Hex(Shown(spaced.Text, spaced.Bytes))) },
                    ShowTextsWithPositioning array => array.Array,
                    _ => null,
                };
                string redacted = shown == null ? null : Without(page, shown, letters, ref next, codeLength);
                if (redacted == null)
                {
                    operation.Write(output);
                    output.WriteByte((byte)'\n');
                    continue;
                }

                string prefix = operation switch
                {
                    MoveToNextLineShowText => "T* ",
                    MoveToNextLineShowTextWithSpacing spaced => N(spaced.WordSpacing) + " Tw " + N(spaced.CharacterSpacing) + " Tc T* ",
                    _ => string.Empty,
                };
                output.Write(Encoding.ASCII.GetBytes(prefix + redacted + " TJ\n"));
            }

            return output.ToArray();
        }

        /// <summary>The shown strings as a TJ array without the redacted glyphs, or null when none is redacted.</summary>
        private static string Without(PdfLoadedPage page, IReadOnlyList<IToken> shown, IReadOnlyList<UglyToad.PdfPig.Content.Letter> letters, ref int next, int codeLength)
        {
            var array = new StringBuilder("[");
            bool any = false;
            foreach (var token in shown)
            {
                byte[] bytes = token switch { StringToken s => s.GetBytes(), HexToken h => h.Bytes.ToArray(), _ => null };
                if (bytes == null)
                {
                    array.Append(' ').Append(token is NumericToken n ? N(n.Double) : "0").Append(' ');
                    continue;
                }

                var kept = new StringBuilder();
                for (int i = 0; i < bytes.Length; i += codeLength)
                {
                    string code = Hex(bytes.Skip(i).Take(codeLength).ToArray());
                    var letter = next < letters.Count ? letters[next++] : null;
                    if (letter == null || !IsRedacted(page, letter))
                    {
                        kept.Append(code);
                        continue;
                    }

                    any = true;
                    double advance = Math.Sqrt(Math.Pow(letter.EndBaseLine.X - letter.StartBaseLine.X, 2) + Math.Pow(letter.EndBaseLine.Y - letter.StartBaseLine.Y, 2));
                    array.Append('<').Append(kept).Append("> ").Append(N(-advance * 1000 / Math.Max(letter.PointSize, 0.001))).Append(' ');
                    kept.Clear();
                }

                array.Append('<').Append(kept).Append('>');
            }

            return any ? array.Append(']').ToString() : null;
        }

        private static string Hex(byte[] bytes) => Convert.ToHexString(bytes);

        /// <summary>A shown string's codes: PdfPig keeps a literal string's as text (one byte a character), a hex string's as bytes.</summary>
        private static byte[] Shown(string text, ReadOnlyMemory<byte> bytes) => text != null ? Encoding.Latin1.GetBytes(text) : bytes.ToArray();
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
