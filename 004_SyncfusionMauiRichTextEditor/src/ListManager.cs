using System;
using System.Threading.Tasks;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Turns the paragraphs at the selection of the editor page into lists and back.
    /// </summary>
    internal class ListManager : IDisposable
    {
        private readonly JavaScriptBridge _javaScriptBridge;
        private bool _disposed;

        /// <summary>
        /// Occurs when the list formatting at the selection changes.
        /// </summary>
        internal event EventHandler<ListFormattingStatus>? ListFormatChanged;

        internal ListManager(JavaScriptBridge javaScriptBridge)
        {
            _javaScriptBridge = javaScriptBridge ?? throw new ArgumentNullException(nameof(javaScriptBridge));
        }

        /// <summary>
        /// Toggles a numbered list at the selection; a style (for example "lower-alpha") is optional.
        /// </summary>
        internal Task<bool> InsertOrderedListAsync(string? listStyle) => RunAsync("insertOrderedList", listStyle);

        /// <summary>
        /// Toggles a bullet list at the selection; a style (for example "square") is optional.
        /// </summary>
        internal Task<bool> InsertUnorderedListAsync(string? listStyle) => RunAsync("insertUnorderedList", listStyle);

        /// <summary>
        /// Passes on the list formatting the page reported.
        /// </summary>
        internal void OnListFormatChanged(ListFormattingStatus status)
        {
            if (!_disposed && status != null)
            {
                ListFormatChanged?.Invoke(this, status);
            }
        }

        private async Task<bool> RunAsync(string function, string? listStyle)
        {
            if (_disposed)
            {
                return false;
            }

            string argument = string.IsNullOrEmpty(listStyle) ? string.Empty : System.Text.Json.JsonSerializer.Serialize(listStyle);
            string? result = await _javaScriptBridge.ExecuteScriptAsync($"window.RichTextEditorList.{function}({argument})");
            return !string.IsNullOrWhiteSpace(result) && bool.TryParse(result.Trim(), out bool value) && value;
        }

        public void Dispose()
        {
            ListFormatChanged = null;
            _disposed = true;
        }
    }
}
