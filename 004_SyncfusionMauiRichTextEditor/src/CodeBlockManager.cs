using System;
using System.Threading.Tasks;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Manages code block operations and state for the Rich Text Editor.
    /// Provides methods to insert, remove, and modify code blocks with syntax highlighting support.
    /// </summary>
    internal class CodeBlockManager
    {
        private readonly JavaScriptBridge _javaScriptBridge;
        private bool _disposed = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="CodeBlockManager"/> class.
        /// </summary>
        /// <param name="javaScriptBridge">The JavaScript bridge for executing commands in the WebView.</param>
        internal CodeBlockManager(JavaScriptBridge javaScriptBridge)
        {
            // A null bridge fails at construction rather than at the first script call.
            _javaScriptBridge = javaScriptBridge ?? throw new ArgumentNullException(nameof(javaScriptBridge));
        }

        /// <summary>
        /// Gets the language of the current code block at the cursor position.
        /// Returns null if the cursor is not inside a code block.
        /// </summary>
        /// <returns>The language of the current code block, or null if not in a code block.</returns>
        internal async Task<string> GetCurrentCodeBlockLanguageAsync()
        {
            if (_disposed)
                return null;

            // The bridge result is a serialized script value, so strings may come back wrapped in
            // quotes, and absence comes back as "null" or "undefined".
            string result = await _javaScriptBridge.ExecuteScriptAsync("getCurrentCodeBlockLanguage()");

            if (string.IsNullOrEmpty(result) || 
                result.Trim().Equals("null", StringComparison.OrdinalIgnoreCase) || 
                result.Trim().Equals("undefined", StringComparison.OrdinalIgnoreCase))
            {
                return null;
            }

            // Remove quotes if present (JavaScript string representation)
            string cleanResult = result.Trim();
            // Only one matching pair of outer quotes is removed; for example "\"python\"" becomes
            // "python".
            if ((cleanResult.StartsWith("\"") && cleanResult.EndsWith("\"")) || 
                (cleanResult.StartsWith("'") && cleanResult.EndsWith("'")))
            {
                cleanResult = cleanResult.Substring(1, cleanResult.Length - 2);
            }

            // A quoted "null" only becomes null after unquoting, so it is checked again here.
            return string.IsNullOrEmpty(cleanResult) || cleanResult.Equals("null", StringComparison.OrdinalIgnoreCase) 
                ? null 
                : cleanResult;
        }

        /// <summary>
        /// Determines whether the cursor is currently inside a code block.
        /// </summary>
        /// <returns>True if the cursor is in a code block; otherwise, false.</returns>
        internal async Task<bool> IsInCodeBlockAsync()
        {
            if (_disposed)
                return false;

            string result = await _javaScriptBridge.ExecuteScriptAsync("isInCodeBlockAtCursor()");
            // Only a literal true, ignoring case and surrounding spaces, counts; null or any other
            // reply means false.
            return result != null && result.Trim().Equals("true", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Inserts a new code block at the current cursor position with the specified language.
        /// </summary>
        /// <param name="language">The programming language for syntax highlighting (optional).</param>
        /// <returns>A task that completes when the code block has been inserted.</returns>
        internal async Task InsertCodeBlockAsync(string language)
        {
            if (_disposed)
                return;

            // An empty language calls insertCodeBlock with no arguments, leaving the language
            // choice to the script.
            if (!string.IsNullOrEmpty(language))
            {
                // The language is escaped because it is placed inside a single-quoted script
                // string literal.
                await _javaScriptBridge.ExecuteScriptAsync($"insertCodeBlock('{EscapeJsString(language)}')");
            }
            else
            {
                await _javaScriptBridge.ExecuteScriptAsync("insertCodeBlock()");
            }

            // Notify format and content change after inserting code block
            await TriggerFormatAndContentChangeAsync();
        }

        /// <summary>
        /// Changes the language of the current code block if the cursor is inside one.
        /// </summary>
        /// <param name="language">The new programming language for syntax highlighting.</param>
        /// <returns>A task that completes when the language has been changed.</returns>
        internal async Task ChangeCodeBlockLanguageAsync(string language)
        {
            if (_disposed)
                return;
            
            // A null or empty language is sent as an empty string literal, not omitted.
            await _javaScriptBridge.ExecuteScriptAsync($"changeCodeBlockLanguage('{EscapeJsString(language)}')");
            await TriggerFormatAndContentChangeAsync();
        }

        /// <summary>
        /// Removes the current code block if the cursor is inside one.
        /// </summary>
        /// <returns>A task that completes when the code block has been removed.</returns>
        internal async Task RemoveCodeBlockAsync()
        {
            if (_disposed)
                return;

            await _javaScriptBridge.ExecuteScriptAsync("removeCodeBlock()");
            await TriggerFormatAndContentChangeAsync();
        }

        /// <summary>
        /// Triggers format change and content change notifications after code block operations.
        /// </summary>
        private async Task TriggerFormatAndContentChangeAsync()
        {
            // The format notification runs before the content notification, one call after the
            // other.
            await _javaScriptBridge.ExecuteScriptAsync("window.RichTextEditorFormatting.notifyFormatChange()");
            await _javaScriptBridge.ExecuteScriptAsync("notifyContentChanged()");
        }
        
        /// <summary>
        /// Escapes a string for safe use in JavaScript.
        /// </summary>
        private string EscapeJsString(string input)
        {
            if (string.IsNullOrEmpty(input))
                return "";
                
            // Backslashes are escaped first; doing it later would double the backslashes added for
            // quotes and newlines.
            return input.Replace("\\", "\\\\")
                       .Replace("\"", "\\\"")
                       .Replace("'", "\\'")
                       .Replace("\n", "\\n")
                       .Replace("\r", "\\r");
        }

        /// <summary>
        /// Disposes the <see cref="CodeBlockManager"/> and releases all resources.
        /// </summary>
        public void Dispose()
        {
            // Disposing only sets the flag; after that, every async method returns early without
            // calling the bridge.
            if (!_disposed)
            {
                _disposed = true;
            }
        }
    }
}
