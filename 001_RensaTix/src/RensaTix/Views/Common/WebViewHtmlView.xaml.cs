/*
 * Hosts a WebView that, after its first completed navigation, reads the page's rendered height
 * through JavaScript and sets that height on both the WebView and this view.
 */
using System;
using System.Threading.Tasks;

namespace RensaTix.Views.Common;

public partial class WebViewHtmlView : ContentView
{
	/// <summary>
	/// Set on the first navigation only, so later navigations keep the height measured then.
	/// </summary>
	private bool _isLoaded=false;
	public WebViewHtmlView()
	{
		InitializeComponent();
	}

    

    private async void OnWebViewNavigated(object sender, WebNavigatedEventArgs e)
    {
        var webView = sender as WebView;

        if (webView == null) return;

        await Task.Yield();  
        // Yields and then waits 200 ms before the page is measured.
        await Task.Delay(200);  
        try
        {
            if(_isLoaded==false)
            {
                // Set before the script runs, so a failed measurement is never retried.
                _isLoaded = true;
                var js = "Math.max(document.body.scrollHeight, document.documentElement.scrollHeight)";

                var heightStr = await webView.EvaluateJavaScriptAsync(js);
                // Invariant culture parsing; an unparsable or non-positive result leaves both
                // heights unchanged.
                if (double.TryParse(heightStr, System.Globalization.NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out var height)
                    && height > 0.0)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        webView.HeightRequest = height;
                        this.HeightRequest = height;
                    });
                }
            }

        }
        catch (Exception)
        {
        }
    }
}
