/*
 * Handles view-action messages for a page that hosts a map in a hybrid web view, and turns each
 * command string into calls to JavaScript functions in that page. Drawing commands clear the map
 * first, then send a polygon as JSON through ShowPolygonPath and a centre point through
 * SetCurrentLocation, in that order. Reading commands call GetLocationArray, strip backslashes
 * from the returned text, and deserialize it into a GPSData list held in _currentGPSDataList. The
 * Save command passes that list to the view model. Both Save and ExitPage complete _resultTcs
 * before popping the modal page, so the code awaiting it gets either the saved data or null.
 */
using RensaTix.Helpers;
using RensaTix.ViewModel;
using DravaRen.Helpers;
using Microsoft.Maui.Controls;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace RensaTix.Views.Common;
public partial class ObroLixPostingManager : ContentPage
{
	/// <summary>
	/// Dispatches on message.Value.CommandParam, and any string that no case matches is ignored.
	/// Because the method is async void, the sender cannot await it to know when the map has
	/// finished updating.
	/// </summary>
	private async void OnMapViewAction(object recipient, ViewActionMessage message)
    {
		switch (message.Value.CommandParam)
		{
			case "SetCurrentGPSData":
                {
					var location = message.Value.Data as Microsoft.Maui.Devices.Sensors.Location;
                    // Clear runs first so that any shapes or marker from an earlier command are
                    // removed before the new position is set.
                    await HybridWebView.EvaluateJavaScriptAsync("Clear()");
					// FormattableString.Invariant keeps a dot as the decimal separator. Under a
					// culture that uses commas, 37.5 would become "37,5", which JavaScript would
					// read as two arguments.
					await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({location.Latitude},{location.Longitude})"));
					location = null;

                }
				break;
							case "GoAddressLocation":
                {
                    // The address comes from the view model. A null or empty address falls back to
                    // the device's current location; any other address is geocoded.
                    string address = (this.BindingContext as ObroLixPostingManagerViewModel).CurrentAddress;

					if(string.IsNullOrEmpty(address))
                    {
                        var this_location = await LocationService.GetCurrentLocationAsync();
                        // If no location comes back, nothing is drawn and the map keeps whatever
                        // it showed before.
                        if (this_location != null)
                        {
                            var _currentGPSDataList = new List<GPSData>();
                            // Corners are offset ±50 m on each axis from the centre, giving a
                            // square about 100 m across. Order is SW, then NW, NE, SE by sign, so
                            // the path runs around the edge without crossing itself.
                            var southWest = GeoDestination.OffsetByMeters(this_location, -50, -50);
                            _currentGPSDataList.Add(new GPSData() { lat = southWest.Latitude, lng = southWest.Longitude });
                            var northWest = GeoDestination.OffsetByMeters(this_location, 50, -50);
                            _currentGPSDataList.Add(new GPSData() { lat = northWest.Latitude, lng = northWest.Longitude });
                            var northEast = GeoDestination.OffsetByMeters(this_location, 50, 50);
                            _currentGPSDataList.Add(new GPSData() { lat = northEast.Latitude, lng = northEast.Longitude });
                            var southEast = GeoDestination.OffsetByMeters(this_location, -50, 50);
                            _currentGPSDataList.Add(new GPSData() { lat = southEast.Latitude, lng = southEast.Longitude });
                            // Clearing before ShowPolygonPath leaves only this square on the map.
                            // The JSON is wrapped in single quotes, so the JavaScript function
                            // receives it as one string argument.
                            await HybridWebView.EvaluateJavaScriptAsync("Clear()");
                            string _polygonJson = JsonSerializer.Serialize(_currentGPSDataList);
                            await HybridWebView.EvaluateJavaScriptAsync($"ShowPolygonPath('{_polygonJson}')");
                            // The marker is set after the polygon and sits at the centre of the
                            // square, using the same invariant number formatting.
                            await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({this_location.Latitude},{this_location.Longitude})"));
                            _currentGPSDataList = null;
                        }
                        this_location = null;

                    }
					else
					{
                        // Only the first geocode result is used. A null results list or an empty
                        // one gives null, and the map is left unchanged.
                        var geo_results = await LocationService.GetGeocode(address) ;
                        var geo = geo_results.results?.FirstOrDefault();
                        if (geo != null)
                        {
                            var lat = geo.geometry.location.lat;
                            var lon = geo.geometry.location.lng;
                            // Builds the same square as the current-location branch, but centred
                            // on the geocoded point.
                            var _lastlocation = new Microsoft.Maui.Devices.Sensors.Location(lat, lon);
                            var _currentGPSDataList = new List<GPSData>();
                            var southWest = GeoDestination.OffsetByMeters(_lastlocation, -50, -50);
                            _currentGPSDataList.Add(new GPSData() { lat = southWest.Latitude, lng = southWest.Longitude });
                            var northWest = GeoDestination.OffsetByMeters(_lastlocation, 50, -50);
                            _currentGPSDataList.Add(new GPSData() { lat = northWest.Latitude, lng = northWest.Longitude });
                            var northEast = GeoDestination.OffsetByMeters(_lastlocation, 50, 50);
                            _currentGPSDataList.Add(new GPSData() { lat = northEast.Latitude, lng = northEast.Longitude });
                            var southEast = GeoDestination.OffsetByMeters(_lastlocation, -50, 50);
                            _currentGPSDataList.Add(new GPSData() { lat = southEast.Latitude, lng = southEast.Longitude });
                            await HybridWebView.EvaluateJavaScriptAsync("Clear()");
                            string _polygonJson = JsonSerializer.Serialize(_currentGPSDataList);
                            await HybridWebView.EvaluateJavaScriptAsync($"ShowPolygonPath('{_polygonJson}')");
                            await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({_lastlocation.Latitude},{_lastlocation.Longitude})"));
                            _lastlocation = null;
                            _currentGPSDataList = null;
                        }
					}
				} 
				break;
            case "Clear":
                {
					// Only clears the drawing on the map. The view model and _currentGPSDataList
					// are not touched here.
					await HybridWebView.EvaluateJavaScriptAsync("Clear()");
					System.Diagnostics.Trace.WriteLine($"Clear-----------");
				}
				break;
            case "SetGPSData":
                {
                    // The polygon comes from the message, but the marker uses the view model's
                    // LastLocation. When LastLocation is null the whole case does nothing, not
                    // even Clear.
                    var _lastlocation = (this.BindingContext as ObroLixPostingManagerViewModel).LastLocation;
                    if(_lastlocation != null)
                    {
                        var _currentGPSDataList = message.Value.Data as List<GPSData>;
                        await HybridWebView.EvaluateJavaScriptAsync("Clear()");
                        string _polygonJson = JsonSerializer.Serialize(_currentGPSDataList);
                        await HybridWebView.EvaluateJavaScriptAsync($"ShowPolygonPath('{_polygonJson}')");
                        await HybridWebView.EvaluateJavaScriptAsync(FormattableString.Invariant($"SetCurrentLocation({_lastlocation.Latitude},{_lastlocation.Longitude})"));
                        _currentGPSDataList = null;
                    }
                    _lastlocation = null;
                }
                break;
			case "SaveGPSData":
				{
					// Reads the polygon currently on the map back from JavaScript. A null or empty
					// reply skips the rest of the case.
					var returndata = await HybridWebView.EvaluateJavaScriptAsync("GetLocationArray()");
					if (!string.IsNullOrEmpty(returndata))
					{
						// Removing backslashes turns escaped quotes such as \" into plain quotes,
						// so the text can be parsed as a JSON array.
						returndata = returndata.Replace(@"\", "");
						System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: jsondata={returndata}");
						// Assigns the shared _currentGPSDataList field rather than a local, so the
						// polygon that was read stays available after this call.
						_currentGPSDataList = JsonSerializer.Deserialize<List<GPSData>>(returndata);
						List<Microsoft.Maui.Devices.Sensors.Location> locationlist = new List<Microsoft.Maui.Devices.Sensors.Location>();
						foreach (var item in _currentGPSDataList)
						{
							System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: lat={item.lat}, lng={item.lng}");
							locationlist.Add(new Microsoft.Maui.Devices.Sensors.Location(item.lat, item.lng));
						}
						// The points are only written to trace output, and the GetGpsCenter result
						// is logged only when it is not null.
						var center = GetGpsCenter(_currentGPSDataList);
						if (center != null)
						{
							System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: center lat={center.Latitude}, lng={center.Longitude}");
						}
					}
				}
				break;
			case "Save":
				{
					// The pattern match skips saving entirely when the binding context is not this
					// view model.
					if (this.BindingContext is ObroLixPostingManagerViewModel viewmodel)
					{
						var dataentity = (this.BindingContext as ObroLixPostingManagerViewModel).CurrentObroLixPostingDataEntity;

                        // The polygon is read from the map at save time, so the page saves
                        // whatever shape is on the map now, including edits made in the web view.
                        var returndata = await HybridWebView.EvaluateJavaScriptAsync("GetLocationArray()");
						if (!string.IsNullOrEmpty(returndata))
						{
							returndata = returndata.Replace(@"\", "");
							System.Diagnostics.Trace.WriteLine($"GetLocationArrayAsync: jsondata={returndata}");
							_currentGPSDataList = JsonSerializer.Deserialize<List<GPSData>>(returndata);
							
							// The page closes only when SaveData returns a non-null result. A null
							// result leaves the page open with its polygon still on the map.
							var savedata = await viewmodel.SaveData(_currentGPSDataList);
							if (savedata != null)
							{
                                // The result is set before PopModalAsync so the awaiting code
                                // receives the saved data. TrySetResult does nothing on a task
                                // that has already completed, so repeated commands cannot throw
                                // here.
                                _resultTcs.TrySetResult(savedata);
                                await this.Navigation.PopModalAsync();
                            }
						}                            
						else
						{
							// Shown when the map returns no location array. Nothing is saved and
							// the page stays open.
							await this.DisplayAlertAsync("����", "������ GPS �����Ͱ� ������ �����ϴ�.", "Ȯ��");
						}
					}
				}
				break;
            case "ExitPage":
                {
					try
					{
                        // Completing with null lets the awaiting caller tell an exit apart from a
                        // save. Any exception from setting the result or popping the page is
                        // caught and dropped.
                        _resultTcs.TrySetResult(null);
                        await this.Navigation.PopModalAsync();
                    }
                    catch (Exception )
                    {

                    }
                }
                break;
            case "OnIsPolygonEditableChanged":
                {
                    var viewmodel = this.BindingContext as ObroLixPostingManagerViewModel;
                    // bool.ToString gives "True" or "False", and lowering it produces a JavaScript
                    // literal, so the call becomes, for example, SetPolygonEditable(true).
                    await this.HybridWebView.EvaluateJavaScriptAsync("SetPolygonEditable(" + viewmodel.IsPolygonEditable.ToString().ToLower() + ")");
                }
                break;
        }
		
    }

}
