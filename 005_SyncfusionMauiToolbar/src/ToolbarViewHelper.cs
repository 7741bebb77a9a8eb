using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Graphics.Internals;
using System.Linq;
using ITextElement = Syncfusion.Maui.Graphics.Internals.ITextElement;
#if IOS || MACCATALYST
using UIKit;
#endif

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Static helpers shared by the toolbar for measuring, trimming and drawing item text, painting
    /// highlights and reading the platform long-press state.
    /// </summary>
    internal static class ToolbarViewHelper
    {
#if IOS || MACCATALYST
        /// <summary>
        /// Cached across calls; it is looked up again when another view asks, and cleared when a press
        /// reaches Ended, Cancelled or Failed.
        /// </summary>
        private static UILongPressGestureRecognizer? uILongPressGestureRecognizer = null;
#endif

        /// <summary>
        /// Returns the label unchanged when it already fits, otherwise cuts characters from the end
        /// and appends "..". A negative font size or width skips trimming.
        /// </summary>
        internal static string TrimText(string item, double width, ToolbarTextStyle textStyle)
        {
            if (textStyle.FontSize < 0 || width < 0)
                return item;
            Size stringSize = GetTextSize(item, textStyle);

            // A font size larger than the available width leaves the text as is, so a very narrow
            // slot never loops down to an empty label.
            if (stringSize.Width < width || textStyle.FontSize > width)
            {
                return item;
            }
            else
            {
                var labelEllepsis = item;

                // The measured width is truncated to an int and padded by one, so the result must
                // be strictly under the width with a pixel to spare. Example: width 50 and a
                // measured 49.6 gives 50, which still trims.
                while ((int)stringSize.Width + 1 > width)
                {
                    // Drops one character per pass and re-measures the text with the ".." suffix,
                    // since the suffix itself takes space.
                    labelEllepsis = labelEllepsis[..^1];

                    stringSize = (labelEllepsis + "..").Measure(textStyle);
                }

                return labelEllepsis + "..";
            }
        }

        internal static Size GetTextSize(string stringValue, ToolbarTextStyle textStyle)
        {
            // Null or empty text measures as zero without calling the platform measurer.
            if (string.IsNullOrEmpty(stringValue)) return Size.Zero;
            return stringValue.Measure(textStyle);
        }

        internal static void DrawText(ICanvas canvas, string? text, ITextElement? textStyle, Rect itemRect, HorizontalAlignment horizontalAlignment = HorizontalAlignment.Left, VerticalAlignment verticalAlignment = VerticalAlignment.Top)
        {
            // A negative width or height skips drawing; a zero-sized rectangle is still passed to
            // the canvas.
            if (itemRect.Height < 0 || itemRect.Width < 0) return;
            canvas.DrawText(text, itemRect, horizontalAlignment, verticalAlignment, textStyle);
        }

        internal static bool IsTextPositionTopOrBottom(SfToolbarItem items)
        {
            return items.TextPosition == ToolbarItemTextPosition.Top || items.TextPosition == ToolbarItemTextPosition.Bottom;
        }

        /// <summary>
        /// Falls back to transparent when the paint yields no color.
        /// </summary>
        internal static Color BrushToColorConverter(Brush value)
        {
            return ((Paint)value).ToColor() ?? Microsoft.Maui.Graphics.Colors.Transparent;
        }

        /// <summary>
        /// Fills the item with the selection color, or a translucent default when the item has
        /// none. Save and restore keep the fill color from leaking into later drawing.
        /// </summary>
        internal static void DrawSelection(ICanvas canvas, RectF itemRect, SfToolbarItem item, double radius)
        {
            canvas.SaveState();
            var cornerRadius = radius;
            var color = item.SelectionHighlightColor ?? Color.FromArgb("#1449454F");

            canvas.FillColor = color;
            canvas.FillRoundedRectangle(itemRect, (float)cornerRadius);
            canvas.RestoreState();
        }

        /// <summary>
        /// The width argument is used as the corner radius of the hover fill.
        /// </summary>
        internal static void DrawHover(ICanvas canvas, RectF itemRect, SfToolbarItem item, double width)
        {
            canvas.SaveState();
            var color = item.ItemHoverBackground ?? Color.FromArgb("#1449454F");

            canvas.FillColor = color;

            var cornerRadius = width;

            canvas.FillRoundedRectangle(itemRect, (float)cornerRadius);
            canvas.RestoreState();
        }

        internal static double GetSelectionCornerRadius(double height)
        {
            // Negative heights fall back to a radius of 4; any other value is used as the radius
            // directly.
            return height < 0 ? 4 : height;
        }

#if IOS || MACCATALYST
        /// <summary>
        /// Reports true while the long press on this view is in Began. Ended, Cancelled or Failed
        /// clears the cache so the next press looks up the recognizer again.
        /// </summary>
        internal static bool IsLongPressInBeganState(this IView view)
        {
            if (uILongPressGestureRecognizer is null || uILongPressGestureRecognizer.View != (view.Handler.PlatformView as UIView))
            {
                // The cache is shared, so a recognizer that belongs to another view is replaced
                // with the one on this view.
                uILongPressGestureRecognizer = null;
                var view1 = view.Handler.PlatformView as UIView;
                if (view1?.GestureRecognizers != null && view1.GestureRecognizers.Length > 0)
                {
                    uILongPressGestureRecognizer = view1.GestureRecognizers.FirstOrDefault(x => x is UILongPressGestureRecognizer) as UILongPressGestureRecognizer;
                }
            }

            if (uILongPressGestureRecognizer is not null)
            {
                if (uILongPressGestureRecognizer.State == UIGestureRecognizerState.Began)
                {
                    return true;
                }
                else if (uILongPressGestureRecognizer.State == UIGestureRecognizerState.Ended || uILongPressGestureRecognizer.State == UIGestureRecognizerState.Cancelled || uILongPressGestureRecognizer.State == UIGestureRecognizerState.Failed)
                {
                    uILongPressGestureRecognizer = null;
                    return false;
                }
            }

            return false;
        }
#endif
    }
}
