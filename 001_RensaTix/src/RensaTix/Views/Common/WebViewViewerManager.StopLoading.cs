#if IOS || MACCATALYST
using Foundation;
using System.Runtime.Versioning;
using WebKit;
#endif

namespace RensaTix.Views.Common
{
    public partial class WebViewViewerManager : ContentPage, IQueryAttributable
    {
        /// <summary>
        /// Halts any in-flight page load, then swaps in an empty document so the old content can't
        /// finish rendering; every failure is swallowed, so callers never see an exception.
        /// </summary>
        private async Task StopLoadingAsync()
        {
            try
            {
                // window.stop is guarded and wrapped in try so a page without it, or a throwing
                // script, can't fail the evaluation.
                await HybridWebView.EvaluateJavaScriptAsync("try{window.stop&&window.stop();}catch(e){}");
#if IOS || MACCATALYST
                var webView = HybridWebView.Handler?.PlatformView as WKWebView;
                webView?.StopLoading();
                // Without a native WKWebView there is nothing to blank.
                if (webView == null) return;
                var nsHtmlString = new NSString("<html><head></head><body></body></html>");
                webView.LoadHtmlString(nsHtmlString, null);
#endif
            }
            catch (Exception) { }
        }
    }
}
