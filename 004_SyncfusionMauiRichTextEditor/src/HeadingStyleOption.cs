using System.Diagnostics.CodeAnalysis;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Represents a heading style option for paragraph formatting, with a display name, paragraph format, and level.
    /// </summary>
    /// <remarks>The HeadingStyleOption class is typically used to define selectable styles within a rich text
    /// editor, such as paragraph, heading 1, heading 2, and heading 3. Each instance encapsulates the metadata required
    /// to apply consistent formatting to headings or paragraphs.</remarks>
    internal class HeadingStyleOption
    {
        /// <summary>
        /// Gets or sets the display name associated with the current object.
        /// </summary>
        public string DisplayName { get; set; } = string.Empty;

        /// <summary>
        /// Gets or sets the paragraph format associated with this instance.
        /// </summary>
        internal RichTextEditorParagraphFormat Value { get; set; }

        /// <summary>
        /// Gets or sets the level associated with the current instance.
        /// </summary>
        internal int Level { get; set; }

        /// <summary>
        /// Returns the display name of the content.
        /// </summary>
        /// <returns>The display name of the content.</returns>
        public override string ToString()
        {
            // Returning the display name lets a picker or list that shows items through ToString
            // render each option by its name; an unset name yields an empty string, never null.
            return DisplayName;
        }
    }
}
