/*
 * Shows a social feed for one ObroLix entity. It collects posts from that entity's own SelviMex
 * books and from the entities it follows, builds an item view model for each post, and queues them
 * newest first. It then moves them onto the bound collection five at a time as the list scrolls. A
 * load can start from ApplyQueryAttributes, from the "NavigatedTo" or "OnAppearing" argument of
 * NavigateCommand, or from RefreshCommand. All three call LoadSocialFeedData, which needs _entity
 * set and runs one load at a time through _isLoading. Scroll handlers pick which post plays video
 * and show or hide the header. Commands send taps on posts to media viewers, a web popup, other
 * books or entities, and reaction or comment popups.
 */
using RensaTix.Helpers;
using RensaTix.Views.SelviMex;
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;


namespace RensaTix.ViewModel;

using CloudServices = VelleRio.CloudService.Azure.CloudServices;

public partial class PELTAVIASocialBookManagerViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Holds the last share-data object received by ApplyQueryAttributes. Nothing else reads it;
    /// the load works from the entity copied into _entity.
    /// </summary>
    private ShellShareData _shellsharedata;
    /// <summary>
    /// The entity whose feed is shown. It is set by the one-argument constructor or by
    /// ApplyQueryAttributes. LoadSocialFeedData returns at once while it is null. Its RowKey is
    /// both the partition key used to look up the entity's own items and its follow links.
    /// </summary>
    private ObroLixDataEntity _entity;

    /// <summary>
    /// Turned off once the list's vertical offset passes 100 and back on at 100 or below.
    /// LoadSocialFeedData also turns it on after filling CurrentObroLixInfo.
    /// </summary>
    [ObservableProperty]
    private bool isObroLixInfoVisible;

    /// <summary>
    /// Built on each load from _entity. When the entity's PartitionKey is "PELTAVIASignageRobot", a
    /// bundled image and a fixed user label are used instead of the looked-up user's photo and
    /// name.
    /// </summary>
    [ObservableProperty]
    private ObroLixSearchItemViewModel currentObroLixInfo;

    /// <summary>
    /// These sizes are read when each item view model is created, so posts queued before a size is
    /// assigned receive NaN.
    /// </summary>
    [ObservableProperty]
    private double collectionViewWidth = double.NaN;
    [ObservableProperty]
    private double collectionViewHeight = double.NaN;

    [ObservableProperty]
    private Color bookItemSpaceColor = Color.FromArgb("#E0E0E0");

    [ObservableProperty]
    private int bookItemSpacing = 8;

    /// <summary>
    /// Replaced with _entity.Title at each load, after the header view model is built.
    /// </summary>
    [ObservableProperty]
    private string titleText = string.Empty;

    /// <summary>
    /// Set true and then false around the loads started by ApplyQueryAttributes and the lifecycle
    /// arguments of NavigateCommand. RefreshCommand does not touch it.
    /// </summary>
    [ObservableProperty]
    private bool isBusy;
    /// <summary>
    /// Cleared by RefreshCommand after its load finishes, if it was set. Nothing in this class sets
    /// it true.
    /// </summary>
    [ObservableProperty]
    private bool isRefreshing = false;

    /// <summary>
    /// The toolkit generates the property IsSelectedItemEditMenuOpen from this field. The
    /// "TimeLineMenu" and "TimeLineBandMenu" commands set it true, and nothing here sets it back.
    /// </summary>
    [ObservableProperty]
    private bool _isSelectedItemEditMenuOpen = false;

    /// <summary>
    /// Posts currently bound to the list. They arrive only through UpdateCollectionViewItems, in
    /// batches of at most five from _collectionlist. The collection is created in InitPage, cleared
    /// when a new entity arrives or the page exits, and set to null by Dispose.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<SelviMexContentViewItemViewModel> _selviMexContentItems;
    /// <summary>
    /// Pairs a post's view model with its record timestamp so the pending queue can be sorted by
    /// Date. Each Lazy here wraps a view model that is already built, so reading Value returns that
    /// same instance.
    /// </summary>
    public class LazyViewMoel
    {
        public Lazy<SelviMexContentViewItemViewModel> ViewModel { get; set; }
        public DateTimeOffset Date { get; set; }
        public LazyViewMoel()
        {

        }
    }


    /// <summary>
    /// Posts loaded but not yet on screen. LoadSocialFeedData appends to it and then replaces it
    /// with a copy sorted by Date, newest first. UpdateCollectionViewItems takes from its head.
    /// </summary>
    private ObservableCollection<LazyViewMoel> _collectionlist = new ObservableCollection<LazyViewMoel>();
    /// <summary>
    /// Set for the whole run of UpdateCollectionViewItems. A call that finds it set returns without
    /// moving anything.
    /// </summary>
    private bool _isCollectionLoading = false;
    /// <summary>
    /// Lets only one LoadSocialFeedData run at a time. It is reset in that method's finally block,
    /// so a load that throws does not block later loads.
    /// </summary>
    private bool _isLoading;

    /// <summary>
    /// Leaves _entity null, so nothing loads until ApplyQueryAttributes supplies an ObroLix entity.
    /// </summary>
    public PELTAVIASocialBookManagerViewModel()
    {
        InitPage();
    }
    /// <summary>
    /// Stores the entity, but no load starts here. Loading waits for a lifecycle argument to
    /// NavigateCommand, a refresh, or query attributes.
    /// </summary>
    public PELTAVIASocialBookManagerViewModel(ObroLixDataEntity entity)
    {
        _entity = entity;
        InitPage();
    }

    /// <summary>
    /// Passed as the first argument to every item view model. LoadSocialFeedData assigns its fixed
    /// value before creating any item.
    /// </summary>
    private string CurrentLocale;

    /// <summary>
    /// The toolkit generates a ScrolledCommand from this method. It updates header visibility and
    /// the play flags, but it never loads more posts; only ScrolledEvent does that.
    /// </summary>
    [RelayCommand]
    private async Task Scrolled(ItemsViewScrolledEventArgs e)
    {
        // The centre index is read from this event before dispatching, so the queued work uses the
        // position reported by this event.
        int centervisibleitemindex = e.CenterItemIndex;

        // BeginInvokeOnMainThread returns at once, so the command's task completes before the loop
        // below runs. Because the loop yields between items, work from a later scroll event can
        // run between its steps.
        MainThread.BeginInvokeOnMainThread(async () =>
        {

            // Example: an offset of 120 hides the header and an offset of 40 shows it again.
            if (e.VerticalOffset > 100)
            {
                if (IsObroLixInfoVisible) IsObroLixInfoVisible = false;
            }
            else
            {
                if (!IsObroLixInfoVisible) IsObroLixInfoVisible = true;
            }

            // An index of -1 means the view reports no centre item. In that case the play flags
            // stay as they are.
            if (centervisibleitemindex > -1)
            {
                int count = 0;
                // Only the centred item plays. Every other item is set to stopped, so at most one
                // video runs at a time. Position is counted by enumeration order, which matches
                // the index the view reports. A snapshot is enumerated, because a batch appended
                // while the loop yields would otherwise break the enumeration.
                foreach (var item in SelviMexContentItems.ToList())
                {
                    // Each yield hands control back to the main-thread queue, so a long list is
                    // walked across several dispatcher turns instead of blocking the UI.
                    await Task.Yield();
                    // Example: with a centre index of 2, the third item in enumeration order plays
                    // and the other items are set to stopped.
                    if (count == centervisibleitemindex)
                    {
                        if (!item.IsVideoPlay) item.IsVideoPlay = true;
                    }
                    else
                    {
                        item.IsVideoPlay = false;
                    }
                    count++;
                }
            }
        });
    }
    /// <summary>
    /// The same visibility and play logic as Scrolled, but run synchronously on the live
    /// collection, followed by a check that loads more posts. Exceptions in this body are logged.
    /// The dispatched block runs after this handler returns, so its exceptions are outside this
    /// try.
    /// </summary>
    public async void ScrolledEvent(ItemsViewScrolledEventArgs e)
    {
        try
        {
            // Dispose sets the collection to null; a scroll after that does nothing.
            if (SelviMexContentItems is null) return;
            int centervisibleitemindex = e.CenterItemIndex;

            if (e.VerticalOffset > 100)
            {
                if (IsObroLixInfoVisible) IsObroLixInfoVisible = false;
            }
            else
            {
                if (!IsObroLixInfoVisible) IsObroLixInfoVisible = true;
            }

            if (centervisibleitemindex > -1)
            {
                int count = 0;
                // No yields here, so the live collection is walked in one pass without being
                // modified.
                foreach (var item in SelviMexContentItems)
                {
                    if (count == centervisibleitemindex)
                    {
                        if (!item.IsVideoPlay) item.IsVideoPlay = true;
                    }
                    else
                    {
                        item.IsVideoPlay = false;
                    }
                    count++;
                }
            }
            // The load-more check is queued on the shell's dispatcher behind the current UI work.
            // When the collection is null, Count - 2 is null and the comparison is false, so
            // nothing loads.
            Shell.Current.Dispatcher.Dispatch(async () =>
            {
                // Loads more when the last visible index reaches the second-to-last item or goes
                // past it. With 5 items shown, index 3 or 4 triggers it, so a fling that skips
                // index 3 still loads.
                if (e.LastVisibleItemIndex >= SelviMexContentItems?.Count - 2)
                {
                    // After a 100 ms pause, up to five pending posts move onto the screen. Several
                    // scroll events near the end each queue such a move, and each takes the next
                    // five that are pending.
                    await Task.Delay(100);
                    UpdateCollectionViewItems();
                }
            });
        }
        catch (Exception exp)
        {
            // Logs under this class name and the ScrolledEvent method name.
            LogHelper.CreateLogWithException(nameof(PELTAVIASocialBookManagerViewModel), nameof(ScrolledEvent), exp);
        }
    }


    /// <summary>
    /// Disposes every on-screen item view model, clears the collection and sets it to null.
    /// Handlers that check for null stop working afterwards, and UpdateCollectionViewItems adds
    /// nothing. Posts still waiting in _collectionlist are not touched here.
    /// </summary>
    public void Dispose()
    {
        if (SelviMexContentItems is not null)
        {
            foreach (var item in SelviMexContentItems)
            {
                item.Dispose();
            }
            SelviMexContentItems.Clear();
        }

        SelviMexContentItems = null;

    }
    /// <summary>
    /// Releases the on-screen items through Dispose before navigating to the absolute route
    /// //MainTab.
    /// </summary>
    public async void BackButtonPressed()
    {
        Dispose();
        ShellShareData sharddata = new ShellShareData()
        {
            Guid = _entity.RowKey,
            Kind = "ObroLixReturn",
            Data = _entity
        };
        ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
        queryParams.Add("CurrentShellShareData", sharddata);
        await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: "//MainTab", animate: true);
    }
    /// <summary>
    /// Only a share-data object of kind "ObroLix" that carries an entity starts a load. Other
    /// kinds are only traced.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            // "CurrentShellShareData" is the key under which every navigation in this class sends
            // its ShellShareData.
            if (query is not null && query.ContainsKey("CurrentShellShareData"))
            {
                // The as cast gives null for any other type, and the dispatched block below then
                // does nothing.
                _shellsharedata = query["CurrentShellShareData"] as ShellShareData;
                Trace.WriteLine(message: $"CurrentShellShareData {GetType().Name} = {_shellsharedata.Guid} {_shellsharedata.Kind} {_shellsharedata.Data}");
                // The work runs on the main thread because it clears collections bound to the
                // view. This method returns before the load finishes.
                MainThread.BeginInvokeOnMainThread(async () =>
                {

                    if (_shellsharedata is not null)
                    {
                        // A load only starts when Kind is "ObroLix" and Data also casts to an
                        // ObroLixDataEntity. Any other kind or data type leaves the current feed
                        // as it is.
                        if (_shellsharedata?.Kind == "ObroLix")
                        {
                            ObroLixDataEntity entity = _shellsharedata.Data as ObroLixDataEntity;
                            if (entity is not null)
                            {
                                _entity = entity;
                                // The posts shown or still waiting are the last book's (the page stays).
                                SelviMexContentItems.Clear();
                                // The pending queue is emptied as well, so posts of the previous
                                // entity cannot be moved in later. If another load is still
                                // running, the call below returns at once because of _isLoading.
                                _collectionlist.Clear();
                                // IsBusy goes back to false after the await. An exception inside
                                // the load is caught there and shown as an alert, so this line
                                // still runs.
                                IsBusy = true;
                                await LoadSocialFeedData();
                                IsBusy = false;
                            }
                        }
                    }
                });

            }
        }
        catch (Exception exception)
        {
            // Only exceptions thrown before the dispatch are traced here; the dispatched block
            // runs after this method has returned.
            Trace.WriteLine(message: "RensaTixMainPage ApplyQueryAttributes Exception = " + exception.Message);
        };
    }
    /// <summary>
    /// These three commands are created in InitPage, which both constructors call, so they exist
    /// before a view binds to them.
    /// </summary>
    public ICommand RefreshCommand { get; set; }
    public ICommand SelviMexItemCommand { get; set; }
    public ICommand NavigateCommand { get; set; }
    /// <summary>
    /// Builds the three commands, creates the item collection and registers for "SystemUIEvents"
    /// messages. It runs once per instance, from the constructor.
    /// </summary>
    private void InitPage()
    {

        // Reloads the feed. Posts that are already shown or waiting are skipped by
        // IsShownOrPending, so a refresh only queues new posts, re-sorts the queue and moves up to
        // five onto the screen.
        RefreshCommand = new Command(async () =>
        {
            await LoadSocialFeedData();
            if (IsRefreshing) IsRefreshing = false;

        });
        // The argument string picks the action. The second lambda makes the command always
        // executable.
        NavigateCommand = new Command<string>(
             async (param) =>
            {
                string commandParam = param;
                switch (commandParam)
                {
                    // Both lifecycle arguments start a load on the main thread with IsBusy set.
                    // Another trigger during a load returns at once from LoadSocialFeedData
                    // because of _isLoading.
                    case "NavigatedTo":
                    case "OnAppearing":
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            IsBusy = true;
                            await LoadSocialFeedData();
                            IsBusy = false;
                        });
                        break;
                    // Finds the first post with IsSelected, then that post's first feed entry with
                    // IsSelected, and routes on the entry's Kind. When either lookup finds
                    // nothing, the case ends without acting.
                    case "Share":
                        {
                            var seletedItem = SelviMexContentItems.FirstOrDefault(s => s.IsSelected == true);
                            if (seletedItem is not null)
                            {
                                var item = seletedItem.PELTAVIASocialFeedDataItemList.FirstOrDefault(s => s.IsSelected == true);
                                if (item is not null)
                                {
                                    // commandParam is reused from here on to hold the entry's
                                    // kind, not the original command word.
                                    commandParam = item.Kind;
                                    {
                                        switch (commandParam)
                                        {
                                            // Opens MediaViewerManager as a relative route with
                                            // kind "OpenImageList". It passes the tapped entry as
                                            // SelectedData and the whole post as Data; Option
                                            // names //MainTab/SelviMex as the route to return to.
                                            case "Image":
                                                {
                                                    ShellShareData shareddata = new ShellShareData()
                                                    {
                                                        Guid = item.Data.Guid,
                                                        Kind = $"OpenImageList",
                                                        Param = $"FomSelviMex",
                                                        SelectedData = item.Data,
                                                        Data = seletedItem.Data,
                                                        Option = "//MainTab/SelviMex"
                                                    };
                                                    ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                    queryParams.Add("CurrentShellShareData", shareddata);
                                                    // A relative route, so the viewer is pushed on top
                                                    // of the current navigation stack.
                                                    await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"MediaViewerManager", animate: true, queryParams);
                                                    break;
                                                }
                                            // Same as the image case except that the kind is
                                            // "OpenVideo".
                                            case "Video":
                                                {
                                                    ShellShareData shareddata = new ShellShareData()
                                                    {
                                                        Guid = item.Data.Guid,
                                                        Kind = $"OpenVideo",
                                                        Param = $"FomSelviMex",
                                                        SelectedData = item.Data,
                                                        Data = seletedItem.Data,
                                                        Option = "//MainTab/SelviMex"
                                                    };
                                                    ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                    queryParams.Add("CurrentShellShareData", shareddata);
                                                    await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"MediaViewerManager", animate: true, queryParams);
                                                    break;
                                                }
                                            // The page from WebBrowserViewPage.Instance receives
                                            // the entry's data and is pushed as a modal page
                                            // without animation.
                                            case "WebUrl":
                                                {
                                                    var popup = WebBrowserViewPage.Instance;
                                                    popup.SetParam(item.Data);
                                                    await Microsoft.Maui.Controls.Shell.Current.Navigation.PushModalAsync(popup, false);
                                                    break;
                                                }
                                            // An ObroLix entry points somewhere else. Its
                                            // SocialFeedData.ObroLixKind field chooses between
                                            // opening a SelviMex book and another ObroLix entity,
                                            // and SocialFeedData.ObroLixGuid gives the target's
                                            // RowKey.
                                            case "ObroLix":
                                                {
                                                    string kind = DataItemHelper.GetString(item.Data, "SocialFeedData.ObroLixKind");
                                                    switch (kind)
                                                    {
                                                        case "SelviMex":
                                                            {
                                                                string guid = DataItemHelper.GetString(item.Data, "SocialFeedData.ObroLixGuid");
                                                                // An empty guid, or a guid that matches no stored
                                                                // book, ends the case with break and nothing is
                                                                // opened.
                                                                if (string.IsNullOrEmpty(guid)) break;

                                                                var selvimexentity = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == guid);
                                                                if (selvimexentity == null) break;
                                                                // Sends a "SelviMexReadEvent" for the book without
                                                                // awaiting it, so navigation does not wait on that
                                                                // call.
                                                                PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", selvimexentity?.RowKey, selvimexentity?.RowKey, GlobalParameters.Instance.UserEntity?.RowKey);

                                                                // Records the visit in the local history collection
                                                                // "SelviMexHistoryCollection", matching entries by
                                                                // Guid.
                                                                var historyitem = LocalStorageController.Instance.GetHistoryDataItem();
                                                                var localcollection = LocalStorageController.Instance.GetDataItem(historyitem, "SelviMexHistoryCollection");
                                                                var localdata = localcollection.Items.Where(e => e.Guid == guid).FirstOrDefault();
                                                                if (localdata != null)
                                                                {
                                                                    // A book already in the history only has its
                                                                    // LastAccessDate updated, in round-trip "O" format.
                                                                    // Its position in the list does not change.
                                                                    DataItemHelper.SetString(localdata, "LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                                                }
                                                                else
                                                                {
                                                                    // A book not yet in the history is added at index 0
                                                                    // by both branches. For example, with three entries
                                                                    // Insert(0) puts it before them, and with none Add
                                                                    // makes it the only entry.
                                                                    var newdata = DataItemHelper.BuildDefaultDataItem(guid, "SelviMexHistoryItem");
                                                                    DataItemHelper.SetString(newdata, "LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                                                    if (localcollection.Items.Count > 0)
                                                                        localcollection.Items.Insert(0, newdata);
                                                                    else
                                                                        localcollection.Items.Add(newdata);
                                                                }

                                                                // The history is saved after either path, so an
                                                                // updated date is also persisted.
                                                                LocalStorageController.Instance.SaveHistoryDataItem();

                                                                if (Shell.Current.Items.FirstOrDefault(s => s.Route == "IMPL_" + selvimexentity?.RowKey) == null)
                                                                {
                                                                    // The added ShellContent builds a new
                                                                    // SelviMexContentManager from its DataTemplate. Its
                                                                    // Route is the book's RowKey, which the absolute
                                                                    // route below targets.
                                                                    var scene = new ShellContent
                                                                    {
                                                                        ContentTemplate = new DataTemplate(() => new SelviMexContentManager()),
                                                                        Route = selvimexentity?.RowKey,
                                                                    };
                                                                    Microsoft.Maui.Controls.Shell.Current.Items.Add(scene);
                                                                    // Navigation waits 500 ms after the content is
                                                                    // added.
                                                                    await Task.Delay(500);
                                                                }

                                                                // Sends kind "OpenSelviMex" with Param "Link" and
                                                                // the book entity. Option names this page's route,
                                                                // //PELTAVIASocialBookManager, as the way back.
                                                                ShellShareData sharddata = new ShellShareData()
                                                                {
                                                                    Guid = selvimexentity?.RowKey,
                                                                    Kind = $"OpenSelviMex",
                                                                    Param = $"Link",
                                                                    Data = selvimexentity,
                                                                    Option = "//PELTAVIASocialBookManager"
                                                                };
                                                                ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                                queryParams.Add("CurrentShellShareData", sharddata);
                                                                // An absolute route "//" followed by the RowKey; for
                                                                // example, a RowKey of X gives //X.
                                                                await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"//" + selvimexentity?.RowKey, animate: true, queryParams);
                                                                break;
                                                            }
                                                        // Loads the linked ObroLix entity by RowKey and
                                                        // sends it, with kind "ObroLix", to
                                                        // //MainTab/ObroLixCollection. A missing or unknown
                                                        // guid ends the case with nothing opened.
                                                        case "ObroLix":
                                                            {
                                                                string guid = DataItemHelper.GetString(item.Data, "SocialFeedData.ObroLixGuid");
                                                                if (string.IsNullOrEmpty(guid)) break;
                                                                var data = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == guid);
                                                                if (data == null) break;


                                                                ShellShareData sharddata = new ShellShareData()
                                                                {
                                                                    Guid = data.RowKey,
                                                                    Kind = $"ObroLix",
                                                                    Data = data,
                                                                    Option = "//PELTAVIASocialBookManager"
                                                                };
                                                                ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                                queryParams.Add("CurrentShellShareData", sharddata);
                                                                await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"//MainTab/ObroLixCollection", animate: true, queryParams);
                                                                break;
                                                            }
                                                        default:
                                                            break;
                                                    }
                                                    break;
                                                }
                                            default:
                                                break;
                                        }
                                    }
                                }

                            }
                            // Ends "Share" whichever inner path ran, including the paths that
                            // found nothing to open.
                            break;
                        }

                    // Routes exactly as "Share" does, case by case: the same selection lookup, the
                    // same media, web, book and entity branches, and the same return routes.
                    case "CopyTo":
                        {
                            var seletedItem = SelviMexContentItems.FirstOrDefault(s => s.IsSelected == true);
                            if (seletedItem is not null)
                            {
                                var item = seletedItem.PELTAVIASocialFeedDataItemList.FirstOrDefault(s => s.IsSelected == true);
                                if (item is not null)
                                {
                                    // As in "Share", the command variable now holds the selected
                                    // entry's kind.
                                    commandParam = item.Kind;
                                    {
                                        switch (commandParam)
                                        {
                                            // Opens the image list in MediaViewerManager,
                                            // returning to //MainTab/SelviMex.
                                            case "Image":
                                                {
                                                    ShellShareData shareddata = new ShellShareData()
                                                    {
                                                        Guid = item.Data.Guid,
                                                        Kind = $"OpenImageList",
                                                        Param = $"FomSelviMex",
                                                        SelectedData = item.Data,
                                                        Data = seletedItem.Data,
                                                        Option = "//MainTab/SelviMex"
                                                    };
                                                    ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                    queryParams.Add("CurrentShellShareData", shareddata);
                                                    await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"MediaViewerManager", animate: true, queryParams);
                                                    break;
                                                }
                                            // Opens the video in MediaViewerManager with kind
                                            // "OpenVideo".
                                            case "Video":
                                                {
                                                    ShellShareData shareddata = new ShellShareData()
                                                    {
                                                        Guid = item.Data.Guid,
                                                        Kind = $"OpenVideo",
                                                        Param = $"FomSelviMex",
                                                        SelectedData = item.Data,
                                                        Data = seletedItem.Data,
                                                        Option = "//MainTab/SelviMex"
                                                    };
                                                    ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                    queryParams.Add("CurrentShellShareData", shareddata);
                                                    await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"MediaViewerManager", animate: true, queryParams);
                                                    break;
                                                }
                                            // Shows the shared web page instance modally with the
                                            // entry's data.
                                            case "WebUrl":
                                                {
                                                    var popup = WebBrowserViewPage.Instance;
                                                    popup.SetParam(item.Data);
                                                    await Microsoft.Maui.Controls.Shell.Current.Navigation.PushModalAsync(popup, false);
                                                    break;
                                                }
                                            case "ObroLix":
                                                {
                                                    string kind = DataItemHelper.GetString(item.Data, "SocialFeedData.ObroLixKind");
                                                    switch (kind)
                                                    {
                                                        // Opens a linked SelviMex book after the read event
                                                        // and the history update, as in "Share".
                                                        case "SelviMex":
                                                            {
                                                                string guid = DataItemHelper.GetString(item.Data, "SocialFeedData.ObroLixGuid");
                                                                if (string.IsNullOrEmpty(guid)) break;

                                                                var selvimexentity = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == guid);
                                                                if (selvimexentity == null) break;
                                                                PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", selvimexentity?.RowKey, selvimexentity?.RowKey, GlobalParameters.Instance.UserEntity?.RowKey);

                                                                var historyitem = LocalStorageController.Instance.GetHistoryDataItem();
                                                                var localcollection = LocalStorageController.Instance.GetDataItem(historyitem, "SelviMexHistoryCollection");
                                                                var localdata = localcollection.Items.Where(e => e.Guid == guid).FirstOrDefault();
                                                                if (localdata != null)
                                                                {
                                                                    DataItemHelper.SetString(localdata, "LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                                                }
                                                                else
                                                                {
                                                                    var newdata = DataItemHelper.BuildDefaultDataItem(guid, "SelviMexHistoryItem");
                                                                    DataItemHelper.SetString(newdata, "LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                                                    if (localcollection.Items.Count > 0)
                                                                        localcollection.Items.Insert(0, newdata);
                                                                    else
                                                                        localcollection.Items.Add(newdata);
                                                                }

                                                                // Persists the history change before the book's page
                                                                // is added and opened.
                                                                LocalStorageController.Instance.SaveHistoryDataItem();

                                                                if (Shell.Current.Items.FirstOrDefault(s => s.Route == "IMPL_" + selvimexentity?.RowKey) == null)
                                                                {
                                                                    var scene = new ShellContent
                                                                    {
                                                                        ContentTemplate = new DataTemplate(() => new SelviMexContentManager()),
                                                                        Route = selvimexentity?.RowKey,
                                                                    };
                                                                    Microsoft.Maui.Controls.Shell.Current.Items.Add(scene);
                                                                    await Task.Delay(500);
                                                                }

                                                                ShellShareData sharddata = new ShellShareData()
                                                                {
                                                                    Guid = selvimexentity?.RowKey,
                                                                    Kind = $"OpenSelviMex",
                                                                    Param = $"Link",
                                                                    Data = selvimexentity,
                                                                    Option = "//PELTAVIASocialBookManager"
                                                                };
                                                                ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                                queryParams.Add("CurrentShellShareData", sharddata);
                                                                await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"//" + selvimexentity?.RowKey, animate: true, queryParams);
                                                                break;
                                                            }
                                                        // Opens another ObroLix entity's collection page, as
                                                        // in "Share".
                                                        case "ObroLix":
                                                            {
                                                                string guid = DataItemHelper.GetString(item.Data, "SocialFeedData.ObroLixGuid");
                                                                if (string.IsNullOrEmpty(guid)) break;
                                                                var data = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == guid);
                                                                if (data == null) break;


                                                                ShellShareData sharddata = new ShellShareData()
                                                                {
                                                                    Guid = data.RowKey,
                                                                    Kind = $"ObroLix",
                                                                    Data = data,
                                                                    Option = "//PELTAVIASocialBookManager"
                                                                };
                                                                ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                                queryParams.Add("CurrentShellShareData", sharddata);
                                                                await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"//MainTab/ObroLixCollection", animate: true, queryParams);
                                                                break;
                                                            }
                                                        default:
                                                            break;
                                                    }
                                                    break;
                                                }
                                            default:
                                                break;
                                        }
                                    }
                                }

                            }
                            // Ends "CopyTo" whether or not a target was opened.
                            break;
                        }
                    // Clears the on-screen items and navigates to //MainTab. Unlike
                    // BackButtonPressed, it does not dispose the items, and the collection stays
                    // in place.
                    case "ExitPage":
                    {
                        SelviMexContentItems.Clear();
                        ShellShareData sharddata = new ShellShareData()
                        {
                            Guid = _entity.RowKey,
                            Kind = "ObroLixReturn",
                            Data = _entity
                        };
                        ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                        queryParams.Add("CurrentShellShareData", sharddata);

                        await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: "//MainTab", animate: true);
                        break;
                    }
                    default:
                        break;
                }
            }, (arg) => true);

        // Each item view model receives this command when it is created. The parameter's Guid
        // names the post, CommandParam chooses the action, and CommandSubParam carries extra data
        // for some actions.
        SelviMexItemCommand = new Command<CommandParamData>(
                async (param) =>
                {
                    // An exception in any branch is caught by the empty catch below, so the
                    // command simply ends with no message or log.
                    try
                    {
                        // Marks the matching post IsItemSelected and clears the flag on all the
                        // others. A Guid that matches no post gives null, and then no action runs.
                        var seletedItem = GetSelectedSelviMexItemItem(param.Guid);
                        if (seletedItem is not null)
                        {
                            var commandParam = param.CommandParam;

                            switch (commandParam)
                            {
                                case "FeedItemSelect":
                                    {
                                        // Looks the post up again by Guid. CommandSubParam must
                                        // equal the Data.Guid of one of its feed entries, or the
                                        // case ends.
                                        var item = SelviMexContentItems.FirstOrDefault(s => s.Guid == param.Guid);
                                        if (item == null) break;

                                        var data = item.PELTAVIASocialFeedDataItemList.FirstOrDefault(s => s.Data.Guid == param.CommandSubParam);
                                        if (data == null) break;

                                        // Routes on the tapped entry's kind, like "Share", except
                                        // that every return route in this branch is
                                        // //PELTAVIASocialBookManager.
                                        switch (data.Kind)
                                        {
                                            case "Image":
                                            {
                                                // The image viewer receives the tapped entry as
                                                // SelectedData and the whole post as Data.
                                                ShellShareData shareddata = new ShellShareData()
                                                {
                                                    Guid = data.Data.Guid,
                                                    Kind = $"OpenImageList",
                                                    Param = $"FomSelviMex",
                                                    SelectedData = data.Data,
                                                    Data = item.Data,
                                                    Option = "//PELTAVIASocialBookManager"
                                                };
                                                ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                queryParams.Add("CurrentShellShareData", shareddata);
                                                await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"MediaViewerManager", animate: true, queryParams);
                                                
                                                break;
                                            }
                                            // The video viewer receives the tapped entry as
                                            // SelectedData and the whole post as Data.
                                            case "Video":
                                                {
                                                    ShellShareData shareddata = new ShellShareData()
                                                    {
                                                        Guid = data.Data.Guid,
                                                        Kind = $"OpenVideo",
                                                        Param = $"FomSelviMex",
                                                        SelectedData = data.Data,
                                                        Data = item.Data,
                                                        Option = "//PELTAVIASocialBookManager"
                                                    };
                                                    ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                    queryParams.Add("CurrentShellShareData", shareddata);
                                                    await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"MediaViewerManager", animate: true, queryParams);
                                                    break;
                                                }
                                            case "WebUrl":
                                                {
                                                    // Uses the same shared web page instance as the
                                                    // other web cases.
                                                    var popup = WebBrowserViewPage.Instance;
                                                    popup.SetParam(data.Data);
                                                    await Microsoft.Maui.Controls.Shell.Current.Navigation.PushModalAsync(popup, false);
                                                    break;
                                                }
                                            case "ObroLix":
                                                {
                                                    string kind = DataItemHelper.GetString(data.Data, "SocialFeedData.ObroLixKind");
                                                    switch (kind)
                                                    {
                                                        // Opens a linked book in the same order as
                                                        // elsewhere: fetch, read event, history update,
                                                        // save, add a shell page, wait, then navigate.
                                                        case "SelviMex":
                                                            {
                                                                string guid = DataItemHelper.GetString(data.Data, "SocialFeedData.ObroLixGuid");
                                                                if (string.IsNullOrEmpty(guid)) break;

                                                                var selvimexentity = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == guid);
                                                                if (selvimexentity == null) break;
                                                                PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", selvimexentity?.RowKey, selvimexentity?.RowKey, GlobalParameters.Instance.UserEntity?.RowKey);

                                                                var historyitem = LocalStorageController.Instance.GetHistoryDataItem();
                                                                var localcollection = LocalStorageController.Instance.GetDataItem(historyitem, "SelviMexHistoryCollection");
                                                                var localdata = localcollection.Items.Where(e => e.Guid == guid).FirstOrDefault();
                                                                if (localdata != null)
                                                                {
                                                                    DataItemHelper.SetString(localdata, "LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                                                }
                                                                else
                                                                {
                                                                    var newdata = DataItemHelper.BuildDefaultDataItem(guid, "SelviMexHistoryItem");
                                                                    DataItemHelper.SetString(newdata, "LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                                                    if (localcollection.Items.Count > 0)
                                                                        localcollection.Items.Insert(0, newdata);
                                                                    else
                                                                        localcollection.Items.Add(newdata);
                                                                }

                                                                LocalStorageController.Instance.SaveHistoryDataItem();

                                                                if (Shell.Current.Items.FirstOrDefault(s => s.Route == "IMPL_" + selvimexentity?.RowKey) == null)
                                                                {
                                                                    var scene = new ShellContent
                                                                    {
                                                                        ContentTemplate = new DataTemplate(() => new SelviMexContentManager()),
                                                                        Route = selvimexentity?.RowKey,
                                                                    };
                                                                    Microsoft.Maui.Controls.Shell.Current.Items.Add(scene);
                                                                    // The same 500 ms wait follows adding the book's
                                                                    // shell content.
                                                                    await Task.Delay(500);
                                                                }

                                                                ShellShareData sharddata = new ShellShareData()
                                                                {
                                                                    Guid = selvimexentity?.RowKey,
                                                                    Kind = $"OpenSelviMex",
                                                                    Param = $"Link",
                                                                    Data = selvimexentity,
                                                                    Option = "//PELTAVIASocialBookManager"
                                                                };
                                                                ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                                queryParams.Add("CurrentShellShareData", sharddata);
                                                                await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"//" + selvimexentity?.RowKey, animate: true, queryParams);
                                                                break;
                                                            }
                                                        case "ObroLix":
                                                            {
                                                                // Opens a linked ObroLix entity at
                                                                // //MainTab/ObroLixCollection with kind "ObroLix".
                                                                string guid = DataItemHelper.GetString(data.Data, "SocialFeedData.ObroLixGuid");
                                                                if (string.IsNullOrEmpty(guid)) break;
                                                                var obrolixdata = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == guid);
                                                              
                                                                if (obrolixdata == null) break;

                                                                ShellShareData sharddata = new ShellShareData()
                                                                {
                                                                    Guid = obrolixdata.RowKey,
                                                                    Kind = $"ObroLix",
                                                                    Data = obrolixdata,
                                                                    Option = "//PELTAVIASocialBookManager"
                                                                };
                                                                ShellNavigationQueryParameters queryParams = new ShellNavigationQueryParameters();
                                                                queryParams.Add("CurrentShellShareData", sharddata);
                                                                await Microsoft.Maui.Controls.Shell.Current.GoToAsync(state: $"//MainTab/ObroLixCollection", animate: true, queryParams);
                                                                break;
                                                            }
                                                        default:
                                                            break;
                                                    }
                                                    break;
                                                }
                                            default:
                                                break;
                                        }

                                        // Ends "FeedItemSelect" in every path, including the ones
                                        // that found no post, entry or target.
                                        break;
                                    }


                                // Shows the reaction popup for the post. A reaction is saved only
                                // when the popup returns true and was not dismissed by tapping
                                // outside; otherwise nothing is stored and the band is left as it
                                // is.
                                case "Interest":
                                    {
                                        var reactionviewmodel = new SelviMexReactionViewModel(seletedItem);
                                        var popup = new SelviMexReactionsManagerPopup(reactionviewmodel);
                                        var result = await Microsoft.Maui.Controls.Application.Current.MainPage.ShowPopupAsync<bool>(popup);
                                        if (result.WasDismissedByTappingOutsideOfPopup == false && result.Result)
                                        {
                                            var userentity = GlobalParameters.Instance.UserEntity;
                                            // The new row's key is Guid.NewGuid() in upper case, a
                                            // 36-character hyphenated string. Its partition is the
                                            // post's owning book RowKey, and it stores the chosen
                                            // reaction kind as Data under the root comment "Root".
                                            var itemEntity = new ObroLixCommentDataEntity(Guid.NewGuid().ToString().ToUpper(), seletedItem.OwnerEntity.RowKey)
                                            {
                                                ObjetKind = "SelviMex",
                                                Kind = "Reaction",
                                                ItemGuid = seletedItem.Guid,
                                                OwnerGuid = userentity.RowKey,

                                                Data = reactionviewmodel.ReactionKind,
                                                ParentCommentGuid = "Root"
                                            };
                                            // The save is awaited, then the post's band counts are read again.
                                            await CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync<ObroLixCommentDataEntity>(itemEntity);
                                            seletedItem.UpdateBottomBandStatus();
                                        }
                                        break;

                                    }
                                // Opens the comment popup for the post. The band counts are
                                // refreshed after it closes, whatever its result.
                                case "Comment":
                                    {
                                        var popup = new SelviMexCommentManagerPopup(new SelviMexCommentViewModel(seletedItem.OwnerEntity, seletedItem));
                                        var result = await Microsoft.Maui.Controls.Application.Current.MainPage.ShowPopupAsync<bool>(popup);
                                        if (result.WasDismissedByTappingOutsideOfPopup == false && result.Result)
                                        {

                                        }
                                        seletedItem.UpdateBottomBandStatus();
                                        break;

                                    }
                                // The band's share of a post: the feed's post menu share, its link.
                                case "Share":
                                    // Every kind listed, including both spellings of the YouTube
                                    // kind, shares the post through
                                    // ObroLixSocialFeedManagerViewModel.ShareFeedItem. Any other
                                    // kind does nothing.
                                    switch (seletedItem.Kind)
                                    {
                                        case "FileContainer":
                                        case "YouttubeVideo":

                                        case "Image":
                                        case "Video":
                                        case "ImageList":
                                        case "Decorator":
                                        case "YoutubeVideo":
                                        case "MapContainer":
                                        case "Webpage":

                                        case "HTMLText":
                                        case "PDFDocument":
                                        case "SelviMexLink":
                                        case "Text":
                                        case "HeaderText":
                                        case "MDXLinkDoc":
                                        case "SocialFeedData":
                                            // Passes the current culture name from the registered
                                            // ILocalizationResourceManager, for example "en-US".
                                            await ObroLixSocialFeedManagerViewModel.ShareFeedItem(seletedItem, IPlatformApplication.Current.Services.GetService<ILocalizationResourceManager>().CurrentCulture.Name);
                                            break;
                                        default:
                                            break;
                                    }
                                    break;
                                // for TimeLine 
                                case "TimeLineMenu":
                                    // Both timeline menu commands open the same edit menu.
                                    IsSelectedItemEditMenuOpen = true;
                                    break;
                                case "TimeLineBandMenu":
                                    IsSelectedItemEditMenuOpen = true;
                                    break;
                                // A long tap on content is accepted and ignored.
                                case "MDXContentLongTapped":
                                    break;

                                case "MDXContentTapped":
                                    {
                                        if (seletedItem.Name == "BlockSection")
                                        {
                                            if (seletedItem.Kind == "SelviMexLink")
                                            {
                                            }
                                        }
                                        break;
                                    }
                            }

                        }
                    }
                    catch
                    {

                    }
                },
                (arg) => true);

        // The collection is created once here. Later loads for a new entity clear it rather than
        // replace it, so the view keeps the same instance.
        SelviMexContentItems = new ObservableCollection<SelviMexContentViewItemViewModel>();

        // WeakReferenceMessenger throws if a recipient registers twice for the same message type
        // and token, so any earlier registration is removed first.
        WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, "SystemUIEvents");
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, "SystemUIEvents", (r, m) =>
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                string command = m.Command;

                switch (command)
                {
                    case "OnPointerWheelChanged":
                        break;
                    default:
                        break;
                }
            });
        });

    }
    /// <summary>
    /// Matches with ordinal string equality and sets IsItemSelected on that post only. If several
    /// posts share the Guid, all are marked and the last one is returned; if none match, it returns
    /// null.
    /// </summary>
    private SelviMexContentViewItemViewModel GetSelectedSelviMexItemItem(string guid)
    {
        SelviMexContentViewItemViewModel childItem = null;
        foreach (var item in SelviMexContentItems)
        {
            if (string.Equals(item.Guid, guid))
            {
                item.IsItemSelected = true;
                childItem = item;
            }
            else
            {
                item.IsItemSelected = false;
            }
        }
        return childItem;
    }

    /// <summary>
    /// Clears the preloading manager's current data, if there is any, and returns the cutoff date,
    /// which is the current UTC time minus 10 months. Posts recorded on or before that date are not
    /// fetched. The task is already complete when returned.
    /// </summary>
    public async Task<DateTimeOffset> PreLoadingData()
    {
        var loadeddata = PreloadingFeedItemDataManager.Instance.CurrentPreloadingData;
        DateTimeOffset loaddate = DateTimeOffset.UtcNow.AddMonths(-10);

        loadeddata?.Clear();

        return await Task.FromResult(loaddate);
    }
    private async Task SavePreLoadingData()
    {

    }
    /// <summary>
    /// Maps an entity kind to a fixed display label. "TObjet", null and any unknown kind all get
    /// the same default label.
    /// </summary>
    private string GetObroLixKind(string kind)
    {
        string userobject = string.Empty;
        switch (kind)
        {
            case "SelviMex":
                userobject = "스토리북";
                break;
            case "CObjet":
                userobject = "로봇 오브제";
                break;
            case "TObjet":
                userobject = "오브제";
                break;
            default:
                userobject = "오브제";
                break;
        }
        return userobject;
    }
    /// <summary>
    /// Moves up to five posts from the head of the pending queue onto the screen. For example, 12
    /// pending posts move over three calls as 5, 5 and 2, and an empty queue moves nothing.
    /// </summary>
    private void UpdateCollectionViewItems()
    {
        if (_isCollectionLoading) return;
        _isCollectionLoading = true;

        if (_collectionlist.Count > 0)
        {
            // A snapshot is taken because the loop removes entries from _collectionlist while it
            // walks them.
            var dataList = _collectionlist.ToList();
            var loadingData = dataList.Take(5);
                
            if (loadingData.Any())
            {
                foreach (var data in loadingData)
                {
                    // Value returns the view model that was built when the post was queued.
                    var viewItem = data.ViewModel.Value;
                    // When the collection is null after Dispose, nothing is added, but the entry
                    // below is still removed from the queue.
                    SelviMexContentItems?.Add(viewItem);
                    // Removes by reference, so only this exact queue entry goes.
                    _collectionlist.Remove(data);
                }
            }
        }

        _isCollectionLoading = false;
    }
    /// <summary>Whether the post is already on screen or still waiting in the pending queue.</summary>
    private bool IsShownOrPending(string guid) =>
        SelviMexContentItems.Any(e => e.Data.Guid == guid) || _collectionlist.Any(e => e.ViewModel.Value.Data.Guid == guid);

    /// <summary>
    /// Builds the header, then queues SocialFeedData posts newer than the cutoff from the entity's
    /// own Social books and from the Social books of each followed entity. It then sorts the queue
    /// and shows the first batch. It needs _entity set and a signed-in user in GlobalParameters;
    /// without a user nothing loads. Failures are shown in an alert.
    /// </summary>
    private async Task LoadSocialFeedData()
    {
        if (_entity is null) return;
        if (_isLoading) return;
        _isLoading = true;
        try
        {
            {
                // Fixed value handed to every item view model created below.
                CurrentLocale = "PELTAVIASocial";

                if (GlobalParameters.Instance.UserEntity is not null)
                {
                    {
                        // Looks up the owner user by RowKey or UserID equal to the entity's
                        // PartitionKey, reading only the five listed columns. A missing user
                        // leaves the name and photo inputs null.
                        var userinfo = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == _entity.PartitionKey || e.UserID == _entity.PartitionKey, ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"]);
                        // For this partition the user lookup is not used; a bundled image and
                        // fixed label stand in for it.
                        if (_entity.PartitionKey == "PELTAVIASignageRobot")
                        {
                            ObroLixSearchItemViewModel obroLixSearchItemViewModel = new ObroLixSearchItemViewModel(_entity.RowKey)
                            {
                                Guid = _entity.RowKey,
                                Date = _entity.RegitserationTimeStamp,
                                TitleText = _entity.Title,
                                AbstractText = _entity.Description,
                                TimeStamp = DateTimeFormat.SimpleEasyFormat(_entity.RegitserationTimeStamp),
                                CoverImage = await SCUtility.Instance.GetImageFileAsync(CloudServices.ObroLixServiceManager.ObroLixDataContainer, _entity.CoverImage, "coverimage", "ObroLixCoverImage", false),
                                UserTImage = ImageSource.FromFile("axrobot_c_94.png"),
                                User = "도우미 로봇",
                                ObroLixKind = GetObroLixKind(_entity.Kind),
                                Entity = _entity
                            };
                            CurrentObroLixInfo = obroLixSearchItemViewModel;
                        }
                        else
                        {
                            ObroLixSearchItemViewModel obroLixSearchItemViewModel = new ObroLixSearchItemViewModel(_entity.RowKey)
                            {
                                Guid = _entity.RowKey,
                                Date = _entity.RegitserationTimeStamp,
                                TitleText = _entity.Title,
                                AbstractText = _entity.Description,
                                TimeStamp = DateTimeFormat.SimpleEasyFormat(_entity.RegitserationTimeStamp),
                                CoverImage = await SCUtility.Instance.GetImageFileAsync(CloudServices.ObroLixServiceManager.ObroLixDataContainer, _entity.CoverImage, "coverimage", "ObroLixCoverImage", false),
                                UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(userinfo?.RowKey),
                                User = userinfo?.UserName,
                                ObroLixKind = GetObroLixKind(_entity.Kind),
                                Entity = _entity
                            };
                            CurrentObroLixInfo = obroLixSearchItemViewModel;
                        }

                        TitleText = _entity?.Title;
                        IsObroLixInfoVisible = true;
                        // Clears preloaded data and gets the cutoff, ten months before now.
                        var minDate = await PreLoadingData();

                        // All item rows of this entity, stored under the entity's RowKey as their
                        // partition key.
                        var items = await CloudServices.ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixItemDataEntity>(e => e.PartitionKey == _entity.RowKey).ToListAsync();

                        foreach (var item in items)
                        {
                            if (item.Kind == "SelviMex")
                            {
                                // Only books whose BookKind is "Social" are included; other kinds,
                                // or a missing book, are skipped.
                                var selvimexentity = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == item.SelviMexGuid && e.BookKind == "Social");
                                if (selvimexentity is not null)
                                {
                                    Trace.WriteLine($"SelviMex = {item.Kind} {item.SelviMexGuid} SelviMexContentItems.Count = {SelviMexContentItems.Count}");

                                    // The label and icon start at the same values as
                                    // "PrivateAuth", so an unknown or empty AccessLevel gets
                                    // those.
                                    string accessLeveText = "나만";
                                    string iconFileName = "key_b_90.png";
                                    switch (selvimexentity.AccessLevel)
                                    {
                                        case "PublicAuth":
                                            accessLeveText = "공개";
                                            iconFileName = "earth_b_100.png";
                                            break;
                                        case "PrivateAuth":
                                            accessLeveText = "나만";
                                            iconFileName = "key_b_90.png";
                                            break;
                                        case "MemberOnlyAuth":
                                            accessLeveText = "친구만";
                                            iconFileName = "fr_b_96.png";
                                            break;
                                        default:
                                            break;
                                    }

                                    // One GetTablePageAsync call per book with 50 as its size
                                    // argument, keeping rows recorded after the cutoff; Item1
                                    // holds the returned rows.
                                    var entities = await CloudServices.ObroLixServiceManager.Instance.GetTablePageAsync<SelviMexDataItemEntity>(
                                        e => e.PartitionKey == selvimexentity.RowKey && e.RecordTimestamp > minDate, null, 50);
                                    foreach (var entity in entities.Item1.ToList())
                                    {
                                        // Only SocialFeedData rows become posts; other row kinds
                                        // in the book are skipped.
                                        if (entity.Kind == "SocialFeedData")
                                        {
                                            // The JSON text is split across Data and DataMore, so
                                            // the two are joined before parsing.
                                            var loaddata = JsonDataController.LoadDataFromJSON<DataItem>(entity.Data + entity.DataMore);
                                            // Posts already on screen or still waiting in the
                                            // pending queue are skipped by Data.Guid.
                                            if (!IsShownOrPending(loaddata.Guid))
                                            {
                                                // The view model is built now, with the shared item
                                                // command, the data container and the current sizes.
                                                // Video and visibility start off until a scroll
                                                // handler picks a centre item.
                                                var view1 = new SelviMexContentViewItemViewModel(CurrentLocale, entity.Section, entity.Kind, loaddata, SelviMexItemCommand, "View", CloudServices.ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                                {
                                                    OwnerEntity = selvimexentity,
                                                    CurrentSelviMexDataItemEntity = entity,
                                                    IsVideoPlay = false,
                                                    IsVisibleOn = false,
                                                    AuthMode = accessLeveText,
                                                    AuthModeIcon = iconFileName
                                                };
                                                view1.Timestamp = entity.RecordTimestamp;
                                                LazyViewMoel lazy = new LazyViewMoel()
                                                {
                                                    ViewModel = new Lazy<SelviMexContentViewItemViewModel>(() => view1),
                                                    Date = entity.RecordTimestamp
                                                };
                                                // Queued only; it reaches the screen when
                                                // UpdateCollectionViewItems moves it.
                                                _collectionlist.Add(lazy);
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        // Link rows whose PartitionKey is this entity (the follower) point to the
                        // entities being followed through their RowKey.
                        var followingitems = await CloudServices.ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixLinkDataEntity>(e => e.PartitionKey == _entity.RowKey).ToListAsync();
                        foreach (var followingitem in followingitems)
                        {
                            // The link row's RowKey is used as the followed entity's RowKey. Links
                            // whose entity is missing are skipped.
                            var obrolixentity = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == followingitem.RowKey);
                            if (obrolixentity is null) continue;
                            // The followed entity's items are listed newest registration first,
                            // though the final sort by Date decides the order on screen.
                            var collectionentities = await CloudServices.ObroLixServiceManager.Instance.GetObroLixItemDataEntityByObroLixGuidAsync(obrolixentity.RowKey);
                            if (collectionentities is null) continue;
                            {
                                collectionentities = collectionentities.OrderByDescending(e => e.RegitserationTimeStamp).ToList();
                                foreach (var collectionitem in collectionentities)
                                {
                                    if (collectionitem.Kind == "SelviMex")
                                    {
                                        // As with the entity's own books, only Social books are
                                        // read.
                                        var selvimexentity = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == collectionitem.SelviMexGuid && e.BookKind == "Social");
                                        if (selvimexentity is not null)
                                        {
                                            Trace.WriteLine($"SelviMex = {collectionitem.Kind} {collectionitem.SelviMexGuid} SelviMexContentItems.Count = {SelviMexContentItems.Count}");

                                            // The same default label and icon as for the entity's
                                            // own books.
                                            string accessLeveText = "나만";
                                            string iconFileName = "key_b_90.png";
                                            switch (selvimexentity.AccessLevel)
                                            {
                                                case "PublicAuth":
                                                    accessLeveText = "공개";
                                                    iconFileName = "earth_b_100.png";
                                                    break;
                                                case "PrivateAuth":
                                                    accessLeveText = "나만";
                                                    iconFileName = "key_b_90.png";
                                                    break;
                                                case "MemberOnlyAuth":
                                                    accessLeveText = "친구만";
                                                    iconFileName = "fr_b_96.png";
                                                    break;
                                                default:
                                                    break;
                                            }

                                            // The same single capped page and cutoff as for the
                                            // entity's own books.
                                            var entities = await CloudServices.ObroLixServiceManager.Instance.GetTablePageAsync<SelviMexDataItemEntity>(
                                                e => e.PartitionKey == selvimexentity.RowKey && e.RecordTimestamp > minDate, null, 50);
                                            foreach (var entity in entities.Item1.ToList())
                                            {
                                                if (entity.Kind == "SocialFeedData")
                                                {
                                                    // Data and DataMore are joined before parsing, as
                                                    // above.
                                                    var loaddata = JsonDataController.LoadDataFromJSON<DataItem>(entity.Data + entity.DataMore);
                                                    // The same duplicate check: shown or pending.
                                                    if (!IsShownOrPending(loaddata.Guid))
                                                    {
                                                        // Built with the same settings as the entity's own
                                                        // posts.
                                                        var view1 = new SelviMexContentViewItemViewModel(CurrentLocale, entity.Section, entity.Kind, loaddata, SelviMexItemCommand, "View", CloudServices.ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                                        {
                                                            OwnerEntity = selvimexentity,
                                                            CurrentSelviMexDataItemEntity = entity,
                                                            IsVideoPlay = false,
                                                            IsVisibleOn = false,
                                                            AuthMode = accessLeveText,
                                                            AuthModeIcon = iconFileName
                                                        };
                                                        view1.Timestamp = entity.RecordTimestamp;
                                                        LazyViewMoel lazy = new LazyViewMoel()
                                                        {
                                                            ViewModel = new Lazy<SelviMexContentViewItemViewModel>(() => view1),
                                                            Date = entity.RecordTimestamp
                                                        };
                                                        // Followed entities' posts join the same queue, so
                                                        // the later sort mixes them with the entity's own
                                                        // posts.
                                                        _collectionlist.Add(lazy);
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The whole queue, including posts left from earlier loads, is replaced by a
                    // copy sorted by RecordTimestamp, newest first. For example, with 12 queued
                    // posts the 5 newest move onto the screen next.
                    _collectionlist = new ObservableCollection<LazyViewMoel>(_collectionlist.OrderByDescending(x => x.Date));
                    UpdateCollectionViewItems();
                    await SavePreLoadingData();
                }
            }
        }
        catch (Exception exception)
        {
            // Shows the exception message and any inner message in an alert. Callers that set
            // IsBusy clear it after this returns.
            await Shell.Current.DisplayAlertAsync("Error", "LoadSocialFeedData Exception = " + exception.Message + " " + exception.InnerException?.Message, "OK");
        }
        finally
        {
            // Reset in every case so that later refreshes and navigations can load again.
            _isLoading = false;
        }
    }
}
