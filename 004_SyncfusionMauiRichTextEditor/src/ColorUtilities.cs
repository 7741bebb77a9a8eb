using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Converts colors between MAUI and the CSS forms the editor page uses.
    /// </summary>
    internal static class ColorUtilities
    {
        static readonly Regex RgbPattern = new Regex(@"rgba?\(\s*([\d.]+)\s*,\s*([\d.]+)\s*,\s*([\d.]+)\s*(?:,\s*([\d.]+)\s*)?\)", RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        /// <summary>
        /// Returns the color as six hex digits (RRGGBB, no '#').
        /// </summary>
        internal static string ToHexString(Color color)
        {
            if (color == null)
            {
                return "000000";
            }

            color.ToRgb(out byte r, out byte g, out byte b);
            return $"{r:X2}{g:X2}{b:X2}";
        }

        /// <summary>
        /// Returns the color as a CSS rgba() value.
        /// </summary>
        internal static string ToRgbaString(Color color)
        {
            if (color == null)
            {
                return "rgba(0, 0, 0, 0)";
            }

            color.ToRgba(out byte r, out byte g, out byte b, out byte a);
            string alpha = (a / 255d).ToString("0.###", CultureInfo.InvariantCulture);
            return $"rgba({r}, {g}, {b}, {alpha})";
        }

        /// <summary>
        /// Parses a CSS rgb()/rgba() value as the page reports it; null when it is none.
        /// </summary>
        internal static Color ParseRgbString(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            Match match = RgbPattern.Match(value);
            if (!match.Success)
            {
                return null;
            }

            float r = ParseComponent(match.Groups[1].Value) / 255f;
            float g = ParseComponent(match.Groups[2].Value) / 255f;
            float b = ParseComponent(match.Groups[3].Value) / 255f;
            float a = match.Groups[4].Success ? ParseComponent(match.Groups[4].Value) : 1f;
            return new Color(r, g, b, a);
        }

        /// <summary>
        /// Parses any color the page may report: rgb()/rgba(), #hex or a color name; null when none.
        /// </summary>
        internal static Color ParseJavaScriptColor(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }

            string trimmed = value.Trim();
            if (trimmed.StartsWith("rgb", StringComparison.OrdinalIgnoreCase))
            {
                return ParseRgbString(trimmed);
            }

            if (trimmed.Equals("transparent", StringComparison.OrdinalIgnoreCase))
            {
                return Colors.Transparent;
            }

            return Color.TryParse(trimmed, out Color color) ? color : null;
        }

#if __IOS__ || __MACCATALYST__
        /// <summary>
        /// Returns the color as a native color.
        /// </summary>
        internal static UIKit.UIColor ToUIColor(Color color)
        {
            color ??= Colors.Transparent;
            return UIKit.UIColor.FromRGBA(color.Red, color.Green, color.Blue, color.Alpha);
        }
#endif

        static float ParseComponent(string text)
        {
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float value) ? value : 0f;
        }
    }
}
