using System;
using System.Threading.Tasks;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Follows and sets the selection of the editor page.
    /// </summary>
    internal class SelectionManager : IDisposable
    {
        private JavaScriptBridge? _javaScriptBridge;

        /// <summary>
        /// Occurs when the page reports a new selection.
        /// </summary>
        internal event EventHandler<SelectionChangedEventArgs>? SelectionChanged;

        /// <summary>
        /// Connects the manager to the bridge of the page.
        /// </summary>
        internal void SetJavaScriptBridge(JavaScriptBridge javaScriptBridge)
        {
            if (_javaScriptBridge != null)
            {
                _javaScriptBridge.SelectionChanged -= OnBridgeSelectionChanged;
            }

            _javaScriptBridge = javaScriptBridge;
            if (_javaScriptBridge != null)
            {
                _javaScriptBridge.SelectionChanged += OnBridgeSelectionChanged;
            }
        }

        /// <summary>
        /// Selects the text between two positions of the plain text.
        /// </summary>
        internal async Task<bool> SetSelectionAsync(int start, int end)
        {
            if (_javaScriptBridge == null)
            {
                return false;
            }

            string? result = await _javaScriptBridge.ExecuteScriptAsync($"setSelection({start}, {end})");
            return ParseBooleanResult(result);
        }

        /// <summary>
        /// Puts the cursor at a position of the plain text.
        /// </summary>
        internal async Task<bool> SetCursorPositionAsync(int position)
        {
            if (_javaScriptBridge == null)
            {
                return false;
            }

            string? result = await _javaScriptBridge.ExecuteScriptAsync($"setCursorPosition({position})");
            return ParseBooleanResult(result);
        }

        private void OnBridgeSelectionChanged(object? sender, SelectionChangedEventArgs e)
        {
            SelectionChanged?.Invoke(this, e);
        }

        private static bool ParseBooleanResult(string? result)
        {
            return !string.IsNullOrWhiteSpace(result) && bool.TryParse(result.Trim(), out bool value) && value;
        }

        /// <summary>
        /// Disconnects the manager from the page.
        /// </summary>
        public void Dispose()
        {
            SetJavaScriptBridge(null!);
            SelectionChanged = null;
        }
    }
}
