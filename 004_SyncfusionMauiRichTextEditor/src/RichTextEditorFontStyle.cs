namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// A font family offered by the editor: the name shown and used in the content, and the font
    /// file (an embedded resource) loaded into the page for it, if any.
    /// </summary>
    public class RichTextEditorFontStyle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextEditorFontStyle"/> class.
        /// </summary>
        /// <param name="displayText">The font family name.</param>
        /// <param name="fontFileName">The font file name; empty for a font the page already has.</param>
        public RichTextEditorFontStyle(string displayText, string fontFileName)
        {
            DisplayText = displayText;
            FontFileName = fontFileName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextEditorFontStyle"/> class.
        /// </summary>
        public RichTextEditorFontStyle()
        {
        }

        /// <summary>Gets or sets the font family name.</summary>
        public string DisplayText { get; set; } = string.Empty;

        /// <summary>Gets or sets the font file name.</summary>
        public string FontFileName { get; set; } = string.Empty;

        /// <inheritdoc/>
        public override string ToString() => DisplayText;
    }
}
