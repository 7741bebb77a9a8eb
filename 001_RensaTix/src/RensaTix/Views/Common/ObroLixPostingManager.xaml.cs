/*
 * Shows a posting's GPS boundary as a polygon on a map hosted in a HybridWebView, and swaps point
 * data with that map's JavaScript. The JavaScript calls this page's public methods, and the page
 * answers through EvaluateJavaScriptAsync. When the map reports it has loaded, the entity's
 * GPSBound JSON is parsed into _currentGPSDataList, drawn, and the map is centred. A click stores
 * the location on the view model and resolves an address in the background. The map can also push
 * its whole point array back, which replaces the shared list. View-action messages are received
 * only between Loaded and Unloaded.
 */
using RensaTix.Helpers;
using RensaTix.ViewModel;
using CommunityToolkit.Maui;
using CommunityToolkit.Mvvm.Messaging;
using HtmlAgilityPack;
using DravaRen.Data;
using DravaRen.Helpers;
using Plugin.Maui.Audio;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Diagnostics;
using System.Text.Json;

namespace RensaTix.Views.Common;

public partial class ObroLixPostingManager : ContentPage
{
    public Task<ObroLixPostingDataEntity> ResultTask => _resultTcs.Task;
    /// <summary>
    /// With RunContinuationsAsynchronously, code awaiting ResultTask resumes asynchronously instead
    /// of running inline on the thread that completes the source.
    /// </summary>
    private readonly TaskCompletionSource<ObroLixPostingDataEntity> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

    /// <summary>
    /// Stays null until the map loads or sends points. It is shared by the load path, which fills
    /// it from GPSBound, and GetLocationArrayAsync, which replaces it wholesale.
    /// </summary>
    private List<GPSData>? _currentGPSDataList = null;
    public ObroLixPostingManager(ObroLixPostingManagerViewModel viewmodel)
    {
        InitializeComponent();
        BindingContext = viewmodel;
        // Lets JavaScript in the HybridWebView invoke this page's public methods, such as
        // LoadCompleteEventAsync, SetClickEventAsync and GetLocationArrayAsync.
        HybridWebView.SetInvokeJavaScriptTarget(this);
        this.Loaded += _Loaded;
        this.Unloaded += _Unloaded;
    }

    private void _Loaded(object? sender, EventArgs e)
    {
        // WeakReferenceMessenger throws if the same recipient registers the same message type and
        // token twice. Clearing first keeps a repeated Loaded from failing.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The token is the BindingContext's hash code as a string, or "" when there is none. A
        // sender must use the same token to reach this page.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, (this.BindingContext?.GetHashCode().ToString() ?? ""), OnMapViewAction);
    }

    private void _Unloaded(object? sender, EventArgs e)
    {
        WeakReferenceMessenger.Default.UnregisterAll(this);

    }
    // Another version's handler (a message with ViewType/Action and a Close the page lacks); the
    // page listens with the handler for this message design (ObroLixPostingManager.MapActions.cs).
    // private async void OnViewAction(object recipient, ViewActionMessage message)
    // {
    //     if (message.ViewType.ToLower() == "this".ToLower())
    //     {
    //         if (message.Action == ViewAction_Type.OK)
    //         {

    //         }
    //         else if (message.Action == ViewAction_Type.ApplyPosting)
    //         {
    //             this.Close();
    //         }
    //     }
    // }
    /// <summary>
    /// Returns null for a null or empty list. Otherwise it uses the centroid, and falls back to the
    /// bounding-box centre when the centroid is null.
    /// </summary>
    private Microsoft.Maui.Devices.Sensors.Location? GetGpsCenter(List<GPSData> list)
    {
        if (list == null || list.Count == 0)
            return null;

        // GPSData → Location 변환
        var locations = list
            .Select(p => new Microsoft.Maui.Devices.Sensors.Location(p.lat, p.lng))
            .ToList();

        // 1차: Centroid (다각형 중심)
        var centroid = LocationService.GetCentroid(locations);

        // Centroid 계산 실패했을 경우 Bounding Center로 대체
        return centroid ?? LocationService.GetBoundingCenter(locations);
    }

    public async Task LoadCompleteEventAsync(String command)
    {


        Trace.WriteLine($"LoadCompleteEventAsync: command={command}");

        
        // JavaScript calls may arrive off the UI thread, so the work is marshalled to the
        // dispatcher before it touches BindingContext and the web view.
        await this.Dispatcher.DispatchAsync(async () =>
        {

            await Task.Delay(100);
            var bindingcontext = this.BindingContext;
            // BindingContext must be an ObroLixPostingManagerViewModel, or the forced cast
            // dereferences null.
            ObroLixPostingDataEntity? entity = (this.BindingContext as ObroLixPostingManagerViewModel)!.CurrentObroLixPostingDataEntity;
            // With an empty GPSBound nothing is drawn, and _currentGPSDataList keeps whatever it
            // held before.
            if (string.IsNullOrEmpty(entity?.GPSBound) == false)
            {
                //[{ "Longitude":126.97734789691805,"Latitude":37.56972633037106,"Sequence":1}]
                DataItem? items = DravaRen.Helpers.JsonDataController.LoadDataFromJSON<DataItem>(entity.GPSBound);
                if (items != null)
                {
                    // The existing list is cleared rather than replaced, so repeated loads reuse
                    // one instance.
                    if (_currentGPSDataList == null)
                    {
                        _currentGPSDataList = new List<GPSData>();
                    }
                    else
                    {
                        _currentGPSDataList.Clear();
                    }

                    foreach (DataItem item in items.Items)
                    {

                        // Latitude and Longitude must be stored as strings. Any other type makes
                        // the cast null and Parse throws; they are read in the invariant culture they are written in.
                        double lat = double.Parse((item.Properties.Get("Latitude") as string)!, System.Globalization.CultureInfo.InvariantCulture);
                        double lon = double.Parse((item.Properties.Get("Longitude") as string)!, System.Globalization.CultureInfo.InvariantCulture);

                        _currentGPSDataList.Add(new GPSData { lat = lat, lng = lon });

                    }

                    // ShowPolygonPath is given the list's JSON inside a single-quoted JavaScript
                    // string literal.
                    string dataparamstring = System.Text.Json.JsonSerializer.Serialize(_currentGPSDataList);

                    await HybridWebView.EvaluateJavaScriptAsync($"ShowPolygonPath('{dataparamstring}')");
                    // When the entity has no stored centre, fixed fallback coordinates are used.
                    var centerLat = entity.CenterLat != null ? entity.CenterLat.Value : 37.5665;
                    var centerLng = entity.CenterLng != null ? entity.CenterLng.Value : 126.9780;

                    // The invariant format writes 37.5 rather than "37,5" in comma-decimal
                    // cultures, which would otherwise split into extra JavaScript arguments.
                    await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetLocation({centerLat},{centerLng})"));

                    Trace.WriteLine($"GoogleMapEditor_Loaded: {_currentGPSDataList.Count} items {dataparamstring}");
                }
                else
                {
                    // Parsing GPSBound to null leaves an empty list instead of stale points.
                    _currentGPSDataList = new List<GPSData>();
                }
            }



            return;


        });
    }

