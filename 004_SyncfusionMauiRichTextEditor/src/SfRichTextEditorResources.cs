/*
 * Resolves user-interface text by key. It sets the shared localization accessor to the current UI
 * culture, asks it for the key, and falls back to the built-in English table when the lookup
 * yields null or empty text. A key unknown to both sources gives an empty string.
 */
using System.Globalization;
using Syncfusion.Maui.Core.Localization;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Represents the resources for the <see cref="SfRichTextEditor"/>.
    /// </summary>
    public sealed class SfRichTextEditorResources : LocalizationResourceAccessor
    {
        /// <summary>
        /// Looks up a user interface text by key for the current UI culture; where the resources
        /// have no text for it, the built-in English text is used.
        /// </summary>
        internal static string GetLocalizedString(string key)
        {
            // The culture is set again on every call, so a change of UI culture between calls is
            // picked up; the setting lives on the accessor type, so it is shared with every other
            // user of it.
            LocalizationResourceAccessor.Culture = CultureInfo.CurrentUICulture;
            string returnValue = LocalizationResourceAccessor.GetString(key);
            // A resource whose text is present but empty is treated as missing, so the English
            // text shows in its place.
            if (string.IsNullOrEmpty(returnValue))
            {
                returnValue = GetDefaultString(key);
            }

            return returnValue;
        }

        /// <summary>
        /// Returns the built-in English text for a key, or an empty string for an unknown key.
        /// </summary>
        private static string GetDefaultString(string key)
        {
            // Keys must match exactly, with case: "AlignJustify" gives "Justify", while
            // "alignjustify" falls to the empty default. A new key needs a line here to have an
            // English fallback.
            return key switch
            {
                "AlignCenter" => "Align Center",
                "AlignJustify" => "Justify",
                "AlignLeft" => "Align Left",
                "AlignRight" => "Align Right",
                "Bold" => "Bold",
                "BulletList" => "Bullet List",
                "Cancel" => "Cancel",
                "DecreaseIndent" => "Decrease Indent",
                "Default" => "Default",
                "DeleteColumn" => "Delete Column",
                "DeleteRow" => "Delete Row",
                "DisplayTextRequired" => "Display text is required.",
                "EditLink" => "Edit Link",
                "EnterDisplayText" => "Enter display text",
                "EnterURL" => "Enter URL",
                "Heading1" => "Heading 1",
                "Heading2" => "Heading 2",
                "Heading3" => "Heading 3",
                "Heading4" => "Heading 4",
                "Hyperlink" => "Hyperlink",
                "Image" => "Image",
                "IncreaseIndent" => "Increase Indent",
                "Insert" => "Insert",
                "InsertColumnLeft" => "Insert Column Left",
                "InsertColumnRight" => "Insert Column Right",
                "InsertLink" => "Insert Link",
                "InsertRowAbove" => "Insert Row Above",
                "InsertRowBelow" => "Insert Row Below",
                "InsertTable" => "Insert Table",
                "Italic" => "Italic",
                "NumberOfColumns" => "Number of columns",
                "NumberOfRows" => "Number of rows",
                "NumberedList" => "Numbered List",
                "Paragraph" => "Paragraph",
                "Redo" => "Redo",
                "SelectImage" => "Select Image",
                "Strikethrough" => "Strikethrough",
                "Subscript" => "Subscript",
                "Superscript" => "Superscript",
                "Table" => "Table",
                "TableDimensions" => "Table Dimensions",
                "URLRequired" => "URL is required.",
                "Underline" => "Underline",
                "Undo" => "Undo",
                "Update" => "Update",
                "ValidURLRequired" => "Enter a valid URL.",
                _ => string.Empty,
            };
        }
    }
}
