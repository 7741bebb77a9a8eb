using System;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Manages text formatting for the rich text editor.  
    /// Provides methods for formatting actions that interact with the WebView editor.
    /// </summary>    
    internal class FormattingManager : IDisposable
    {
        private readonly JavaScriptBridge _javaScriptBridge;
        private bool _disposed;
        /// <summary>
        /// This is always set to 0 by RecordFormatChangeAsync.
        /// </summary>
        private int _lastCursorPosition = 0;

        /// <summary>
        /// Occurs when the format is changed in the editor.
        /// </summary>
        internal event EventHandler<RichTextEditorFormatChangedEventArgs> FormatChanged;
        
        private string _lastContent = string.Empty;

        /// <summary>
        /// Initializes a new instance of the <see cref="FormattingManager"/> class.
        /// </summary>
        /// <param name="javaScriptBridge">The JavaScript bridge for executing commands in the WebView.</param>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="javaScriptBridge"/> is <see langword="null"/>.</exception>
        internal FormattingManager(JavaScriptBridge javaScriptBridge)
        {
            _javaScriptBridge = javaScriptBridge ?? throw new ArgumentNullException(nameof(javaScriptBridge));
        }

        /// <summary>
        /// Applies bold formatting to the current selection.
        /// </summary>
        /// <returns><see langword="true"/> if the formatting command is successfully applied; otherwise, <see
        /// langword="false"/>.</returns>
        internal async Task<bool> FormatBoldAsync()
        {
            // The content snapshot is taken before the script runs, so it holds the state before
            // formatting.
            await RecordFormatChangeAsync();
            const string script = "window.RichTextEditorFormatting.formatBold()";
            return ParseBooleanResult(await _javaScriptBridge.ExecuteScriptAsync(script));
        }

        /// <summary>
        /// Applies italic formatting to the selected text.
        /// </summary>
        /// <remarks>This method uses JavaScript to apply italic formatting to the currently selected
        /// text.</remarks>
        /// <returns><see langword="true"/> if the formatting operation is applied successfully; otherwise, <see
        /// langword="false"/>.</returns>
        internal async Task<bool> FormatItalicAsync()
        {
            await RecordFormatChangeAsync();
            const string script = "window.RichTextEditorFormatting.formatItalic()";
            return ParseBooleanResult(await _javaScriptBridge.ExecuteScriptAsync(script));
        }

        /// <summary>
        /// Applies underline formatting to the currently selected text.
        /// </summary>
        /// <returns><see langword="true"/> if the underline formatting command was successfully applied; otherwise, <see
        /// langword="false"/>.</returns>
        internal async Task<bool> FormatUnderlineAsync()
        {
            await RecordFormatChangeAsync();            
            const string script = "window.RichTextEditorFormatting.formatUnderline()";
            return ParseBooleanResult(await _javaScriptBridge.ExecuteScriptAsync(script));
        }

        /// <summary>
        /// Applies text formatting based on the specified format status.
        /// </summary>
        /// <remarks>All formatting options, including bold, italic, underline, strikethrough, subscript,
        /// and superscript, are sent in a single call.</remarks>
        /// <param name="formatStatus">An object specifying the desired formatting state. This includes properties for bold, italic, underline,
        /// strikethrough, subscript, and superscript text. Additionally, it can specify text and  background colors.</param>
        /// <returns><see langword="true"/> if the formatting is successfully applied; otherwise, <see langword="false"/>.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="formatStatus"/> is <see langword="null"/>.</exception>
        internal async Task<bool> FormatTextAsync(RichTextEditorFormatType formatStatus)
        {
            if (formatStatus == null)
                throw new ArgumentNullException(nameof(formatStatus));

            await RecordFormatChangeAsync();

            // Build a single atomic JavaScript call with all formatting
            var formatUpdates = $"{{ " +
                               $"bold: {formatStatus.IsBold.ToString().ToLower()}, " +
                               $"italic: {formatStatus.IsItalic.ToString().ToLower()}, " +
                               $"underline: {formatStatus.IsUnderline.ToString().ToLower()}, " +
                               $"strikethrough: {formatStatus.IsStrikethrough.ToString().ToLower()}, " +
                               $"subscript: {formatStatus.IsSubscript.ToString().ToLower()}, " +
                               $"superscript: {formatStatus.IsSuperscript.ToString().ToLower()}";

            // Add color parameters if specified
            if (formatStatus.TextColor != null)
            {
                var textColorHex = ColorUtilities.ToHexString(formatStatus.TextColor);
                formatUpdates += $", textColor: '{textColorHex}'";
            }

            if (formatStatus.HighlightedColor != null)
            {
                // Transparent means remove background color, which can be represented as null or transparent
                var backgroundColorHex = formatStatus.HighlightedColor == Colors.Transparent
                    ? "transparent"
                    : ColorUtilities.ToHexString(formatStatus.HighlightedColor);
                formatUpdates += $", backgroundColor: '{backgroundColorHex}'";
            }

            formatUpdates += " }";

            const string script = "window.RichTextEditorFormatting.formatText";
            string atomicScript = $"{script}({formatUpdates})";

            // Every flag and colour goes in one script call, so the page applies them together
            // rather than as separate steps.
            bool result = ParseBooleanResult(await _javaScriptBridge.ExecuteScriptAsync(atomicScript));

            return result;
        }

        /// <summary>
        /// Toggles the specified text formatting for the currently selected text.
        /// </summary>
        /// <remarks>This method applies or removes the specified formatting style (e.g., bold, italic) to
        /// the text  currently selected in the editor. The formatting is toggled based on the selection state. Ensure that
        /// the editor has focus  before calling this method.</remarks>
        /// <param name="formatType">The type of format to toggle. Valid values include "bold", "italic", and "underline".</param>
        /// <returns><see langword="true"/> if the formatting was successfully toggled for the selected text; otherwise, <see
        /// langword="false"/>.</returns>
        internal async Task<bool> ToggleFormatAsync(string formatType)
        {
            // The format name is escaped for a single-quoted literal; unlike the other format
            // calls, no content snapshot is taken first.
            if (string.IsNullOrWhiteSpace(formatType))
                throw new ArgumentException("Format type cannot be null or empty.", nameof(formatType));
            var escapedFormatType = formatType.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\n", "\\n").Replace("\r", "\\r");
            string script = "window.RichTextEditorFormatting.toggleFormat('" + escapedFormatType + "')";
            return ParseBooleanResult(await _javaScriptBridge.ExecuteScriptAsync(script));
        }

        /// <summary>
        /// Gets the formatting status of the current selection or cursor position.
        /// </summary>
        /// <remarks>This method detects the formatting state of the current selection in the editor,
        /// including bold, italic, underline, and other formatting properties, along with block and list formatting.</remarks>
        /// <returns>RichTextEditorFormatType object containing the formatting status.
        /// Returns a default object with all formatting options set to false if no formatting is
        /// detected.</returns>
        internal async Task<RichTextEditorFormatType> GetFormattingStatusAsync()
        {
            const string script = "window.RichTextEditorFormatting.getFormattingStatus()";
            string result = await _javaScriptBridge.ExecuteScriptAsync(script);
            // A blank reply gives a default object with every flag false.
            var formatStatus = ParseFormattingStatus(result);

            // Get block formatting status for complete formatting detection
            const string blockScript = "getCurrentBlockFormat()";
            string blockResult = await _javaScriptBridge.ExecuteScriptAsync(blockScript);
            // The three queries run one after another, so the selection may change between them.
            formatStatus.BlockFormatting = ParseBlockFormattingStatus(blockResult);

            // Get list formatting status for complete list formatting detection
            const string listScript = "window.RichTextEditorList.getListStatus()";
            string listResult = await _javaScriptBridge.ExecuteScriptAsync(listScript);
            formatStatus.ListFormatting = ParseListFormattingStatus(listResult);

            return formatStatus;
        }

        /// <summary>
        /// Applies strikethrough formatting to the current selection.
        /// </summary>
        /// <returns><see langword="true"/> if the strikethrough formatting is successfully applied; otherwise, <see
        /// langword="false"/>.</returns>
        internal async Task<bool> FormatStrikethroughAsync()
        {
            await RecordFormatChangeAsync();
            const string script = "window.RichTextEditorFormatting.formatStrikethrough()";
            return ParseBooleanResult(await _javaScriptBridge.ExecuteScriptAsync(script));
        }

        /// <summary>
        /// Applies subscript formatting to the current selection.
        /// </summary>
        /// <returns><see langword="true"/> if the formatting command was successfully applied; otherwise, <see
        /// langword="false"/>.</returns>
        internal async Task<bool> FormatSubscriptAsync()
        {
            await RecordFormatChangeAsync();
            const string script = "window.RichTextEditorFormatting.formatSubscript()";
            return ParseBooleanResult(await _javaScriptBridge.ExecuteScriptAsync(script));
        }

        /// <summary>
        /// Applies superscript formatting to the current text selection.
        /// </summary>
        /// <returns><see langword="true"/> if the formatting is successfully applied; otherwise, <see langword="false"/>.</returns>
        internal async Task<bool> FormatSuperscriptAsync()
        {
            await RecordFormatChangeAsync();
            const string script = "window.RichTextEditorFormatting.formatSuperscript()";
            return ParseBooleanResult(await _javaScriptBridge.ExecuteScriptAsync(script));
        }

        /// <summary>
        /// Applies the specified text color to the currently selected text.
        /// </summary>
        /// <remarks>This method executes a command to change the text color of the currently selected
        /// text in the editor.  Ensure that the editor has focus and a valid text selection before calling this method.</remarks>
        /// <param name="color">The color to apply to the selected text. Must not be null.</param>
        /// <returns><see langword="true"/> if the text color was successfully applied; otherwise, <see langword="false"/>.</returns>
        internal async Task<bool> FormatTextColorAsync(Color color)
        {
            if (color == null)
                throw new ArgumentNullException(nameof(color));
            await RecordFormatChangeAsync();
            var hexColor = ColorUtilities.ToHexString(color);
            var script = $"window.RichTextEditorFormatting.formatTextColor('{hexColor}')";
            return ParseBooleanResult(await _javaScriptBridge.ExecuteScriptAsync(script));
        }

        /// <summary>
        /// Applies the specified background color to the currently selected text.
        /// </summary>
        /// <remarks>Ensure that the editor has focus and a valid selection before calling this method. If
        /// no text is selected, the color will not be applied.</remarks>
        /// <param name="color">The color to apply as the background. Must not be null.</param>
        /// <returns><see langword="true"/> if the background color is successfully applied; otherwise, <see langword="false"/>.</returns>
        internal async Task<bool> FormatBackgroundColorAsync(Color color)
        {
            if (color == null)
                throw new ArgumentNullException(nameof(color));
            await RecordFormatChangeAsync();
            // Treat transparent color as "remove background color" by using white (no visual difference with transparent)
            var hexColor = color == Colors.Transparent ? "FFFFFF" : ColorUtilities.ToHexString(color);

            var script = $"window.RichTextEditorFormatting.formatBackgroundColor('{hexColor}')";
            return ParseBooleanResult(await _javaScriptBridge.ExecuteScriptAsync(script));
        }
          
        /// <summary>
        /// Removes all text formatting from the current selection.
        /// </summary>
        /// <returns><see langword="true"/> if the formatting was successfully removed; otherwise, <see langword="false"/>.</returns>
        internal async Task<bool> RemoveFormatAsync()
        {
            await RecordFormatChangeAsync();
            const string script = "window.RichTextEditorFormatting.removeFormat()";          
            return ParseBooleanResult(await _javaScriptBridge.ExecuteScriptAsync(script));
        }

        /// <summary>
        /// Configures the behavior of the Enter key in the editor.
        /// </summary>
        internal async Task<bool> SetEnterKeyModeAsync(RichTextEditorEnterKeyBehavior mode)
        {
            // The enum name is lowercased, for example a member named NewLine would be sent as
            // "newline".
            var modeStr = mode.ToString().ToLowerInvariant();
            var result = await _javaScriptBridge.SetEnterKeyModeAsync(modeStr);
            return ParseBooleanResult(result);
        }        

        /// <summary>
        /// Parses a string result into a boolean value.
        /// </summary>
        /// <param name="result">The string to parse.</param>
        /// <returns>true if the string represents a valid true value; otherwise, false.</returns>
        private static bool ParseBooleanResult(string result)
        {
            if (string.IsNullOrWhiteSpace(result))
                return false;

            // Only text that bool.TryParse accepts as true returns true; "1" or "yes" return
            // false.
            return bool.TryParse(result.Trim(), out bool boolResult) && boolResult;
        }

        /// <summary>
        /// Parses JavaScript block formatting result into BlockFormattingStatus.
        /// Expected format: "blockType:headingLevel:isQuotation:isCodeBlock:hasMixedBlocks"
        /// </summary>
        /// <param name="result">JavaScript block formatting result string separated by custom delimiter.</param>
        /// <returns>BlockFormattingStatus object with parsed properties.</returns>
        private static BlockFormattingStatus ParseBlockFormattingStatus(string result)
        {
            var status = new BlockFormattingStatus();

            if (string.IsNullOrWhiteSpace(result))
                return status;

            // Parse colon-delimited format: "blockType:headingLevel:isQuotation:isCodeBlock:hasMixedBlocks"
            var parts = result.Split(new[] { ':' }, StringSplitOptions.None);

            // Replies with fewer than five fields leave every property at its default.
            if (parts.Length >= 5)
            {
                status.BlockType = parts[0];
                // The heading level is clamped to 0 through 4; for example 6 becomes 4 and -1
                // becomes 0.
                status.HeadingLevel = int.TryParse(parts[1], out int heading) ? Math.Max(0, Math.Min(4, heading)) : 0;
                status.IsQuotation = bool.TryParse(parts[2], out bool isQuote) && isQuote;
                status.IsCodeBlock = bool.TryParse(parts[3], out bool isCode) && isCode;
                status.HasMixedBlocks = bool.TryParse(parts[4], out bool isMixed) && isMixed;
            }

            return status;
        }

        /// <summary>
        /// Parses JavaScript list formatting result into ListFormattingStatus.
        /// Expected format: "listType:listStyle:nestingLevel:canIncreaseNesting:canDecreaseNesting:hasMixedLists"
        /// </summary>
        /// <param name="result">JavaScript list formatting result string</param>
        /// <returns>ListFormattingStatus object with parsed properties</returns>
        private static ListFormattingStatus ParseListFormattingStatus(string result)
        {
            var status = new ListFormattingStatus();

            if (!string.IsNullOrWhiteSpace(result))
            {
                // Parse colon-delimited format: "listType:listStyle:nestingLevel:canIncreaseNesting:canDecreaseNesting:hasMixedLists"
                var parts = result.Split(new[] { ':' }, StringSplitOptions.None);

                if (parts.Length >= 6)
                {
                    status.ListType = parts[0];
                    status.ListStyle = parts[1];
                    // The nesting level is clamped to 0 through 10, and anything that is not an
                    // integer becomes 0.
                    status.NestingLevel = int.TryParse(parts[2], out int level) ? Math.Max(0, Math.Min(10, level)) : 0;
                    status.CanIncreaseNesting = bool.TryParse(parts[3], out bool canIncrease) && canIncrease;
                    status.CanDecreaseNesting = bool.TryParse(parts[4], out bool canDecrease) && canDecrease;
                    status.HasMixedLists = bool.TryParse(parts[5], out bool hasMixed) && hasMixed;
                }

                // Update convenience properties
                status.IsOrderedList = status.ListType.Equals("ol", StringComparison.OrdinalIgnoreCase);
                status.IsUnorderedList = status.ListType.Equals("ul", StringComparison.OrdinalIgnoreCase);
                status.IsInList = status.IsOrderedList || status.IsUnorderedList;
            }

            return status;
        }

        /// <summary>
        /// Parses JavaScript formatting result into RichTextEditorFormatType.
        /// Enhanced to extract actual color and font values from JavaScript.
        /// </summary>
        /// <param name="result">JavaScript formatting result string</param>
        /// <returns>RichTextEditorFormatType object with parsed properties</returns>
        private static RichTextEditorFormatType ParseFormattingStatus(string result)
        {
            if (string.IsNullOrWhiteSpace(result))
                return new RichTextEditorFormatType();

            var status = new RichTextEditorFormatType();

            // Parse JSON-like result from JavaScript
            if (result.Contains("\"isBold\":true"))
                status.IsBold = true;
            if (result.Contains("\"isItalic\":true"))
                status.IsItalic = true;
            if (result.Contains("\"isUnderline\":true"))
                status.IsUnderline = true;
            if (result.Contains("\"isStrikethrough\":true"))
                status.IsStrikethrough = true;
            if (result.Contains("\"isSubscript\":true"))
                status.IsSubscript = true;
            if (result.Contains("\"isSuperscript\":true"))
                status.IsSuperscript = true;
            if (result.Contains("\"hasSelection\":true"))
                status.HasSelection = true;

            // Enhanced parsing for hyperlink detection
            if (result.Contains("\"isInHyperlink\":true"))
                status.IsHyperlink = true;

            // Parse cursor position
            var cursorPosMatch = System.Text.RegularExpressions.Regex.Match(result, @"""cursorPosition"":(\d+)");
            if (cursorPosMatch.Success && int.TryParse(cursorPosMatch.Groups[1].Value, out int cursorPosition))
            {
                status.CursorPosition = cursorPosition;
            }

            // Enhanced parsing for text color - extract actual color from JavaScript result using ColorUtilities
            var textColorMatch = System.Text.RegularExpressions.Regex.Match(result, @"""textColor"":""([^""]*)""");
            if (textColorMatch.Success && !string.IsNullOrEmpty(textColorMatch.Groups[1].Value))
            {
                status.TextColor = ColorUtilities.ParseJavaScriptColor(textColorMatch.Groups[1].Value);
            }

            // Enhanced parsing for highlight color using ColorUtilities
            var highlightedColorMatch = System.Text.RegularExpressions.Regex.Match(result, @"""backgroundColor"":""([^""]*)""");
            if (highlightedColorMatch.Success && !string.IsNullOrEmpty(highlightedColorMatch.Groups[1].Value))
            {
                status.HighlightedColor = ColorUtilities.ParseJavaScriptColor(highlightedColorMatch.Groups[1].Value);
            }

            // Enhanced parsing for font family
            var fontFamilyMatch = System.Text.RegularExpressions.Regex.Match(result, @"""fontFamily"":""([^""]*)""");
            if (fontFamilyMatch.Success && !string.IsNullOrEmpty(fontFamilyMatch.Groups[1].Value))
            {
                status.FontFamily = fontFamilyMatch.Groups[1].Value;
            }

            // Enhanced parsing for font size
            var fontSizeMatch = System.Text.RegularExpressions.Regex.Match(result, @"""fontSize"":""?([^"",}]*)""?");
            if (fontSizeMatch.Success && !string.IsNullOrEmpty(fontSizeMatch.Groups[1].Value))
            {
                status.FontSize = fontSizeMatch.Groups[1].Value;
            }

            // Parse paragraph formatting properties if available in the result
            var paragraph = new ParagraphFormattingStatus();

            // Parse text alignment
            var alignmentMatch = System.Text.RegularExpressions.Regex.Match(result, @"""paragraphAlignment"":""([^""]*)""");
            if (alignmentMatch.Success && !string.IsNullOrEmpty(alignmentMatch.Groups[1].Value))
            {
                var alignment = alignmentMatch.Groups[1].Value.ToLowerInvariant();
                // Any alignment value that is not recognised, including "left" or "start", maps to
                // Left.
                paragraph.Alignment = alignment switch
                {
                    "center" => SfTextAlignment.Center,
                    "right" => SfTextAlignment.Right,
                    "justify" => SfTextAlignment.Justify,
                    _ => SfTextAlignment.Left
                };
            }

            // Parse indent level
            var indentMatch = System.Text.RegularExpressions.Regex.Match(result, @"""paragraphIndentLevel"":(\d+)");
            if (indentMatch.Success && int.TryParse(indentMatch.Groups[1].Value, out int indentLevel))
            {
                paragraph.IndentLevel = indentLevel;
            }

            // A paragraph object is always attached, even when the reply carries no paragraph
            // fields.
            status.ParagraphFormatting = paragraph;

            return status;
        }

        /// <summary>
        /// Records the current content before a format change.
        /// </summary>
        private async Task RecordFormatChangeAsync()
        {
            if (_javaScriptBridge == null)
                return;

            // The full HTML is fetched before every format change, so each format command costs
            // one extra bridge call.
            var currentContent = await _javaScriptBridge.GetHtmlContentAsync();
            var cursorPosition = 0;
            _lastContent = currentContent ?? string.Empty;
            _lastCursorPosition = cursorPosition;
        }

        /// <summary>
        /// Disposes the manager and releases its resources.
        /// </summary>
        /// <remarks>Call this method when the manager is no longer needed to release any unmanaged
        /// resources  and suppress finalization. Once disposed, the manager should not be used further.</remarks>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the class and optionally releases the managed resources.
        /// </summary>
        /// <remarks>This method should be called when the object is being disposed. Override this method
        /// in derived classes to release any additional resources specific to the derived class.</remarks>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    // Clear event subscriptions
                    if (FormatChanged != null)
                    {
                        // Clearing the delegate drops references to subscribers, so they are not
                        // held by this manager after dispose.
                        FormatChanged = null;
                    }
                }

                _disposed = true;
            }
        }
    }
}
