/*
 * Backs a page that lists search results found near a location. The constructor keeps the result
 * list and the location and builds two commands. An "Opened" navigation later turns each result
 * into an ObroLixCoverViewModel in FoundItems and looks up an address for CurrentAddress. Every
 * card gets the shared Command, so a tap on any card comes back here, marks that card as the only
 * selected one, and on "Select" sets Selected to the matching search result. "SelectionComplete"
 * and "ExitPage" are passed to the view as a ViewActionMessage, sent under a token made from this
 * instance's hash code.
 */
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using System.Collections.ObjectModel;
using DravaRen.Helpers;
using System.Net.Http;
using RensaTix.Helpers;
using RensaTix.Model;
using Microsoft.Maui.Controls.PlatformConfiguration;
using VelleRio.CloudService.Azure.TableDataEntity;
using VelleRio.CloudService.Azure.CloudServices;
using System.Text.Json;


namespace RensaTix.ViewModel
{
    /// <summary>
    /// 검색 결과 페이지. 검색 결과 목록을 처리 한다.
    /// </summary>
    public partial class AIRPostingScanResultViewModel : ObservableObject
    {
        /// <summary>
        /// Read both when cards are built and when Select maps a card back to its search result by
        /// row key.
        /// </summary>
        private readonly List<AIRPostingObjetSearchResult> _airpostinglist;
        /// <summary>
        /// Only its Latitude and Longitude are used, for the address lookup at the end of each
        /// load.
        /// </summary>
        private readonly Microsoft.Maui.Devices.Sensors.Location _location;
        /// <summary>
        /// Guards LoadFound against re-entry while a load is running. The catch in the Opened
        /// handler clears it too, so a failed load can be run again.
        /// </summary>
        private bool _isLoaded;

        public ICommand NavigateCommand { get; set; }

        public ICommand Command { get; set; }

        /// <summary>
        /// Set only by the Select action of Command. It stays unchanged when no card is
        /// highlighted, and becomes null when the highlighted card's Guid matches no entry in the
        /// search list.
        /// </summary>
        public AIRPostingObjetSearchResult Selected { get; set; }

        /// <summary>
        /// True while the Opened handler awaits LoadFound, and set back to false in finally even
        /// when the load throws.
        /// </summary>
        [ObservableProperty]
        bool _isBusy;

        /// <summary>
        /// Copied into each card when it is built, so the size must be set before Opened for the
        /// cards to get it.
        /// </summary>
        [ObservableProperty]
        double _viewHeight;

        [ObservableProperty]
        double _viewWidth;

        /// <summary>
        /// 이곳에 ObroLix 리스트
        /// </summary>
        public ObservableCollection<ObroLixCoverViewModel> FoundItems { get; set; } = new ObservableCollection<ObroLixCoverViewModel>();

        /// <summary>
        /// Set at the end of each load from the geocoding fallback chain in LoadFound.
        /// </summary>
        [ObservableProperty]
        string _currentAddress = string.Empty;

        private void InitPage()
        {
            // Command parameters are plain strings. An unknown value does nothing but reach the
            // trace line at the end.
            NavigateCommand = new Command<string>(
                async (param) =>
                {                    

                    switch (param)
                    {
                        case "Opened":
                            IsBusy = true;

                            try
                            {
                                // Exceptions from the user lookups, image fetches or geocoding all
                                // land in this catch, so the page never sees them. Cards added
                                // before the failure stay in FoundItems.
                                await LoadFound();
                            }
                            catch (System.Exception ex)
                            {
                                _isLoaded = false;
                                System.Diagnostics.Trace.WriteLine($"LoadFound failed: {ex}");
                            }
                            finally
                            {
                                IsBusy = false;
                            }
                            break;

                        case "SelectionComplete":

                            // The token is this instance's hash code as text, so the view must
                            // register for ViewActionMessage under the same string to receive it.
                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "SelectionComplete" }), this.GetHashCode().ToString());
                            break;

                        case "ExitPage":
                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                            break;
                    }

