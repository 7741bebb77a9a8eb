/*
 * Shows a map in a hybrid web view and drives it from view-action messages. It registers for these
 * messages on the messenger when the page loads and unregisters when it unloads. Each command
 * clears the map and then calls page script functions such as `SetCurrentLocation` and
 * `ShowPolygonPath`, or reads the drawn points back with `GetLocationArray`. Points go to the
 * script as JSON arrays of `GPSData` and come back the same way, and the parsed points are stored
 * in `_currentGPSDataList`. The page is also the script's invoke target, so script code can call
 * its public async methods.
 */
using RensaTix.ViewModel;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Threading.Tasks;
using System.Linq;
using Microsoft.Maui.Devices.Sensors;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Helpers;
using Microsoft.Maui.Controls;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkMapContentManager : ContentPage
{
    /// <summary>
    /// Shape for a center point plus a list of locations; property names are lowercase so they
    /// match the JSON keys, because `System.Text.Json` matches names case-sensitively by default.
    /// </summary>
    public class GPSDataParma
    {
        public double ccenterlat { get; set; }
        public double ccenterlng { get; set; }
        public List<GPSData> locations { get; set; }
    }
    /// <summary>
    /// One map point as exchanged with the page script. `name` and `guid` stay null for the polygon
    /// corners built here, so they serialize as JSON nulls.
    /// </summary>
    public class GPSData
    {
        public double lat { get; set; }
        public double lng { get; set; }
        public string name { get; set; }
        public string guid { get; set; }
    }

    /// <summary>
    /// Holds the points parsed from the most recent script reply; each parse replaces the whole
    /// list.
    /// </summary>
    private List<GPSData> _currentGPSDataList;

    /// <summary>
    /// Reply object returned to the page script from the invoke-target methods.
    /// </summary>
    public class BrowserParamData
    {
        public string Command { get; set; }
        public string Data { get; set; }
    }

    public PELTAVIATalkMapContentManager(PELTAVIATalkMapContentManagerViewModel viewmodel)
    {

        InitializeComponent();

        BindingContext = viewmodel;
        // Makes this page's public methods callable from the web view's script.
        HybridWebView.SetInvokeJavaScriptTarget(this);

        this.Loaded += (s, e) => {

            // Clears any earlier registration first: `Loaded` can fire again, and registering the
            // same recipient twice with the same token makes `WeakReferenceMessenger` throw.
            WeakReferenceMessenger.Default.UnregisterAll(this);
            // The token is the binding context's hash code as a string, or "" when there is no
            // binding context, so only senders using the same view model's hash reach
            // `OnViewAction`.
            WeakReferenceMessenger.Default.Register<ViewActionMessage,string>(this, (BindingContext?.GetHashCode().ToString()) ?? "", OnViewAction);
        };

        this.Unloaded += (s, e) => {
            WeakReferenceMessenger.Default.UnregisterAll(this);
        };
    }

    /// <summary>
    /// Dispatches on `CommandParamData.CommandParam`; because this is `async void`, an exception
    /// thrown after an await is not returned to the sender.
    /// </summary>
    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        CommandParamData param = message.Value as CommandParamData;
        var command = param.CommandParam;
        switch (command)
        {
            // Resets the map and centers it on the view model's last known location at zoom 16;
            // errors are only traced.
            case "Loaded":
                {
                    try
                    {
                        var viewmodel = (BindingContext as PELTAVIATalkMapContentManagerViewModel);
                        await HybridWebView.EvaluateJavaScriptAsync("Clear()");
                        // The invariant culture keeps '.' as the decimal separator, so a latitude
                        // like 37.5 is never sent as "37,5", which the script would read as two
                        // arguments.
                        await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocationWithZoom({viewmodel.LastLocation.Latitude},{viewmodel.LastLocation.Longitude}, 16)"));
                    }
                    catch (Exception ex)
                    {
                        System.Diagnostics.Trace.WriteLine("PELTAVIATalkMapContentManager_Loaded error: " + ex.Message);
                    }
                }
                break;
            case "SetCurrentGPSData":                
                {
                    // Expects the message data to be a `Location`.
                    Location location = param.Data as Location;

                    await HybridWebView.EvaluateJavaScriptAsync("Clear()");
                    await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({location.Latitude},{location.Longitude})"));
                }
                break;
            case "GoAddressLocation":                
                {
                    // With an address, the first geocode result is used; with an empty address,
                    // the device's current location is used instead.
                    var address = (BindingContext as PELTAVIATalkMapContentEditorViewModel).CurrentAddress;
                    if(!string.IsNullOrEmpty(address))
                    {
                        // Passes the address and "ko" to the geocoding call; when there are no
                        // results, nothing on the map changes.
                        var response = await LocationService.GetGeocode(address, "ko");
                        var result = response.results?.FirstOrDefault();
                        if (result != null)
                        {
                            var currentLocation = new Location() { Latitude = result.geometry.location.lat, Longitude = result.geometry.location.lng };

                            List<GPSData> list = new List<GPSData>();
                            // Builds four corners 50 m from the point on both axes, taken in order
                            // (-50,-50), (50,-50), (50,50), (-50,50), so the path goes around a
                            // 100 m square without crossing itself.
                            Location GpsLocation = GeoDestination.OffsetByMeters(currentLocation, -50, -50);
                            list.Add(new GPSData() { lat = GpsLocation.Latitude, lng = GpsLocation.Longitude });
                            GpsLocation = GeoDestination.OffsetByMeters(currentLocation, 50, -50);
                            list.Add(new GPSData() { lat = GpsLocation.Latitude, lng = GpsLocation.Longitude });
                            GpsLocation = GeoDestination.OffsetByMeters(currentLocation, 50, 50);
                            list.Add(new GPSData() { lat = GpsLocation.Latitude, lng = GpsLocation.Longitude });
                            GpsLocation = GeoDestination.OffsetByMeters(currentLocation, -50, 50);
                            list.Add(new GPSData() { lat = GpsLocation.Latitude, lng = GpsLocation.Longitude });

                            await HybridWebView.EvaluateJavaScriptAsync("Clear()");

                            var data = System.Text.Json.JsonSerializer.Serialize(list);
                            // The JSON is wrapped in single quotes, so the script function
                            // receives it as one string argument.
                            await HybridWebView.EvaluateJavaScriptAsync($"ShowPolygonPath('{data}')");

                            await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({currentLocation.Latitude},{currentLocation.Longitude})"));
                        }
                    }
                    else
                    {
                        // Same square-and-marker drawing as the address branch, centered on the
                        // device position; if no position is returned, nothing is drawn.
                        Location currentLocation = await LocationService.GetCurrentLocationAsync();
                        if (currentLocation != null)
                        {
                            List<GPSData> list = new List<GPSData>();
                            Location GpsLocation = GeoDestination.OffsetByMeters(currentLocation, -50, -50);
                            list.Add(new GPSData() { lat = GpsLocation.Latitude, lng = GpsLocation.Longitude });
                            GpsLocation = GeoDestination.OffsetByMeters(currentLocation, 50, -50);
                            list.Add(new GPSData() { lat = GpsLocation.Latitude, lng = GpsLocation.Longitude });
                            GpsLocation = GeoDestination.OffsetByMeters(currentLocation, 50, 50);
                            list.Add(new GPSData() { lat = GpsLocation.Latitude, lng = GpsLocation.Longitude });
                            GpsLocation = GeoDestination.OffsetByMeters(currentLocation, -50, 50);
                            list.Add(new GPSData() { lat = GpsLocation.Latitude, lng = GpsLocation.Longitude });

                            await HybridWebView.EvaluateJavaScriptAsync("Clear()");

                            var data = System.Text.Json.JsonSerializer.Serialize(list);
                            await HybridWebView.EvaluateJavaScriptAsync($"ShowPolygonPath('{data}')");

                            await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({currentLocation.Latitude},{currentLocation.Longitude})"));
                        }
                    }
                }
                break;
            case "Clear":
                {
                    await HybridWebView.EvaluateJavaScriptAsync("Clear()");
                    System.Diagnostics.Trace.WriteLine($"Clear-----------");
                }
                break;
            case "SetGPSData":
                {
                    // Draws the polygon passed in the message data and marks the view model's last
                    // location, but only when that location exists.
                    var compareLocation = (BindingContext as PELTAVIATalkMapContentManagerViewModel).LastLocation;
                    if (compareLocation != null)
                    {
                        List<GPSData> list = param.Data as List<GPSData>;
                        await HybridWebView.EvaluateJavaScriptAsync("Clear()");

                        var data = System.Text.Json.JsonSerializer.Serialize(list);
                        await HybridWebView.EvaluateJavaScriptAsync($"ShowPolygonPath('{data}')");

                        await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({compareLocation.Latitude},{compareLocation.Longitude})"));
                    }                
                }
                break;
             case "SaveGPSData":
                {
                    // Asks the script for the current points; the reply arrives as a string.
                    string JsonData = await HybridWebView.EvaluateJavaScriptAsync($"GetLocationArray()");
                    if (!string.IsNullOrEmpty(JsonData))
                    {
                        // Strips every backslash so escaped quotes become plain JSON; for example,
                        // `[{\"lat\":1.0,\"lng\":2.0}]` becomes `[{"lat":1.0,"lng":2.0}]`.
                        JsonData = JsonData.Replace("\\", "");
                        System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: jsondata={JsonData}");

                        // Overwrites the stored point list with the parsed reply.
                        _currentGPSDataList = System.Text.Json.JsonSerializer.Deserialize<List<GPSData>>(JsonData);

                        List<Location> locations = new List<Location>();
                        foreach (var item in _currentGPSDataList)
                        {
                            System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: lat={item.lat}, lng={item.lng}");
                            locations.Add(new Location(item.lat, item.lng));
                        }

                        // The center is only written to the trace log here.
                        var centerGps = GetGpsCenter(_currentGPSDataList);
                        if (centerGps != null)
                        {
                            System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: center lat={centerGps.Latitude}, lng={centerGps.Longitude}");
                        }
                    }                    
                }
                break;
            // Closes the modal page; any exception from the pop is swallowed so the `async void`
            // handler does not raise it.
            case "Save":
                try
                {
                    await Navigation.PopModalAsync();
                }
                catch (Exception)
                {
                }
                break;
            // Same handling as "Save": pops the modal page and ignores failures.
            case "ExitPage":
                try
                {
                    await Navigation.PopModalAsync();                           
                }
                catch (Exception)
                {
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called by the page script when it finishes loading; it logs the command and then dispatches
    /// an empty action to the UI thread.
    /// </summary>
    public async Task LoadCompleteEventAsync(string command)
    {
        System.Diagnostics.Trace.WriteLine($"LoadCompleteEventAsync: command={command}");
        await this.Dispatcher.DispatchAsync(async () =>
        {
        });
    }

    /// <summary>
    /// Called by the page script on a map click with the clicked coordinates; it logs them and
    /// replies with the fixed command "SetHTMLText" and empty data.
    /// </summary>
    public async Task<BrowserParamData> SetClickEventAsync(string command, double lat, double lng)
    {
        System.Diagnostics.Trace.WriteLine($"SetClickEventAsync: command={command} data = {lat}, {lng}");
        _ = Task.Run(async () =>
        {
        });
        return new BrowserParamData() { Command = "SetHTMLText", Data = "" };
    }

    /// <summary>
    /// Script-side route for the same parse done by "SaveGPSData", but it receives the JSON
    /// directly and strips no backslashes; its reply carries the command "SetClickEventAsync".
    /// </summary>
    public async Task<BrowserParamData> GetLocationArrayAsync(string jsondata)
    {
        System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: command={jsondata}");

        _currentGPSDataList = System.Text.Json.JsonSerializer.Deserialize<List<GPSData>>(jsondata);

        List<Location> locations = new List<Location>();
        foreach (var item in _currentGPSDataList)
        {
            System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: lat={item.lat}, lng={item.lng}");
            locations.Add(new Location(item.lat, item.lng));
        }

        var centerGps = GetGpsCenter(_currentGPSDataList);
        if (centerGps != null)
        {
            System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: center lat={centerGps.Latitude}, lng={centerGps.Longitude}");
        }

        return new BrowserParamData() { Command = "SetClickEventAsync", Data = "" };
    }

    /// <summary>
    /// Raw web view messages are only logged.
    /// </summary>
    private void HybridWebView_RawMessageReceived(object sender, HybridWebViewRawMessageReceivedEventArgs e)
    {
        System.Diagnostics.Trace.WriteLine($"RawMessageReceived: {e.Message}");
    }

    /// <summary>
    /// Returns null for a null or empty list, which makes the callers' null checks skip the center
    /// log line.
    /// </summary>
    private Location GetGpsCenter(List<GPSData> list)
    {
        if (list == null || list.Count == 0)
            return null;

        // GPSData를 Location으로 변환
        var points = list.Select(p => new Location(p.lat, p.lng)).ToList();

        // 기하학적 중심 먼저 시도
        var centroid = LocationService.GetCentroid(points);
        if (centroid != null)
            return centroid;

        // 실패 시 바운딩 박스 중심으로 대체
        return LocationService.GetBoundingCenter(points);
    }
}