    public async Task<BrowserParamData?> SetClickEventAsync(String command, double lat, double lng)
    {
        Trace.WriteLine($"SetClickEventAsync: command={command} data = {lat}, {lng}");
        
        // The geocoding work is started but not awaited, so the method returns its reply to
        // JavaScript before the address is known.
        Task.Run(async () =>
        {
            var viewmodel = this.BindingContext as ObroLixPostingManagerViewModel;
            ObroLixPostingDataEntity? entity = (this.BindingContext as ObroLixPostingManagerViewModel)!.CurrentObroLixPostingDataEntity;
            viewmodel!.LastLocation = new Microsoft.Maui.Devices.Sensors.Location(lat, lng);

            // Asks for results in Korean ("ko") for the clicked coordinates.
            var resultvalue = await LocationService.GetGeocode(lat, lng, "ko");

            // View-model properties feed bindings, so they are set back on the UI thread.
            this.Dispatcher.Dispatch(async () =>
            {


                // Clearing first restarts the fallback chain. It tries street_address, then
                // sublocality levels 4, 3 and 2, taking the first matching result's formatted
                // address. If none match, CurrentAddress stays null.
                viewmodel.CurrentAddress = null;
                if (String.IsNullOrEmpty(viewmodel.CurrentAddress))
                    viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("street_address")).FirstOrDefault()?.formatted_address;

                if (String.IsNullOrEmpty(viewmodel.CurrentAddress))
                    viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("sublocality_level_4")).FirstOrDefault()?.formatted_address;

                if (String.IsNullOrEmpty(viewmodel.CurrentAddress))
                    viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("sublocality_level_3")).FirstOrDefault()?.formatted_address;

                if (String.IsNullOrEmpty(viewmodel.CurrentAddress))
                    viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("sublocality_level_2")).FirstOrDefault()?.formatted_address;

                // Moves the map marker to the clicked point, in invariant number format.
                await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetLocation({lat},{lng})"));
            });
        });
        return new BrowserParamData {  Command = "SetHTMLText", Data = "" };

    }

    public async Task<BrowserParamData?> GetLocationArrayAsync(string jsondata)
    {
        Trace.WriteLine($"GetLocationArrayAsync: command={jsondata}");
        // jsondata must be a JSON array of points, and it replaces the shared list outright.
        _currentGPSDataList = System.Text.Json.JsonSerializer.Deserialize<List<GPSData>>(jsondata);
        
        List<Microsoft.Maui.Devices.Sensors.Location> coords = new List<Microsoft.Maui.Devices.Sensors.Location>();
        foreach (var item in _currentGPSDataList!)
        {
            Trace.WriteLine($"GetLocationArrayAsync: lat={item.lat}, lng={item.lng}");
            coords.Add(new Microsoft.Maui.Devices.Sensors.Location(item.lat, item.lng));
        }

        // The centre is only traced here and does not change the returned reply.
        var center = GetGpsCenter(_currentGPSDataList);
        if (center != null)
        {
            Trace.WriteLine($"GetLocationArrayAsync: center lat={center.Latitude}, lng={center.Longitude}");
        }



        return new BrowserParamData { Command = "SetClickEventAsync", Data = "" };

    }

    /// <summary>
    /// Raw messages from the web view are only written to the trace.
    /// </summary>
    private void HybridWebView_RawMessageReceived(object sender, HybridWebViewRawMessageReceivedEventArgs e)
    {
        Trace.WriteLine($"RawMessageReceived: {e.Message}");
    }

    private void SfSwitch_StateChanged(object sender, Syncfusion.Maui.Buttons.SwitchStateChangedEventArgs e)
    {
    }

    private void dateRangeChipGroup_ChipClicked(object sender, EventArgs e)
    {
        // If the sender is not a GenericComboBoxViewModel, the click is ignored.
        var chip = sender as GenericComboBoxViewModel;
        if (chip != null)
        {
            Trace.WriteLine($"{chip.Title}");
        }
    }

    private void SfComboBox_SelectionChanged(object sender, Syncfusion.Maui.Inputs.SelectionChangedEventArgs e)
    {

    }

    private void SfComboBox_SelectionChanged_1(object sender, Syncfusion.Maui.Inputs.SelectionChangedEventArgs e)
    {

    }
}
