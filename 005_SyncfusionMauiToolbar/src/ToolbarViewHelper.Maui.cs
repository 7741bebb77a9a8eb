using Syncfusion.Maui.Graphics.Internals;
using ITextElement = Syncfusion.Maui.Graphics.Internals.ITextElement;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Plain-MAUI text and highlight helpers of the toolbar item views. ToolbarViewHelper.cs holds
    /// the same helpers next to a UIKit long-press query and is left out of this build.
    /// </summary>
    internal static class ToolbarViewHelper
    {
        /// <summary>
        /// Cuts characters from the end of the text and appends ".." until it fits the width.
        /// </summary>
        internal static string TrimText(string text, double width, ToolbarTextStyle textStyle)
        {
            if (textStyle.FontSize < 0 || width < 0 || textStyle.FontSize > width)
            {
                return text;
            }

            var size = GetTextSize(text, textStyle);
            if (size.Width < width)
            {
                return text;
            }

            var trimmed = text;
            while (trimmed.Length > 0 && (int)size.Width + 1 > width)
            {
                trimmed = trimmed[..^1];
                size = (trimmed + "..").Measure(textStyle);
            }

            return trimmed + "..";
        }

        internal static Size GetTextSize(string text, ToolbarTextStyle textStyle)
        {
            return string.IsNullOrEmpty(text) ? Size.Zero : text.Measure(textStyle);
        }

        internal static void DrawText(ICanvas canvas, string? text, ITextElement? textStyle, Rect rect, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, VerticalAlignment verticalAlignment = VerticalAlignment.Top)
        {
            if (rect.Width < 0 || rect.Height < 0)
            {
                return;
            }

            canvas.DrawText(text, rect, horizontalAlignment, verticalAlignment, textStyle);
        }

        internal static bool IsTextPositionTopOrBottom(SfToolbarItem item)
        {
            return item.TextPosition == ToolbarItemTextPosition.Top || item.TextPosition == ToolbarItemTextPosition.Bottom;
        }

        internal static void DrawSelection(ICanvas canvas, RectF rect, SfToolbarItem item, double cornerRadius)
        {
            FillHighlight(canvas, rect, item.SelectionHighlightColor, cornerRadius);
        }

        internal static void DrawHover(ICanvas canvas, RectF rect, SfToolbarItem item, double cornerRadius)
        {
            FillHighlight(canvas, rect, item.ItemHoverBackground, cornerRadius);
        }

        internal static double GetSelectionCornerRadius(double radius)
        {
            return radius < 0 ? 4 : radius;
        }

        private static void FillHighlight(ICanvas canvas, RectF rect, Color? color, double cornerRadius)
        {
            canvas.SaveState();
            canvas.FillColor = color ?? Color.FromArgb("#1449454F");
            canvas.FillRoundedRectangle(rect, (float)cornerRadius);
            canvas.RestoreState();
        }
    }
}
