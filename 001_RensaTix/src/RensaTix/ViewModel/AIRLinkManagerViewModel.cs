/*
 * A view model for a page that either creates or removes a link, driven by a single navigation
 * command. Each entity constructor stores its entity and calls InitPage, which builds
 * NavigateCommand. On "Opened", and only when an ObroLixDataEntity was supplied, it reads the
 * device location, reverse-geocodes it into CurrentAddress and sets IsActive from the entity's
 * status. The other parameters may record the chosen action in ResultCommand, then send a
 * ViewActionMessage using this instance's hash code as the token, for a page listening with that
 * token.
 */
using Azure.Messaging.WebPubSub;
using Azure.Search.Documents.Models;
using Azure.Storage.Blobs;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using FFImageLoading.Maui;
using HtmlAgilityPack;
using MetadataExtractor;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics.Platform;
using Newtonsoft.Json;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.TableDataEntity;
using SkiaSharp;
using System.Diagnostics;
using YoutubeExplode;
using YoutubeExplode.Common;
using YoutubeExplode.Videos.Streams;

using RensaTix.Helpers;
using RensaTix.Model;
using System.Windows.Input;
using Azure.Storage.Blobs.Specialized;
using Azure.Storage.Blobs.Models;


namespace RensaTix.ViewModel;

public partial class AIRLinkManagerViewModel : ObservableObject
{
    /// <summary>
    /// At most one of these fields is set, depending on which constructor ran; the other stays
    /// null.
    /// </summary>
    readonly ObroLixDataEntity _obrolixentity = null;
    readonly SelviMexDataEntity _selvimexentity = null;

    [ObservableProperty]
    bool isBusy;

    [ObservableProperty]
    bool isActive;

    [ObservableProperty]
    double viewHeight;

    [ObservableProperty]
    double viewWidth;

    [ObservableProperty]
    string currentAddress = string.Empty;

    /// <summary>
    /// InitPage is not called here, so NavigateCommand stays null.
    /// </summary>
    public AIRLinkManagerViewModel()
    {

    }

    public AIRLinkManagerViewModel(ObroLixDataEntity entity)
    {
        _obrolixentity = entity;

        InitPage();
    }

    public AIRLinkManagerViewModel(SelviMexDataEntity entity)
    {
        _selvimexentity = entity;

        InitPage();
    }

    public AIRPostingObjetSearchResult Selected { get; set; }    

    public ICommand NavigateCommand { get; set; }

    public ICommand Command { get; set; }

    public Location CurrentLocation { get; set; }

    /// <summary>
    /// Set to "MakeAIRLink" or "RemoveAIRLink" just before the completion message is sent, so a
    /// receiver that reads it on that message sees the chosen action.
    /// </summary>
    public string ResultCommand { get; set; }


    /// <summary>
    /// Created for each location request in "Opened", then cancelled and set back to null once the
    /// request has returned.
    /// </summary>
    CancellationTokenSource tokenSource;

    void InitPage()
    {
        // The canExecute delegate always returns true, so the command is never disabled.
        NavigateCommand = new Microsoft.Maui.Controls.Command<string>(
            async (param) =>
            {
                try
                {
                    #region 내비게이션 이동 방법
                    switch (param)
                    {
                        case "Opened":
                            {
                                // Cleared at the end of this branch, or by the outer catch if
                                // something throws.
                                IsBusy = true;

                                if (_obrolixentity != null)
                                {
                                    tokenSource = new CancellationTokenSource();
                                    var location = await LocationService.GetCurrentLocationAsync(tokenSource.Token);

                                    if (location != null)
                                    {
                                        // An exception here is swallowed. If it happens before the
                                        // assignments below, CurrentAddress, CurrentLocation and
                                        // IsActive keep their previous values.
                                        try
                                        {
                                            //=== 지오코드 정보
                                            var geocode = await LocationService.GetGeocode(location.Latitude, location.Longitude, "ko");
                                            // sstring starts null, so the street_address lookup
                                            // always runs. Each later lookup runs only while no
                                            // address has been found, giving the order
                                            // street_address, then sublocality levels 4, 3 and 2.
                                            // For example, if the results hold only
                                            // sublocality_level_3 and sublocality_level_2 entries,
                                            // the level 3 formatted_address is used. If nothing
                                            // matches, CurrentAddress becomes null.
                                            string sstring = null;

                                            if (string.IsNullOrEmpty(sstring))
                                                sstring = geocode.results.Where(s => s.types.Contains("street_address")).FirstOrDefault()?.formatted_address;

                                            if (string.IsNullOrEmpty(sstring))
                                                sstring = geocode.results.Where(s => s.types.Contains("sublocality_level_4")).FirstOrDefault()?.formatted_address;

                                            if (string.IsNullOrEmpty(sstring))
                                                sstring = geocode.results.Where(s => s.types.Contains("sublocality_level_3")).FirstOrDefault()?.formatted_address;

                                            if (string.IsNullOrEmpty(sstring))
                                                sstring = geocode.results.Where(s => s.types.Contains("sublocality_level_2")).FirstOrDefault()?.formatted_address;

                                            CurrentAddress = sstring;

                                            CurrentLocation = location;

                                            // The comparison is exact and case-sensitive, so any
                                            // other status value, including null, gives false.
                                            if (_obrolixentity.GCStatus == "Active")
                                            {
                                                IsActive = true;
                                            }
                                            else
                                            {
                                                IsActive = false;
                                            }
                                        }
                                        catch (Exception)
                                        {

                                        }
                                    }

                                    // Runs whether or not a location was found. CurrentLocation
                                    // keeps its own reference even though the local is cleared.
                                    tokenSource?.Cancel();
                                    tokenSource = null;
                                    location = null;
                                }

                                IsBusy = false;
                            }
                            break;
                        case "MakeAIRLink":
                            {
                                ResultCommand = "MakeAIRLink";
                                // The token is the hash code as a string, so only a recipient
                                // registered with the same token receives this message.
                                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "SelectionComplete" }), this.GetHashCode().ToString());
                            }
                            break;                        
                        case "RemoveAIRLink":
                            {
                                ResultCommand = "RemoveAIRLink";
                                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "SelectionComplete" }), this.GetHashCode().ToString());
                            }
                            break;
                        // Sends the same completion message without changing ResultCommand.
                        case "SelectionComplete":
                            {
                                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "SelectionComplete" }), this.GetHashCode().ToString());
                            }
                            break;                       
                        case "ExitPage":
                            {
                                // Same token scheme as above, but carrying "ExitPage".
                                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                            }
                            break;
                    }
                    #endregion
                    // Unmatched parameters fall through the switch and are only traced here.
                    Trace.WriteLine($"NavigateCommand = {param}");
                }
                catch (Exception ex)
                {
                    // Clearing IsBusy here keeps a failure in "Opened" from leaving the busy flag
                    // set.
                    Trace.WriteLine(ex);
                    IsBusy = false;
                }
            },
            (arg) =>
            {                               
                return true;
            });
    }
}
