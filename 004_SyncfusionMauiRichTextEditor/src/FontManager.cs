using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Manages font operations and available fonts for the Rich Text Editor.
    /// Provides font application and font change notifications.
    /// </summary>
    internal class FontManager : IDisposable
    {
        private readonly JavaScriptBridge _javaScriptBridge;
        private readonly List<RichTextEditorFontStyle> _availableFonts;
        private readonly List<double> _commonFontSizes;
        private bool _disposed = false;

        /// <summary>
        /// Event raised when current font state changes.
        /// </summary>
        internal event EventHandler<FontChangedEventArgs> FontChanged;

        /// <summary>
        /// Gets the list of available fonts.
        /// </summary>
        internal IReadOnlyList<RichTextEditorFontStyle> AvailableFonts => _availableFonts.AsReadOnly();

        /// <summary>
        /// Gets the list of common font sizes for quick selection.
        /// </summary>
        internal IReadOnlyList<double> CommonFontSizes => _commonFontSizes.AsReadOnly();

        /// <summary>
        /// Initializes a new instance of the <see cref="FontManager"/> class.
        /// </summary>
        /// <param name="javaScriptBridge">The JavaScript bridge for executing commands in the WebView.</param>
        internal FontManager(JavaScriptBridge javaScriptBridge)
        {
            // The bridge is checked before any field is set, so a null argument throws before any
            // state is created.
            ArgumentNullException.ThrowIfNull(javaScriptBridge);

            _javaScriptBridge = javaScriptBridge;
            _availableFonts = new List<RichTextEditorFontStyle>();
            // These sizes are fixed and returned read-only; callers cannot add to them.
            _commonFontSizes = new List<double> { 8, 9, 10, 11, 12, 14, 16, 18, 20, 24, 28, 32, 36, 48, 72 };
        }

        /// <summary>
        /// Sets the font family for the current selection or inserts new text with that font.
        /// </summary>
        /// <param name="fontFamily">The font family name to apply.</param>
        /// <returns>True if the operation was successful; otherwise, false.</returns>
        internal async Task<bool> SetFontFamilyAsync(string fontFamily)
        {
            // The argument is checked before the disposed check, so a blank name throws
            // ArgumentException even on a disposed manager.
            ArgumentException.ThrowIfNullOrWhiteSpace(fontFamily);

            if (_disposed)
                throw new ObjectDisposedException(nameof(FontManager));

            // The name is escaped because the bridge embeds it inside script text.
            var escapedFontFamily = EscapeJavaScript(fontFamily);

            await _javaScriptBridge.SetFontFamilyAsync(escapedFontFamily);

            // Raise font changed event
            OnFontChanged(new FontChangedEventArgs(fontFamily, null));

            // The method only ever returns true; failures show up as exceptions.
            return true;
        }

        /// <summary>
        /// Sets the font size for the current selection or inserts new text with that size.
        /// </summary>
        /// <param name="fontSize">The font size to apply.</param>
        /// <returns>True if the operation was successful; otherwise, false.</returns>
        internal async Task<bool> SetFontSizeAsync(double fontSize)
        {
            if (_disposed)
                throw new ObjectDisposedException(nameof(FontManager));

            // The size is formatted with the invariant culture, so 10.5 stays "10.5" on every
            // culture.
            string script = fontSize.ToString(System.Globalization.CultureInfo.InvariantCulture);

            await _javaScriptBridge.SetFontSizeAsync(script);

            // Raise font changed event
            OnFontChanged(new FontChangedEventArgs(null, fontSize));

            return true;
        }

        /// <summary>
        /// Gets information about a specific font if it exists in the available fonts list.
        /// </summary>
        /// <param name="fontFamily">The font family name to look up.</param>
        /// <returns>The font information if found; otherwise, null.</returns>
        internal RichTextEditorFontStyle GetFontInfo(string fontFamily)
        {
            if (string.IsNullOrWhiteSpace(fontFamily))
                return null;

            // Matching ignores case and uses DisplayText only.
            return _availableFonts.FirstOrDefault(f => string.Equals(f.DisplayText, fontFamily, StringComparison.OrdinalIgnoreCase) ||
                                                       string.Equals(f.DisplayText, fontFamily, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Escapes a string for safe JavaScript execution.
        /// </summary>
        /// <param name="input">The input string to escape.</param>
        /// <returns>The escaped string safe for JavaScript execution.</returns>
        private static string EscapeJavaScript(string input)
        {
            if (string.IsNullOrEmpty(input))
                return string.Empty;

            // Backslashes go first so the escapes added afterwards are not doubled; tabs are
            // escaped here too, which the code block escaper does not do.
            return input.Replace("\\", "\\\\")
                       .Replace("'", "\\'")
                       .Replace("\"", "\\\"")
                       .Replace("\n", "\\n")
                       .Replace("\r", "\\r")
                       .Replace("\t", "\\t");
        }

        /// <summary>
        /// Raises the FontChanged event.
        /// </summary>
        /// <param name="e">The event arguments.</param>
        protected virtual void OnFontChanged(FontChangedEventArgs e)
        {
            FontChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Disposes the <see cref="FontManager"/> and releases all resources.
        /// </summary>
        public void Dispose()
        {
            if (!_disposed)
            {
                // The font list is cleared on dispose, so GetFontInfo returns null afterwards,
                // while the set methods throw ObjectDisposedException.
                _availableFonts.Clear();
                _disposed = true;
            }
        }
    }

    /// <summary>
    /// Event arguments for font change events.
    /// </summary>
    internal class FontChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the font family name that was applied.
        /// </summary>
        internal string FontFamily { get; }

        /// <summary>
        /// Gets the font size that was applied.
        /// </summary>
        internal double? FontSize { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="FontChangedEventArgs"/> class.
        /// </summary>
        /// <param name="fontFamily">The font family name.</param>
        /// <param name="fontSize">The font size.</param>
        internal FontChangedEventArgs(string fontFamily, double? fontSize)
        {
            // Exactly one of the two values is set by FontManager: the family for family changes,
            // the size for size changes.
            FontFamily = fontFamily;
            FontSize = fontSize;
        }
    }
}
