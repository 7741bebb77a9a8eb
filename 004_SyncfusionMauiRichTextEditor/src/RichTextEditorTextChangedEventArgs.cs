using System;

namespace Syncfusion.Maui.RichTextEditor
{
    ///<summary>
    /// Event arguments for the text changed event of the RichTextEditor.
    /// Provides information about the new text and old text.
    ///</summary>
    /// <seealso cref="EventArgs"/>
    public class RichTextEditorTextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the old text of the RichTextEditor.
        /// </summary>
        public string OldText { get; internal set; }

        /// <summary>
        /// Gets or sets the new text of the RichTextEditor.
        /// </summary>
        public string NewText { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextEditorTextChangedEventArgs"/> class.
        /// </summary>
        /// <param name="oldText">The old text.</param>
        /// <param name="newText">The new text.</param>
        public RichTextEditorTextChangedEventArgs(string oldText, string newText)
        {
            // Null texts are normalised to empty strings, so a first change from no content
            // reports OldText as "" rather than null.
            OldText = oldText ?? string.Empty;
            NewText = newText ?? string.Empty;
        }
    }
}
