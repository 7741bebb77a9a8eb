namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Represents a code block language option with its display name and language code.
    /// </summary>
    internal class CodeBlockLanguageOption
    {
        /// <summary>
        /// Gets or sets the display text shown in the dropdown.
        /// </summary>
        public string DisplayText { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the language code used for syntax highlighting.
        /// </summary>
        public string Value { get; set; } = string.Empty;

        /// <summary>
        /// Initializes a new instance of the CodeBlockLanguageOption class.
        /// </summary>
        /// <param name="displayText">The display text shown in the dropdown.</param>
        /// <param name="value">The language code used for syntax highlighting.</param>
        public CodeBlockLanguageOption(string displayText, string value)
        {
            // Arguments are stored as given. A null passed here replaces the empty-string
            // initializers.
            DisplayText = displayText;
            Value = value;
        }

        /// <summary>
        /// Initializes a new instance of the CodeBlockLanguageOption class.
        /// </summary>
        public CodeBlockLanguageOption()
        {
        }

        /// <summary>
        /// Returns the display text for UI representation.
        /// </summary>
        /// <returns>The display text.</returns>
        public override string ToString()
        {
            // The dropdown shows this text, so an option built with the parameterless constructor
            // shows as an empty string.
            return DisplayText;
        }
    }
}
