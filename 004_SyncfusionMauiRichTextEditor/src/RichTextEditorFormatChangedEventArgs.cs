using System;

namespace Syncfusion.Maui.RichTextEditor
{
    ///<summary>
    /// Event arguments for the format changed event of the RichTextEditor.
    /// Provides information about the old and new format types.
    ///</summary>
    /// <seealso cref="EventArgs"/>
    public class RichTextEditorFormatChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the new RichTextEditorFormatType of the RichTextEditor.
        /// </summary>
        public RichTextEditorFormatType NewFormat { get; internal set; }

        /// <summary>
        /// Gets or sets the old RichTextEditorFormatType of the RichTextEditor.
        /// </summary>
        public RichTextEditorFormatType OldFormat { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextEditorFormatChangedEventArgs"/> class.
        /// </summary>
        /// <param name="newFormat">The new format type.</param>
        /// <param name="oldFormat">The previous format type.</param>
        public RichTextEditorFormatChangedEventArgs(RichTextEditorFormatType newFormat, RichTextEditorFormatType oldFormat)
        {
            NewFormat = newFormat ?? throw new ArgumentNullException(nameof(newFormat));
            // Only the new format goes through the null check. The old format is stored exactly as
            // passed.
            OldFormat = oldFormat;
        }
    }
}
