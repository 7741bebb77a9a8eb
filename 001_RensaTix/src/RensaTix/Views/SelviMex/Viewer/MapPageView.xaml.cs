using RensaTix.Helpers;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices.Sensors;

namespace RensaTix.Views.SelviMex.Viewer;

public partial class MapPageView : ContentPage
{
    public void Dispose()
    {
        GC.Collect();
    }
    /// <summary>
    /// Continuations run asynchronously, so code awaiting ResultTask does not run inline inside
    /// OnViewAction before PopModalAsync is called.
    /// </summary>
    readonly TaskCompletionSource<bool> _resultTcs = new(
        TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// Completes true on "Save" and false on "ExitPage". Only the first of these messages decides
    /// the result.
    /// </summary>
    public Task<bool> ResultTask => _resultTcs.Task;

    public MapPageView(SelviMexMapViewerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;

        // JS 호출 대상 설정
        HybridWebView.SetInvokeJavaScriptTarget(this);

        Loaded += _Loaded;
        Unloaded += _Unloaded;
    }
    void _Unloaded(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    void _Loaded(object? sender, EventArgs e)
    {
        // Clears any earlier registration first, because Loaded can fire more than once and
        // registering the same recipient and token twice throws.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The token is the view model's hash code, so only messages sent with that same token
        // reach this page.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            this,
            this.BindingContext.GetHashCode().ToString() ?? "",
            OnViewAction  // ✅ async void 래퍼
        );
    }
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        switch (message.Value.CommandParam)
        {
            case "Save":
                try
                {
                    // TrySetResult is used so a repeated message does not throw once the result is
                    // already set.
                    _resultTcs.TrySetResult(true);
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {

                }
                break;

            case "ExitPage":
                try
                {
                    _resultTcs.TrySetResult(false);
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;
        }
    }
    public Location? LastLocation { get; set; } = null;

    private void HybridWebView_WebViewInitialized(object sender, WebViewInitializedEventArgs e)
    {
        if (e.PlatformArgs == null)
        {
            return;
        }

#if IOS || MACCATALYST
        e.PlatformArgs.Configuration.IgnoresViewportScaleLimits = false;
#endif
    }
    public async Task LoadCompleteEventAsync(string command)
    {
        System.Diagnostics.Trace.WriteLine($"LoadCompleteEventAsync: command={command}");
        await Task.Delay(1000);

        // Only centres the map when a location is known. The map is set to zoom level 16.
        if (this.BindingContext is SelviMexMapViewerViewModel viewModel
           && viewModel.LastLocation != null)
        {
            await HybridWebView.EvaluateJavaScriptAsync(
                $"SetCurrentLocationWithZoom({viewModel?.LastLocation.Latitude.ToString(System.Globalization.CultureInfo.InvariantCulture)}," +
                $"{viewModel?.LastLocation.Longitude.ToString(System.Globalization.CultureInfo.InvariantCulture)}, 16)");
        }
    }

    private void HybridWebView_RawMessageReceived(object sender, HybridWebViewRawMessageReceivedEventArgs e)
    {
        System.Diagnostics.Trace.WriteLine($"RawMessageReceived: {e.Message}");

    }
}
