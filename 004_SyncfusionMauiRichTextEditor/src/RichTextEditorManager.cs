using System;
using System.Threading.Tasks;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Owns the bridge to the editor page of one <see cref="SfRichTextEditor"/> and moves its
    /// content and read-only state across it.
    /// </summary>
    internal class RichTextEditorManager : IDisposable
    {
        private readonly WeakReference<SfRichTextEditor> _editorRef;
        private View? _webView;

        /// <summary>
        /// Initializes a new instance of the <see cref="RichTextEditorManager"/> class.
        /// </summary>
        /// <param name="editor">The editor the manager serves.</param>
        internal RichTextEditorManager(SfRichTextEditor editor)
        {
            _editorRef = new WeakReference<SfRichTextEditor>(editor ?? throw new ArgumentNullException(nameof(editor)));
        }

        /// <summary>
        /// Gets the bridge to the page; null until <see cref="Initialize"/> is called.
        /// </summary>
        internal JavaScriptBridge? JavaScriptBridge { get; private set; }

        /// <summary>
        /// Creates the bridge for the web view that hosts the page.
        /// </summary>
        internal void Initialize(View webView)
        {
            _webView = webView ?? throw new ArgumentNullException(nameof(webView));
            JavaScriptBridge = new JavaScriptBridge(webView);
        }

        /// <summary>
        /// Replaces the content of the page: HTML as it is, plain text one paragraph a line.
        /// </summary>
        internal async Task UpdateHtmlContentAsync(string content, bool isHtmlText, double fontSize)
        {
            if (JavaScriptBridge == null)
            {
                return;
            }

            await JavaScriptBridge.SetHtmlContentAsync(content ?? string.Empty, isHtmlText, fontSize, _webView is HybridWebView);
        }

        /// <summary>
        /// Makes the page read-only or editable.
        /// </summary>
        internal async Task UpdateReadOnlyStateAsync(bool isReadOnly)
        {
            if (JavaScriptBridge != null)
            {
                await JavaScriptBridge.SetReadOnlyAsync(isReadOnly);
            }
        }

        /// <summary>
        /// Gets the HTML content of the page.
        /// </summary>
        internal async Task<string> GetHtmlContentAsync()
        {
            return JavaScriptBridge == null ? string.Empty : await JavaScriptBridge.GetHtmlContentAsync();
        }

        /// <summary>
        /// Gets the plain text of the page.
        /// </summary>
        internal async Task<string> GetRawString()
        {
            return JavaScriptBridge == null ? string.Empty : await JavaScriptBridge.GetPlainTextAsync();
        }

        /// <summary>
        /// Releases the bridge.
        /// </summary>
        public void Dispose()
        {
            JavaScriptBridge = null;
            _webView = null;
        }
    }
}
