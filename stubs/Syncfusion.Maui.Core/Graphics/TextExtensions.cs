// Stand-in for the control vendor's text measuring and drawing helpers, written from their callers in this repo.
// Without a platform text engine, sizes are estimated from the font size and the characters.
namespace Syncfusion.Maui.Graphics.Internals
{
    public static partial class StringExtensions
    {
        /// <summary>Estimated size of the text drawn in the given style.</summary>
        public static Size Measure(this string text, ITextElement textElement)
        {
            if (string.IsNullOrEmpty(text) || textElement == null)
            {
                return Size.Zero;
            }

            return Measure(text, textElement.FontSize, textElement.FontAttributes);
        }

        /// <summary>Estimated size of the text at the given font size.</summary>
        public static Size Measure(this string text, double fontSize, FontAttributes attributes = FontAttributes.None)
        {
            if (string.IsNullOrEmpty(text))
            {
                return Size.Zero;
            }

            string[] lines = text.Split('\n');
            double widest = 0;
            foreach (string line in lines)
            {
                double width = 0;
                foreach (char c in line)
                {
                    width += CharacterWidth(c);
                }

                widest = Math.Max(widest, width);
            }

            double boldFactor = (attributes & FontAttributes.Bold) != 0 ? 1.07 : 1;
            return new Size(Math.Ceiling(widest * fontSize * boldFactor), Math.Ceiling(lines.Length * fontSize * 1.2));
        }

        static double CharacterWidth(char c)
        {
            if (char.IsWhiteSpace(c) || "il.,:;'|!".IndexOf(c) >= 0)
            {
                return 0.3;
            }

            if (char.IsUpper(c) || "mwMW@%".IndexOf(c) >= 0)
            {
                return 0.68;
            }

            // Wide scripts (CJK and the like) take a full em.
            return c > 0x2E7F ? 1.0 : 0.55;
        }
    }

    public static partial class TextCanvasExtensions
    {
        /// <summary>Draws the text in the given style, aligned inside the rectangle.</summary>
        public static void DrawText(this ICanvas canvas, string text, Rect rect, HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment, ITextElement textElement)
        {
            if (canvas == null || string.IsNullOrEmpty(text) || textElement == null)
            {
                return;
            }

            canvas.SaveState();
            canvas.FontColor = textElement.TextColor ?? Colors.Black;
            canvas.FontSize = (float)textElement.FontSize;
            canvas.Font = new Microsoft.Maui.Graphics.Font(textElement.FontFamily,
                (textElement.FontAttributes & FontAttributes.Bold) != 0 ? FontWeights.Bold : FontWeights.Regular,
                (textElement.FontAttributes & FontAttributes.Italic) != 0 ? FontStyleType.Italic : FontStyleType.Normal);
            canvas.DrawString(text, (float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height, horizontalAlignment, verticalAlignment);
            canvas.RestoreState();
        }
    }
}
