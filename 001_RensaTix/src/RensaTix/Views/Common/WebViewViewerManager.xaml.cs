using System.Diagnostics;
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;

namespace RensaTix.Views.Common;

public partial class WebViewViewerManager : ContentPage, IQueryAttributable
{
    string _url = string.Empty;
    public WebViewViewerManager(MediaViewerManagerViewModel viewmodel)
    {
        this.InitializeComponent();
        BindingContext = viewmodel;

        // Clearing first keeps a second registration for the same recipient and token from
        // throwing.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Messages are matched by the token made from the view model's hash code, so only senders
        // using that same token reach this page; with no binding context the token is the empty
        // string.
        WeakReferenceMessenger.Default.Register<WebViewViewerManager, ViewActionMessage, string>(
        this,
        BindingContext?.GetHashCode().ToString() ?? "",
        OnViewAction);

        HybridWebView.SetInvokeJavaScriptTarget(this);

        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
        this.Appearing += _Appearing;
        this.Disappearing += _Disappearing;
    }

    private void _Disappearing(object? sender, EventArgs e)
    {
        if (BindingContext is MediaViewerManagerViewModel)
        {
            Dispatcher.Dispatch(async () =>
            {
                await CloseWebsiteAsync();
            });
        }
    }

    private void _Appearing(object? sender, EventArgs e)
    {
        Dispatcher.Dispatch(() =>
        {
            var vm = BindingContext as MediaViewerManagerViewModel;
        });
    }

    private void _Unloaded(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    private void _Loaded(object? sender, EventArgs e)
    {
        // The page unregisters on Unloaded, so it must register again each time it is loaded or it
        // stops receiving load requests.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        WeakReferenceMessenger.Default.Register<WebViewViewerManager, ViewActionMessage, string>(
        this,
        BindingContext?.GetHashCode().ToString() ?? "",
        OnViewAction);

        var vm = BindingContext as MediaViewerManagerViewModel;
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        CommandParamData param = message.Value;

        switch (param.CommandParam)
        {
            case "LoadUrl":
                try
                {
                    // The address is stored before the script call so Init can replay it once the
                    // web view is ready.
                    _url = param.CommandSubParam;
                    await HybridWebView.EvaluateJavaScriptAsync($"LoadWersite('{EscapeForJavaScript(param.CommandSubParam)}')");
                }
                catch (Exception)
                {

                }
                break;
        }
    }

    private static string EscapeForJavaScript(string value)
    {
        if (string.IsNullOrEmpty(value))
            return value;
        // Backslashes are escaped first; doing it later would double the backslashes added for
        // quotes and line breaks. For example, it's becomes it\'s inside the single-quoted
        // argument.
        return value.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
    }

    public async Task CloseWebsiteAsync()
    {
        try
        {
            // Navigate to about:blank to completely unload the current website
            if (HybridWebView != null)
            {
                // Both the Disappearing handler and this override run when the page is left, so
                // this call can happen twice and must tolerate that.
                await HybridWebView.EvaluateJavaScriptAsync("window.location.href = 'about:blank'; ");
            }

        }
        catch (Exception ex)
        {
            Trace.WriteLine("CloseWebsiteAsync Exception = " + ex.Message);
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();
        // The call is posted to the main thread because the web view may only be driven from
        // there.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await CloseWebsiteAsync();
        });
    }

    private ShellShareData _shellsharedata;

    public bool BackButtonPressed()
    {
        if (BindingContext is MediaViewerManagerViewModel viewmodel)
        {
            viewmodel.BackButtonPressed();
            // True is returned either way, so the back press is always reported as handled even
            // without the expected view model.
            return true;
        }
        return true;
    }

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            if (BindingContext is MediaViewerManagerViewModel viewmodel)
            {
                viewmodel.ApplyQueryAttributes(query);
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"RensaTixMainPage ApplyQueryAttributes Exception = {ex.Message}");
        }
    }

    public async void Init()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await Task.Yield();
            // The yield and short delay give the page's script time to define LoadWersite before
            // it is called.
            await Task.Delay(500);

            if (!string.IsNullOrEmpty(_url))
            {
                Trace.WriteLine($"LoadWersite ={_url}");
                await HybridWebView.EvaluateJavaScriptAsync($"LoadWersite('{EscapeForJavaScript(_url)}')");
            }
        });
        Trace.WriteLine($"Init");
    }

    private void HybridWebView_WebViewInitialized(object sender, WebViewInitializedEventArgs e)
    {
        if (e.PlatformArgs == null)
            return;
#if IOS || MACCATALYST
        e.PlatformArgs.Configuration.IgnoresViewportScaleLimits = false;
#endif
       
        Dispatcher.Dispatch(async () =>
        {
        });
    }

    private void HybridWebView_WebResourceRequested(object sender, WebViewWebResourceRequestedEventArgs e)
    {
    }
}