                    System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");

                },
                (string arg) =>
                {
                    // Always true, so the command can run at any time, even while a load is in
                    // progress; the _isLoaded guard is what stops a second load.
                    bool exitbook = true;

                    return exitbook;
                }
            );

            // Each card built by LoadFound gets this command, so a card's parameter comes back
            // here carrying its Guid and the action name.
            Command = new Command<object>(async (param) =>
            {

                // Any parameter that is not CommandParamData is ignored.
                if (param is CommandParamData)
                {
                    var commandParamdata = param as CommandParamData;

                    // Every action first highlights the card whose row key equals the sent Guid
                    // and clears all others. SelviMex cards are compared through Entity and
                    // ObroLix cards through CurrentObroLixDataEntity, the fields LoadFound fills
                    // for each kind.
                    foreach (ObroLixCoverViewModel item in this.FoundItems)
                    {
                        switch (item.ObroLixKind)
                        {
                            case "SelviMex":
                                if (item.Entity.RowKey == commandParamdata.Guid)
                                {
                                    item.IsViewSelected = true;
                                    item.IsSelected = true;
                                }
                                else
                                {
                                    item.IsViewSelected = false;
                                    item.IsSelected = false;
                                }
                                break;

                            case "ObroLix":
                                if (item.CurrentObroLixDataEntity.RowKey == commandParamdata.Guid)
                                {
                                    item.IsViewSelected = true;
                                    item.IsSelected = true;
                                }
                                else
                                {
                                    item.IsViewSelected = false;
                                    item.IsSelected = false;
                                }
                                break;
                        }


                    }


                    // If no card matched, selected is null and nothing more runs. If two cards
                    // shared a row key, both are flagged but only the first is used.
                    var selected = this.FoundItems.FirstOrDefault(item => item.IsViewSelected == true);
                    System.Diagnostics.Trace.WriteLine("SelviMexItemCommand data =" + commandParamdata.Guid + " TitleText = " + selected?.TitleText);

                    if (selected != null)
                    {

                        System.Diagnostics.Trace.WriteLine("data =" + commandParamdata.CommandParam + ", " + selected.SelviMexGuid);
                        switch (commandParamdata.CommandParam)
                        {
                            // These actions only change the highlight set above.
                            case "MoreMenuSelect":
                                break;

                            case "Share":
                                break;

                            case "LongPressSelect":
                                break;

                            case "Select":


                                // Maps the card back to its search result by comparing the card's
                                // Guid, copied from the entity RowKey at load, with the entity of
                                // the same kind in the list. The ?. skips results whose entity of
                                // that kind is null.
                                if (selected.ObroLixKind == "ObroLix")
                                {
                                    this.Selected = _airpostinglist.FirstOrDefault(item => item.CurrentObroLixDataEntity?.RowKey == selected.Guid);
                                }
                                else if (selected.ObroLixKind == "SelviMex")
                                {
                                    this.Selected = _airpostinglist.FirstOrDefault(item => item.CurrentSelviMexDataEntity?.RowKey == selected.Guid);
                                }

                                break;
                        }
                    }
                }

            },
            (object arg) =>
            {

                return true;
            }
            );




        }


        /// <summary>
        /// InitPage must run here, before any load, because LoadFound hands Command to every card
        /// it builds.
        /// </summary>
        public AIRPostingScanResultViewModel(List<AIRPostingObjetSearchResult> airpostinglist, Microsoft.Maui.Devices.Sensors.Location location)
        {

            this._airpostinglist = airpostinglist;
            this._location = location;

            this.InitPage();

        }




        /// <summary>
        /// Builds one card per result and awaits each lookup in turn, so FoundItems keeps the order
        /// of the search list and fills one card at a time.
        /// </summary>
        async Task LoadFound()
        {

            if (_isLoaded
                == true)
            {
                return;
            }

            _isLoaded
           = true;

            this.FoundItems.Clear();

            System.Diagnostics.Trace.WriteLine($"_airpostinglist = {_airpostinglist.Count}");

            // Kinds other than "ObroLix" and "SelviMex" are skipped without an entry.
            foreach (var item in _airpostinglist)
            {
                switch (item.Kind)
                {
                    case "ObroLix":

                        // Finds the poster by matching the user row key to the posting's
                        // PartitionKey, loading only the listed columns. If no user is found, User
                        // is null and the user image lookup gets a null key.
                        var userentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == item.CurrentObroLixDataEntity.PartitionKey, ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"]);
                        var currentuserentity = userentity;

                        ObroLixCoverViewModel airpostingviewmodel = new ObroLixCoverViewModel(item.CurrentObroLixDataEntity);
                        airpostingviewmodel.ViewHeight = this.ViewHeight;
                        airpostingviewmodel.ViewWidth = this.ViewWidth;

                        airpostingviewmodel.ObroLixKind = "ObroLix";
                        airpostingviewmodel.SelviMexClass = "ObroLix";
                        airpostingviewmodel.Guid = item.CurrentObroLixDataEntity.RowKey;
                        airpostingviewmodel.AccessControlText = AppUtilityHelper.GetObroLixAccessControl(item.CurrentObroLixDataEntity);
                        airpostingviewmodel.Command = Command;

                        airpostingviewmodel.TitleText = item.CurrentObroLixDataEntity.Title;
                        airpostingviewmodel.AbstractText = item.CurrentObroLixDataEntity.Description;
                        airpostingviewmodel.TimeStamp = DateTimeFormat.SimpleEasyFormat(item.CurrentObroLixDataEntity.RegitserationTimeStamp);
                        airpostingviewmodel.MicroCode = item.CurrentObroLixDataEntity.ObroLixCode;


                        airpostingviewmodel.ObroLixCode = item.CurrentObroLixDataEntity.ObroLixCode;
                        airpostingviewmodel.ObroLixClassCode = item.CurrentObroLixDataEntity.ObroLixClassCode;

                        airpostingviewmodel.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, item.CurrentObroLixDataEntity.CoverImage, "coverimage");
                        airpostingviewmodel.UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(currentuserentity?.RowKey);
                        airpostingviewmodel.User = currentuserentity?.UserName;

                        airpostingviewmodel.CurrentObroLixDataEntity = item.CurrentObroLixDataEntity;
                        airpostingviewmodel.Option = "Found";                        
                        // Shows the distance with one decimal between a distance label and a metre
                        // unit; for example 12.34 becomes 12.3.
                        airpostingviewmodel.DistanceText = "거리: " + item.Distance.ToString("0.0") + "미터";
                        airpostingviewmodel.AddressText = item.Address;

                        var newairpostingviewmodel = airpostingviewmodel;

                        this.FoundItems.Add(newairpostingviewmodel);

                        break;

                    // Books keep their entity in Entity, and posted items keep theirs in
                    // CurrentObroLixDataEntity. The selection code reads the field that matches
                    // ObroLixKind, so the two must stay paired.
                    case "SelviMex":

                        // Book owners are matched by either RowKey or UserID against the book's
                        // PartitionKey, unlike the posting case above, which checks RowKey only.
                        userentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == item.CurrentSelviMexDataEntity.PartitionKey || e.UserID == item.CurrentSelviMexDataEntity.PartitionKey, ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"]);
                        currentuserentity = userentity;

                        ObroLixCoverViewModel airbookviewmodel = new ObroLixCoverViewModel(item.CurrentSelviMexDataEntity);
                        airbookviewmodel.ViewHeight = this.ViewHeight;
                        airbookviewmodel.ViewWidth = this.ViewWidth;

                        airbookviewmodel.ObroLixKind = "SelviMex";
                        airbookviewmodel.SelviMexClass = "SelviMex";
                        airbookviewmodel.Guid = item.CurrentSelviMexDataEntity.RowKey;
                        airbookviewmodel.AccessControlText = AppUtilityHelper.GetObroLixAccessControl(item.CurrentSelviMexDataEntity);
                        airbookviewmodel.Command = Command;

                        airbookviewmodel.SelviMexGuid = item.CurrentSelviMexDataEntity.MicroDocumentGuid;
                        airbookviewmodel.TitleText = item.CurrentSelviMexDataEntity.TitleText;
                        airbookviewmodel.AbstractText = item.CurrentSelviMexDataEntity.AbstractText;
                        airbookviewmodel.TimeStamp = DateTimeFormat.SimpleEasyFormat(item.CurrentSelviMexDataEntity.DocumentCreationTimeStamp);
                        airbookviewmodel.MicroCode = item.CurrentSelviMexDataEntity.Ukey;


                        airbookviewmodel.ObroLixCode = item.CurrentSelviMexDataEntity.ObroLixCode;
                        airbookviewmodel.ObroLixClassCode = item.CurrentSelviMexDataEntity.ObroLixClassCode;
                        airbookviewmodel.SelviMexKind = item.CurrentSelviMexDataEntity.MDXKind;


                        airbookviewmodel.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, item.CurrentSelviMexDataEntity.CoverImage, "coverimage");
                        airbookviewmodel.UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(currentuserentity?.RowKey);
                        airbookviewmodel.User = currentuserentity?.UserName;

                        // The QR text is a fixed link prefix followed by the book's
                        // MicroDocumentGuid.
                        airbookviewmodel.MicroQRCode = "http://www.booklink.example/bookview?guid=" + item.CurrentSelviMexDataEntity.MicroDocumentGuid;
                        airbookviewmodel.Entity = item.CurrentSelviMexDataEntity;
                        airbookviewmodel.Option = "Found";
                        airbookviewmodel.DistanceText = "거리: " + item.Distance.ToString("0.0") + "미터";
                        airbookviewmodel.AddressText = item.Address;

                        var newairbookviewmodel = airbookviewmodel;

                        this.FoundItems.Add(newairbookviewmodel);

                        break;
                }
            }


            //성공 시, 주소 입력
            string address = null;
            // Runs after all cards are added, so a geocoding failure leaves the cards in place and
            // CurrentAddress unchanged.
            var response = await LocationService.GetGeocode(_location.Latitude, _location.Longitude);


            // The checks go from the most precise type to the least: street_address, then
            // sublocality_level_4, 3 and 2, each taking the formatted_address of the first result
            // of that type. If a response holds only a sublocality_level_3 entry, the first two
            // checks yield null and the third sets the address.
            if (string.IsNullOrEmpty(address))
            {

                address = response.results.Where(s => s.types.Contains("street_address")).FirstOrDefault()?.formatted_address;

            }

            if (string.IsNullOrEmpty(address))
            {
                address = response.results.Where(s => s.types.Contains("sublocality_level_4")).FirstOrDefault()?.formatted_address;
            }

            if (string.IsNullOrEmpty(address))
            {
                address = response.results.Where(s => s.types.Contains("sublocality_level_3")).FirstOrDefault()?.formatted_address;
            }

            if (string.IsNullOrEmpty(address))
            {
                address = response.results.Where(s => s.types.Contains("sublocality_level_2")).FirstOrDefault()?.formatted_address;
            }

            // Null when none of the four types is present in the response.
            CurrentAddress = address;

            // The flag is cleared when the load finishes, so it only blocks overlapping calls. A
            // later "Opened" runs the loop again and refills FoundItems, which is cleared at the
            // start of each load.
            _isLoaded = false;

        }


    }
}
