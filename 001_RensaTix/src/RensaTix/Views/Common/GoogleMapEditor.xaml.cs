/*
 * Backs a modal page that lets the user draw or edit a GPS polygon on a map hosted in a
 * HybridWebView, and hands the result back through an awaitable task. The view model sends
 * ViewActionMessage commands over WeakReferenceMessenger, and OnViewAction turns each one into
 * JavaScript calls such as Clear, ShowPolygonPath and SetCurrentLocation. The page also registers
 * itself as the JavaScript invoke target, so the map's scripts can call the public methods
 * LoadCompleteEventAsync, SetClickEventAsync and GetLocationArrayAsync. On Save, the points are
 * read back with GetLocationArray, copied into a GPSDataResult with a computed center, used to
 * complete ResultTask, and the modal is popped. ExitPage completes the task with null instead.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using RensaTix.Helpers;
using RensaTix.ViewModel;

namespace RensaTix.Views.Common;

public partial class GoogleMapEditor : ContentPage
{
	/// <summary>
	/// Pairs a center coordinate with a list of points, so both can be sent in one object.
	/// </summary>
	public class GPSDataParma
	{
		public double ccenterlat { get; set; }
		public double ccenterlng { get; set; }
		public List<GPSData> locations { get; set; }
	}
	/// <summary>
	/// System.Text.Json uses these property names exactly as written, so the JSON exchanged with
	/// the map must use the keys lat, lng, name and guid; matching is case-sensitive by default on
	/// deserialization.
	/// </summary>
	public class GPSData
	{
		public double lat { get; set; }
		public double lng { get; set; }
		public string name { get; set; }
		public string guid {  get; set; }
	}
	/// <summary>
	/// Returned to the map's JavaScript from the invoke-target methods, naming a follow-up command
	/// with its data.
	/// </summary>
	public class BrowserParamData
	{
		public string Command { get; set; }
		public string Data { get; set; }
	}

	/// <summary>
	/// Holds the points last drawn or read back from the map. It is null until
	/// LoadCompleteEventAsync, a save command or GetLocationArrayAsync assigns it.
	/// </summary>
	List<GPSData> _currentGPSDataList = null;
	/// <summary>
	/// RunContinuationsAsynchronously keeps the caller awaiting ResultTask from running inline
	/// inside the Save or ExitPage handler before PopModalAsync runs. Because TrySetResult is used,
	/// only the first completion counts and later ones are ignored.
	/// </summary>
	private readonly TaskCompletionSource<GPSDataResult> _resultTcs
	= new(TaskCreationOptions.RunContinuationsAsynchronously);

	/// <summary>
	/// Completes with the edited GPSDataResult on Save, or with null on ExitPage.
	/// </summary>
	public Task<GPSDataResult> ResultTask => _resultTcs.Task;

	public GoogleMapEditor(GoogleMapEditorViewModel viewmodel)
	{
		InitializeComponent();
		BindingContext = viewmodel; 

		//web view를 통해 JS 이벤트로 설정
		HybridWebView.SetInvokeJavaScriptTarget(this);
		// Messenger registration follows the page's visual lifetime rather than the constructor,
		// so commands are received only while the page is loaded.
		this.Loaded += _Loaded;
		this.Unloaded += _Unloaded;
	}
	private void _Loaded(object sender, EventArgs e)
	{
		// Clears any earlier registration first, because WeakReferenceMessenger throws if the same
		// recipient registers twice for the same message type and token. The token is the view
		// model's hash code as a string, so the sender must use the same token.
		WeakReferenceMessenger.Default.UnregisterAll(this);
		WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, $"{BindingContext?.GetHashCode()}", OnViewAction);
	}
	private void _Unloaded(object sender, EventArgs e)
	{
		// Stops command delivery while the page is off screen.
		WeakReferenceMessenger.Default.UnregisterAll(this);
	}

	/// <summary>
	/// Each case runs its JavaScript calls in order and awaits each one, so Clear always finishes
	/// before the new polygon or marker is drawn.
	/// </summary>
	async void OnViewAction(object recipient, ViewActionMessage message)
	{
		var paramdata = message.Value;
		switch(paramdata.CommandParam)
		{
			case "OnIsGPSDataEditableChanged":
				{

					var viewModel = this.BindingContext as GoogleMapEditorViewModel;
					// bool.ToString() gives "True" or "False", so it is lowercased to form a valid
					// JavaScript literal.
					await HybridWebView.EvaluateJavaScriptAsync("SetPolygonEditable(" + viewModel.IsGPSDataEditable.ToString().ToLower() + ")");
				}
				break;
			case "SetCurrentGPSData":
				{

					var location = paramdata.Data as Microsoft.Maui.Devices.Sensors.Location;
					await HybridWebView.EvaluateJavaScriptAsync("Clear()");               // JS 호출
					// Invariant formatting keeps the decimal point as '.', so "37.5" cannot become
					// "37,5" under a comma culture, which would split it into extra JavaScript
					// arguments.
					await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({location.Latitude},{location.Longitude})"));               // JS 호출
				}
				break;
			case "GoAddressLocation":
				{
					// When an address is set, it is geocoded and the first result is used. When it
					// is empty, the device's current location is used instead.
					var address = (this.BindingContext as GoogleMapEditorViewModel).CurrentAddress;
					if (!string.IsNullOrEmpty(address))
					{
						var geocode = await LocationService.GetGeocode(address);
						var geoVal = geocode.results?.FirstOrDefault();
						if (geoVal != null)
						{
							var location = new Microsoft.Maui.Devices.Sensors.Location(geoVal.geometry.location.lat, geoVal.geometry.location.lng);
							List<GPSData> list = new();
							// Builds a starting square of about 100 m per side around the point.
							// The offsets (-50,-50), (50,-50), (50,50), (-50,50) each change one
							// coordinate from the previous corner, so the corners go around the
							// square without the edges crossing.
							var rtlocationA = GeoDestination.OffsetByMeters(location, -50, -50);
							list.Add(new GPSData { lat = rtlocationA.Latitude, lng = rtlocationA.Longitude });
							var rtlocationB = GeoDestination.OffsetByMeters(location, 50, -50);
							list.Add(new GPSData { lat = rtlocationB.Latitude, lng = rtlocationB.Longitude });
							var rtlocationC = GeoDestination.OffsetByMeters(location, 50, 50);
							list.Add(new GPSData { lat = rtlocationC.Latitude, lng = rtlocationC.Longitude });
							var rtlocationD = GeoDestination.OffsetByMeters(location, -50, 50);
							list.Add(new GPSData { lat = rtlocationD.Latitude, lng = rtlocationD.Longitude });

							await HybridWebView.EvaluateJavaScriptAsync("Clear()");               // JS 호출

							var JsonStr = JsonSerializer.Serialize(list);
							// The JSON is placed inside single quotes as a JavaScript string
							// argument. name and guid are left unset here, so they serialize as
							// null.
							await HybridWebView.EvaluateJavaScriptAsync("ShowPolygonPath('" + JsonStr + "')");               // JS 호출
							await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({location.Latitude},{location.Longitude})"));               // JS 호출
						}
					}
					else
					{
						var location = await LocationService.GetCurrentLocationAsync();
						if (location != null)
						{
							List<GPSData> list = new();
							var rtlocationA = GeoDestination.OffsetByMeters(location, -50, -50);
							list.Add(new GPSData { lat = rtlocationA.Latitude, lng = rtlocationA.Longitude });
							var rtlocationB = GeoDestination.OffsetByMeters(location, 50, -50);
							list.Add(new GPSData { lat = rtlocationB.Latitude, lng = rtlocationB.Longitude });
							var rtlocationC = GeoDestination.OffsetByMeters(location, 50, 50);
							list.Add(new GPSData { lat = rtlocationC.Latitude, lng = rtlocationC.Longitude });
							var rtlocationD = GeoDestination.OffsetByMeters(location, -50, 50);
							list.Add(new GPSData { lat = rtlocationD.Latitude, lng = rtlocationD.Longitude });

							await HybridWebView.EvaluateJavaScriptAsync("Clear()");               // JS 호출

							var JsonStr = JsonSerializer.Serialize(list);
							await HybridWebView.EvaluateJavaScriptAsync("ShowPolygonPath('" + JsonStr + "')");               // JS 호출
							await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({location.Latitude},{location.Longitude})"));               // JS 호출
						}
					}

					
				}
				break;
			case "Clear":
				{
					await HybridWebView.EvaluateJavaScriptAsync("Clear()");               // JS 호출
					System.Diagnostics.Trace.WriteLine("Clear-----------");
				}
				break;
			case "SetGPSData":
				{
					// Redraws only after a map click has set LastLocation through
					// SetClickEventAsync. Data is expected to be a List<GPSData>.
					var currentLocation = (this.BindingContext as GoogleMapEditorViewModel).LastLocation;
					if (currentLocation != null)
					{
						var JsonStr =JsonSerializer.Serialize(paramdata.Data as List<GPSData>);
						await HybridWebView.EvaluateJavaScriptAsync("Clear()");               // JS 호출
						await HybridWebView.EvaluateJavaScriptAsync("ShowPolygonPath('" + JsonStr + "')");               // JS 호출
						await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({currentLocation.Latitude},{currentLocation.Longitude})"));               // JS 호출
					}
				}
				break;
			case "SaveGPSData":
				{
					// Reads the current polygon without closing the page. It only refreshes
					// _currentGPSDataList and traces the points and center.
					var rstr = await HybridWebView.EvaluateJavaScriptAsync("GetLocationArray()");
					if (!string.IsNullOrEmpty(rstr))
					{
						// Every backslash is removed from the returned text before parsing, which
						// drops any escape sequences in it.
						rstr = rstr.Replace("\\", "");
						System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: jsondata={rstr}");
						_currentGPSDataList = JsonSerializer.Deserialize<List<GPSData>>(rstr);
						List<Microsoft.Maui.Devices.Sensors.Location> rlist = new List<Microsoft.Maui.Devices.Sensors.Location>();
						foreach (var gpsdata in _currentGPSDataList)
						{
							System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: lat={gpsdata.lat}, lng={gpsdata.lng}");
							rlist.Add(new Microsoft.Maui.Devices.Sensors.Location(gpsdata.lat, gpsdata.lng));
						}
						Microsoft.Maui.Devices.Sensors.Location centerlocation = GetGpsCenter(_currentGPSDataList);
						if (centerlocation != null)
						{
							System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: center lat={centerlocation.Latitude}, lng={centerlocation.Longitude}");
						}
					}
				}
				break;
			case "Save":
				{
					try
					{
						var viewmodel = this.BindingContext as GoogleMapEditorViewModel;
						// If the view model already holds a result, it is edited in place.
						// Otherwise a new GPSDataResult is built.
						GPSDataResult _gpsdataresult = (this.BindingContext as GoogleMapEditorViewModel).CurrentGPSDataResult;
						var rstr = await HybridWebView.EvaluateJavaScriptAsync("GetLocationArray()");
						if (!string.IsNullOrEmpty(rstr))
						{
							rstr = rstr.Replace("\\", "");
							System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: jsondata={rstr}");
							_currentGPSDataList = JsonSerializer.Deserialize<List<GPSData>>(rstr);
							if (_currentGPSDataList == null || _currentGPSDataList.Count == 0)
							{
								await this.DisplayAlertAsync("알림", "설정된 GPS 데이터가 없습니다.", "확인");
								// This break leaves the switch inside the try, so the page stays
								// open and ResultTask stays pending.
								break;
							}
							if (_gpsdataresult != null)
							{
								List<Microsoft.Maui.Devices.Sensors.Location> rlist = new List<Microsoft.Maui.Devices.Sensors.Location>();
								// Replaces the old bounds rather than appending to them. This
								// assumes the existing result already has a GPSBound list.
								_gpsdataresult.GPSBound.Clear();
								foreach (var gpsdata in _currentGPSDataList)
								{
									System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: Update lat={gpsdata.lat}, lng={gpsdata.lng}");
									_gpsdataresult.GPSBound.Add(new Microsoft.Maui.Devices.Sensors.Location(gpsdata.lat, gpsdata.lng));
								}

								Microsoft.Maui.Devices.Sensors.Location centerlocation = GetGpsCenter(_currentGPSDataList);
								if (centerlocation != null)
								{
									_gpsdataresult.lat = centerlocation.Latitude;
									_gpsdataresult.lng = centerlocation.Longitude;
									System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: Update center lat={centerlocation.Latitude}, lng={centerlocation.Longitude}");
								}

								// Only this branch copies TitleText and Address. A newly created
								// result gets its points and center only.
								_gpsdataresult.TitleText = viewmodel.TitleText;
								_gpsdataresult.Address = viewmodel.CurrentAddress;
								_resultTcs.TrySetResult(_gpsdataresult);
							}
							else
							{
								_gpsdataresult = new GPSDataResult();
								_gpsdataresult.GPSBound = new List<Microsoft.Maui.Devices.Sensors.Location>();
								foreach (var gpsdata in _currentGPSDataList)
								{
									System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: lat={gpsdata.lat}, lng={gpsdata.lng}");
									_gpsdataresult.GPSBound.Add(new Microsoft.Maui.Devices.Sensors.Location(gpsdata.lat, gpsdata.lng));
								}

								Microsoft.Maui.Devices.Sensors.Location centerlocation = GetGpsCenter(_currentGPSDataList);
								if (centerlocation != null)
								{
									_gpsdataresult.lat = centerlocation.Latitude;
									_gpsdataresult.lng = centerlocation.Longitude;
									System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: center lat={centerlocation.Latitude}, lng={centerlocation.Longitude}");
								}
								_resultTcs.TrySetResult(_gpsdataresult);
							}
							// Runs after the task is completed, so the awaiting caller already has
							// the result when the modal closes.
							await Navigation.PopModalAsync();
						}
						else
						{
							await this.DisplayAlertAsync("알림", "설정된 GPS 데이터가 없습니다.", "확인");
						}
					}
					catch (Exception ex) { await this.DisplayAlertAsync("알림", ex.Message, "확인"); }
				}
				break;
			case "ExitPage":
				{
					try
					{
						// Completes with null. If Save has already completed the task, this call
						// has no effect.
						_resultTcs.TrySetResult(null);
						await Navigation.PopModalAsync();
					}
					catch (Exception ex) { }
				}
				break;

		};
	}
	/// <summary>
	/// Returns null for a null or empty list. Otherwise it uses LocationService.GetCentroid and
	/// falls back to the bounding-box center when that returns null.
	/// </summary>
	Microsoft.Maui.Devices.Sensors.Location GetGpsCenter(List<GPSData> list)
	{
		if (list == null || list.Count == 0)
		{
			return null; // 데이터 없으면 null 반환
		}
		List<Microsoft.Maui.Devices.Sensors.Location> rlist = list.Select(p => new Microsoft.Maui.Devices.Sensors.Location(p.lat, p.lng)).ToList();
		var centroid = LocationService.GetCentroid(rlist);
		if (centroid != null)
			return centroid;
		return LocationService.GetBoundingCenter(rlist);
	}
	/// <summary>
	/// Called from the map script once the map is ready. On the UI dispatcher it waits 100 ms, then
	/// draws any bounds already stored in the view model's CurrentGPSDataResult and centers on the
	/// stored lat/lng.
	/// </summary>
	public async Task LoadCompleteEventAsync(string command)
	{
		await Dispatcher.DispatchAsync(async () =>
		{
			await Task.Delay(100);
			GPSDataResult _gpsdataresult = (this.BindingContext as GoogleMapEditorViewModel).CurrentGPSDataResult;
			if (_gpsdataresult != null && _gpsdataresult.GPSBound != null && _gpsdataresult.GPSBound.Count > 0)
			{
				_currentGPSDataList = new List<GPSData>();
				foreach (var bound in _gpsdataresult.GPSBound)
				{
					_currentGPSDataList.Add(new GPSData { lat = bound.Latitude, lng = bound.Longitude });
				}
				var dataparamstring=JsonSerializer.Serialize(_currentGPSDataList);
				await HybridWebView.EvaluateJavaScriptAsync("ShowPolygonPath('" + dataparamstring + "')");
				await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetLocation({_gpsdataresult.lat},{_gpsdataresult.lng})"));
				System.Diagnostics.Trace.WriteLine($"GoogleMapEditor_Loaded: {_currentGPSDataList.Count} items {dataparamstring}");
			}
			else
			{
				// With no stored bounds, the list is left empty rather than null, so later reads
				// find a list.
				_currentGPSDataList = new List<GPSData>();
			}
		});

	}
	/// <summary>
	/// Returns to the script at once. Reverse geocoding runs on a background task, and the address
	/// and marker updates are posted back to the UI dispatcher.
	/// </summary>
	public async Task<BrowserParamData> SetClickEventAsync(string command, double lat, double lng)
	{
		System.Diagnostics.Trace.WriteLine($"SetClickEventAsync: command={command} data = {lat}, {lng}");

		_ = Task.Run(async () =>
		{
			var viewmodel = this.BindingContext as GoogleMapEditorViewModel;
			// Recording the click here is what lets the SetGPSData command redraw later.
			viewmodel.LastLocation = new Microsoft.Maui.Devices.Sensors.Location(lat, lng);
			var geocode = await LocationService.GetGeocode(lat, lng);
			var resultvalue = geocode;

			foreach (var geodata in resultvalue.results)
			{
				foreach (var t in geodata.types)
				{
				}
			}
			this.Dispatcher.Dispatch(async () =>
			{
				// Reset first, so each click picks a fresh address instead of keeping the previous
				// one. The chain then takes the first result of type street_address, then
				// sublocality_level_4, 3 and 2, stopping at the first non-empty formatted_address.
				viewmodel.CurrentAddress = null;
				if (string.IsNullOrEmpty(viewmodel.CurrentAddress))
					viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("street_address")).FirstOrDefault()?.formatted_address;

				if (string.IsNullOrEmpty(viewmodel.CurrentAddress))
					viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("sublocality_level_4")).FirstOrDefault()?.formatted_address;

				if (string.IsNullOrEmpty(viewmodel.CurrentAddress))
					viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("sublocality_level_3")).FirstOrDefault()?.formatted_address;

				if (string.IsNullOrEmpty(viewmodel.CurrentAddress))
					viewmodel.CurrentAddress = resultvalue.results.Where(s => s.types.Contains("sublocality_level_2")).FirstOrDefault()?.formatted_address;
				// The marker is moved only after the address is chosen.
				await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetLocation({lat},{lng})"));               // JS 호출

			});
		});

		return new BrowserParamData { Command = "SetHTMLText", Data = "" };
	}

	/// <summary>
	/// Lets the script push the polygon as JSON. The list replaces _currentGPSDataList, and its
	/// points and center are traced.
	/// </summary>
	public async Task<BrowserParamData> GetLocationArrayAsync(string jsondata)
	{
		System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: command={jsondata}");
		_currentGPSDataList = JsonSerializer.Deserialize<List<GPSData>>(jsondata);
		List<Microsoft.Maui.Devices.Sensors.Location> rlist = new List<Microsoft.Maui.Devices.Sensors.Location>();
		foreach (var gpsdata in _currentGPSDataList)
		{
			System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: lat={gpsdata.lat}, lng={gpsdata.lng}");
			rlist.Add(new Microsoft.Maui.Devices.Sensors.Location(gpsdata.lat, gpsdata.lng));
		}

		Microsoft.Maui.Devices.Sensors.Location centerlocation = GetGpsCenter(_currentGPSDataList);
		if (centerlocation != null)
		{
			System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: center lat={centerlocation.Latitude}, lng={centerlocation.Longitude}");
		}
		return new BrowserParamData { Command = "SetClickEventAsync", Data = "" };
	}

	/// <summary>
	/// Raw messages from the web view are only traced; no command is handled here.
	/// </summary>
	private void HybridWebView_RawMessageReceived(object sender, HybridWebViewRawMessageReceivedEventArgs e)
	{
		System.Diagnostics.Trace.WriteLine($"RawMessageReceived: {e.Message}");
	}

	private void SfSwitch_StateChanged(object sender, Syncfusion.Maui.Buttons.SwitchStateChangedEventArgs e)
	{
	}

	private void SfComboBox_SelectionChanged(object sender, Syncfusion.Maui.Inputs.SelectionChangedEventArgs e)
	{
	}
}
