/*
 * Wraps a standard WebView behind IWebEditorView. LoadHtmlFileAsync reads editor.html embedded in
 * this assembly and hands the markup to the view as an HtmlWebViewSource.
 */
using Microsoft.Maui.Controls;
using System.Reflection;

namespace Syncfusion.Maui.RichTextEditor
{
    internal class WebViewAdapter : IWebEditorView
    {
        WebView _webView;

        public View PlatformView { get; private set; }

        public WebViewAdapter()
        {
            _webView = new WebView
            {
                FlowDirection = Microsoft.Maui.FlowDirection.LeftToRight,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            PlatformView = _webView;
        }

        public async Task LoadHtmlFileAsync()
        {
            try
            {
                var assembly = Assembly.GetExecutingAssembly();
                var resourceName = "Syncfusion.Maui.RichTextEditor.Resources.editor.html";
                using Stream? stream = assembly.GetManifestResourceStream(resourceName);
                // When the resource name is not found, the stream is null and the view's source
                // stays as it was.
                if (stream != null)
                {
                    using var reader = new StreamReader(stream);
                    var html = reader.ReadToEnd();
                    _webView.Source = new HtmlWebViewSource
                    {
                        Html = html
                    };
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
