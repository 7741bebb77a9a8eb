using RensaTix.Helpers;
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Devices.Sensors;
using System;
using System.Diagnostics;
using System.Text.Json;

namespace RensaTix.Views.SelviMexEditor;

public partial class SELVIMEXMapBlockEditorView : ContentView
{
    private List<GPSData> _currentGPSDataList;

    public SELVIMEXMapBlockEditorView()
	{
		InitializeComponent();
        // Lets the page script call the public async methods of this view by name.
        HybridWebView.SetInvokeJavaScriptTarget(this); // Required for HybridWebView
        Loaded += SELVIMEXMapBlockEditorView_Loaded;
        Unloaded += SELVIMEXMapBlockEditorView_Unloaded;
    }

    private void SELVIMEXMapBlockEditorView_Unloaded(object? sender, EventArgs e)
    {
        // Drops the registration made in Loaded, so a view that loads again does not register
        // twice.
        WeakReferenceMessenger.Default.UnregisterAll(this);
    }

    /// <summary>
    /// View Loaded Event=======================================================================================================================
    /// </summary>
    private void SELVIMEXMapBlockEditorView_Loaded(object? sender, EventArgs e)
    {
        // Register the message handler with the specific recipient
        WeakReferenceMessenger.Default
            .Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString(), OnViewAction);
    }
    async void OnViewAction(object recipient, ViewActionMessage message)
    {
        Location? MapLocation = null;
        switch (message.Value.CommandParam)
        {
            case "SetCurrentLocation":
                if (BindingContext is SelviMexContentEditorViewModel viewModel && viewModel.LastLocation != null)
                {
                    await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({viewModel?.LastLocation.Latitude},{viewModel?.LastLocation.Longitude})"));
                }
                break;
            case "SetAddress":
                {
                    var vm = BindingContext as SelviMexContentEditorViewModel;

                    if (!string.IsNullOrEmpty(vm?.CurrentAddress))
                    {
                        vm.IsBusy = true;

                        // Only the first geocode result is used; when there is no match the map
                        // and LastLocation stay unchanged.
                        GeocodeResults? geocodeResults = (await LocationService.GetGeocode(vm?.CurrentAddress, "ko"))?.results?.FirstOrDefault();
                        if (geocodeResults != null)
                        {
                            MapLocation = new Location(geocodeResults.geometry.location.lat, geocodeResults.geometry.location.lng);
                            // A fresh copy is stored, so LastLocation does not share an instance
                            // with the local MapLocation.
                            vm.LastLocation = new Location(MapLocation.Latitude, MapLocation.Longitude);
                            // Clear runs before SetCurrentLocation, so the map ends with just the
                            // new position.
                            await HybridWebView.EvaluateJavaScriptAsync("Clear()");
                            await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({MapLocation.Latitude},{MapLocation.Longitude})"));
                            vm.IsLastLocationUpdated = true;
                            MapLocation = null;
                        }
                        vm.IsBusy = false;
                    }
                    else
                    {
                        // With no address entered, this falls back to the device position. Unlike
                        // the geocode branch, LastLocation is not updated here.
                        if (vm != null)
                        {
                            vm.IsBusy = true;
                        }

                        MapLocation = await LocationService.GetCurrentLocationAsync();
                        if (MapLocation != null)
                        {
                            await HybridWebView.EvaluateJavaScriptAsync("Clear()");
                            await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({MapLocation.Latitude},{MapLocation.Longitude})"));
                            if (vm != null)
                            {
                                vm.IsLastLocationUpdated = true;
                            }
                        }
                        if (vm != null)
                        {
                            vm.IsBusy = false;
                        }
                        MapLocation = null;
                    }
                    vm = null;
                }
                break;
            // Recenters on the device position only; the address text and LastLocation are left
            // unchanged.
            case "GetAddress":
                {
                    var vm = BindingContext as SelviMexContentEditorViewModel;
                    if (vm != null)
                    {
                        vm.IsBusy = true;
                    }
                    MapLocation = await LocationService.GetCurrentLocationAsync();
                    if (MapLocation != null)
                    {
                        await HybridWebView.EvaluateJavaScriptAsync("Clear()");
                        var response = await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({MapLocation.Latitude},{MapLocation.Longitude})"));
                        Trace.WriteLine($"SetCurrentLocation response: {response}");
                    }
                    if (vm != null)
                    {
                        vm.IsBusy = false;
                    }
                    MapLocation = null;
                }
                break;
            case "Save":
            // These commands are handled elsewhere; they are listed here so they fall into a known
            // no-op.
            case "ExitPage":
                break; // Do not respond to these commands
        }
    }

    /// <summary>
    /// WebView Event=======================================================================================================================
    /// </summary>
    public async Task LoadCompleteEventAsync(string command)
    {
        Trace.WriteLine($"LoadCompleteEventAsync: command={command}");
        // Gives the page script a second to finish setting up the map before it is moved; without
        // the wait the call can reach the page before its functions exist.
        await Task.Delay(1000);
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (BindingContext is SelviMexContentEditorViewModel viewModel && viewModel?.LastLocation != null)
            {
                // Zoom level 16 is applied only on first load. Later moves use SetCurrentLocation,
                // which keeps the current zoom.
                await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocationWithZoom({viewModel?.LastLocation.Latitude},{viewModel?.LastLocation.Longitude}, 16)"));
            }
        });
    }
    /// <summary>
    /// Called from the page script when the map is tapped; returns at once while the address lookup
    /// runs later on the main thread, so the returned object never carries the address.
    /// </summary>
    public async Task<BrowserParamData> SetClickEventAsync(string command, double lat, double lng)
    {
        Trace.WriteLine($"SetClickEventAsync: command={command} data = {lat}, {lng}");
        // 지도에 마커 표시 등 추가 처리
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            var viewModel = BindingContext as SelviMexContentEditorViewModel;
            if (viewModel != null)
            {
                viewModel.LastLocation = new Location(lat, lng); // 지도 중심 위치 설정
                viewModel.IsLastLocationUpdated = true; // 마지막 위치가 업데이트되었음을 알림
            }
            // 역지오코딩으로 주소 가져오기
            var geocodeResults = (await Task.Run(async () => { return await LocationService.GetGeocode(lat, lng, "ko"); }))?.results;
            // 결과 리스트를 훑어보면서 type 값을 콘솔에 출력
            if (geocodeResults != null)
            {
                foreach (var result in geocodeResults)
                {
                    if (result.types != null)
                    {
                        foreach (var type in result.types)
                        {
                            Debug.WriteLine($"Address type: {type}");
                        }
                    }
                }
            }
            if (viewModel != null)
            {
                // Cleared first so the fallback chain below always starts empty; without this, an
                // address from an earlier tap would stop every later step from running.
                viewModel.CurrentAddress = null; // 주소를 초기화
            }
            // Tries results from most to least specific: street_address, then sublocality_level_4,
            // 3 and 2. The first step that yields a non-empty formatted_address wins, and if none
            // matches the address stays null.
            if (string.IsNullOrEmpty(viewModel?.CurrentAddress))
            {
                if (viewModel != null)
                {
                    // Contains is called on types without a null check, unlike the logging loop
                    // above, so a result whose types is null throws here.
                    var fullAddress = geocodeResults?.Where(s => s.types.Contains("street_address")).FirstOrDefault();
                    viewModel.CurrentAddress = fullAddress?.formatted_address; // 주소를 설정
                }
            }
            if (string.IsNullOrEmpty(viewModel?.CurrentAddress))
            {
                if (viewModel != null)
                {
                    var fullAddress = geocodeResults?.Where(s => s.types.Contains("sublocality_level_4")).FirstOrDefault();
                    viewModel.CurrentAddress = fullAddress?.formatted_address; // 주소를 설정
                }
            }
            if (string.IsNullOrEmpty(viewModel?.CurrentAddress))
            {
                if (viewModel != null)
                {
                    var fullAddress = geocodeResults?.Where(s => s.types.Contains("sublocality_level_3")).FirstOrDefault();
                    viewModel.CurrentAddress = fullAddress?.formatted_address; // 주소를 설정
                }
            }
            if (string.IsNullOrEmpty(viewModel?.CurrentAddress))
            {
                if (viewModel != null)
                {
                    var fullAddress = geocodeResults?.Where(s => s.types.Contains("sublocality_level_2")).FirstOrDefault();
                    viewModel.CurrentAddress = fullAddress?.formatted_address; // 주소를 설정
                }
            }
            // Runs after CurrentAddress is settled, so the marker is placed only once the address
            // fields have been updated.
            await HybridWebView.EvaluateJavaScriptAsync($"SetLocation({lat},{lng})");
        });
        return await Task.FromResult(new BrowserParamData { Command = "SetHTMLText", Data = "" });
    }

    /// <summary>
    /// Reads the list of points sent by the page. The centre is computed only for tracing, and
    /// nothing is sent back to the map.
    /// </summary>
    public async Task<BrowserParamData?> GetLocationArrayAsync(string jsondata)
    {
        Trace.WriteLine($"GetLocationArrayAsync: command={jsondata}");
        // Deserialize JSON to List<GPSData>
        _currentGPSDataList = JsonSerializer.Deserialize<List<GPSData>>(jsondata);
        var locations = new List<Location>();
        // A JSON literal of null deserializes to null, and this loop then throws.
        foreach (var item in _currentGPSDataList)
        {
            Trace.WriteLine($"GetLocationArrayAsync: lat={item.lat}, lng={item.lng}");
            locations.Add(new Location(item.lat, item.lng));
        }
        Location? gpsCenter = GetGpsCenter(_currentGPSDataList);
        if (gpsCenter != null)
            Trace.WriteLine($"GetLocationArrayAsync: center lat={gpsCenter.Latitude}, lng={gpsCenter.Longitude}");
        return await Task.FromResult(new BrowserParamData { Command = "SetClickEventAsync", Data = "" });
    }

    private void HybridWebView_RawMessageReceived(object? sender, HybridWebViewRawMessageReceivedEventArgs e)
    {
        Trace.WriteLine($"RawMessageReceived: {e.Message}");
    }

    /// <summary>
    /// Returns null for an empty list. It uses the centroid first and falls back to the
    /// bounding-box centre when the centroid is null; for example, (0,0) and (2,4) give a bounding
    /// centre of (1,2).
    /// </summary>
    private Location GetGpsCenter(List<GPSData> list)
    {
        if (list == null || list.Count <= 0)
        {
            return null;
        }
        var locations = list.Select(p => new Location(p.lat, p.lng)).ToList(); // GPSData to Location list
        Location result = LocationService.GetCentroid(locations);
        if (result != null)
        {
            return result;
        }
        else
        {
            return LocationService.GetBoundingCenter(locations);
        }
    }

    public class GPSDataParma
    {
        public List<GPSData> locations { get; set; }
        public double ccenterlat { get; set; }
        public double ccenterlng { get; set; }
    }
    public class GPSData
    {
        public double lat { get; set; }
        public double lng { get; set; }
        public string name { get; set; }
        public string guid { get; set; }
    }

    public class BrowserParamData
    {
        public string Command { get; set; }
        public string Data { get; set; }
    }

    /// <summary>
    /// 웹뷰에서 html 파일을 읽어오고 초기화 했을때 실행 되는 메서드
    /// </summary>
    private void HybridWebView_WebViewInitialized(object? sender, WebViewInitializedEventArgs e)
    {
        // Any failure while setting these platform options is swallowed, so the map still loads
        // with the default settings.
        try
        {
            Trace.WriteLine($"HybridWebView_WebViewInitialized");
            // JavaScript must be enabled for the map page and the script calls to work.
#if __IOS__
            e.PlatformArgs.Configuration.Preferences.JavaScriptEnabled = true;
            e.PlatformArgs.Configuration.AllowsInlineMediaPlayback = true;
#endif
        }
        catch (Exception)
        {

        }

    }

}
