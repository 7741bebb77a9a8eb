// Stand-in for the PDF library: the characters of a page with their bounds, read with PdfPig, for text selection.
using PigLib = UglyToad.PdfPig;
using Syncfusion.Drawing;

namespace Syncfusion.Pdf
{
    public partial class PdfLoadedPage
    {
        /// <summary>
        /// The page's characters in reading order, each with its bounds in points from the page's top-left corner.
        /// A space is put between letters that stand apart without one, and a line break where the baseline changes.
        /// </summary>
        public IReadOnlyList<Parsing.TextGlyph> ExtractGlyphs()
        {
            var result = new List<Parsing.TextGlyph>();
            var letters = this.PigPage.Letters;
            int line = 0;
            for (int i = 0; i < letters.Count; i++)
            {
                var letter = letters[i];
                RectangleF bounds = this.FromPdf(letter.GlyphRectangle);
                if (i > 0)
                {
                    var previous = letters[i - 1];
                    if (Math.Abs(previous.StartBaseLine.Y - letter.StartBaseLine.Y) > previous.PointSize * 0.5)
                    {
                        line++;
                    }
                    else if (previous.Value != " " && letter.Value != " " && letter.StartBaseLine.X - previous.EndBaseLine.X > Math.Max(previous.PointSize, 1) * 0.2)
                    {
                        RectangleF before = result[result.Count - 1].Bounds;
                        result.Add(new Parsing.TextGlyph(" ", new RectangleF(before.Right, before.Top, Math.Max(0, bounds.Left - before.Right), before.Height), line));
                    }
                }

                result.Add(new Parsing.TextGlyph(letter.Value, bounds, line));
            }

            return result;
        }
    }
}

namespace Syncfusion.Pdf.Parsing
{
    /// <summary>One character of a page: its text, its bounds in points and the number of its line.</summary>
    public sealed partial class TextGlyph
    {
        public TextGlyph(string text, RectangleF bounds, int lineIndex)
        {
            this.Text = text;
            this.Bounds = bounds;
            this.LineIndex = lineIndex;
        }

        public string Text { get; }

        public RectangleF Bounds { get; }

        public int LineIndex { get; }
    }
}
