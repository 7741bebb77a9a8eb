/*
 * Wraps a HybridWebView behind IWebEditorView; the constructor builds a left-to-right view filling
 * its container, and LoadHtmlFileAsync points it at editor.html under the wwwroot root.
 */
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.RichTextEditor
{
    internal class HybridWebViewAdapter : IWebEditorView
    {
        HybridWebView _hybridView;

        public View PlatformView { get; private set; }

        public HybridWebViewAdapter()
        {
            _hybridView = new HybridWebView
            {
                FlowDirection = FlowDirection.LeftToRight,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            PlatformView = _hybridView;

        }

        public async Task LoadHtmlFileAsync()
        {
            _hybridView.HybridRoot = "wwwroot";
            _hybridView.DefaultFile = "editor.html";
        }
    }
}
