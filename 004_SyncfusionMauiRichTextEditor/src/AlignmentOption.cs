namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// A paragraph alignment offered in the toolbar: its icon glyph, its name and the value sent to the page.
    /// </summary>
    internal class AlignmentOption
    {
        /// <summary>Gets or sets the icon glyph.</summary>
        public string DisplayName { get; set; } = string.Empty;

        /// <summary>Gets or sets the localized name.</summary>
        public string TextName { get; set; } = string.Empty;

        /// <summary>Gets or sets the alignment value ("left", "center", "right" or "justify").</summary>
        public string Value { get; set; } = string.Empty;

        /// <inheritdoc/>
        public override string ToString() => TextName;
    }
}
