using System;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Event args for selection changed events containing range and position information
    /// </summary>
    internal class SelectionChangedEventArgs : EventArgs
    {
        internal SelectionChangedEventArgs(string fullText, int selectionStart, int selectionEnd, int cursorPosition)
        {
            // Null text becomes empty so SelectedText and HasSelection never have to null-check
            // it.
            FullText = fullText ?? string.Empty;
            // Negative positions are clamped to zero, so callers may pass -1 for "unknown" without
            // a range error later.
            SelectionStart = Math.Max(0, selectionStart);
            SelectionEnd = Math.Max(0, selectionEnd);
            CursorPosition = Math.Max(0, cursorPosition);
        }

        /// <summary>
        /// Gets the full text content of the editor
        /// </summary>
        internal string FullText { get; }

        /// <summary>
        /// Gets the currently selected text (empty string if no selection)
        /// </summary>
        internal string SelectedText
        {
            get
            {
                // An inverted or empty range yields an empty string rather than throwing; for
                // example start 5, end 3 gives "".
                if (string.IsNullOrEmpty(FullText) || SelectionStart >= FullText.Length || SelectionEnd <= SelectionStart)
                {
                    return string.Empty;
                }

                var start = Math.Max(0, SelectionStart);
                // The end is capped at the text length, so text "hello" with range 2..10 yields
                // "llo" (length 3).
                var length = Math.Min(FullText.Length, SelectionEnd) - start;

                if (length <= 0)
                {
                    return string.Empty;
                }

                return FullText.Substring(start, length);
            }
        }

        /// <summary>
        /// Gets the starting position of the selection (or cursor position if no selection)
        /// </summary>
        internal int SelectionStart { get; }

        /// <summary>
        /// Gets the ending position of the selection (or cursor position if no selection)
        /// </summary>
        internal int SelectionEnd { get; }

        /// <summary>
        /// Gets the cursor position (same as SelectionStart when no selection exists)
        /// </summary>
        internal int CursorPosition { get; }

        /// <summary>
        /// Gets whether there is currently a text selection
        /// </summary>
        internal bool HasSelection => SelectionEnd > SelectionStart && !string.IsNullOrEmpty(SelectedText);
    }
}
