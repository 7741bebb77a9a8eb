/*
 * Runs a modal map editor whose map is a JavaScript page inside a HybridWebView. The view model
 * sends ViewActionMessage commands through WeakReferenceMessenger, and OnViewAction turns each one
 * into JS calls such as Clear, SetCurrentLocation, ShowPolygonPath and GetLocationArray, often
 * after geocoding an address or reading the device location. The map script calls back into the
 * public async methods, which update the view model or parse the drawn vertices into
 * _currentGPSDataList. Callers await ResultTask, which Save or ExitPage completes just before the
 * modal page is popped.
 */
using RensaTix.Helpers;
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using System.Text.Json;
using Trace = System.Diagnostics.Trace;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkMapContentEditor
  : ContentPage
{
  /// <summary>
  /// Latest polygon vertices parsed from the map script by SaveGPSData or GetLocationArrayAsync;
  /// here they are only used to compute a traced center.
  /// </summary>
  List<GPSData>? _currentGPSDataList;

  public Task<PELTAVIATalkGPSDataResult?> ResultTask => _resultTcs.Task;
  /// <summary>
  /// RunContinuationsAsynchronously keeps the caller awaiting ResultTask from running its
  /// continuation inline inside OnViewAction, ahead of PopModalAsync.
  /// </summary>
  private readonly TaskCompletionSource<PELTAVIATalkGPSDataResult?> _resultTcs = new(TaskCreationOptions.RunContinuationsAsynchronously);

  public PELTAVIATalkMapContentEditor(PELTAVIATalkMapContentEditorViewModel viewmodel)
  {
    InitializeComponent();

    BindingContext = viewmodel;
    // Making this page the invoke target is what lets the map script call SetClickEventAsync,
    // GetLocationArrayAsync and LoadCompleteEventAsync.
    HybridWebView.SetInvokeJavaScriptTarget(this);

    Loaded += _Loaded;
    Unloaded += _Unloaded;
  }

  private void _Loaded(object? sender, EventArgs e)
  {
    // Unregistering first matters because registering the same recipient and token twice throws in
    // WeakReferenceMessenger, and Loaded can fire again after Unloaded.
    WeakReferenceMessenger.Default.UnregisterAll(this);
    // The token is the view model's hash code as a string, so only messages sent with that same
    // token reach this page.
    WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext?.GetHashCode().ToString() ?? "", OnViewAction);
  }

  private void _Unloaded(object? sender, EventArgs e)
  {
    WeakReferenceMessenger.Default.UnregisterAll(this);
  }

  /// <summary>
  /// Dispatches on CommandParam; a command string that matches no case is ignored.
  /// </summary>
  private async void OnViewAction(object? recipient, ViewActionMessage message)
  {
    var value = message.Value;
    var command = value.CommandParam;

    switch (command)
    {
      case "Loaded":
        // Waits 1.5 seconds before locating; any failure while locating or calling JS in this case
        // is only traced.
        await Task.Delay(1500);
        try
        {
          var viewmodel = BindingContext as PELTAVIATalkMapContentEditorViewModel;

          var location = await LocationService.GetCurrentLocationAsync();
          if (location != null)
          {
            viewmodel.LastLocation = new Location(location.Latitude, location.Longitude);

            // FormattableString.Invariant keeps '.' as the decimal separator, so a latitude of
            // 37.5 reaches JS as 37.5 and not 37,5 under a comma-decimal culture. Zoom level 16 is
            // passed only on this first load.
            await HybridWebView.EvaluateJavaScriptAsync($"Clear()");
            await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocationWithZoom({location.Latitude},{location.Longitude}, 16)"));
          }
        }
        catch (Exception ex)
        {
          Trace.WriteLine("PELTAVIATalkMapContentManager_Loaded error: " + ex.Message);
        }

        break;
      case "SetCurrentGPSData":
        {
          // Data is expected to hold a Location here.
          var gpslocation = value.Data as Location;
          await HybridWebView.EvaluateJavaScriptAsync($"Clear()");
          await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({gpslocation.Latitude},{gpslocation.Longitude})"));
        }
        break;
      case "SetAddress":
        {
          var viewmodel = BindingContext as PELTAVIATalkMapContentEditorViewModel;
          // With an address, only the first geocode result (language "ko") is used, and
          // LastLocation plus IsLastLocationUpdated change only when one is found. Without an
          // address, the device location is shown and IsLastLocationUpdated is set, but
          // LastLocation is left as it was.
          if (!string.IsNullOrEmpty(viewmodel.CurrentAddress))
          {
            viewmodel.IsBusy = true;

            Location? gecodelocation = null;
            var result = await LocationService.GetGeocode(viewmodel.CurrentAddress, "ko");
            var resultvalue = result.results?.FirstOrDefault();
            if (resultvalue != null)
            {
              gecodelocation = new Location(resultvalue.geometry.location.lat, resultvalue.geometry.location.lng);

              viewmodel.LastLocation = new Location(gecodelocation.Latitude, gecodelocation.Longitude);

              await HybridWebView.EvaluateJavaScriptAsync($"Clear()");
              await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({gecodelocation.Latitude},{gecodelocation.Longitude})"));
              viewmodel.IsLastLocationUpdated = true;
            }
            viewmodel.IsBusy = false;
          }
          else
          {
            viewmodel.IsBusy = true;

            var location = await LocationService.GetCurrentLocationAsync();
            if (location != null)
            {
              await HybridWebView.EvaluateJavaScriptAsync($"Clear()");
              await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({location.Latitude},{location.Longitude})"));
              viewmodel.IsLastLocationUpdated = true;
            }
            viewmodel.IsBusy = false;
          }
        }
        break;
      case "GoAddressLocation":
        {
          var viewmodel = BindingContext as PELTAVIATalkMapContentEditorViewModel;
          var addressString = viewmodel.CurrentAddress;
          if (!string.IsNullOrEmpty(addressString))
          {
            Location? gecodelocation = null;
            var result = await LocationService.GetGeocode(addressString, "ko");
            var resultvalue = result.results?.FirstOrDefault();
            if (resultvalue != null)
            {
              gecodelocation = new Location(resultvalue.geometry.location.lat, resultvalue.geometry.location.lng);

              // Builds four corners offset 50 meters each way from the geocoded point, forming a
              // 100 m square. Consecutive corners differ in only one offset, so the path runs
              // around the square's edge instead of crossing it.
              var locationarray = new List<GPSData>();
              var offset50 = GeoDestination.OffsetByMeters(gecodelocation, -50, -50);
              locationarray.Add(new GPSData() { lat = offset50.Latitude, lng = offset50.Longitude });
              offset50 = GeoDestination.OffsetByMeters(gecodelocation, 50, -50);
              locationarray.Add(new GPSData() { lat = offset50.Latitude, lng = offset50.Longitude });
              offset50 = GeoDestination.OffsetByMeters(gecodelocation, 50, 50);
              locationarray.Add(new GPSData() { lat = offset50.Latitude, lng = offset50.Longitude });
              offset50 = GeoDestination.OffsetByMeters(gecodelocation, -50, 50);
              locationarray.Add(new GPSData() { lat = offset50.Latitude, lng = offset50.Longitude });

              await HybridWebView.EvaluateJavaScriptAsync($"Clear()");
              // The JSON is wrapped in single quotes so the script receives it as one string
              // argument; name and guid serialize as null because they are never set.
              var locationstring = JsonSerializer.Serialize(locationarray);
              await HybridWebView.EvaluateJavaScriptAsync($"ShowPolygonPath('{locationstring}')");
              await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({gecodelocation.Latitude},{gecodelocation.Longitude})"));
            }
          }
          else
          {
            // With no address, the same 100 m square is drawn around the device's current
            // location.
            var location = await LocationService.GetCurrentLocationAsync();
            if (location != null)
            {
              var locationarray = new List<GPSData>();
              var offset50 = GeoDestination.OffsetByMeters(location, -50, -50);
              locationarray.Add(new GPSData() { lat = offset50.Latitude, lng = offset50.Longitude });
              offset50 = GeoDestination.OffsetByMeters(location, 50, -50);
              locationarray.Add(new GPSData() { lat = offset50.Latitude, lng = offset50.Longitude });
              offset50 = GeoDestination.OffsetByMeters(location, 50, 50);
              locationarray.Add(new GPSData() { lat = offset50.Latitude, lng = offset50.Longitude });
              offset50 = GeoDestination.OffsetByMeters(location, -50, 50);
              locationarray.Add(new GPSData() { lat = offset50.Latitude, lng = offset50.Longitude });

              await HybridWebView.EvaluateJavaScriptAsync($"Clear()");
              var locationstring = JsonSerializer.Serialize(locationarray);
              await HybridWebView.EvaluateJavaScriptAsync($"ShowPolygonPath('{locationstring}')");
              await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({location.Latitude},{location.Longitude})"));
            }
          }
        }
        break;
      case "Clear":
        await HybridWebView.EvaluateJavaScriptAsync($"Clear()");

        Trace.WriteLine($"Clear-----------");
        break;
      case "SetGPSData":
        {
          var viewmodel = BindingContext as PELTAVIATalkMapContentEditorViewModel;
          // Nothing is drawn until some earlier step has set LastLocation; Data is expected to be
          // a List<GPSData>.
          var lastlocation = viewmodel.LastLocation;
          if (lastlocation != null)
          {
            var locationarray = value.Data as List<GPSData>;
            await HybridWebView.EvaluateJavaScriptAsync($"Clear()");
            var locationstring = JsonSerializer.Serialize(locationarray);
            await HybridWebView.EvaluateJavaScriptAsync($"ShowPolygonPath('{locationstring}')");
            await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({lastlocation.Latitude},{lastlocation.Longitude})"));
          }
        }
        break;
      case "SaveGPSData":
        {
          // The script's return value comes back as a string. Every backslash is stripped before
          // parsing, so escaped text like [{\"lat\":1}] becomes [{"lat":1}].
          var jsondata = await HybridWebView.EvaluateJavaScriptAsync($"GetLocationArray()");
          if (!string.IsNullOrEmpty(jsondata))
          {
            jsondata = jsondata.Replace("\\", "");
            Trace.WriteLine($"GetLocationArrayAsync: jsondata=" + jsondata);
            _currentGPSDataList = JsonSerializer.Deserialize<List<GPSData>>(jsondata);

            var locations = new List<Location>();
            foreach (var data in _currentGPSDataList)
            {
              Trace.WriteLine($"GetLocationArrayAsync: lat={data.lat}, lng={data.lng}");

              locations.Add(new Location(data.lat, data.lng));
            }

            // The center is computed only for tracing; _currentGPSDataList keeps the parsed
            // vertices.
            var center = GetGpsCenter(_currentGPSDataList);
            if (center != null)
            {
              Trace.WriteLine($"GetLocationArrayAsync: center lat={center.Latitude}, lng={center.Longitude}");
            }
          }
        }
        break;
      case "Save":
        try
        {
          var result = value.Data as PELTAVIATalkGPSDataResult;
          // TrySetResult lets only the first of Save or ExitPage decide the result; a later
          // attempt is ignored. Exceptions from the pop are swallowed.
          _resultTcs.TrySetResult(result);

          await Navigation.PopModalAsync();
        }
        catch (Exception)
        {
        }
        break;
      case "ExitPage":
        try
        {
          // Null tells the awaiting caller the editor was left without a result.
          _resultTcs.TrySetResult(null);
          await Navigation.PopModalAsync();
        }
        catch (Exception)
        {
        }
        break;
    }
  }

  /// <summary>
  /// Called from the map script once it has loaded; it only traces the command.
  /// </summary>
  public async Task LoadCompleteEventAsync(string command)
  {
    Trace.WriteLine($"LoadCompleteEventAsync: command=" + command);
    await Dispatcher.DispatchAsync(async () =>
    {
    });
  }

  /// <summary>
  /// Returns SetHTMLText to the script at once, while the reverse geocode runs on a background
  /// task. The view model properties are set from that task, and the address update and map marker
  /// move are dispatched back to the UI thread.
  /// </summary>
  public async Task<BrowserParamData?> SetClickEventAsync(string command, double lat, double lng)
  {
    Trace.WriteLine($"SetClickEventAsync: command={command} data = {lat}, {lng}");
    Task.Run(async () =>
    {
      var viewmodel = BindingContext as PELTAVIATalkMapContentEditorViewModel;
      viewmodel.LastLocation = new Location(lat, lng);
      viewmodel.IsLastLocationUpdated = true;

      var resultData = await LocationService.GetGeocode(lat, lng, "ko");
      var resultvalue = resultData;

      foreach (var result in resultvalue.results)
      {
        foreach (var typevalue in result.types)
        {
        }
      }

      Dispatcher.Dispatch(async () =>
      {
        // Starting from null makes the chain below pick an address in priority order:
        // street_address, then sublocality_level_4, 3 and 2. If there is no street_address result
        // but there is a sublocality_level_4 result, that result's formatted_address is used; if
        // no type matches, CurrentAddress stays null.
        viewmodel.CurrentAddress = null;
        if (string.IsNullOrEmpty(viewmodel.CurrentAddress))
        {
          viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("street_address")).FirstOrDefault()?.formatted_address;
        }
        if (string.IsNullOrEmpty(viewmodel.CurrentAddress))
        {
          viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("sublocality_level_4")).FirstOrDefault()?.formatted_address;
        }
        if (string.IsNullOrEmpty(viewmodel.CurrentAddress))
        {
          viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("sublocality_level_3")).FirstOrDefault()?.formatted_address;
        }
        if (string.IsNullOrEmpty(viewmodel.CurrentAddress))
        {

          viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("sublocality_level_2")).FirstOrDefault()?.formatted_address;
        }
        // Moves the marker to the clicked point once the address has been chosen.
        await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetLocation({lat},{lng})"));
      });
    });

    return new BrowserParamData() { Command = "SetHTMLText", Data = "" };
  }

  /// <summary>
  /// Called by the map script with the vertex JSON; it parses the same way as SaveGPSData but
  /// without stripping backslashes, and answers with a SetClickEventAsync command.
  /// </summary>
  public async Task<BrowserParamData?> GetLocationArrayAsync(string jsondata)
  {
    Trace.WriteLine($"GetLocationArrayAsync: command=" + jsondata);
    _currentGPSDataList = JsonSerializer.Deserialize<List<GPSData>>(jsondata);

    var locations = new List<Location>();
    foreach (var data in _currentGPSDataList)
    {
      Trace.WriteLine($"GetLocationArrayAsync: lat={data.lat}, lng={data.lng}");

      locations.Add(new Location(data.lat, data.lng));
    }

    var center = GetGpsCenter(_currentGPSDataList);
    if (center != null)
    {
      Trace.WriteLine($"GetLocationArrayAsync: center lat={center.Latitude}, lng={center.Longitude}");
    }

    return new BrowserParamData() { Command = "SetClickEventAsync", Data = "" };
  }

  public class GPSDataParma
  {
    public double ccenterlat { get; set; }
    public double ccenterlng { get; set; }
    public List<GPSData> locations { get; set; }
  }
  /// <summary>
  /// Vertex shape exchanged with the map script as JSON. The lowercase property names are the JSON
  /// keys, since System.Text.Json matches names as written by default.
  /// </summary>
  public class GPSData
  {
    public double lat { get; set; }
    public double lng { get; set; }

    public string name { get; set; }
    public string guid { get; set; }
  }

  /// <summary>
  /// Reply object handed back to the map script from the invokable methods.
  /// </summary>
  public class BrowserParamData
  {
    public string Command { get; set; }
    public string Data { get; set; }
  }

  /// <summary>
  /// Raw messages from the web view are only traced.
  /// </summary>
  private void HybridWebView_RawMessageReceived(object? sender, HybridWebViewRawMessageReceivedEventArgs e)
  {
    Trace.WriteLine("RawMessageReceived: " + e.Message);
  }

  /// <summary>
  /// Returns null for a null or empty list; otherwise it returns the centroid of the points, or the
  /// bounding center when no centroid is available.
  /// </summary>
  private Location? GetGpsCenter(List<GPSData>? list)
  {
    if (list is null || list.Count == 0)
      return null;

    var points = list
        .Select(p => new Location(p.lat, p.lng))
        .ToList();

    var centroid = LocationService.GetCentroid(points);
    if (centroid is not null)
      return centroid;

    // Fallback: bounding-box center
    return LocationService.GetBoundingCenter(points);
  }
}
