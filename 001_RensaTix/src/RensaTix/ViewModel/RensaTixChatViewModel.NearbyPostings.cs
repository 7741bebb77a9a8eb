/*
 * Runs a nearby scan for the chat view model when it becomes the current page with a device
 * location. It queries active postings whose centre lies in a box about 500 m either side of that
 * point, then drops postings the user may not see and bounded postings whose polygon does not
 * contain the point. The rest fill two parallel results: FoundObroLixItems, newest first, and a
 * search list, nearest first, that is shown in a scan result popup. If the user confirms a choice
 * in the popup, that objet or book's code is queried, talk data is reloaded and Shell navigates
 * with a ShellShareData parameter. Any exception inside the try is traced and swallowed, so a
 * failure before the popup means no popup appears.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Diagnostics;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;

using RensaTix.Helpers;
using RensaTix.Model;

using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using Microsoft.Maui.Controls;

using RensaTix.Views.Common;
using VelleRio.CloudService.Azure.TableDataEntity;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using DravaRen.Data;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.ApplicationModel;
using VelleRio.CloudService.Azure;

namespace RensaTix.ViewModel
{
    public partial class RensaTixChatViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// The location must not be null, since its Latitude is read by the trace before the try
        /// block and would throw straight to the caller.
        /// </summary>
        async Task OnBecomeCurrentPage(Location location)
        {
            System.Diagnostics.Trace.WriteLine($"Location ={location.Latitude} {location.Longitude}");

            try
            {
                // These plain doubles hold the box bounds that the table query predicate below
                // compares against.
                var startlocationlat = 0.0;
                var endlocationlat = 0.0;
                var startlocationlng = 0.0;
                var endlocationlng = 0.0;
                // The current user is only dereferenced when a Private objet or PrivateAuth book
                // needs an access check, so a null user fails only when such a posting is in
                // range.
                var current = GlobalParameters.Instance.UserEntity;
                var search = new List<RensaTix.Model.AIRPostingObjetSearchResult>();

                // LoadObjet receives the same search list and location. Any entries it places in
                // the list are sorted by distance and shown in the popup together with the
                // postings found below.
                await LoadObjet(search, location);

                // Offsets of -500 and +500 give the lower and upper corners of the query box. The
                // predicate treats startLocation as holding the smaller latitude and longitude,
                // and its comparisons are inclusive, so a centre lying exactly on an edge is kept.
                var startLocation = GeoDestination.OffsetByMeters(location, -500, -500);
                var endLocation = GeoDestination.OffsetByMeters(location, 500, 500);

                endlocationlat = endLocation.Latitude;
                startlocationlat = startLocation.Latitude;
                endlocationlng = endLocation.Longitude;
                startlocationlng = startLocation.Longitude;

                // Only Active and ActiveBound postings are fetched, and both must have their
                // centre point inside the box. An ActiveBound posting whose polygon covers the
                // location but whose centre lies outside the box is never considered.
                var obrolixlist =await  ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixPostingDataEntity>(i => (i.GCStatus == "Active" || i.GCStatus == "ActiveBound") && (i.CenterLat.Value >= startlocationlat && i.CenterLat.Value <= endlocationlat) && (i.CenterLng.Value >= startlocationlng && i.CenterLng.Value <= endlocationlng)).ToListAsync();
                // Newest first is the order FoundObroLixItems is filled in. The popup list
                // is sorted by distance separately.
                obrolixlist = obrolixlist.OrderByDescending(s => s.RegisterationDate).ToList();
                Trace.WriteLine($"obrolixlist Count = {obrolixlist.Count}");
                // The list is cleared only after the query returns, so if the query throws, the
                // previous items stay in place.
                this.FoundObroLixItems.Clear();

                await Task.Delay(100);
                foreach (var item in obrolixlist)
                {
                    ObroLixDataEntity currentObroLixDataEntity = null;
                    SelviMexDataEntity currentSelviMexDataEntity = null;
                    // Distance is measured for every posting before its kind is checked. The
                    // nullable result is later read with .Value, so a null distance throws and
                    // ends the scan in the catch.
                    var asource = new Microsoft.Maui.Devices.Sensors.Location(location.Latitude, location.Longitude);
                    double? distance = LocationService.GetDistanceMeters(asource, new Microsoft.Maui.Devices.Sensors.Location(item.CenterLat.Value, item.CenterLng.Value));

                    // Postings of any kind other than ObroLix or SelviMex are skipped without
                    // being shown.
                    switch (item.Kind)
                    {
                        case "ObroLix":
                            Trace.WriteLine($"item = {item.Kind} GCStatus = {item.GCStatus} CenterLat = {item.CenterLat} CenterLng = {item.CenterLng}");

                            // The objet is looked up by a RowKey equal to the posting's
                            // PartitionKey. If no objet matches, the posting is skipped silently.
                            currentObroLixDataEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == item.PartitionKey);

                            if (currentObroLixDataEntity != null)
                            {
                                // Only "Private" triggers an access check. A null AccessControl,
                                // or any other value, falls through and the objet is shown.
                                switch (currentObroLixDataEntity?.AccessControl)
                                {
                                    case "Private":
                                        //Compulsory Process
                                        var userAccess = await ObroLixServiceManager.Instance.GetObroLixUserDataEntityAsync(item.RowKey, current.RowKey, "PELTAVIAPlatformUser");
                                        if (userAccess == null)
                                        {
                                            // This continue applies to the foreach, not the
                                            // switch. A private objet is dropped from both the
                                            // popup list and FoundObroLixItems unless the
                                            // current user has a PELTAVIAPlatformUser record for
                                            // this posting.
                                            continue;
                                        }
                                        break;
                                    case "Public":
                                        break;
                                    default:
                                        break;
                                }

                                switch (item.GCStatus)
                                {
                                    case "Active":
                                        // Distance is stored as raw metres here and is the key for
                                        // the nearest-first sort that feeds the popup.
                                        search.Add(new RensaTix.Model.AIRPostingObjetSearchResult() { Latitude = item.CenterLat.Value, Longitude = item.CenterLng.Value, CurrentObroLixDataEntity= currentObroLixDataEntity ,Kind = "ObroLix", Status = "Active", PostingKind = "ObroLixPostingPosition", Guid = item.RowKey, Distance = distance.Value });

                                        // The display distance is truncated, not rounded: 249.7
                                        // becomes "249 m". Command and MenuCommand both receive
                                        // ObroLixCommand, and the date is formatted from
                                        // RegisterationDate treated as UTC.
                                        var obrolixsearchresult = new ObroLixPostingSearchViewModel(item, currentObroLixDataEntity, null, true) { Guid = item.RowKey, Command = this.ObroLixCommand, MenuCommand = this.ObroLixCommand, Kind = item.Kind, TitleText = item.Title, DescriptionText = currentObroLixDataEntity?.Title, Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(item.RegisterationDate, DateTimeKind.Utc), ObroLixCode = currentObroLixDataEntity?.ObroLixCode, ObroLixClassCode = currentObroLixDataEntity?.ObroLixClassCode, Distance = $"{(int)distance.Value} m", Entity = item, Option = "Found" };

                                        this.FoundObroLixItems.Add(obrolixsearchresult);
                                        break;
                                    case "ActiveBound":
                                        // GPSBound holds JSON for a DataItem whose Items are the
                                        // polygon vertices. A null GPSBound, or a load that yields
                                        // null, skips the posting.
                                        var boundary = item.GPSBound == null ? null : JsonDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.GPSBound);
                                        if (boundary == null)
                                            continue;

                                        var gps = new List<Location>();
                                        foreach (DravaRen.Data.DataItem vertex in boundary.Items)
                                        {
                                            // Latitude and Longitude are stored as strings and
                                            // parsed with the invariant culture. A missing or
                                            // unparsable value throws and ends the whole scan in
                                            // the catch below.
                                            var lat = double.Parse(vertex.Properties.Get("Latitude") as string, System.Globalization.CultureInfo.InvariantCulture);
                                            var lng = double.Parse(vertex.Properties.Get("Longitude") as string, System.Globalization.CultureInfo.InvariantCulture);

                                            gps.Add(new Location() { Latitude = lat, Longitude = lng });
                                        }

                                        // The device location, not the posting's centre, is tested
                                        // against the polygon. A bounded posting is therefore
                                        // listed only when the user stands inside it, whereas an
                                        // Active posting only needs its centre inside the box.
                                        var isfind = LocationService.IsPointInPolygon(location, gps,true);
                                        if (!isfind)
                                            continue;

                                        Trace.WriteLine($"Bound found={isfind}");
                                        // The search entry and the list item are added one after
                                        // the other, so a posting that passes the polygon test
                                        // goes into both lists.
                                        search.Add(new RensaTix.Model.AIRPostingObjetSearchResult() { Latitude = item.CenterLat.Value, Longitude = item.CenterLng.Value, CurrentObroLixDataEntity = currentObroLixDataEntity, Kind = "ObroLix", Status = "ActiveBound", PostingKind = "ObroLixPostingPosition", Guid = item.RowKey, Distance = distance.Value });

                                        var obrolixsearchresultbound = new ObroLixPostingSearchViewModel(item, currentObroLixDataEntity, null, true) { Guid = item.RowKey, Command = this.ObroLixCommand, MenuCommand = this.ObroLixCommand, Kind = item.Kind, TitleText = item.Title, DescriptionText = currentObroLixDataEntity?.Title, Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(item.RegisterationDate, DateTimeKind.Utc), ObroLixCode = currentObroLixDataEntity?.ObroLixCode, ObroLixClassCode = currentObroLixDataEntity?.ObroLixClassCode, Distance = $"{(int)distance.Value} m", Entity = item, Option = "Found" };

                                        this.FoundObroLixItems.Add(obrolixsearchresultbound);

                                        break;
                                    default:
                                        break;
                                }
                            }

                            currentObroLixDataEntity = null;
                            break;
                        case "SelviMex":
                            // Books are looked up the same way as objets, by a RowKey equal to the
                            // posting's PartitionKey. A missing book skips the posting.
                            currentSelviMexDataEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == item.PartitionKey);

                            if (currentSelviMexDataEntity != null)
                            {
                                // Books read AccessLevel, where objets read AccessControl. Any
                                // value other than "PrivateAuth" is shown.
                                switch (currentSelviMexDataEntity?.AccessLevel)
                                {
                                    case "PrivateAuth":
                                        //Compulsory Process
                                        var userAccess = await ObroLixServiceManager.Instance.GetObroLixUserDataEntityAsync(item.RowKey, current.RowKey, "PELTAVIAPlatformUser");
                                        if (userAccess == null)
                                        {
                                            continue;
                                        }
                                        break;
                                    case "Public":
                                        break;
                                    default:
                                        break;
                                }

                                switch (item.GCStatus)
                                {
                                    case "Active":
                                        // A book result sets CurrentSelviMexDataEntity and leaves
                                        // the objet entity unset. PostingKind stays
                                        // "ObroLixPostingPosition", as it is for objets.
                                        search.Add(new RensaTix.Model.AIRPostingObjetSearchResult() { Latitude = item.CenterLat.Value, Longitude = item.CenterLng.Value, CurrentSelviMexDataEntity = currentSelviMexDataEntity, Kind = "SelviMex", Status = "Active", PostingKind = "ObroLixPostingPosition", Guid = item.RowKey, Distance = distance.Value });

                                        // For books the description comes from TitleText, and the
                                        // codes come from the book entity rather than from an
                                        // objet.
                                        var selvimexsearchresult = new ObroLixPostingSearchViewModel(item, null, currentSelviMexDataEntity, true) { Guid = item.RowKey, Command = this.ObroLixCommand, MenuCommand = this.ObroLixCommand, Kind = item.Kind, TitleText = item.Title, DescriptionText = currentSelviMexDataEntity?.TitleText, Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(item.RegisterationDate, DateTimeKind.Utc), ObroLixCode = currentSelviMexDataEntity?.ObroLixCode, ObroLixClassCode = currentSelviMexDataEntity?.ObroLixClassCode, Distance = $"{(int)distance.Value} m", Entity = item, Option = "Found" };

                                        this.FoundObroLixItems.Add(selvimexsearchresult);
                                        break;
                                    case "ActiveBound":

                                        // The polygon check for books repeats the objet logic. A
                                        // vertex with a missing or unparsable coordinate throws
                                        // and ends the whole scan, not just this posting.
                                        var boundary = item.GPSBound == null ? null : JsonDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.GPSBound);
                                        if (boundary == null)
                                            continue;

                                        var gps = new List<Location>();
                                        foreach (DravaRen.Data.DataItem vertex in boundary.Items)
                                        {
                                            var lat = double.Parse(vertex.Properties.Get("Latitude") as string, System.Globalization.CultureInfo.InvariantCulture);
                                            var lng = double.Parse(vertex.Properties.Get("Longitude") as string, System.Globalization.CultureInfo.InvariantCulture);

                                            gps.Add(new Location() { Latitude = lat, Longitude = lng });
                                        }

                                        var isfind = LocationService.IsPointInPolygon(location, gps, true);
                                        if (!isfind)
                                            continue;

                                        Trace.WriteLine($"Bound found={isfind}");
                                        search.Add(new RensaTix.Model.AIRPostingObjetSearchResult() { Latitude = item.CenterLat.Value, Longitude = item.CenterLng.Value, CurrentSelviMexDataEntity = currentSelviMexDataEntity, Kind = "SelviMex", Status = "ActiveBound", PostingKind = "ObroLixPostingPosition", Guid = item.RowKey, Distance = distance.Value });

                                        var obrolixsearchresultbound = new ObroLixPostingSearchViewModel(item, null, currentSelviMexDataEntity, true) { Guid = item.RowKey, Command = this.ObroLixCommand, MenuCommand = this.ObroLixCommand, Kind = item.Kind, TitleText = item.Title, DescriptionText = currentSelviMexDataEntity?.TitleText, Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(item.RegisterationDate, DateTimeKind.Utc), ObroLixCode = currentSelviMexDataEntity?.ObroLixCode, ObroLixClassCode = currentSelviMexDataEntity?.ObroLixClassCode, Distance = $"{(int)distance.Value} m", Entity = item, Option = "Found" };

                                        this.FoundObroLixItems.Add(obrolixsearchresultbound);

                                        break;
                                    default:
                                        break;
                                }
                            }

                            currentSelviMexDataEntity = null;
                            break;
                        default:
                            break;
                    }
                }

                // The popup list is sorted nearest first. It is built in parallel with
                // FoundObroLixItems, and a posting is added to both or to neither.
                search = search.OrderBy(item => item.Distance).ToList();
                // The popup view model receives the distance-sorted list and the scan location.
                AIRPostingScanResultViewModel resultvm = new AIRPostingScanResultViewModel(search, location);
                // The scan waits here until the popup closes. Everything after this point depends
                // on the popup's bool result.
                var result = await Shell.Current.ShowPopupAsync<bool>(new AIRPostingScanResultPopup(resultvm));
                // Navigation happens only when the popup returned true and was not dismissed by
                // tapping outside it.
                if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                {
                    // Selected is read without a null check. If it is null, the exception is
                    // caught below and no navigation happens.
                    switch (resultvm.Selected.Kind)
                    {
                        case "ObroLix":
                            // IsBusy is cleared before the query. QueryObroLixs and then
                            // LoadPELTAVIATalkData are awaited in order, so both finish before
                            // navigation starts.
                            this.IsBusy = false;
                            // The objet's ObroLixCode drives the query. CurrentObroLixDataEntity
                            // is always set on objet entries built in this method.
                            await QueryObroLixs(resultvm.Selected.CurrentObroLixDataEntity.ObroLixCode);
                            await LoadPELTAVIATalkData();
                            // The objet entity travels to the target page as Data, with Option
                            // "//RensaTix".
                            var dst = new ShellShareData() { Guid = resultvm.Selected.CurrentObroLixDataEntity.RowKey, Kind = "ObroLix", Data = resultvm.Selected.CurrentObroLixDataEntity, Option = "//RensaTix" };
                            ShellNavigationQueryParameters queryst = new()
                            {
                                { "CurrentShellShareData" ,dst},
                            };
                            // An absolute route switches to the ObroLixCollection page under
                            // MainTab.
                            await Shell.Current.GoToAsync(state: "//MainTab/ObroLixCollection", animate: true, queryst);
                            break;
                        case "SelviMex":
                            this.IsBusy = false;
                            // A book selection queries by the book's ObroLixCode, so talk data for
                            // the matching objet is loaded before the viewer opens.
                            await QueryObroLixs(resultvm.Selected.CurrentSelviMexDataEntity.ObroLixCode);
                            await LoadPELTAVIATalkData();
                            var dst1 = new ShellShareData() { Guid = resultvm.Selected.CurrentSelviMexDataEntity.RowKey, Kind = "OpenSelviMex", Data = resultvm.Selected.CurrentSelviMexDataEntity, Option = "//RensaTix" };
                            ShellNavigationQueryParameters queryst1 = new()
                            {
                                { "CurrentShellShareData" ,dst1},
                            };
                            // Books open in the viewer through a relative route, with Kind
                            // "OpenSelviMex" instead of "SelviMex".
                            await Shell.Current.GoToAsync(state: "SelviMexViewrManager", animate: true, queryst1);
                            break;
                        // Entries of any other kind close the popup without navigating.
                        default:

                            break;
                    }
                }


            }
            catch (Exception ex)
            {
                // Only the message and the stack traces are logged. The caller sees no failure,
                // and FoundObroLixItems may hold just the items added before the exception.
                System.Diagnostics.Trace.WriteLine($"Query = {ex.Message}. {ex.StackTrace} {ex.InnerException?.StackTrace}");

            }
        }
    }
}
