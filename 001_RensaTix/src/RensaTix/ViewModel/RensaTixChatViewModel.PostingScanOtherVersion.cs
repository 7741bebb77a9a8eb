/*
 * Scans around a device location for nearby objects and for postings stored in cloud tables, keeps
 * the postings the current user may see, and shows all matches nearest first in a popup.
 * ScanAIRPostingAillAsync first lets LoadObjet fill a shared result list. It then queries postings
 * whose center lies inside a box whose corners are offset 500 meters each way, looks up each
 * posting's parent entity through its PartitionKey, and checks access and an optional GPS polygon
 * before adding a result. If the user confirms a choice, the chat's ObroLix data is queried and
 * the talk data reloaded before Shell navigates to a viewer page with a ShellShareData parameter.
 * IsBusy and IsScanGPSEnable are cleared in a finally block on every exit.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using Newtonsoft.Json.Linq;
using DravaRen.Data;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using RensaTix.Views.PELTAVIATalk;
using RensaTix.Model;
using RensaTix.Controls;
using RensaTix.Views.Common;
using Plugin.Maui.Audio;
using Microsoft.Maui.Graphics.Platform;
using DravaRen.Helpers;
using RensaTix.Helpers;
using System.Runtime.CompilerServices;
using static Microsoft.Maui.Storage.FileSystem;
using RensaTix.Services;
using System.Text.RegularExpressions;
using CommunityToolkit.Maui.Alerts;

namespace RensaTix.ViewModel;
public partial class RensaTixChatViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// location is the point being scanned: it fixes the search box, every distance and every
    /// polygon test. The task ends only after the popup closes and any navigation has been awaited.
    /// Failures are logged, not rethrown.
    /// </summary>
    private async ValueTask ScanAIRPostingAillAsync(Microsoft.Maui.Devices.Sensors.Location location)
    {
        // Stays true for the whole scan. The finally block sets it back to false, also after the
        // early return and after the popup is dismissed.
        IsScanGPSEnable = true;
        System.Diagnostics.Trace.WriteLine($"Location ={location.Latitude} {location.Longitude}");
        try
        {
            // Read once. Its RowKey picks the talk group below and is passed to every per-posting
            // access check.
            var user = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
            // Shared accumulator. LoadObjet adds its entries first, then each posting that passes
            // the filters is appended. The list is sorted by distance only at the end.
            List<AIRPostingObjetSearchResult> pListAIRPostingObjetSearchResult = new List<AIRPostingObjetSearchResult>();
            await LoadObjet(pListAIRPostingObjetSearchResult, location);

            // The two corners are the location offset by -500 and +500 meters. The query compares
            // latitude and longitude against them separately, so the area searched is a rectangle
            // around the user, not a circle.
            var startlocation =  GeoDestination.OffsetByMeters(location,- 500 , - 500);
            var endlocation =    GeoDestination.OffsetByMeters(location, 500, 500);

            double endlocationlat = endlocation.Latitude;
            double startlocationlat = startlocation.Latitude;
            double endlocationlng = endlocation.Longitude;
            double startlocationlng = startlocation.Longitude;

            // Only rows with GCStatus Active or ActiveBound and a center inside the rectangle are
            // requested. The result is an async stream, consumed by the await foreach below.
            var query = ObroLixServiceManager.Instance
                .GetTableDataAsync<ObroLixPostingDataEntity>(e =>
                    (e.GCStatus == "Active" || e.GCStatus == "ActiveBound")
                    && e.CenterLat >= startlocationlat && e.CenterLat <= endlocationlat
                    && e.CenterLng >= startlocationlng && e.CenterLng <= endlocationlng
                );

            List<ObroLixPostingDataEntity> pListObroLixPostingDataEntity = new List<ObroLixPostingDataEntity>();
            // All rows are collected before any filtering. Every later await, such as entity
            // lookups and access checks, therefore runs one posting at a time after the table
            // query has finished.
            await foreach (var item in query)
               pListObroLixPostingDataEntity.Add(item);
             // Newest first by RegisterationDate. The final OrderBy on Distance is stable, so
             // postings at equal distance keep this order. LoadObjet entries sit ahead of them in
             // the list and stay ahead at equal distance.
             pListObroLixPostingDataEntity = pListObroLixPostingDataEntity
                .OrderByDescending(s => s.RegisterationDate)
                .ToList();
            System.Diagnostics.Trace.WriteLine($"obrolixlist Count = {pListObroLixPostingDataEntity.Count}");

            // The early exit needs both sources to be empty. If LoadObjet found anything, the scan
            // goes on even with no postings, and the popup shows those objects.
            if (pListAIRPostingObjetSearchResult.Count == 0)
            {
                if (pListObroLixPostingDataEntity is null || pListObroLixPostingDataEntity.Count == 0)
                {
                    // Nothing nearby at all, so a long toast is shown and the method returns. The
                    // finally block still runs after this return.
                    SystemMessageHelper.ToastMessage("근처에 설치되거나 포스팅된 오브제가 없습니다.", CommunityToolkit.Maui.Core.ToastDuration.Long);
                    IsBusy = false;
                    IsScanGPSEnable = false;
                    return;
                }
            }
            // Picks the last talk item whose TokenType contains '*' and whose text before the
            // first '@Youtube', once trimmed, starts with '#'. For example, NewText '  #walk
            // @Youtube abc' splits to '  #walk ', trims to '#walk' and matches, while 'hello
            // #walk' does not.
            var founditem = TalkDataItemViewList.Where(item => item.TokenType.Contains("*") &&
                       Regex.Split(item.NewText, @"@Youtube")[0].Trim().StartsWith("#"))?.LastOrDefault();
            if (founditem is not null)//found active my inserted obrolix posting
            {
                // The talk item's full NewText must equal a RowKey in the user's "RensaTix"
                // group for the posting list to be processed.
                var contentsDataItem = GetObroLixChatDataItemGroup(user.RowKey, "RensaTix").Items.FirstOrDefault(item => item.RowKey == founditem.NewText);
                if (contentsDataItem is not null)
                {
                    int countactive = 0;
                    int countactivebound = 0;
                    // Each posting is judged on its own. A continue anywhere in the nested
                    // switches drops just this posting and moves on to the next one.
                    foreach (var item in pListObroLixPostingDataEntity)
                    {
                        System.Diagnostics.Trace.WriteLine($"item = {item.Kind} {item.GCStatus} CenterLat = {item.CenterLat} CenterLng = {item.CenterLng}");
                        // A fresh Location is built from the scan coordinates for each posting.
                        // The distance is computed before the kind or access is checked, so it is
                        // also computed for postings that are later skipped.
                        var GeoPoints = new Microsoft.Maui.Devices.Sensors.Location(location.Latitude, location.Longitude);
                        // This is the distance to the posting's center point, also for bounded
                        // postings. Example: a user standing inside a polygon whose center is 300
                        // meters away gets Distance 300 and is sorted by that value.
                        double? distance = LocationService.GetDistanceMeters(GeoPoints, new(item.CenterLat.Value, item.CenterLng.Value));
                        // Kind selects the table that holds the parent entity: ObroLixDataEntity
                        // for ObroLix and SelviMexDataEntity for SelviMex. Any other kind adds
                        // nothing.
                        switch (item.Kind)
                        {
                            case "ObroLix":
                                System.Diagnostics.Trace.WriteLine($"item = {item.Kind} GCStatus = {item.GCStatus} CenterLat = {item.CenterLat} CenterLng = {item.CenterLng}");
                                // The posting's PartitionKey holds the RowKey of the ObroLix
                                // entity it belongs to. A posting whose entity is not found adds
                                // nothing.
                                ObroLixDataEntity ObroLixDataEntity = 
                                    await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == item.PartitionKey);
                                if (ObroLixDataEntity is not null)
                                {
                                    // Only AccessControl "Private" triggers a check. A null or any
                                    // other value lets the posting through.
                                    switch (ObroLixDataEntity?.AccessControl)
                                    {
                                        // In C# a continue inside a switch applies to the
                                        // enclosing foreach. A private entity is skipped unless
                                        // the user has a PELTAVIAPlatformUser record for this
                                        // posting's RowKey.
                                        case "Private":
                                            if(await ObroLixServiceManager.Instance.GetObroLixUserDataEntityAsync(item.RowKey, user.RowKey, "PELTAVIAPlatformUser") is null) continue;
                                            break;
                                        default:
                                            break;
                                    }

                                    // Active postings are included on the search rectangle alone.
                                    // ActiveBound postings must also contain the scan location
                                    // inside their GPSBound polygon. Any other status adds
                                    // nothing.
                                    switch (item.GCStatus)
                                    {
                                        case "Active":
                                            countactive++;
                                            // The entry keeps the parent entity so that a later
                                            // selection can navigate with it. Guid is the
                                            // posting's RowKey, not the entity's.
                                            pListAIRPostingObjetSearchResult.Add(new AIRPostingObjetSearchResult()
                                            {
                                                Latitude    = item.CenterLat.Value,
                                                Longitude   = item.CenterLng.Value,
                                                CurrentObroLixDataEntity = ObroLixDataEntity,
                                                Kind        = "ObroLix",
                                                Status      = "Active",
                                                PostingKind = "ObroLixPostingPosition",
                                                Guid        = item.RowKey,
                                                Distance    = distance.Value
                                            });
                                            break;
                                        case "ActiveBound":
                                            // GPSBound is JSON for a DataItem whose child items
                                            // hold each vertex as Latitude and Longitude strings.
                                            // A posting with no GPSBound, or whose JSON loads as
                                            // null, is skipped.
                                            DravaRen.Data.DataItem? PolygonDataChart = item.GPSBound is not null ? JsonDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.GPSBound) : null;
                                            if (PolygonDataChart is null) continue;
                                            
                                            List<Microsoft.Maui.Devices.Sensors.Location> foundLocationGeoCoords = new List<Microsoft.Maui.Devices.Sensors.Location>();
                                            // Vertices are added in the stored child order and
                                            // passed to the polygon test unchanged.
                                            foreach (var child in PolygonDataChart.Items)
                                            {
                                                // double.Parse uses the invariant culture, and a
                                                // missing or malformed vertex throws. That exception
                                                // is caught at the end of the method and ends the
                                                // whole scan, not just this posting.
                                                var latitude    = double.Parse(child.Properties.Get("Latitude") as string, System.Globalization.CultureInfo.InvariantCulture);
                                                var longitude   = double.Parse(child.Properties.Get("Longitude") as string, System.Globalization.CultureInfo.InvariantCulture);
                                                foundLocationGeoCoords.Add(new Microsoft.Maui.Devices.Sensors.Location() { Latitude = latitude, Longitude = longitude });
                                            }
                                            // The scan location, not the posting center, is tested
                                            // against the polygon. The third argument is true in
                                            // every call in this method.
                                            bool found = LocationService.IsPointInPolygon(location, foundLocationGeoCoords, true);
                                            if(found is false) 
                                                continue;
                                            countactive++;
                                            // Same entry as for Active except Status, which
                                            // records that the posting matched through its
                                            // polygon.
                                            pListAIRPostingObjetSearchResult.Add(new AIRPostingObjetSearchResult()
                                            {
                                                Latitude    = item.CenterLat.Value,
                                                Longitude   = item.CenterLng.Value,
                                                CurrentObroLixDataEntity = ObroLixDataEntity,
                                                Kind        = "ObroLix",
                                                Status      = "ActiveBound",
                                                PostingKind = "ObroLixPostingPosition",
                                                Guid        = item.RowKey,
                                                Distance    = distance.Value
                                            });
                                            System.Diagnostics.Trace.WriteLine($"Bound found={found}");
                                            break;
                                        default:
                                                break;
                                    }
                                }
                                ObroLixDataEntity = null;
                                break;
                            // Same flow as the ObroLix case, but using the SelviMexDataEntity
                            // table and its AccessLevel field.
                            case "SelviMex":
                                SelviMexDataEntity? SelviMexDataEntity =
                                    await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == item.PartitionKey);
                                if (SelviMexDataEntity is not null)
                                {
                                    // Here the protected value is "PrivateAuth". As above, the
                                    // continue skips the whole posting when the user has no
                                    // matching record.
                                    switch (SelviMexDataEntity?.AccessLevel)
                                    {
                                        case "PrivateAuth":
                                            if (await ObroLixServiceManager.Instance.GetObroLixUserDataEntityAsync(item.RowKey, user.RowKey, "PELTAVIAPlatformUser") is null) continue;
                                            break;
                                        default:
                                            break;
                                    }

                                    switch (item.GCStatus)
                                    {
                                        case "Active":
                                            countactivebound++;
                                            // Entries carry CurrentSelviMexDataEntity, which the
                                            // SelviMex navigation case reads after selection.
                                            pListAIRPostingObjetSearchResult.Add(new AIRPostingObjetSearchResult()
                                            {
                                                Latitude    = item.CenterLat.Value,
                                                Longitude   = item.CenterLng.Value,
                                                CurrentSelviMexDataEntity = SelviMexDataEntity,
                                                Kind        = "SelviMex",
                                                Status      = "Active",
                                                PostingKind = "ObroLixPostingPosition",
                                                Guid        = item.RowKey,
                                                Distance    = distance.Value
                                            });
                                            break;
                                        case "ActiveBound":
                                            DravaRen.Data.DataItem? PolygonDataChart = item.GPSBound is not null ? JsonDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.GPSBound) : null;
                                            if (PolygonDataChart is null) continue;

                                            List<Microsoft.Maui.Devices.Sensors.Location> foundLocationGeoCoords = new List<Microsoft.Maui.Devices.Sensors.Location>();
                                            foreach (var child in PolygonDataChart.Items)
                                            {
                                                // Parsing mirrors the ObroLix case, so a bad vertex
                                                // here also ends the whole scan through the outer
                                                // catch.
                                                var latitude = double.Parse(child.Properties.Get("Latitude") as string, System.Globalization.CultureInfo.InvariantCulture);
                                                var longitude = double.Parse(child.Properties.Get("Longitude") as string, System.Globalization.CultureInfo.InvariantCulture);
                                                foundLocationGeoCoords.Add(new Microsoft.Maui.Devices.Sensors.Location() { Latitude = latitude, Longitude = longitude });
                                            }
                                            bool found = LocationService.IsPointInPolygon(location, foundLocationGeoCoords, true);
                                            if (found is false)
                                                continue;
                                            countactivebound++;
                                            pListAIRPostingObjetSearchResult.Add(new AIRPostingObjetSearchResult()
                                            {
                                                Latitude    = item.CenterLat.Value,
                                                Longitude   = item.CenterLng.Value,
                                                CurrentSelviMexDataEntity = SelviMexDataEntity,
                                                Kind        = "SelviMex",
                                                Status      = "ActiveBound",
                                                PostingKind = "ObroLixPostingPosition",
                                                Guid        = item.RowKey,
                                                Distance    = distance.Value
                                            });
                                            System.Diagnostics.Trace.WriteLine($"Bound found={found}");
                                            break;
                                        default:
                                            break;
                                    }
                                }
                                SelviMexDataEntity = null;
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            else
            {
                // Reached when no talk item matches the '#' pattern. Every posting goes through
                // the same kind, access and polygon rules as above, without the RensaTix group
                // check.
                int countactive = 0;
                int countactivebound = 0;
                foreach (var item in pListObroLixPostingDataEntity)
                {
                    var GeoPoints = new Microsoft.Maui.Devices.Sensors.Location(location.Latitude, location.Longitude);
                    // Distance is again measured from the scan location to the posting's center.
                    double? distance = LocationService.GetDistanceMeters(GeoPoints, new(item.CenterLat.Value, item.CenterLng.Value));
                    switch (item.Kind)
                    {
                        case "ObroLix":
                            System.Diagnostics.Trace.WriteLine($"item = {item.Kind} GCStatus = {item.GCStatus} CenterLat = {item.CenterLat} CenterLng = {item.CenterLng}");
                            // The parent entity is fetched per posting, so N postings cost up to N
                            // lookups, plus one user-record query for each protected one.
                            ObroLixDataEntity ObroLixDataEntity =
                                await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == item.PartitionKey);
                            if (ObroLixDataEntity is not null)
                            {
                                switch (ObroLixDataEntity?.AccessControl)
                                {
                                    case "Private":
                                        // As in the first branch, a missing PELTAVIAPlatformUser
                                        // record drops only this posting.
                                        if (await ObroLixServiceManager.Instance.GetObroLixUserDataEntityAsync(item.RowKey, user.RowKey, "PELTAVIAPlatformUser") is null) continue;
                                        break;
                                    default:
                                        break;
                                }

                                switch (item.GCStatus)
                                {
                                    case "Active":
                                        countactive++;
                                        pListAIRPostingObjetSearchResult.Add(new AIRPostingObjetSearchResult()
                                        {
                                            Latitude    = item.CenterLat.Value,
                                            Longitude   = item.CenterLng.Value,
                                            CurrentObroLixDataEntity = ObroLixDataEntity,
                                            Kind        = "ObroLix",
                                            Status      = "Active",
                                            PostingKind = "ObroLixPostingPosition",
                                            Guid        = item.RowKey,
                                            Distance    = distance.Value
                                        });
                                        break;
                                    case "ActiveBound":
                                        DravaRen.Data.DataItem? PolygonDataChart = item.GPSBound is not null ? JsonDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.GPSBound) : null;
                                        // Postings without a usable polygon are dropped, not
                                        // treated as Active.
                                        if (PolygonDataChart is null) continue;

                                        List<Microsoft.Maui.Devices.Sensors.Location> foundLocationGeoCoords = new List<Microsoft.Maui.Devices.Sensors.Location>();
                                        foreach (var child in PolygonDataChart.Items)
                                        {
                                            var latitude = double.Parse(child.Properties.Get("Latitude") as string, System.Globalization.CultureInfo.InvariantCulture);
                                            var longitude = double.Parse(child.Properties.Get("Longitude") as string, System.Globalization.CultureInfo.InvariantCulture);
                                            foundLocationGeoCoords.Add(new Microsoft.Maui.Devices.Sensors.Location() { Latitude = latitude, Longitude = longitude });
                                        }
                                        // A posting whose polygon does not contain the scan
                                        // location is left out even though its center lies inside
                                        // the search rectangle.
                                        bool found = LocationService.IsPointInPolygon(location, foundLocationGeoCoords, true);
                                        if (found is false) continue;
                                        countactive++;
                                        pListAIRPostingObjetSearchResult.Add(new AIRPostingObjetSearchResult()
                                        {
                                            Latitude    = item.CenterLat.Value,
                                            Longitude   = item.CenterLng.Value,
                                            CurrentObroLixDataEntity = ObroLixDataEntity,
                                            Kind        = "ObroLix",
                                            Status      = "ActiveBound",
                                            PostingKind = "ObroLixPostingPosition",
                                            Guid        = item.RowKey,
                                            Distance    = distance.Value
                                        });
                                        System.Diagnostics.Trace.WriteLine($"Bound found={found}");
                                        break;
                                    default:
                                        break;
                                }
                                ObroLixDataEntity = null;
                            }
                            break;
                        case "SelviMex":
                            // SelviMex parents come from their own table. A null result leaves the
                            // posting out.
                            SelviMexDataEntity? SelviMexDataEntity = 
                                await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == item.PartitionKey);
                            if (SelviMexDataEntity is not null)
                            {
                                switch (SelviMexDataEntity?.AccessLevel)
                                {
                                    case "PrivateAuth":
                                        // The storybook is skipped if the user has no
                                        // PELTAVIAPlatformUser record for this posting.
                                        if (await ObroLixServiceManager.Instance.GetObroLixUserDataEntityAsync(item.RowKey, user.RowKey, "PELTAVIAPlatformUser") is null) continue;
                                        break;
                                    default:
                                        break;
                                }

                                switch (item.GCStatus)
                                {
                                    case "Active":
                                        // Active storybook postings are added on the search
                                        // rectangle alone, like Active ObroLix postings.
                                        countactivebound++;
                                        pListAIRPostingObjetSearchResult.Add(new AIRPostingObjetSearchResult()
                                        {
                                            Latitude    = item.CenterLat.Value,
                                            Longitude   = item.CenterLng.Value,
                                            CurrentSelviMexDataEntity = SelviMexDataEntity,
                                            Kind        = "SelviMex",
                                            Status      = "Active",
                                            PostingKind = "ObroLixPostingPosition",
                                            Guid        = item.RowKey,
                                            Distance    = distance.Value
                                        });
                                        break;
                                    case "ActiveBound":
                                        // The same polygon rule applies to bounded storybook
                                        // postings.
                                        DravaRen.Data.DataItem? PolygonDataChart = item.GPSBound is not null ? JsonDataController.LoadDataFromJSON<DravaRen.Data.DataItem>(item.GPSBound) : null;
                                        if (PolygonDataChart is null) continue;

                                        List<Microsoft.Maui.Devices.Sensors.Location> foundLocationGeoCoords = new List<Microsoft.Maui.Devices.Sensors.Location>();
                                        foreach (var child in PolygonDataChart.Items)
                                        {
                                            var latitude = double.Parse(child.Properties.Get("Latitude") as string, System.Globalization.CultureInfo.InvariantCulture);
                                            var longitude = double.Parse(child.Properties.Get("Longitude") as string, System.Globalization.CultureInfo.InvariantCulture);
                                            foundLocationGeoCoords.Add(new Microsoft.Maui.Devices.Sensors.Location() { Latitude = latitude, Longitude = longitude });
                                        }
                                        bool found = LocationService.IsPointInPolygon(location, foundLocationGeoCoords, true);
                                        if (found is false) continue;
                                        countactivebound++;
                                        pListAIRPostingObjetSearchResult.Add(new AIRPostingObjetSearchResult()
                                        {
                                            Latitude    = item.CenterLat.Value,
                                            Longitude   = item.CenterLng.Value,
                                            CurrentSelviMexDataEntity = SelviMexDataEntity,
                                            Kind        = "SelviMex",
                                            Status      = "ActiveBound",
                                            PostingKind = "ObroLixPostingPosition",
                                            Guid        = item.RowKey,
                                            Distance    = distance.Value
                                        });
                                        System.Diagnostics.Trace.WriteLine($"Bound found={found}");
                                        break;
                                    default:
                                        break;
                                }
                            }
                            SelviMexDataEntity = null;
                            break;
                        default:
                            break;
                    }
                }
            }
            // Only a non-empty list opens the popup. Otherwise the toast below is shown, which
            // also covers the case where postings were found but every one was filtered out.
            if (pListAIRPostingObjetSearchResult is not null && pListAIRPostingObjetSearchResult.Any())
            {
                // Nearest first. For example, distances 420, 35 and 180 become 35, 180, 420.
                pListAIRPostingObjetSearchResult = pListAIRPostingObjetSearchResult.OrderBy(item => item.Distance).ToList();
                // The view model gets the sorted list and the scan location. After the popup
                // closes, Selected is read from this same instance.
                var datasource = new AIRPostingScanResultViewModel(pListAIRPostingObjetSearchResult, location);
              
                AIRPostingScanResultPopup? popup = new AIRPostingScanResultPopup(datasource);
                // Waits until the popup closes. The bool result tells whether the user confirmed a
                // choice.
                var result = await Shell.Current.ShowPopupAsync<bool>(popup);

                // Tapping outside the popup returns at once. The finally block still resets both
                // flags.
                if (result.WasDismissedByTappingOutsideOfPopup)
                    return;

                // A false result ends the method without navigating.
                if (result.Result)
                {
                    // Only Kind "ObroLix" and "SelviMex" navigate. Any other Kind leaves the
                    // method without a page change.
                    switch (datasource.Selected.Kind)
                    {
                        case "ObroLix":
                            // IsBusy is cleared before the awaited reload and navigation. The
                            // finally block clears it again.
                            IsBusy = false;
                            // The selected entity's code is queried and the talk data reloaded
                            // before navigating, so the chat state matches the opened item when
                            // the user returns to "//RensaTix".
                            await QueryObroLixs(datasource.Selected.CurrentObroLixDataEntity.ObroLixCode);
                            await LoadPELTAVIATalkData();
                            {
                                // Guid is the entity's RowKey here, not the posting's. Option
                                // carries the route "//RensaTix", and the whole object travels as
                                // the CurrentShellShareData query parameter.
                                ShellShareData sds= new ShellShareData()
                                {
                                    Guid =datasource.Selected.CurrentObroLixDataEntity.RowKey,
                                    Kind ="ObroLix",
                                    Data = datasource.Selected.CurrentObroLixDataEntity,
                                    Option = "//RensaTix"
                                };
                                ShellNavigationQueryParameters sNavigationParameter =
                                new ShellNavigationQueryParameters
                                {
                                    { "CurrentShellShareData",  sds },
                                };
                                // An absolute route, so Shell goes to the ObroLixCollection page
                                // under MainTab instead of pushing onto the current stack.
                                await Shell.Current.GoToAsync($"//MainTab/ObroLixCollection", true, sNavigationParameter);
                            }
                            break;
                        case "SelviMex":
                            IsBusy = false;
                            // A storybook is queried by its own ObroLixCode, with the same reload
                            // order as the ObroLix case.
                            await QueryObroLixs(datasource.Selected.CurrentSelviMexDataEntity.ObroLixCode);
                            await LoadPELTAVIATalkData();
                            {
                                // Storybooks are sent with Kind "OpenSelviMex" rather than
                                // "SelviMex". The receiving page tells the request apart by
                                // this Kind.
                                ShellShareData sds = new ShellShareData()
                                {
                                    Guid = datasource.Selected.CurrentSelviMexDataEntity.RowKey,
                                    Kind = "OpenSelviMex",
                                    Data = datasource.Selected.CurrentSelviMexDataEntity,
                                    Option = "//RensaTix"
                                };
                                ShellNavigationQueryParameters sNavigationParameter =
                                new ShellNavigationQueryParameters
                                {
                                    { "CurrentShellShareData",  sds },
                                };
                                // A relative route, so the viewer page is pushed onto the current
                                // navigation stack.
                                await Shell.Current.GoToAsync($"SelviMexViewrManager", true, sNavigationParameter);
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            else
                SystemMessageHelper.ToastMessage("현재위치에서 유효한 엑시오브제와 스토리북을 찾을 수 없습니다.", CommunityToolkit.Maui.Core.ToastDuration.Long);
        }
        catch (Exception msg) 
        {
            // Any failure in the query, lookups, parsing or navigation ends here and is logged
            // under this class's name. No toast is shown in this case.
            LogHelper.CreateLogWithException("Error", this.GetType().Name, msg);
        }
        finally
        {
            // Runs on every exit, including returns and caught exceptions, so both flags always
            // end false.
            IsBusy = false;
            IsScanGPSEnable = false;
        }
    }
 
}
