/*
 * Draws two barcodes without a screen and reads them back: Draw has the generator's view paint
 * onto a RecordingCanvas, which keeps only filled rectangles and the fill colour. Run turns those
 * rectangles into bar widths for the first barcode and into a boolean module grid for the QR code.
 * Decode paints the same rectangles into a grayscale buffer and hands it to ZXing. Each Draw and
 * the Decode that follows it are given the same width and height, because Decode samples only
 * pixels inside that area.
 */
using Syncfusion.Maui.Barcode;

// Part 002: an SfBarcodeGenerator draws a Code 128 and a QR code on a recording canvas; the recorded
// bars / modules are printed and read back with a ZXing decoder.
static class BarcodeExample
{
    public static void Run()
    {
        var generator = new SfBarcodeGenerator { Value = "RensaTix-0042" };
        Console.WriteLine($"Symbology: {generator.Symbology.GetType().Name}, value: {generator.Value}");
        var canvas = Draw(generator, 600, 100);
        // The narrowest bar is taken as one module, so a bar 2.5 px wide counts as 1 and a 7.5 px
        // bar as 3. Only bars are recorded, so the printed widths leave out the spaces between
        // them.
        var unit = canvas.Rectangles.Min(r => r.Width);
        Console.WriteLine($"{canvas.Rectangles.Count} bars in {canvas.FillColor.ToArgbHex()}, widths in modules:");
        Console.WriteLine(string.Join(" ", canvas.Rectangles.Select(r => Math.Round(r.Width / unit))));
        Console.WriteLine("Decoded: " + Decode(canvas, 600, 100));

        // The same generator is reused, and Draw reads its presented content again, so the second
        // drawing reflects the new symbology and value.
        generator.Symbology = new QRCode();
        generator.Value = "http://www.qrsample.example";
        Console.WriteLine($"Symbology: {generator.Symbology.GetType().Name}, value: {generator.Value}");
        canvas = Draw(generator, 300, 300);
        // Every recorded rectangle is taken to be one square module of this size; an empty
        // recording throws here, and the Min calls below throw on an empty recording too.
        var size = canvas.Rectangles[0].Width;
        var left = canvas.Rectangles.Min(r => r.X);
        var top = canvas.Rectangles.Min(r => r.Y);
        // The grid side is the span from the leftmost X to the rightmost edge, divided by the
        // module size: a 290 px span of 10 px modules gives 29. The same count is used for rows,
        // so the symbol is taken to be square.
        var count = (int)Math.Round((canvas.Rectangles.Max(r => r.Right) - left) / size);
        var matrix = new bool[count, count];
        foreach (var r in canvas.Rectangles)
        {
            // Rounding maps each rectangle's top-left corner to its cell, which absorbs float
            // drift. A rectangle wider than one module marks only its first cell.
            matrix[(int)Math.Round((r.Y - top) / size), (int)Math.Round((r.X - left) / size)] = true;
        }

        Console.WriteLine($"{count}x{count} modules:");
        for (int y = 0; y < count; y++)
        {
            // Each dark module prints as two characters so the picture keeps roughly square
            // proportions in a terminal.
            Console.WriteLine(string.Concat(Enumerable.Range(0, count).Select(x => matrix[y, x] ? "##" : "  ")));
        }

        Console.WriteLine("Decoded: " + Decode(canvas, 300, 300));
    }

    /// <summary>Draws the generator's barcode view on a new recording canvas.</summary>
    static RecordingCanvas Draw(SfBarcodeGenerator generator, int width, int height)
    {
        // The cast expects the generator's presented content to be a Grid whose first child is an
        // IDrawable. Any other layout throws an InvalidCastException.
        var grid = (Grid)((IContentView)generator).PresentedContent;
        var canvas = new RecordingCanvas();
        ((IDrawable)grid.Children[0]).Draw(canvas, new RectF(0, 0, width, height));
        return canvas;
    }

