// Stand-in for the vendor's PDF graphics types (colours, brushes, standard fonts, templates, bitmaps and a
// recording graphics surface that the writer turns into page content).
using Syncfusion.Drawing;
using Color = Syncfusion.Drawing.Color;
using PointF = Syncfusion.Drawing.PointF;
using SizeF = Syncfusion.Drawing.SizeF;
using RectangleF = Syncfusion.Drawing.RectangleF;
using UglyToad.PdfPig.Fonts.Standard14Fonts;

namespace Syncfusion.Pdf.Graphics
{
    public partial struct PdfColor
    {
        public PdfColor(byte r, byte g, byte b) : this((byte)255, r, g, b) { }
        public PdfColor(byte a, byte r, byte g, byte b) { A = a; R = r; G = g; B = b; }
        public PdfColor(float r, float g, float b) : this(ToByte(r), ToByte(g), ToByte(b)) { }
        public PdfColor(float a, float r, float g, float b) : this(ToByte(a), ToByte(r), ToByte(g), ToByte(b)) { }
        public PdfColor(int a, int r, int g, int b) : this((byte)a, (byte)r, (byte)g, (byte)b) { }
        public PdfColor(Color color) : this(color.A, color.R, color.G, color.B) { }
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }
        public bool IsEmpty => A == 0 && R == 0 && G == 0 && B == 0;
        public static PdfColor Empty => default;
        public static implicit operator PdfColor(Color c) => new PdfColor(c);
        public static implicit operator Color(PdfColor c) => Color.FromArgb(c.A, c.R, c.G, c.B);
        private static byte ToByte(float v) => (byte)Math.Clamp((int)Math.Round(v <= 1f ? v * 255f : v), 0, 255);
        internal float[] ToRgb() => new[] { R / 255f, G / 255f, B / 255f };
    }

    public abstract partial class PdfBrush { }

    public partial class PdfSolidBrush : PdfBrush
    {
        public PdfSolidBrush(PdfColor color) { Color = color; }
        public PdfColor Color { get; set; }
    }

    public abstract partial class PdfFont
    {
        protected PdfFont(float size, PdfFontStyle style) { Size = size; Style = style; }
        public float Size { get; }
        public PdfFontStyle Style { get; }
        public float Height => Size * 1.2f;

        internal abstract Standard14Font Standard14 { get; }

        /// <summary>Measures a single line of text with the font's glyph widths.</summary>
        public SizeF MeasureString(string text)
        {
            var metrics = UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14.GetAdobeFontMetrics(Standard14);
            double width = 0;
            foreach (char c in text ?? string.Empty)
            {
                width += GlyphWidth(metrics, c);
            }
            return new SizeF((float)(width * Size / 1000.0), Height);
        }

        private static double GlyphWidth(UglyToad.PdfPig.Fonts.AdobeFontMetrics.AdobeFontMetrics metrics, char c)
        {
            foreach (var m in metrics.CharacterMetrics.Values)
            {
                if (m.CharacterCode == c)
                {
                    return m.Width.X;
                }
            }
            return 500;
        }
    }

    public partial class PdfStandardFont : PdfFont
    {
        public PdfStandardFont(PdfFontFamily fontFamily, float size) : this(fontFamily, size, PdfFontStyle.Regular) { }
        public PdfStandardFont(PdfFontFamily fontFamily, float size, PdfFontStyle style) : base(size, style) { FontFamily = fontFamily; }
        public PdfFontFamily FontFamily { get; }

        internal override Standard14Font Standard14
        {
            get
            {
                bool bold = Style.HasFlag(PdfFontStyle.Bold), italic = Style.HasFlag(PdfFontStyle.Italic);
                return FontFamily switch
                {
                    PdfFontFamily.Courier => bold ? (italic ? Standard14Font.CourierBoldOblique : Standard14Font.CourierBold) : (italic ? Standard14Font.CourierOblique : Standard14Font.Courier),
                    PdfFontFamily.TimesRoman => bold ? (italic ? Standard14Font.TimesBoldItalic : Standard14Font.TimesBold) : (italic ? Standard14Font.TimesItalic : Standard14Font.TimesRoman),
                    PdfFontFamily.Symbol => Standard14Font.Symbol,
                    PdfFontFamily.ZapfDingbats => Standard14Font.ZapfDingbats,
                    _ => bold ? (italic ? Standard14Font.HelveticaBoldOblique : Standard14Font.HelveticaBold) : (italic ? Standard14Font.HelveticaOblique : Standard14Font.Helvetica),
                };
            }
        }
    }

    /// <summary>One recorded drawing step, replayed by the writer in page space (top-left origin).</summary>
    internal abstract class PdfDrawCommand { }
    internal sealed class DrawStringCommand : PdfDrawCommand
    {
        internal string Text; internal PdfFont Font; internal PdfColor Color; internal RectangleF Layout; internal bool HasLayout;
    }
    internal sealed class DrawRectangleCommand : PdfDrawCommand
    {
        internal RectangleF Bounds; internal PdfColor? Fill; internal PdfColor? Stroke; internal float Width;
    }
    internal sealed class DrawImageCommand : PdfDrawCommand
    {
        internal PdfBitmap Image; internal RectangleF Bounds;
    }
    internal sealed class DrawTemplateCommand : PdfDrawCommand
    {
        internal PdfTemplate Template; internal PointF Location;
    }

    public partial class PdfPen
    {
        public PdfPen(PdfColor color) : this(color, 1f) { }
        public PdfPen(PdfColor color, float width) { Color = color; Width = width; }
        public PdfColor Color { get; set; }
        public float Width { get; set; }
    }

    /// <summary>A drawing surface that records what is drawn on a page, template or appearance.</summary>
    public partial class PdfGraphics
    {
        internal List<PdfDrawCommand> Commands { get; } = new();

        public SizeF ClientSize { get; internal set; }

        /// <summary>
        /// A brush other than PdfSolidBrush is recorded as black text in this stub, where
        /// Syncfusion paints the text with that brush.
        /// </summary>
        public void DrawString(string s, PdfFont font, PdfBrush brush, PointF point)
        {
            Commands.Add(new DrawStringCommand { Text = s, Font = font, Color = (brush as PdfSolidBrush)?.Color ?? new PdfColor(0, 0, 0), Layout = new RectangleF(point.X, point.Y, 0, 0) });
        }

        public void DrawString(string s, PdfFont font, PdfBrush brush, RectangleF layoutRectangle)
        {
            Commands.Add(new DrawStringCommand { Text = s, Font = font, Color = (brush as PdfSolidBrush)?.Color ?? new PdfColor(0, 0, 0), Layout = layoutRectangle, HasLayout = true });
        }

        public void DrawRectangle(PdfBrush brush, RectangleF rectangle)
        {
            Commands.Add(new DrawRectangleCommand { Bounds = rectangle, Fill = (brush as PdfSolidBrush)?.Color });
        }

        public void DrawRectangle(PdfPen pen, RectangleF rectangle)
        {
            Commands.Add(new DrawRectangleCommand { Bounds = rectangle, Stroke = pen.Color, Width = pen.Width });
        }

        public void DrawImage(PdfBitmap image, RectangleF bounds)
        {
            Commands.Add(new DrawImageCommand { Image = image, Bounds = bounds });
        }

        public void DrawImage(PdfBitmap image, PointF point, SizeF size) => DrawImage(image, new RectangleF(point, size));

        public void DrawPdfTemplate(PdfTemplate template, PointF location)
        {
            Commands.Add(new DrawTemplateCommand { Template = template, Location = location });
        }

        /// <summary>
        /// The size argument is ignored here, so the template is drawn at its own size, whereas
        /// Syncfusion's overload draws the template scaled to the given size.
        /// </summary>
        public void DrawPdfTemplate(PdfTemplate template, PointF location, SizeF size) => DrawPdfTemplate(template, location);
    }

    public partial class PdfTemplate
    {
        public PdfTemplate(float width, float height) { Width = width; Height = height; Graphics = new PdfGraphics { ClientSize = new SizeF(width, height) }; }
        public PdfTemplate(SizeF size) : this(size.Width, size.Height) { }
        public PdfTemplate(RectangleF bounds) : this(bounds.Width, bounds.Height) { }
        public float Width { get; }
        public float Height { get; }
        public SizeF Size => new SizeF(Width, Height);
        public PdfGraphics Graphics { get; }
    }

    /// <summary>An image to place in a PDF: PNG or JPEG bytes.</summary>
    public partial class PdfBitmap : IDisposable
    {
        public PdfBitmap(Stream stream)
        {
            using var ms = new MemoryStream();
            stream.CopyTo(ms);
            Data = ms.ToArray();
            IsJpeg = Data.Length > 2 && Data[0] == 0xFF && Data[1] == 0xD8;
            if (!IsJpeg && !(Data.Length > 8 && Data[0] == 0x89 && Data[1] == (byte)'P'))
            {
                throw new PdfException("The image is neither PNG nor JPEG.");
            }
        }

        internal byte[] Data { get; }
        internal bool IsJpeg { get; }
        public void Dispose() { }
    }
}

namespace Syncfusion.Pdf
{
    /// <summary>An error reading or writing a PDF.</summary>
    public partial class PdfException : Exception
    {
        public PdfException(string message) : base(message) { }
        public PdfException(string message, Exception inner) : base(message, inner) { }
    }

    public partial class PdfDocumentException : PdfException
    {
        public PdfDocumentException(string message) : base(message) { }
        public PdfDocumentException(string message, Exception inner) : base(message, inner) { }
    }

    public partial class PdfInvalidPasswordException : PdfException
    {
        public PdfInvalidPasswordException(string message) : base(message) { }
    }
}
