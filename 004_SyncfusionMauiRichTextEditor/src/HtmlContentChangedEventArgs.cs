using System.Linq;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Event argument for HTML content change tracking from JavaScript WebView.
    /// </summary>
    internal class HtmlContentChangedEventArgs : RichTextEditorEventArgs
    {
        /// <summary>
        /// Gets the old HTML content value.
        /// </summary>
        internal string OldValue { get; }

        /// <summary>
        /// Gets the new HTML content value.
        /// </summary>
        internal string NewValue { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="HtmlContentChangedEventArgs"/> class.
        /// </summary>
        /// <param name="oldValue">The old HTML content value.</param>
        /// <param name="newValue">The new HTML content value.</param>
        internal HtmlContentChangedEventArgs(string oldValue, string newValue)
        {
            // Null inputs become empty strings, so consumers can compare or measure OldValue and
            // NewValue without null checks.
            OldValue = oldValue ?? string.Empty;
            NewValue = newValue ?? string.Empty;
        }
    }
}