    /// <summary>Paints the recorded rectangles black on white (with a quiet zone) and decodes the picture.</summary>
    static string Decode(RecordingCanvas canvas, int width, int height)
    {
        // This white border around the drawing serves as the quiet zone the decoder looks for.
        const int margin = 40;
        // For example, 600 x 100 becomes a 680 x 180 buffer.
        int w = width + 2 * margin, h = height + 2 * margin;
        // Gray8 uses one byte per pixel, and every pixel starts at 255, which is white.
        var pixels = Enumerable.Repeat((byte)255, w * h).ToArray();
        foreach (var r in canvas.Rectangles)
        {
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    // A pixel turns dark when its centre lies inside a rectangle. Any part of a
                    // rectangle outside the width x height area is dropped.
                    if (r.Contains(x + 0.5f, y + 0.5f))
                    {
                        // Rows are stored one after another and shifted by the margin: pixel (0,
                        // 0) lands at 40 * 680 + 40 for the 600 x 100 drawing.
                        pixels[(y + margin) * w + x + margin] = 0;
                    }
                }
            }
        }

        var source = new ZXing.RGBLuminanceSource(pixels, w, h, ZXing.RGBLuminanceSource.BitmapFormat.Gray8);
        var reader = new ZXing.BarcodeReaderGeneric();
        // Only the two formats this example draws are searched for.
        reader.Options.PossibleFormats = new[] { ZXing.BarcodeFormat.CODE_128, ZXing.BarcodeFormat.QR_CODE };
        var result = reader.Decode(source);
        // Decode returns null when it finds no barcode.
        return result == null ? "(nothing)" : $"{result.BarcodeFormat}: {result.Text}";
    }

    /// <summary>A canvas that only records the filled rectangles (and the fill colour).</summary>
    sealed class RecordingCanvas : ICanvas
    {
        public List<RectF> Rectangles { get; } = new();
        /// <summary>
        /// This is the only drawing call that records anything, so content drawn any other way is
        /// missing from both the printout and the decoded picture.
        /// </summary>
        public void FillRectangle(float x, float y, float width, float height) => Rectangles.Add(new RectF(x, y, width, height));

        public float DisplayScale { get; set; } = 1;
        public float StrokeSize { set { } }
        public float MiterLimit { set { } }
        public Color StrokeColor { set { } }
        public LineCap StrokeLineCap { set { } }
        public LineJoin StrokeLineJoin { set { } }
        public float[] StrokeDashPattern { set { } }
        public float StrokeDashOffset { set { } }
        /// <summary>
        /// This is the only state the canvas keeps, and it holds the last colour set.
        /// </summary>
        public Color FillColor { get; set; }
        public Color FontColor { set { } }
        public IFont Font { set { } }
        public float FontSize { set { } }
        public float Alpha { set { } }
        public bool Antialias { set { } }
        public BlendMode BlendMode { set { } }
        public void DrawPath(PathF path) { }
        public void FillPath(PathF path, WindingMode windingMode) { }
        public void SubtractFromClip(float x, float y, float width, float height) { }
        public void ClipPath(PathF path, WindingMode windingMode = WindingMode.NonZero) { }
        public void ClipRectangle(float x, float y, float width, float height) { }
        public void DrawLine(float x1, float y1, float x2, float y2) { }
        public void DrawArc(float x, float y, float width, float height, float startAngle, float endAngle, bool clockwise, bool closed) { }
        public void FillArc(float x, float y, float width, float height, float startAngle, float endAngle, bool clockwise) { }
        public void DrawRectangle(float x, float y, float width, float height) { }
        public void DrawRoundedRectangle(float x, float y, float width, float height, float cornerRadius) { }
        public void FillRoundedRectangle(float x, float y, float width, float height, float cornerRadius) { }
        public void DrawEllipse(float x, float y, float width, float height) { }
        public void FillEllipse(float x, float y, float width, float height) { }
        public void DrawString(string value, float x, float y, HorizontalAlignment horizontalAlignment) { }
        public void DrawString(string value, float x, float y, float width, float height, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, TextFlow textFlow = TextFlow.ClipBounds, float lineSpacingAdjustment = 0) { }
        public void DrawText(Microsoft.Maui.Graphics.Text.IAttributedText value, float x, float y, float width, float height) { }
        public void Rotate(float degrees, float x, float y) { }
        public void Rotate(float degrees) { }
        public void Scale(float sx, float sy) { }
        public void Translate(float tx, float ty) { }
        public void ConcatenateTransform(System.Numerics.Matrix3x2 transform) { }
        public void SaveState() { }
        public bool RestoreState() => true;
        public void ResetState() { }
        public void SetShadow(SizeF offset, float blur, Color color) { }
        public void SetFillPaint(Paint paint, RectF rectangle) { }
        public void DrawImage(Microsoft.Maui.Graphics.IImage image, float x, float y, float width, float height) { }
        /// <summary>
        /// Text is measured as zero size, so any text layout performed by the drawable sees no room
        /// taken.
        /// </summary>
        public SizeF GetStringSize(string value, IFont font, float fontSize) => SizeF.Zero;
        public SizeF GetStringSize(string value, IFont font, float fontSize, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment) => SizeF.Zero;
    }
}
