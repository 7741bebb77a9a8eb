/*
 * Lists the current user's items from a table service, filters them by title and tracks single or
 * multiple selection for a picker page. InitPage builds the commands and two collections.
 * Contentltems holds every loaded cover view model, and ApplyFilter rebuilds FilteredContentltems
 * from it whenever it changes or a search runs. When the page appears, LoadSelviMexList merges the
 * table rows into Contentltems by RowKey: it refreshes changed rows, adds new ones and drops rows
 * no longer returned. Exit and save requests reach the view as messages sent on a token equal to
 * this instance's hash code.
 */
using RensaTix.Helpers;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using CXService = DravaRen.Helpers.SCUtility;
using DravaRen.Helpers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Syncfusion.Maui.DataSource.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RensaTix.ViewModel
{
    public partial class SelviMexSelectorViewModel : ObservableObject
    {
        /// <summary>
        /// RowKeys that LoadSelviMexList skips. Null means nothing is excluded.
        /// </summary>
        List<string> _excludelist;

        /// <summary>
        /// Separate from IsBusy because IsBusy is cleared early, once 20 items have arrived. This
        /// flag stays set until the load ends, so a second load cannot start in between.
        /// </summary>
        bool _isLoading;

        [ObservableProperty]
        private bool _isRefreshing;

        [ObservableProperty]
        private bool _isBusy;

        [ObservableProperty]
        private bool _isMultipleSelectMode;

        /// <summary>
        /// RowKey of the user whose items are in the collections. It starts null, so the first
        /// appearance with a signed-in user always resets the lists.
        /// </summary>
        string _loadedUser;

        readonly string _kind = "All";
        readonly string _message = "SelectDocument";

        [ObservableProperty]
        private string _serachText = string.Empty;

        /// <summary>
        /// Swaps between the single and all-check images as IsMultipleSelectMode toggles.
        /// </summary>
        [ObservableProperty]
        private string _selectionIcon = "checksingle_100.png";

        /// <summary>
        /// NaN until the view sets it. Item sizes computed from it are then NaN as well.
        /// </summary>
        [ObservableProperty]
        private double _collectionViewWidth = double.NaN;

        public SelviMexSelectorViewModel()
        {
            InitPage();
        }
        /// <summary>
        /// Stores the exclusion list before InitPage builds the commands and starts observing
        /// Contentltems.
        /// </summary>
        public SelviMexSelectorViewModel(string message, List<string> excludelist = null, string kind = "All")
        {
            _message = message;
            _excludelist = excludelist;
            _kind = kind;
            InitPage();
        }
        public List<SelviMexCoverViewModel> SelectedList
        {
            get
            {
                // Reads IsSelected across all loaded items, not just the filtered ones. Items
                // hidden by the search text still count.
                return Contentltems?
                    .Where(x => x.IsSelected)?
                    .ToList();
            }
        }
        public ICommand LoadItemsCommand
        {
            get;
            set;
        }
        public ICommand PageCommand
        {
            get;
            set;
        }
        public ICommand SelviMexItemCommand
        {
            get;
            set;
        }
        public ICommand NavigateCommand
        {
            get;
            set;
        }

        void InitPage()
        {
            // The parameter is the page event name. Names not matched below do nothing.
            PageCommand = new AsyncRelayCommand<string>(async (param) =>
            {
                switch (param)
                {
                    case "OnAppearing":
                    case "Opened":
                        {
                            // Selection is cleared on every appearance, even when the user is
                            // unchanged.
                            foreach (var item in Contentltems)
                            {
                                item.IsSelected = false;
                            }
                            // One picker serves the app: after a sign-out, the earlier user's
                            // stories and search text go before the delayed load lists this user's.
                            var user = GlobalParameters.Instance.UserEntity?.RowKey;
                            if (_loadedUser != user)
                            {
                                _loadedUser = user;
                                SerachText = string.Empty;
                                // Because the change handler is attached, Clear also reruns
                                // ApplyFilter. The explicit clear of the filtered list below
                                // covers the case where a running load has detached that handler.
                                Contentltems.Clear();
                                FilteredContentltems.Clear();
                            }
                        }
                        // The load runs after this pause whether or not the user changed.
                        // LoadSelviMexList returns at once if a load is already running.
                        await Task.Delay(500);
                        await LoadSelviMexList();
                        break;
                    case "DoSerach":
                        // Searches are ignored while the first page loads. ApplyFilter reads the
                        // current text when the load applies the filter, so text typed meanwhile
                        // still takes effect.
                        if (_isBusy)
                            return;
                        ApplyFilter();
                        break;
                    case "TextChanged":
                        if (_isBusy)
                            return;
                        ApplyFilter();
                        break;
                }
            }, _ =>
            {
                return true;
            });

            // Handles toolbar-style actions. Whatever the branch, the parameter is traced
            // afterwards.
            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "ExitPage":
                        var viewactionmessage = new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" });
                        // Sent on this instance's hash-code token, so only a recipient registered
                        // under that same string receives it.
                        WeakReferenceMessenger.Default.Send(viewactionmessage, GetHashCode().ToString());
                        break;
                    case "IsMultiSelectionEnable":
                        // Turning multi-select off leaves existing selections in place. The next
                        // single Select clears all but one.
                        if (IsMultipleSelectMode)
                        {
                            IsMultipleSelectMode = false;
                            SelectionIcon = "checksingle_100.png";
                        }
                        else
                        {
                            IsMultipleSelectMode = true;
                            SelectionIcon = "checkall_100.png";
                        }
                        break;
                    case "SelectionComplete":
                        {
                            // Save is sent only when at least one item is selected. Otherwise the
                            // command does nothing.
                            var founditem = Contentltems?.Where(x => x.IsSelected).FirstOrDefault();
                            if (founditem != null)
                            {
                                var msg_exit_send = new ViewActionMessage(new CommandParamData() { CommandParam = "Save" });
                                WeakReferenceMessenger.Default.Send(msg_exit_send, GetHashCode().ToString());
                            }
                        }
                        break;
                }
                Trace.WriteLine($"NavigateCommand = {param}");
            }, _ =>
            {
                return true;
            });

            // Receives the CommandParamData that each cover item raises. Every new item gets this
            // command assigned during loading.
            SelviMexItemCommand = new Command<object>(async (param) =>
            {
                if (param is CommandParamData)
                {
                    CommandParamData data = param as CommandParamData;

                    Trace.WriteLine($"CommandParamData = {data.Guid} {data.CommandParam} {data.CommandSubParam}");

                    switch (data.CommandParam)
                    {
                        case "LongPressSelect":
                            // A long press toggles the mode exactly like the
                            // IsMultiSelectionEnable navigation action.
                            if (IsMultipleSelectMode)
                            {
                                IsMultipleSelectMode = false;
                                SelectionIcon = "checksingle_100.png";
                            }
                            else
                            {
                                IsMultipleSelectMode = true;
                                SelectionIcon = "checkall_100.png";
                            }

                            break;
                        case "Select":
                            if (_isMultipleSelectMode)
                            {
                                // Matches on Entity.RowKey. Items built here set Guid to that same
                                // RowKey.
                                var founditem = Contentltems.Where(x => x.Entity.RowKey == data.Guid).FirstOrDefault();
                                if (founditem != null)
                                    founditem.IsSelected = !founditem.IsSelected;
                            }
                            else
                            {
                                var founditem = Contentltems.Where(x => x.Entity.RowKey == data.Guid).FirstOrDefault();
                                // Selects only the item whose Guid matches the found one. If no
                                // item matched, founditem?.Guid is null, and every item with a
                                // non-null Guid is deselected.
                                foreach (var item in Contentltems)
                                {
                                    if (founditem?.Guid == item.Guid)
                                        item.IsSelected = true;
                                    else
                                        item.IsSelected = false;
                                }


                                if (founditem != null)
                                    Trace.WriteLine("MDXContentItemCommand selected = " + founditem.TitleText);
                            }
                            break;

                    }

                }

                Trace.WriteLine($"MDXContentItemCommand = {param.GetType()}");

            }, (arg) =>
            {
                bool result = true;
                return result;
            });

            Contentltems = new ObservableCollection<SelviMexCoverViewModel>();
            FilteredContentltems = new ObservableCollection<SelviMexCoverViewModel>();

            // Every add, remove or clear now reruns ApplyFilter. LoadSelviMexList detaches this
            // handler while it edits the list in bulk.
            Contentltems.CollectionChanged += Contentltems_CollectionChanged;


            LoadItemsCommand = new AsyncRelayCommand(async () =>
            {
                // The async lambda runs as a dispatched action that is not awaited, so this
                // command completes before the load does. IsRefreshing is reset only when the
                // dispatched load finishes.
                Shell.Current.Dispatcher.Dispatch(async () =>
                {
                    await LoadSelviMexList();
                    IsRefreshing = false;
                });
            });
        }

        void Contentltems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            ApplyFilter();
        }
        void ApplyFilter()
        {
            // The search text is trimmed and matched case-insensitively as a substring of
            // TitleText. Example: " ab " becomes "ab", which matches "Cabin" and "LAB" but not an
            // item with an empty title.
            var query = (_serachText ?? string.Empty).Trim();
            var compare = StringComparison.OrdinalIgnoreCase;

            // With an empty query every item is copied, including those without a title. With a
            // query, untitled items are always left out.
            var source = string.IsNullOrEmpty(query) ?
                Contentltems.ToList() :
                Contentltems.Where(x =>
                {
                    if (string.IsNullOrEmpty(x.TitleText))
                        return false;
                    return !(x.TitleText.IndexOf(query, compare) < 0);
                }).ToList();

            // The filtered list is rebuilt by clearing and re-adding, keeping Contentltems order,
            // which the load sets newest first.
            FilteredContentltems.Clear();
            foreach (var item in source)
            {
                FilteredContentltems.Add(item);
            }
        }
        public ObservableCollection<SelviMexCoverViewModel> Contentltems { get; set; }
        public ObservableCollection<SelviMexCoverViewModel> FilteredContentltems { get; set; }

        SelviMexCoverViewModel GetContentViewModel(string guid)
        {
            // Returns the first item with that Guid, or null when none matches.
            return Contentltems?.Where(e => e.Guid == guid)?.FirstOrDefault();
        }

        double GetSelviMexItemWidth()
        {
            try
            {
                // Phones and other idioms use half the width, giving two columns. Tablets use a
                // quarter. Example: 800 on a tablet gives 200, and 400 on a phone gives 200.
                double width = CollectionViewWidth / 2;
                if (Microsoft.Maui.Devices.DeviceInfo.Idiom == Microsoft.Maui.Devices.DeviceIdiom.Tablet)
                {
                    width = CollectionViewWidth / 4;
                }
                else if (Microsoft.Maui.Devices.DeviceInfo.Idiom == Microsoft.Maui.Devices.DeviceIdiom.Phone)
                {
                    width = CollectionViewWidth / 2;
                }
                return width;
            }
            catch (Exception)
            {
            }
            return double.NaN;
        }
        double GetSelviMexItemHeight()
        {
            try
            {
                int canvasheight = 44;
                int canvasbottomheight = 80;
                int margin = 4;
                // Adds a fixed 128 (44 + 80 + 4) to the width, so a 200-wide item is 328 high. A
                // NaN width gives a NaN height.
                return GetSelviMexItemWidth() + (canvasheight + canvasbottomheight + margin);
            }
            catch (Exception)
            {
            }
            return double.NaN;
        }
        async Task LoadSelviMexList()
        {
            // The short delay comes before the busy check. Two calls arriving together can both
            // pass it before either sets the flags.
            await Task.Delay(100);

            // A second load while one is running returns at once, also after IsBusy is cleared
            // for the first 20 items.
            if (IsBusy || _isLoading)
                return;
            IsBusy = true;
            _isLoading = true;

            try
            {
                // Detached so that each add or remove during the merge does not rebuild the
                // filtered list. The handler is reattached after the merge and in the catch block.
                Contentltems.CollectionChanged -= Contentltems_CollectionChanged;

                var userentity = GlobalParameters.Instance.UserEntity;
                // With no user or no internet the merge is skipped entirely. Existing items stay
                // and only the filter is reapplied.
                if (userentity != null && Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    string userid = userentity.UserID;

                    // Rows are fetched from either partition, the user's UserID or their RowKey,
                    // and gathered into a list before processing.
                    var entities = ObroLixServiceManager.Instance
                        .GetTableDataAsync<SelviMexDataEntity>(e => e.PartitionKey == userentity.UserID || e.PartitionKey == userentity.RowKey);

                    List<SelviMexDataEntity> entities_result = new List<SelviMexDataEntity>();
                    await foreach (var item in entities)
                    {
                        entities_result.Add(item);
                    }

                    // Mark-and-sweep: every item starts as NotFound. Rows returned by the query
                    // mark their item Found, and any item still NotFound after the loop is
                    // removed.
                    Contentltems
                    .ForEach(s => s.Option = "NotFound");

                    if (entities_result != null)
                    {

                        // Sorted newest Timestamp first, so new items are appended in that order.
                        entities_result = entities_result
                        .OrderByDescending(s => s.Timestamp)
                        .ToList();

                        foreach (var entity in entities_result)
                        {
                            // Yields between rows so other queued work can run during a long
                            // merge.
                            await Task.Yield();

                            // An excluded row that already has an item is never marked Found, so
                            // that item is removed in the sweep below.
                            if (_excludelist != null && _excludelist.Contains(entity.RowKey))
                                continue;

                            var founditems = Contentltems.Where(s => s.Guid == entity.RowKey);
                            if (founditems.Any())
                            {
                                founditems
                                .ForEach(s => s.Option = "Found");

                                // Only items whose stored Timestamp differs from the row's are
                                // refreshed. Equal timestamps leave the item untouched apart from
                                // its Found mark.
                                var deltaitems = founditems.Where(s => s.Entity.Timestamp != entity.Timestamp);
                                if (deltaitems != null && deltaitems.Any())
                                {
                                    foreach (var founditem in deltaitems)
                                    {
                                        founditem.ViewWidth = GetSelviMexItemWidth();
                                        founditem.ViewHeight = GetSelviMexItemHeight();
                                        founditem.Entity = entity;
                                        // An empty CoverImage name clears the image here. The
                                        // new-item path below fetches the image regardless.
                                        founditem.CoverImage = string.IsNullOrEmpty(entity.CoverImage) ? null :
                                            await CXService.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, entity.CoverImage, "coverimage", null, false);
                                        founditem.TitleText = entity.TitleText;
                                        founditem.AbstractText = entity.AbstractText;
                                        founditem.TimeStamp = DateTimeFormat.SimpleEasyFormat(entity.DocumentCreationTimeStamp);
                                        founditem.ObroLixCode = entity.ObroLixCode;
                                        founditem.ObroLixClassCode = entity.ObroLixClassCode;
                                        founditem.AccessControlText = AppUtilityHelper.GetObroLixAccessControl(entity);
                                        founditem.Update();
                                    }


                                }
                            }
                            else
                            {
                                string[] filters = ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"];
                                // Looks up the row's owner by matching its PartitionKey to a user
                                // RowKey or UserID, the same two keys queried above. When none is
                                // found, User and UserTImage get a null key or name.
                                var collabUserEntity = await ObroLixServiceManager.Instance
                                    .GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == entity.PartitionKey || e.UserID == entity.PartitionKey, filters);

                                var founditem = new SelviMexCoverViewModel(entity)
                                {
                                    ViewWidth = GetSelviMexItemWidth(),
                                    ViewHeight = GetSelviMexItemHeight(),
                                    SelviMexClass = "SelviMex",
                                    Guid = entity.RowKey,
                                    Command = SelviMexItemCommand,
                                    AccessControlText = AppUtilityHelper.GetObroLixAccessControl(entity),
                                    SelviMexGuid = entity.MicroDocumentGuid,
                                    TitleText = entity.TitleText,
                                    AbstractText = entity.AbstractText,
                                    TimeStamp = DateTimeFormat.SimpleEasyFormat(entity.DocumentCreationTimeStamp),
                                    MicroCode = entity.Ukey,
                                    ObroLixCode = entity.ObroLixCode,
                                    ObroLixClassCode = entity.ObroLixClassCode,
                                    SelviMexKind = entity.MDXKind,
                                    CoverImage = await CXService.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, entity.CoverImage, "coverimage", null, false),
                                    UserTImage = await CXService.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity?.RowKey),
                                    User = collabUserEntity?.UserName,
                                    MicroQRCode = "http://www.bookviewer.example/BookViewer?guid=" + entity.MicroDocumentGuid,
                                    Entity = entity,
                                    Option = "Found"
                                };

                                Contentltems.Add(founditem);

                                // Fires only when an add brings the total to exactly 20, counting
                                // items kept from earlier loads. With 15 kept items it fires on
                                // the fifth new one. With 25 kept it never fires. It shows the
                                // first page and re-enables searching, then pauses before
                                // continuing.
                                if (Contentltems.Count == 20)
                                {
                                    ApplyFilter();
                                    IsBusy = false;
                                    await Task.Delay(1000);
                                }
                            }
                        }

                        // Items still marked NotFound were not returned for this user, or were
                        // excluded. Removing them raises no filtering because the handler is
                        // detached.
                        var removed_items = Contentltems
                            .Where(s => s.Option == "NotFound")
                            .ToList();

                        if (removed_items.Any())
                        {
                            foreach (var item in removed_items)
                            {
                                Contentltems.Remove(item);
                            }
                        }
                    }
                }


                // Reattached before ApplyFilter, so later changes filter automatically again.
                Contentltems.CollectionChanged += Contentltems_CollectionChanged;



                ApplyFilter();

                var selitem = FilteredContentltems?.Where(e => e.IsSelected).FirstOrDefault();
                if (selitem != null)
                {
                    // Scroll to the selected item
                    var scrollmessage = new ViewActionMessage(new CommandParamData() { CommandParam = "ScrollTo", Guid = selitem.Guid });
                    // Unlike the exit and save messages, this one is sent without the hash-code
                    // token.
                    WeakReferenceMessenger.Default.Send(scrollmessage);
                }

            }
            catch (Exception ex)
            {
                Trace.WriteLine($"SelviMexSelectorViewModel.LoadContentItemsAsync Exception: {ex.Message}");
                LogHelper.CreateLogWithException("Error", "SelviMexSelectorViewModel.LoadContentItemsAsync", ex);
                // Removing and then re-adding leaves exactly one subscription, whether the
                // exception came before or after the handler was reattached.
                Contentltems.CollectionChanged -= Contentltems_CollectionChanged;
                Contentltems.CollectionChanged += Contentltems_CollectionChanged;
            }


            // Both flags are cleared on every path that got past the busy check, because the catch
            // swallows all exceptions.
            IsBusy = false;
            _isLoading = false;
        }

    }
}
