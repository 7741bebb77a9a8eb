using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Barcode
{
    /// <summary>
    /// Base of every barcode symbology. A symbology checks a value, encodes it and draws the result
    /// on the canvas of its generator's barcode view, with the generator's colours and text style.
    /// </summary>
    public abstract class SymbologyBase : Element
    {
        /// <summary>
        /// The generator this symbology was last assigned to; set by the generator when the symbology is
        /// assigned and cleared when it is replaced. Drawing does not read it: each view passes its own generator.
        /// </summary>
        internal SfBarcodeGenerator? BarcodeGenerator { get; set; }

        /// <summary>
        /// Throws an <see cref="ArgumentException"/> when the value can not be encoded by this symbology.
        /// </summary>
        internal abstract void ValidateInput(string value);

        /// <summary>
        /// Draws the given generator's value in the given rectangle: the symbol and, when ShowText is set,
        /// the human readable text below it. The generator is the drawing view's own, as one symbology
        /// (a Style's Setter value) may serve several generators.
        /// </summary>
        internal virtual void DrawBarcode(ICanvas canvas, RectF rect, SfBarcodeGenerator? generator)
        {
            if (generator == null || string.IsNullOrEmpty(generator.Value) || rect.Width <= 0 || rect.Height <= 0)
            {
                return;
            }

            var symbolRect = rect;
            if (generator.ShowText)
            {
                var style = generator.TextStyle;
                var textHeight = (float)(style?.FontSize ?? 14) * 1.2f;
                var spacing = (float)generator.TextSpacing;
                symbolRect = new RectF(rect.X, rect.Y, rect.Width, Math.Max(0, rect.Height - textHeight - spacing));
                DrawText(canvas, new RectF(rect.X, symbolRect.Bottom + spacing, rect.Width, textHeight), generator.Value, style, generator.TextAlignment);
            }

            canvas.FillColor = generator.ForegroundColor ?? Colors.Black;
            DrawSymbol(canvas, symbolRect, generator.Value);
        }

        /// <summary>Draws the encoded value (bars or modules) in the rectangle with the canvas fill colour.</summary>
        internal abstract void DrawSymbol(ICanvas canvas, RectF rect, string value);

        static void DrawText(ICanvas canvas, RectF rect, string text, BarcodeTextStyle? style, TextAlignment alignment)
        {
            if (style != null)
            {
                canvas.FontColor = style.TextColor;
                canvas.FontSize = (float)style.FontSize;
                canvas.Font = new Microsoft.Maui.Graphics.Font(style.FontFamily, style.FontAttributes.HasFlag(FontAttributes.Bold) ? FontWeights.Bold : FontWeights.Regular);
            }

            var horizontal = alignment switch
            {
                TextAlignment.Start => HorizontalAlignment.Left,
                TextAlignment.End => HorizontalAlignment.Right,
                _ => HorizontalAlignment.Center,
            };
            canvas.DrawString(text, rect.X, rect.Y, rect.Width, rect.Height, horizontal, VerticalAlignment.Top);
        }
    }
}
