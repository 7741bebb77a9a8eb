using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Barcode
{
    /// <summary>
    /// Code 128 (the generator's default symbology): any ASCII text, encoded with the code sets
    /// chosen automatically, drawn as vertical bars over the full height.
    /// </summary>
    public class Code128 : SymbologyBase
    {
        internal override void ValidateInput(string value)
        {
            foreach (var c in value)
            {
                if (c > 127)
                {
                    throw new ArgumentException($"Code128 can not encode the character '{c}'; only ASCII characters are allowed.");
                }
            }
        }

        /// <summary>The bar pattern of the value, one entry per module (true = bar).</summary>
        internal static bool[] Encode(string value)
        {
            return new ZXing.OneD.Code128Writer().encode(value);
        }

        internal override void DrawSymbol(ICanvas canvas, RectF rect, string value)
        {
            var modules = Encode(value);
            var moduleWidth = rect.Width / modules.Length;
            int i = 0;
            while (i < modules.Length)
            {
                if (!modules[i])
                {
                    i++;
                    continue;
                }

                int start = i;
                while (i < modules.Length && modules[i])
                {
                    i++;
                }

                canvas.FillRectangle(rect.X + start * moduleWidth, rect.Y, (i - start) * moduleWidth, rect.Height);
            }
        }
    }
}
