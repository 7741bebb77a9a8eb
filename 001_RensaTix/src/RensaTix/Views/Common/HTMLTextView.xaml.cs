using Microsoft.Maui.Controls;
#if IOS || MACCATALYST
using WebKit;
#endif

namespace RensaTix.Views.Common;

public partial class HTMLTextView : ContentView
{
    /// <summary>
    /// Stays false until the page first calls SetBrowserParamAsync, so text set before the page is
    /// ready is not pushed; the page can pull it through GetBrowserParamAsync instead.
    /// </summary>
    private bool _canUpdate = false;

    private bool _isLoaded = false;

    public static readonly BindableProperty HtmlTextProperty = BindableProperty.Create(
        nameof(HtmlText), typeof(string), typeof(HTMLTextView),
        defaultBindingMode: BindingMode.TwoWay,
        propertyChanged: OnHtmlTextChanged);

    public string HtmlText
    {
        get => (string)GetValue(HtmlTextProperty);
        set => SetValue(HtmlTextProperty, value);
    }

    private static async void OnHtmlTextChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var htmlTextView = (HTMLTextView)bindable;
        htmlTextView.UpdateHTMLText();
    }

    public HTMLTextView()
    {
		InitializeComponent();
        HybridWebView.SetInvokeJavaScriptTarget(this);
        
        this.Loaded += HTMLTextView_Loaded;
        this.Unloaded += HTMLTextView_Unloaded;
    }

    private async void Application_RequestedThemeChanged(object? sender, AppThemeChangedEventArgs e)
    {
        await ApplyThemeToWebViewAsync();
    }

    private void HTMLTextView_Unloaded(object? sender, EventArgs e)
    {
        Application.Current.RequestedThemeChanged -= Application_RequestedThemeChanged;
    }

    private void HybridWebView_HandlerChanged(object sender, EventArgs e)
    {
        if (sender is HybridWebView wv && wv.Handler?.PlatformView != null)
        {
#if IOS || MACCATALYST
            if (wv.Handler.PlatformView is WKWebView webView)
            {
                webView.Configuration.MediaTypesRequiringUserActionForPlayback = WKAudiovisualMediaTypes.None;
                webView.Configuration.AllowsInlineMediaPlayback = false;
                webView.Configuration.IgnoresViewportScaleLimits = false; // IgnoresViewportScaleLimits
                webView.AllowsBackForwardNavigationGestures = false;
            }
#endif
        }
    }

    private async void HTMLTextView_Loaded(object? sender, EventArgs e)
    {
        // Subscribes to the application-wide theme event, so every instance follows light and dark
        // switches for as long as it is loaded; a switch made while it was unloaded is applied now.
        Application.Current.RequestedThemeChanged -= Application_RequestedThemeChanged;
        Application.Current.RequestedThemeChanged += Application_RequestedThemeChanged;
        if (_canUpdate)
            await ApplyThemeToWebViewAsync();
    }

    public void UpdateHTMLText()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (_canUpdate)
            {
                // Base64 keeps quotes, backslashes and line breaks in the text from breaking out
                // of the single-quoted JavaScript string literal built on the next line.
                var htmlContent = Base64Encode(HtmlText);
                await HybridWebView.EvaluateJavaScriptAsync("SetHtmlText('" + htmlContent + "')");
                // Theme is reapplied after every text update, so new content matches the current
                // system theme.
                await ApplyThemeToWebViewAsync();
            }            
        });
    }

    private async Task ApplyThemeToWebViewAsync()
    {
        var theme = Application.Current?.RequestedTheme == AppTheme.Dark ? "Dark" : "Light";
        await HybridWebView.EvaluateJavaScriptAsync($"applyTheme('{theme}')");
    }

    /// <summary>
    /// Called from the page once it has laid out its content; height is the page's measured content
    /// height and replaces the 24 set in the XAML.
    /// </summary>
    public async Task<BrowserParamData> SetBrowserParamAsync(string command, string data, double height)
    {
        // Work is queued to the main thread and not awaited, so the "OK" reply goes back before
        // the height or theme change is applied.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // From here on, changes to HtmlText are pushed straight into the page.
            this._canUpdate = true;
            HybridWebView.HeightRequest = height;
            HybridWebView.InvalidateMeasure();
            // The parent is remeasured too, so containing layouts grow or shrink with the new
            // height.
            if (HybridWebView.Parent is VisualElement ve)
                ve.InvalidateMeasure();
            await ApplyThemeToWebViewAsync();
        });
        return new BrowserParamData { Command = "Status", Data = "OK" };
    }

    public string Base64Encode(string data)
    {
        try
        {
            // Null or empty text becomes an empty string, so the page receives SetHtmlText('')
            // rather than a broken call.
            if (string.IsNullOrEmpty(data))
                return string.Empty;

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(data);
            return Convert.ToBase64String(bytes);
        }
        catch (Exception ex)
        {

        }
        return string.Empty;
    }

    /// <summary>
    /// Lets the page pull the current text, Base64-encoded the same way as SetHtmlText, regardless
    /// of _canUpdate.
    /// </summary>
    public async Task<BrowserParamData> GetBrowserParamAsync(string command, string data)
    {
        return new BrowserParamData { Command = "SetHTMLText", Data = Base64Encode(HtmlText) };
    }
        
    
    /// <summary>
    /// Handles the RawMessageReceived event of the HybridWebView control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="HybridWebViewRawMessageReceivedEventArgs"/> instance containing the event data.</param>
    private void HybridWebView_RawMessageReceived(object? sender, HybridWebViewRawMessageReceivedEventArgs e)
    {
        System.Diagnostics.Trace.WriteLine("RawMessageReceived: " + e.Message);
        
    }

    /// <summary>
    /// Handles the WebViewInitialized event of the HybridWebView control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="WebViewInitializedEventArgs"/> instance containing the event data.</param>
    private void HybridWebView_WebViewInitialized(object? sender, WebViewInitializedEventArgs e)
    {
        if (e.PlatformArgs == null)
            return;

        try
        {
            System.Diagnostics.Trace.WriteLine("HybridWebView_WebViewInitialized");

#if IOS || MACCATALYST
            e.PlatformArgs.Configuration.AllowsInlineMediaPlayback = true;
            e.PlatformArgs.Configuration.IgnoresViewportScaleLimits = false;
#endif
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (this._isLoaded == false)
                {
                    _isLoaded = true;
                }
            });
        }
        catch (Exception ex)
        {
        }
    }

    /// <summary>
    /// Handles the WebResourceRequested event of the HybridWebView control.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">The <see cref="WebViewWebResourceRequestedEventArgs"/> instance containing the event data.</param>
    private void HybridWebView_WebResourceRequested(object? sender, WebViewWebResourceRequestedEventArgs e)
    {

    }

    public class BrowserParamData
    {
        public string Command { get; set; }
        public string Data { get; set; }
        public double Browser { get; set; }
    }
}
