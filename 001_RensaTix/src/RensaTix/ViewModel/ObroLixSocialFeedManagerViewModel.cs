/*
 * Drives a scrolling social feed page: it asks a local agent whether the signed-in user's feed
 * changed, reads the user's feed rows from cloud tables, and builds one item view model per post.
 * The first batch of a load waits in _collectionlist and is moved into SelviMexContentItems five
 * at a time by UpdateCollectionViewItems, which the scroll handler calls near the end of the list.
 * NavigateCommand dispatches page events and menu actions by string, and SelviMexItemCommand
 * handles taps inside a post. Both act on the post flagged IsItemSelected. LoadRecent rebuilds the
 * shared preloading list, which the block actions prune and save.
 */
using PELTAVIAAgent.PELTAVIAData;
using RensaTix.Helpers;
using RensaTix.Views.SelviMex;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using DravaRen.Data;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text;
using System.Windows.Input;

namespace RensaTix.ViewModel
{
    public partial class ObroLixSocialFeedManagerViewModel: ObservableObject
    {
        /// <summary>
        /// Shows the edit progress view while a new public post is being saved.
        /// PostPublicSocialFeed sets it when it adds an editor to ContentEditItems and clears it
        /// once that collection is empty again.
        /// </summary>
        [ObservableProperty]
        bool _isContentEditViewEnable = false;

        /// <summary>
        /// Passed by value to each item view model's constructor in LoadRecent, so an item keeps
        /// the width that was current when it was built. It starts as NaN, which is what items
        /// built before the view reports a size receive.
        /// </summary>
        [ObservableProperty]
        double _collectionViewWidth = double.NaN;

        /// <summary>
        /// Same as CollectionViewWidth, for height: each item gets the value current at its
        /// construction, NaN until something sets it.
        /// </summary>
        [ObservableProperty]
        double _collectionViewHeight = double.NaN;

        [ObservableProperty]
        Color _bookItemSpaceColor = Color.FromArgb("#E0E0E0");

        [ObservableProperty]
        int _bookItemSpacing = 8;

        /// <summary>
        /// Set only by LoadSocialFeedData, and only when IsRefreshing is false, so a
        /// pull-to-refresh shows the refresh indicator and not the busy one as well. It is cleared
        /// at the end of every load, including one that threw.
        /// </summary>
        [ObservableProperty]
        bool _isBusy;

        /// <summary>
        /// RefreshCommand sets it to true before awaiting the load and back to false after. The
        /// "Refresh" case of NavigateCommand only clears it, after its reload.
        /// </summary>
        [ObservableProperty]
        bool _isRefreshing;

        [ObservableProperty]
        string _titleText = string.Empty;

        /// <summary>
        /// Opened by the "GoMenu" action. "ResetSocialFeed" and "PostPublicSocialFeed" close it
        /// before doing their work.
        /// </summary>
        [ObservableProperty]
        bool _isMainMenuOpen = false;

        /// <summary>
        /// Opened by a "TimeLineMenu" or "MDXContentTapped" tap on a post whose Name is
        /// BlockSection and Kind is SocialFeedData. Every per-post menu action (ProfileClose,
        /// ReportFeed, RemoveFeed, Share) closes it first.
        /// </summary>
        [ObservableProperty]
        bool _isSelectedItemMenuOpen = false;


        /// <summary>
        /// The visible feed, newest post first. It is created in InitPage, and the scroll handlers
        /// use positions in it as the CollectionView's item indexes. LoadRecent inserts into it by
        /// post time, and the menu actions remove from it.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<SelviMexContentViewItemViewModel> _selviMexContentItems;

        /// <summary>
        /// Set to true the first time NavigatedTo or OnAppearing asks for a load. It is never reset
        /// here, so later appearances load only through a refresh, a user change or the menu.
        /// </summary>
        bool _isLoaded = false;

        /// <summary>
        /// Key of the user whose feed was last loaded. NavigatedTo compares it with the signed-in
        /// user to decide whether a full refresh is needed.
        /// </summary>
        string _loadedUser;

        /// <summary>
        /// Re-entrancy guard for UpdateCollectionViewItems. A call that arrives while another is
        /// moving items returns without doing anything.
        /// </summary>
        bool _iscollectionviewupdating = false;

        /// <summary>
        /// Resolved from the app's service provider in the constructor. Only the "Share" action
        /// reads it, for the current culture name that goes into the shared link.
        /// </summary>
        ILocalizationResourceManager _resourceManager;

        /// <summary>
        /// Pending posts not yet shown. LoadRecent fills it only when the visible feed is empty, in
        /// newest-first order, and UpdateCollectionViewItems drains it from the front. Its Guid
        /// values also serve the duplicate checks in LoadRecent.
        /// </summary>
        ObservableCollection<LazyViewMoel> _collectionlist = new ObservableCollection<LazyViewMoel>();

        /// <summary>
        /// Passed to every item view model and written into every preloaded record as its Locale.
        /// </summary>
        string CurrentLocale;

        /// <summary>
        /// InitPage builds all commands, creates SelviMexContentItems and registers the messenger
        /// handlers. ContentEditItems is assigned after it returns, which works because only the
        /// command bodies read that collection and they run later.
        /// </summary>
        public ObroLixSocialFeedManagerViewModel()
        {
            _resourceManager = IPlatformApplication.Current.Services.GetService<ILocalizationResourceManager>();
            InitPage();
            ContentEditItems = new ObservableCollection<SelviMexContentEditorViewModel>();
        }

        /// <summary>
        /// Editors whose posts are being saved. PostPublicSocialFeed adds one per accepted editor
        /// popup and removes it when the save has finished, whatever the outcome.
        /// </summary>
        public ObservableCollection<SelviMexContentEditorViewModel> ContentEditItems
        {
            get; set;
        }

        /// <summary>
        /// Command form of the playback switch. It starts the centre item's video and stops the
        /// rest on the main thread, but unlike ScrolledEvent it never loads more posts. The work is
        /// queued, so the returned task completes before the switch has run.
        /// </summary>
        [RelayCommand]
        async Task Scrolled(ItemsViewScrolledEventArgs e)
        {
            // 가운데단말의 인덱스를 찾습니다.
            int centervisibleitemindex = e.CenterItemIndex;

            MainThread.BeginInvokeOnMainThread(() =>
            {
                // A negative centre index means no item is centred, and every item keeps its
                // current playback state.
                if (centervisibleitemindex > -1)
                {
                    // 모든 단말들의 IsVideoPlay를 false로 설정합니다.
                    int index = 0;
                    // Exactly one item plays, the one at the centre index, and every other item is
                    // stopped. The index counts positions in SelviMexContentItems, so it
                    // assumes the view shows that collection in the same order.
                    foreach (var item in SelviMexContentItems)
                    {
                        if (index == centervisibleitemindex)
                        {
                            // Only a stopped item is switched on, so an item that is already
                            // playing is not written to again on every scroll event.
                            if (item.IsVideoPlay == false)
                            {
                                item.IsVideoPlay = true;
                            }
                        }
                        else
                        {
                            item.IsVideoPlay = false;
                        }
                        index++;
                    }
                }
            });
        }

        /// <summary>
        /// Called directly by the view on each scroll. It switches playback on the caller's thread
        /// right away and then queues the paging check. Because the method is async void, the
        /// caller cannot await it, and an exception escaping it is not returned to that caller.
        /// </summary>
        public async void ScrolledEvent(ItemsViewScrolledEventArgs e)
        {
            // 가운데단말의 인덱스를 찾습니다.
            int centervisibleitemindex = e.CenterItemIndex;

            if (centervisibleitemindex > -1)
            {
                // 모든 단말들의 IsVideoPlay를 false로 설정합니다.
                int index = 0;
                foreach (var item in SelviMexContentItems)
                {
                    if (index == centervisibleitemindex)
                    {
                        if (item.IsVideoPlay == false)
                        {
                            item.IsVideoPlay = true;
                        }
                    }
                    else
                    {
                        item.IsVideoPlay = false;
                    }
                    index++;
                }
            }


            // The paging check runs later on the shell's dispatcher. The 100 ms wait comes before
            // UpdateCollectionViewItems, whose guard flag drops a call that overlaps one still
            // adding items.
            Shell.Current.Dispatcher.Dispatch(async () =>
            {
                // Fires the next page of up to five pending items when the second-to-last item
                // or one after it becomes the last visible one. For example, with 20 items loaded
                // this happens when LastVisibleItemIndex is 18 or 19, so a fling that skips index
                // 18 still adds them.
                if (e.LastVisibleItemIndex >= SelviMexContentItems.Count - 2)
                {
                    await Task.Delay(100);
                    UpdateCollectionViewItems();
                }
            });
        }

        [RelayCommand]
        async Task NavigatedTo(NavigatedToEventArgs arg)
        {
            // _isLoaded makes the first load happen only once per view model. NavigatedTo and
            // OnAppearing share this flag, so whichever of them runs first triggers the load.
            // The page lives with the shell: after a sign-out, another user's feed is loaded afresh.
            var user = GlobalParameters.Instance.UserEntity?.RowKey;
            // The flag is set before the load is queued, so a second navigation that arrives
            // before the queued load starts does not queue another one.
            if (_isLoaded == false)
            {
                _isLoaded = true;
                MainThread.BeginInvokeOnMainThread(async () => 
                {
                    await LoadSocialFeedData();
                });
            }
            else if (_loadedUser != user)
            {
                // A different signed-in user, or a sign-out after a load, runs the "Refresh" case,
                // which disposes the visible posts and reloads. For example, after user A's feed
                // is loaded and user B then signs in, the keys differ and B's feed replaces A's.
                NavigateCommand.Execute("Refresh");
            }
            // Recorded after every navigation, including the first, so the next NavigatedTo
            // compares against the user seen this time.
            _loadedUser = user;
        }

        /// <summary>
        /// Stops every post's video when the page is left. The loop is queued to the main thread
        /// because it changes bound item properties.
        /// </summary>
        [RelayCommand]
        async Task NavigatedFrom(NavigatedFromEventArgs arg)
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                foreach(var item in SelviMexContentItems)
                {
                    item.IsVideoPlay = false;
                }
            });
        }


        public ICommand RefreshCommand
        {
            get; set;
        }
        public ICommand SelviMexItemCommand
        {
            get; set;
        }

        public ICommand NavigateCommand
        {
            get; set;
        }

        /// <summary>
        /// Built in InitPage. It only queues LoadSocialFeedData, which returns at once if another
        /// load is still running.
        /// </summary>
        public ICommand LoadMoreItemsCommand
        {
            get; set;
        }

        /// <summary>
        /// Builds the commands and the visible collection and registers two messenger handlers.
        /// Each Register is preceded by an Unregister for the same token, because
        /// WeakReferenceMessenger throws if a recipient is registered twice for one message type
        /// and token.
        /// </summary>
        private void InitPage()
        {
            LoadMoreItemsCommand = new Command(() =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await LoadSocialFeedData();
                });
            });

            // IsRefreshing is set before the load, so LoadSocialFeedData does not also raise
            // IsBusy. If another load is already running, the call returns immediately and the
            // indicator clears almost at once.
            RefreshCommand = new Command(() =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    IsRefreshing = true;
                    await LoadSocialFeedData();
                    IsRefreshing = false;
                });
            });


            // Every page event and menu action arrives here as a string. A string that matches no
            // case does nothing, and CanExecute is always true.
            NavigateCommand = new Command<string>(
            async (string param) =>
            {
                switch (param)
                {
                    // The same one-time first load as the NavigatedTo command, but it does not
                    // check whether the signed-in user has changed.
                    case "NavigatedTo":
                        {
                            if (_isLoaded == false)
                            {
                                _isLoaded = true;
                                MainThread.BeginInvokeOnMainThread(async () =>
                                {
                                    await LoadSocialFeedData();
                                });
                            }

                        }
                        break;
                    case "NavigatedFrom":
                        {
                }
                        break;
                    case "OnAppearing":
                        {
                            if (_isLoaded == false)
                            {
                                _isLoaded = true;

                                MainThread.BeginInvokeOnMainThread(async () =>
                                {
                                    await LoadSocialFeedData();
                                });
                            }

                        }
                        break;
                    case "OnDisappearing":
                        {
                }
                        break;
                    // A full reload. Pending entries are dropped, each visible post has its video
                    // stopped and is disposed before the list is cleared, and then the feed is
                    // loaded again. The preloading list is not touched here, because LoadRecent
                    // clears it and refills it when the agent reports new content.
                    case "Refresh":
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                _collectionlist.Clear();
                                foreach (var item in SelviMexContentItems)
                                {
                                    item.IsVideoPlay = false;
                                    item.Dispose();
                                }
                                SelviMexContentItems.Clear();
                                await LoadSocialFeedData();
                                IsRefreshing = false;
                            });
                        }
                        break;
                    case "ProfileClose":
                        {
                            // This case and the "ProfileClose" action of ReportFeed run the same
                            // block sequence. This one asks for confirmation first.
                            IsSelectedItemMenuOpen = false;
                            // Acts on the item marked by IsItemSelected.
                            // GetSelectedSelviMexItemItem sets this flag when the item menu is
                            // opened.
                            var founditem = SelviMexContentItems.FirstOrDefault(s => s.IsItemSelected == true);
                            if (founditem != null)
                            {
                                // Cancelling the confirmation ends the action with nothing
                                // changed.
                                var result = await Shell.Current.DisplayAlert("확인", $"해당 컨텐츠의 소유자를 차단합니다. 진행할까요?", "차단하기", "취소");
                                if (result == true)
                                {
                                    // Looks up the post author's sign-in record by the post's
                                    // UserGuid, fetching only the listed columns. Only RowKey and
                                    // UserName are used afterwards.
                                    VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity collabUserEntity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == founditem.UserGuid, new string[]
                                    {
                            "RowKey",
                            "PartitionKey",
                            "UserName",
                            "UserPhotoThumbnail",
                            "UserID",
                            "ObroLixCode",
                            "Timestamp"
                                    });
                                    // If no sign-in record is found for the author, nothing is
                                    // blocked and no message is shown.
                                    if (collabUserEntity != null)
                                    {
                                        // This is the manager's own list, so the removals below
                                        // change it directly, and the Save after the loop writes
                                        // them out.
                                        List<PreloadingData> currentpreloadingdatalist = PreloadingFeedItemDataManager.Instance.CurrentPreloadingData;
                                        // 차단
                                        var finds = SelviMexContentItems.Where(item => item.UserGuid == collabUserEntity.RowKey).ToList();
                                        if (finds != null && finds.Count > 0)
                                        {
                                            // 전체 컨텐츠 차단 필요 
                                            foreach (var item in finds)
                                            {
                                                var signedInUser = GlobalParameters.Instance.UserEntity;
                                                if (signedInUser != null)
                                                {
                                                    // The feed row's key is the ObjetLinkGuid that
                                                    // LoadRecent copied from the row's RowKey, and the
                                                    // partition is the signed-in user. A post whose row
                                                    // is not found stays in the visible feed.
                                                    var finditem = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.AXIOSMFeedItemDataEntity>(e => e.RowKey == item.ObjetLinkGuid && e.PartitionKey == signedInUser.RowKey);

                                                    // 2. 테이블 업데이트 
                                                    if (finditem != null)
                                                    {
                                                        // LoadRecent skips rows whose Status is Blocked, so
                                                        // the next load does not bring this post back.
                                                        finditem.Status = "Blocked";
                                                        await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync<AXIOSMFeedItemDataEntity>(finditem);
                                                        SelviMexContentItems.Remove(item);
                                                        var foundpreload = currentpreloadingdatalist.FirstOrDefault(s => s.Guid == item.Data.Guid);
                                                        if (foundpreload != null)
                                                        {
                                                            currentpreloadingdatalist.Remove(foundpreload);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                        // 저장 
                                        PreloadingFeedItemDataManager.Instance.Save();

                                        // 내 인증정보 얻기 
                                        var userentity = GlobalParameters.Instance.UserEntity;

                                        // 차단친구 상태 
                                        var blockedentity = new VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity(userentity.RowKey, collabUserEntity.RowKey)
                                        {
                                            Ack = "Request",
                                            Status = "Blocked",
                                        };
                                        // The friend row is read back and set to Blocked only when
                                        // this save reports success.
                                        var result1 = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(blockedentity);
                                        // 모든작업완료 
                                        if (result1 == true)
                                        {
                                            // 양방향 계산 
                                            var frienditem = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity>(e => e.RowKey == collabUserEntity.RowKey && e.PartitionKey == userentity.RowKey);
                                            if (frienditem != null)
                                            {
                                                // 차단 
                                                frienditem.Status = "Blocked";
                                                await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(frienditem);
                                            }
                                        }

                                        // The log payload is a DataItem named BlockUser that
                                        // carries both users' keys and SocialFeed as the place of
                                        // the action. A null JSON string is logged as an empty
                                        // one.
                                        DataItem blockdata = DataItemHelper.BuildDefaultDataItem();
                                        blockdata.Name = "BlockUser";
                                        DataItemHelper.SetString(blockdata, "BlockeduserGuid", collabUserEntity.RowKey);
                                        DataItemHelper.SetString(blockdata, "BlockinguserGuid", userentity.RowKey);
                                        DataItemHelper.SetString(blockdata, "Where", "SocialFeed");


                                        // 추가 로그기록 
                                        await LogHelper.CreateLogWithResult(GlobalParameters.Instance.UserEntity?.RowKey, "Report", "BlockReport", "RensaTix", "ReportSend", JsonDataController.GetJSONStringFromData(blockdata) ?? "");

                                        // The notice is shown whenever the author was found,
                                        // whatever the individual saves returned.
                                        await Shell.Current.DisplayAlert("알림", $"{collabUserEntity.UserName}님의 오브제 피드가 차단되었습니다.", "확인");
                                    }
                                }
                            }
                        }
                        break;
                    // Opens the report popup for the selected post. Only an explicit true result,
                    // not a tap outside the popup, leads to an action, and the popup's view model
                    // reports which action in ReportActionCommand.
                    case "ReportFeed":
                        {
                            IsSelectedItemMenuOpen = false;
                            var founditem = SelviMexContentItems.FirstOrDefault(s => s.IsItemSelected == true);
                            if (founditem != null)
                            {
                                ObroLixSocialPostReportViewModel viewmodel = new ObroLixSocialPostReportViewModel(founditem);

                                var popup = new RensaTix.Views.Common.ObroLixSocialPostReportPopup(viewmodel);
                                // ShowPopupAsync returns an IPopupResult; the pattern match keeps
                                // the checks below from running on any other result.
                                var result = await Shell.Current.ShowPopupAsync<bool>(popup);

                                if (result is IPopupResult<bool> r)
                                {
                                    if (r.WasDismissedByTappingOutsideOfPopup == false)
                                    {
                                        if (r.Result == true)
                                        {
                                            try
                                            {
                                                switch(viewmodel.ReportActionCommand)
                                                {
                                                    // The same block sequence as the top-level
                                                    // "ProfileClose" case, without the confirmation
                                                    // dialog, because the report popup already collected
                                                    // the choice.
                                                    case "ProfileClose":
                                                        {
                                                            VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity collabUserEntity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == founditem.UserGuid, new string[]
                                                            {
                                                 "RowKey",
                                                 "PartitionKey",
                                                 "UserName",
                                                 "UserPhotoThumbnail",
                                                 "UserID",
                                                 "ObroLixCode",
                                                 "Timestamp"
                                                            });
                                                            if (collabUserEntity != null)
                                                            {
                                                                List<PreloadingData> currentpreloadingdatalist = PreloadingFeedItemDataManager.Instance.CurrentPreloadingData;
                                                                // 차단
                                                                var finds = SelviMexContentItems.Where(item => item.UserGuid == collabUserEntity.RowKey).ToList();
                                                                if (finds != null && finds.Count > 0)
                                                                {
                                                                    // 전체 컨텐츠 차단 필요 
                                                                    foreach (var item in finds)
                                                                    {
                                                                        var signedInUser = GlobalParameters.Instance.UserEntity;
                                                                        if (signedInUser != null)
                                                                        {
                                                                            var finditem = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.AXIOSMFeedItemDataEntity>(e => e.RowKey == item.ObjetLinkGuid && e.PartitionKey == signedInUser.RowKey);

                                                                            // 2. 테이블 업데이트 
                                                                            if (finditem != null)
                                                                            {
                                                                                finditem.Status = "Blocked";
                                                                                await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync<AXIOSMFeedItemDataEntity>(finditem);
                                                                                SelviMexContentItems.Remove(item);
                                                                                var foundpreload = currentpreloadingdatalist.FirstOrDefault(s => s.Guid == item.Data.Guid);
                                                                                if (foundpreload != null)
                                                                                {
                                                                                    currentpreloadingdatalist.Remove(foundpreload);
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                                // 저장 
                                                                PreloadingFeedItemDataManager.Instance.Save();

                                                                // 내 인증정보 얻기 
                                                                var userentity = GlobalParameters.Instance.UserEntity;

                                                                // 차단친구 상태 
                                                                var blockedentity = new VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity(userentity.RowKey, collabUserEntity.RowKey)
                                                                {
                                                                    Ack = "Request",
                                                                    Status = "Blocked",
                                                                };
                                                                var result1 = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(blockedentity);
                                                                // 모든작업완료 
                                                                if (result1 == true)
                                                                {
                                                                    // 양방향 계산 
                                                                    var frienditem = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity>(e => e.RowKey == collabUserEntity.RowKey && e.PartitionKey == userentity.RowKey);
                                                                    if (frienditem != null)
                                                                    {
                                                                        // 차단 
                                                                        frienditem.Status = "Blocked";
                                                                        await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(frienditem);
                                                                    }
                                                                }

                                                                DataItem blockdata = DataItemHelper.BuildDefaultDataItem();
                                                                blockdata.Name = "BlockUser";
                                                                DataItemHelper.SetString(blockdata, "BlockeduserGuid", collabUserEntity.RowKey);
                                                                DataItemHelper.SetString(blockdata, "BlockinguserGuid", userentity.RowKey);
                                                                DataItemHelper.SetString(blockdata, "Where", "SocialFeed");

                                                                // 추가 로그기록 
                                                                await LogHelper.CreateLogWithResult(GlobalParameters.Instance.UserEntity?.RowKey, "Report", "BlockReport", "RensaTix", "ReportSend", JsonDataController.GetJSONStringFromData(blockdata) ?? "");

                                                                await Shell.Current.DisplayAlert("알림", $"{collabUserEntity.UserName}님의 오브제 피드가 차단되었습니다.", "확인");
                                                            }
                                                        }
                                                        break;
                                                    // Removes the post from the visible feed only. No
                                                    // table row changes and the preloading list is left
                                                    // alone, so a later load can show the post again.
                                                    case "RemoveSocialObroLix":
                                                        {
                                                            SelviMexContentItems.Remove(founditem);

                                                        }
                                                        break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // An exception from either report action is logged
                                                // and the popup's work stops there. Changes already
                                                // saved stay saved.
                                                LogHelper.CreateLogWithException("ReportFeed", "ObroLixSocialFeedManagerViewModel", ex);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    // Clears the persisted preloading list and both in-memory lists, then reloads.
                    // If the manager has no list, nothing happens apart from closing the menu.
                    case "ResetSocialFeed":
                        {
                            IsMainMenuOpen = false;
                            var currentpreloadingdatalist = PreloadingFeedItemDataManager.Instance.CurrentPreloadingData;
                            if (currentpreloadingdatalist != null)
                            {
                                currentpreloadingdatalist.Clear();
                                PreloadingFeedItemDataManager.Instance.Save();
                                _collectionlist.Clear();
                                SelviMexContentItems.Clear();
                                await LoadSocialFeedData();
                            }
                        }
                        break;
                    // Deletes the selected post from the cloud. Its blobs go first, then its table
                    // row. Only after the row delete reports success does the post leave the feed,
                    // followed by a reload.
                    case "RemoveFeed":
                        {
                            IsSelectedItemMenuOpen = false;
                            var contentitem = SelviMexContentItems.FirstOrDefault(s => s.IsItemSelected == true);
                            if (contentitem != null)
                            {
                                // Deletion is allowed in two cases. One is when the entity's
                                // Author equals the user's key. The other is a public feed post
                                // whose Author is the user. Everything else only shows the
                                // no-permission toast.
                                if (contentitem.CurrentSelviMexDataItemEntity != null && contentitem.CurrentSelviMexDataItemEntity.Author == GlobalParameters.Instance.UserEntity?.RowKey)
                                {
                                    // A post's JSON is stored split across Data and DataMore, so
                                    // the two are joined before parsing.
                                    var olddata = JSONDataController.LoadDataFromJSON<DataItem>(contentitem.CurrentSelviMexDataItemEntity.Data + contentitem.CurrentSelviMexDataItemEntity.DataMore);
                                    // If the JSON does not parse, the blob step is skipped, but
                                    // the table row is still deleted.
                                    if (olddata != null)
                                    {
                                        // 블롭파일 삭제 
                                        await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.RemoveAllDataItemPropertyBlobDataAsync(VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.SelviMexDataContainer, olddata);
                                    }
                                    // 갑으로 삭제 
                                    if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.DeleteTableDataAsync(contentitem.CurrentSelviMexDataItemEntity) == true)
                                    {
                                        SystemMessageHelper.ToastMessage("정상적으로 삭제되었습니다.");
                                        // UI 갱신 
                                        SelviMexContentItems.Remove(contentitem);

                                        await LoadSocialFeedData();
                                    }

                                }
                                else if (contentitem.CurrentSelviMexDataItemEntity?.PartitionKey == "PublicObroLixFeed" && contentitem.CurrentSelviMexDataItemEntity?.Author == GlobalParameters.Instance.UserEntity?.RowKey)
                                {
                                    var olddata = JSONDataController.LoadDataFromJSON<DataItem>(contentitem.CurrentSelviMexDataItemEntity.Data + contentitem.CurrentSelviMexDataItemEntity.DataMore);
                                    if (olddata != null)
                                    {
                                        // 블롭파일 삭제 
                                        await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.RemoveAllDataItemPropertyBlobDataAsync(VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.SelviMexDataContainer, olddata);
                                    }
                                    // 갑으로 삭제 
                                    if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.DeleteTableDataAsync(contentitem.CurrentSelviMexDataItemEntity) == true)
                                    {
                                        SystemMessageHelper.ToastMessage("정상적으로 삭제되었습니다.");
                                        // UI 갱신 
                                        SelviMexContentItems.Remove(contentitem);

                                        await LoadSocialFeedData();
                                    }
                                }
                                else
                                {
                                    // Shown for any post that fails the author checks, including
                                    // one with no CurrentSelviMexDataItemEntity.
                                    SystemMessageHelper.ToastMessage("삭제 권한이 없습니다.");
                                }

                            }
                        }
                        break;
                    case "Share":
                        {
                            IsSelectedItemMenuOpen = false;
                            // 포함된 방식 
                            var founditem = SelviMexContentItems.FirstOrDefault(s => s.IsItemSelected == true);
                            if (founditem != null)
                            {
                                // The shared link carries the post's row key and the current UI
                                // culture name, for example "ko-KR".
                                await ShareFeedItem(founditem, _resourceManager.CurrentCulture.Name);
                            }
                        }
                        break;
                    // Opens a basic editor for a new public post, with the advanced components and
                    // timeline editing turned off. After an explicit true result it saves the
                    // content through the task queue, writes a post row to the public partition
                    // and reloads the feed.
                    case "PostPublicSocialFeed":
                        {
                            var editcontentviewmodel = new SelviMexContentEditorViewModel(SelviMexKindEnum.SocialStoryBook, null);

                            editcontentviewmodel.IsAdvancedEditComponetVisible = false;
                            editcontentviewmodel.IsAdvancedEditComponetEnable = false;
                            editcontentviewmodel.IsTimelineEditingMode = false;

                            IsMainMenuOpen = false;
                            var editor = new RensaTix.Views.SelviMex.SelviMexObjetSocialContentEditorPopup(editcontentviewmodel);
                            var result = await Shell.Current.ShowPopupAsync<bool>(editor);

                            if (result is IPopupResult<bool> r)
                            {
                                if (r.WasDismissedByTappingOutsideOfPopup == false)
                                {
                                    if (r.Result == true)
                                    {
                                        // Keeping the editor in ContentEditItems shows the edit
                                        // progress view while the queued save runs.
                                        ContentEditItems.Add(editcontentviewmodel);
                                        if (ContentEditItems.Count > 0)
                                        {
                                            IsContentEditViewEnable = true;
                                        }
                                        await Task.Delay(500);


                                        // The save runs through the shared task queue, so it waits
                                        // behind any earlier queued work. Inside, SaveAsync runs
                                        // on the main thread with a fresh DataItem whose key is an
                                        // upper-case GUID and whose EditingMode is Social. The
                                        // tuple it returns carries result, status and newdataitem.
                                        var results = await MainTaskQueueHelper.Instance.Enqueue(async () =>
                                        {
                                            DataItem newdata = DataItemHelper.BuildDefaultDataItem(Guid.NewGuid().ToString().ToUpper(),"SocialFeedData");
                                            DataItemHelper.SetString(newdata, "Document.EditingMode", "Social");
                                            var result = await MainThread.InvokeOnMainThreadAsync(async () =>
                                            {
                                                return await editcontentviewmodel.SaveAsync(newdata);
                                            });

                                            return result;
                                        });


                                        if (results.result == true)
                                        {
                                            // A successful save with any status other than "Add"
                                            // posts nothing and shows no message. The editor is
                                            // still removed below.
                                            if (results.status == "Add")
                                            {
                                                // New public posts go into the
                                                // PublicObroLixFeed partition with the current
                                                // user as Author. RemoveFeed checks exactly these
                                                // values when it decides whether the user may delete
                                                // the post.
                                                var olddata = new SelviMexDataItemEntity(Guid.NewGuid().ToString().ToUpper(), "PublicObroLixFeed")
                                                {
                                                    RecordTimestamp = DateTimeOffset.UtcNow,
                                                    Section = "BlockSection",
                                                    Kind = "SocialFeedData",
                                                    Data = JsonDataController.GetJSONStringFromData(results.newdataitem),
                                                    DataMode = "Social",
                                                    Author = GlobalParameters.Instance.UserEntity?.RowKey,
                                                };

                                                // If the row save fails, there is no toast and no
                                                // reload. The saved content stays wherever SaveAsync
                                                // wrote it.
                                                var saveresult = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(olddata);
                                                if (saveresult == true)
                                                {
                                                    SystemMessageHelper.ToastMessage("정상적으로 게시되었습니다.");

                                                    await LoadSocialFeedData();
                                                }

                                            }
                                        }
                                        else
                                        {
                                            SystemMessageHelper.ToastMessage("게시중 문제가 발생했습니다.");
                                        }
                                        // The editor is removed on every path that got this far,
                                        // so the progress view hides once the last pending post is
                                        // done.
                                        ContentEditItems.Remove(editcontentviewmodel);

                                        if (ContentEditItems.Count == 0)
                                        {
                                            IsContentEditViewEnable = false;
                                        }
                                    }
                                }
                            }
                        }
                        break;
                    case "GoMenu":
                        {
                            IsMainMenuOpen = true;
                        }
                        break;
                    // Clears the visible feed and sends an ExitPage request. The token is this
                    // view model's hash code as a string, so only a recipient registered with
                    // exactly that token gets it.
                    case "ExitPage":
                        {
                            // UI 갱신 
                            SelviMexContentItems.Clear();
                            ViewActionMessage msg = new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }, null);
                            WeakReferenceMessenger.Default.Send(msg, this.GetHashCode() + "");

                        }
                        break;
                }
            }, (string arg) => true);

            // Handles taps raised by the post views, which each receive this command when
            // LoadRecent builds them. Param.Guid names the post, and for FeedItemSelect,
            // CommandSubParam names the element inside it.
            SelviMexItemCommand = new Command<CommandParamData>(
            async (CommandParamData param) =>
            {
                // Any exception ends the tap silently; nothing is logged or shown.
                try
                {
                    // FeedItemSelect opens a single media item or link inside a post. Every other
                    // command first selects the post through GetSelectedSelviMexItemItem.
                    if (param.CommandParam == "FeedItemSelect")
                    {
                        // Finds the post by its Guid, then the tapped element inside it by the
                        // element's data Guid. If either is missing, the tap does nothing.
                        var contentitem = SelviMexContentItems.FirstOrDefault(s => s.Guid == param.Guid);
                        if (contentitem != null)
                        {
                            var feeditem = contentitem.PELTAVIASocialFeedDataItemList.FirstOrDefault(s => s.Data.Guid == param.CommandSubParam);
                            if (feeditem != null)
                            {
                                switch (feeditem.Kind)
                                {
                                    // Images and videos open in MediaViewerManager. The
                                    // ShellShareData carries the tapped element as SelectedData
                                    // and the whole post as Data, so the viewer gets the element
                                    // together with its post.
                                    case "Image":
                                        {
                                            ShellShareData sharedata = new ShellShareData()
                                            {
                                                Guid = feeditem.Data.Guid,
                                                Kind = "OpenImageList",
                                                Param = "FomSelviMex",
                                                SelectedData = feeditem.Data,
                                                Data = contentitem.Data,
                                                Option = "//ObroLixFeed"
                                            };
                                            var navigationparameter = new ShellNavigationQueryParameters
                                            {
                                                { "CurrentShellShareData", sharedata }
                                            };
                                            await Shell.Current.GoToAsync("MediaViewerManager", true, navigationparameter);
                                        }
                                        break;
                                    case "Video":
                                        {
                                            ShellShareData sharedata = new ShellShareData()
                                            {
                                                Guid = feeditem.Data.Guid,
                                                Kind = "OpenVideo",
                                                Param = "FomSelviMex",
                                                SelectedData = feeditem.Data,
                                                Data = contentitem.Data,
                                                Option = "//ObroLixFeed"
                                            };
                                            var navigationparameter = new ShellNavigationQueryParameters
                                            {
                                                { "CurrentShellShareData", sharedata }
                                            };
                                            await Shell.Current.GoToAsync("MediaViewerManager", true, navigationparameter);
                                        }
                                        break;
                                    case "WebUrl":
                                        {
                                            // The browser page is a single shared instance. Its
                                            // parameters are set before it is pushed, so the page
                                            // shows the element that was tapped last.
                                            var webpage = RensaTix.Views.Common.WebBrowserViewPage.Instance;
                                            webpage.SetParam(feeditem.Data);
                                            await Shell.Current.Navigation.PushModalAsync(webpage, false);
                                        }
                                        break;
                                    case "ObroLix":
                                        {
                                            // A linked item is opened by its sub-kind. SelviMex
                                            // opens a book page and ObroLix opens the collection
                                            // tab. Any other sub-kind, or an empty link key, does
                                            // nothing.
                                            switch (DataItemHelper.GetString(feeditem.Data, "SocialFeedData.ObroLixKind"))
                                            {
                                                case "SelviMex":
                                                    {
                                                        string guid = DataItemHelper.GetString(feeditem.Data, "SocialFeedData.ObroLixGuid");
                                                        if (string.IsNullOrEmpty(guid))
                                                        {
                                                            // This break leaves only the inner switch, so an
                                                            // empty key simply ends the tap.
                                                            break;
                                                        }
                                                        var selvimexentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == guid);
                                                        if (selvimexentity != null)
                                                        {
                                                            // A read event is sent without waiting for it, then
                                                            // the book is recorded in the local history before
                                                            // navigation.
                                                            PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", selvimexentity?.RowKey, selvimexentity?.RowKey, GlobalParameters.Instance.UserEntity?.RowKey);

                                                            // 열람 기록 저장 
                                                            var historydata = LocalStorageController.Instance.GetHistoryDataItem();
                                                            var historycollection = LocalStorageController.Instance.GetDataItem(historydata, "SelviMexHistoryCollection");
                                                            // A book already in the history only gets its
                                                            // LastAccessDate refreshed in place. A new one is
                                                            // inserted at index 0, so the newest entry is first.
                                                            // The "O" format keeps the full offset timestamp so
                                                            // it can be parsed back.
                                                            var founditem = historycollection.Items.Where(e => e.Guid == guid).FirstOrDefault();
                                                            if (founditem != null)
                                                            {
                                                                DataItemHelper.SetString(founditem, "LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                                            }
                                                            else
                                                            {
                                                                var historyitem = DataItemHelper.BuildDefaultDataItem(guid, "SelviMexHistoryItem");
                                                                DataItemHelper.SetString(historyitem, "LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                                                if (historycollection.Items.Count > 0)
                                                                {
                                                                    historycollection.Items.Insert(0, historyitem);
                                                                }
                                                                else
                                                                {
                                                                    historycollection.Items.Add(historyitem);
                                                                }
                                                            }
                                                            LocalStorageController.Instance.SaveHistoryDataItem();

                                                            // MAUI wraps a ShellContent added to Shell.Items in
                                                            // an implicit item whose route carries the IMPL_
                                                            // prefix. That is why the lookup uses the prefix
                                                            // while the new content's route is the bare row key.
                                                            // Each book is added only once.
                                                            if (Shell.Current.Items.FirstOrDefault(s => s.Route == "IMPL_" + selvimexentity?.RowKey) == null)
                                                            {
                                                                var shellcontent = new ShellContent()
                                                                {
                                                                    ContentTemplate = new DataTemplate(() => new RensaTix.Views.SelviMex.SelviMexContentManager()),
                                                                    Route = selvimexentity?.RowKey
                                                                };
                                                                Shell.Current.Items.Add(shellcontent);
                                                                await Task.Delay(500);
                                                            }

                                                            ShellShareData sharedata = new ShellShareData()
                                                            {
                                                                Guid = selvimexentity?.RowKey,
                                                                Kind = "OpenSelviMex",
                                                                Param = "Link",
                                                                Data = selvimexentity,
                                                                Option = "//ObroLixFeed"
                                                            };
                                                            var navigationparameter = new ShellNavigationQueryParameters
                                                            {
                                                                { "CurrentShellShareData", sharedata }
                                                            };
                                                            // Absolute navigation to the book's own route, which
                                                            // the block above guarantees exists.
                                                            await Shell.Current.GoToAsync("//" + selvimexentity?.RowKey, true, navigationparameter);
                                                        }
                                                    }
                                                    break;
                                                case "ObroLix":
                                                    {
                                                        string guid = DataItemHelper.GetString(feeditem.Data, "SocialFeedData.ObroLixGuid");
                                                        if (string.IsNullOrEmpty(guid))
                                                        {
                                                            break;
                                                        }
                                                        // A linked collection item is looked up by its key
                                                        // and opened in the MainTab/ObroLixCollection tab.
                                                        // If the key matches no row, nothing happens.
                                                        var objetentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == guid);
                                                        if (objetentity != null)
                                                        {
                                                            ShellShareData sharedata = new ShellShareData()
                                                            {
                                                                Guid = objetentity.RowKey,
                                                                Kind = "ObroLix",
                                                                Data = objetentity,
                                                                Option = "//ObroLixFeed"
                                                            };
                                                            var navigationparameter = new ShellNavigationQueryParameters
                                                            {
                                                                { "CurrentShellShareData", sharedata }
                                                            };
                                                            await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, navigationparameter);
                                                        }
                                                    }
                                                    break;
                                            }
                                        }
                                        break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // Flags the tapped post as the selected one, which the menu actions in
                        // NavigateCommand later look up. If no post matches, the tap does nothing.
                        var selecteditem = GetSelectedSelviMexItemItem(param.Guid);
                        if (selecteditem != null)
                        {
                            switch (param.CommandParam)
                            {
                                case "Interest":
                                    {
                                        var reactionviewmodel = new SelviMexReactionViewModel(selecteditem);
                                        var reactionpopup = new RensaTix.Views.SelviMex.SelviMexReactionsManagerPopup(reactionviewmodel);
                                        var result = await Application.Current.MainPage.ShowPopupAsync<bool>(reactionpopup);
                                        // A reaction is saved only when the popup returned true
                                        // and was not dismissed by tapping outside. The reaction
                                        // is stored under the post owner's key (a public post, which
                                        // has no owner book, under its own row), with the current
                                        // user as OwnerGuid.
                                        if (result.WasDismissedByTappingOutsideOfPopup == false && result.Result == true)
                                        {
                                            var userentity = GlobalParameters.Instance.UserEntity;
                                            // The reaction row's partition comes from
                                            // OwnerOf(selecteditem), and its row key is a fresh
                                            // upper-case GUID. The save result is not checked
                                            // before the band is refreshed.
                                            var reactionentity = new ObroLixCommentDataEntity(Guid.NewGuid().ToString().ToUpper(), OwnerOf(selecteditem).RowKey)
                                            {
                                                ObjetKind = "SelviMex",
                                                Kind = "Reaction",
                                                ItemGuid = selecteditem.Guid,
                                                OwnerGuid = userentity.RowKey,
                                                Data = reactionviewmodel.ReactionKind,
                                                ParentCommentGuid = "Root"
                                            };
                                            await ObroLixServiceManager.Instance.SaveTableDataAsync(reactionentity);
                                            selecteditem.UpdateBottomBandStatus();
                                        }
                                    }
                                    break;
                                case "Comment":
                                    {
                                        // The comment popup works against the same owner row as
                                        // reactions. The band is refreshed after the popup closes,
                                        // however it was closed.
                                        var commentpopup = new RensaTix.Views.SelviMex.SelviMexCommentManagerPopup(new SelviMexCommentViewModel(OwnerOf(selecteditem), selecteditem));
                                        await Shell.Current.ShowPopupAsync<bool>(commentpopup);
                                        selecteditem.UpdateBottomBandStatus();
                                    }
                                    break;
                                case "Share":
                                    // The band's share: the post menu's share, of the post just selected.
                                    NavigateCommand.Execute("Share");
                                    break;
                                case "TimeLineMenu":
                                case "MDXContentTapped":
                                    {
                                        // Only social block posts open the post menu. Other posts
                                        // are still flagged as selected, but no menu appears.
                                        if (selecteditem.Name == "BlockSection" && selecteditem.Kind == "SocialFeedData")
                                        {
                                            IsSelectedItemMenuOpen = true;
                                        }
                                    }
                                    break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }, (CommandParamData arg) => true);

            // Created after the commands, because the messenger handlers and every later load
            // assume it exists.
            SelviMexContentItems = new ObservableCollection<SelviMexContentViewItemViewModel>();

            WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, "GlobalMessage");
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // A Sleep message stops every post's video.
                    if (m.Command == "Sleep")
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            foreach (var item in SelviMexContentItems)
                            {
                                item.IsVideoPlay = false;
                            }
                        });
                    }
                });
            });

            WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, "SystemUIEvents");
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "SystemUIEvents", (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    // The wheel delta is only traced. m.Data must hold a boxed int, or the cast
                    // throws on the main thread.
                    if (m.Command == "OnPointerWheelChanged")
                    {
                        int delta = (int)m.Data;
                        Trace.WriteLine($" SystemUIEvents delta = {delta}");
                    }
                });
            });
        }

        /// <summary>A feed item's link through the share sheet: the post menu's share, and the social book band's.</summary>
        internal static Task ShareFeedItem(SelviMexContentViewItemViewModel item, string locale) =>
            Share.RequestAsync(new ShareTextRequest
            {
                Uri = $"http://www.sharedfeed.example/feeditem?itemguid={item.CurrentSelviMexDataItemEntity?.RowKey}&locale={locale}",
                Title = "오브제 피드 공유하기"
            });

        // A post's owner book; a public post has none, so its reactions and comments stand under its own row.
        static SelviMexDataEntity OwnerOf(SelviMexContentViewItemViewModel item) =>
            item.OwnerEntity ?? new SelviMexDataEntity { RowKey = item.CurrentSelviMexDataItemEntity.RowKey };

        /// <summary>
        /// Makes exactly the matching posts selected and clears the flag on all others, so later
        /// menu actions find at most one flagged post. If several posts share the Guid, all are
        /// flagged and the last one is returned. A null guid matches posts whose Guid is null,
        /// because string.Equals treats two nulls as equal.
        /// </summary>
        private SelviMexContentViewItemViewModel GetSelectedSelviMexItemItem(string guid)
        {
            SelviMexContentViewItemViewModel selecteditem = null;
            foreach (var item in SelviMexContentItems)
            {
                if (string.Equals(item.Guid, guid))
                {
                    item.IsItemSelected = true;
                    selecteditem = item;
                }
                else
                {
                    item.IsItemSelected = false;
                }
            }
            return selecteditem;
        }

        /// <summary>
        /// Start of the load window: now minus five calendar months. LoadRecent keeps only rows
        /// whose RecordTimestamp is later than this.
        /// </summary>
        public async Task<DateTimeOffset> PreLoadingData()
        {
            DateTimeOffset maxdate = DateTimeOffset.UtcNow.AddMonths(-5);
            return maxdate;
        }

        /// <summary>
        /// A pending feed entry. Guid lets LoadRecent skip posts already pending. The Lazy wraps a
        /// view model that LoadRecent has already built, so reading Value returns that instance.
        /// </summary>
        public class LazyViewMoel
        {
            public string Guid { get; set; }
            public Lazy<SelviMexContentViewItemViewModel> ViewModel { get; set; }
            public DateTimeOffset Date { get; set; }
        }
        /// <summary>
        /// 최후의 수단으로  이벤트에서 직접갱신 ... 
        /// </summary>
        private void UpdateCollectionViewItems()
        {
            try
            {
                // The flag is set before items move and cleared on both the normal and the
                // exception path, so a failure cannot leave the feed stuck.
                if (_iscollectionviewupdating == true)
                {
                    return;
                }
                _iscollectionviewupdating = true;
                // 컬랙션뷰 실시간 동기화 업데이트 
                if (_collectionlist.Count > 0)
                {
                    // Takes up to five entries from a snapshot, so removing from _collectionlist
                    // inside the loop does not change the sequence being enumerated. For example,
                    // with 12 pending, calls move 5, then 5, then the last 2, keeping newest-first
                    // order.
                    var itemsToInsert = _collectionlist.ToList().Take(5);

                    if (itemsToInsert.Any())
                    {
                        foreach (var item in itemsToInsert)
                        {
                            SelviMexContentViewItemViewModel view = item.ViewModel.Value;
                            SelviMexContentItems.Add(view);
                            _collectionlist.Remove(item);
                        }
                    }
                }
                _iscollectionviewupdating = false;
            }
            catch(global::System.Exception ex)
            {
                _iscollectionviewupdating = false;
                LogHelper.CreateLogWithException("ObroLixSocialFeedManagerViewModel", "UpdateCollectionViewItems", ex);
            }
        }

        #region Social
        /// <summary>
        /// Guard against overlapping loads. LoadSocialFeedData returns at once while it is set, so
        /// a second caller gets no load of its own.
        /// </summary>
        bool _isLoading = false;

        /// <summary>
        /// Reads the signed-in user's feed rows newer than maxdate, newest first. Each row is
        /// joined with its content row and turned into a post view. The preloading list is rebuilt
        /// from scratch, and each entry records what is needed to rebuild that post later.
        /// </summary>
        async Task LoadRecent(DateTimeOffset maxdate)
        {
            try
            {
                // 간략 정보 가져오기 
                var signedInUser = GlobalParameters.Instance.UserEntity;
                if (signedInUser != null)
                {
                    // All of the user's feed rows in the window are fetched in one query and then
                    // sorted, because the order has to be newest first.
                    var results = await ObroLixServiceManager.Instance.GetTableDataAsync<AXIOSMFeedItemDataEntity>(e => e.PartitionKey == signedInUser.RowKey && e.RecordTimestamp > maxdate).ToListAsync();
                    // 내림차순 으로 정렬 
                    results = results.OrderByDescending(e => e.RecordTimestamp).ToList();
                    // 포함되지 않은것 검사 
                    List<string> addedguid = new List<string>();


                    var currentpreloadingdatalist = PreloadingFeedItemDataManager.Instance.CurrentPreloadingData;
                    if (currentpreloadingdatalist != null)
                    {
                        // The preloading list is cleared before the loop, so after this pass it
                        // holds only the rows accepted by this pass.
                        currentpreloadingdatalist.Clear();

                        foreach (var item in results)
                        {
                            // 가장마지막 데이터 기준
                            var contentitem = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.RowKey == item.RowKey);
                            // Rows with no content or a Blocked status are skipped. Only the kinds
                            // MyObjet, FollowObjet and PublicFeedItem are handled, and any other
                            // kind is ignored.
                            if (contentitem != null && item.Status != "Blocked")
                            {
                                switch (item.Kind)
                                {
                                    case "MyObjet":
                                        {
                                            // If the joined JSON does not parse, loaddata is null
                                            // and the Guid read below throws. The catch at the end
                                            // of this method then logs it, and the rest of the
                                            // pass is abandoned.
                                            DataItem? loaddata = JsonDataController.LoadDataFromJSON<DataItem>(contentitem.Data + contentitem.DataMore);
                                            // 중복 방지 
                                            if(SelviMexContentItems.FirstOrDefault(e=>e.Data.Guid == loaddata.Guid) != null 
                                                || _collectionlist.FirstOrDefault(e=>e.Guid == loaddata.Guid) != null)
                                            {
                                                continue;
                                            }
                                            // 작성자 고유키 저장된 상태 
                                            var author = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == item.ItemLinkGuid && e.BookKind == "Social");
                                            // A view model built in "View" mode, with this command
                                            // for taps and the current size. The user's own posts
                                            // are always labelled with the private label and key
                                            // icon.
                                            SelviMexContentViewItemViewModel view = new SelviMexContentViewItemViewModel(CurrentLocale, contentitem.Section, contentitem.Kind, loaddata, SelviMexItemCommand, "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                            {
                                                OwnerEntity = author,
                                                CurrentSelviMexDataItemEntity = contentitem,
                                                Timestamp = contentitem.RecordTimestamp,
                                                AuthMode = "나만",
                                                AuthModeIcon = "key_b_90.png",
                                                ObjetGuid = item.ObjetGuid,
                                                ObjetItemGuid = item.ObjetItemGuid,
                                                ObjetLinkGuid = item.RowKey,
                                                ObjetLinkItemGuid = item.ItemLinkGuid,
                                            };

                                            // Pending items go to _collectionlist only while the
                                            // visible feed is empty, which is the first load. Once
                                            // the feed holds anything, each new item is inserted
                                            // straight into it (the feed is newest first). It goes
                                            // after the last existing item whose stored post time is equal
                                            // or later. If no such item exists, it goes at index 0.
                                            if (SelviMexContentItems.Count > 0)
                                            {
                                                // This search relies on the visible list's order. If
                                                // the order of SelviMexContentItems changes,
                                                // this insertion point changes with it.
                                                var searchview = SelviMexContentItems.LastOrDefault(e => (e.CurrentSelviMexDataItemEntity?.RecordTimestamp ?? e.Timestamp) >= contentitem.RecordTimestamp);
                                                if (searchview != null)
                                                {
                                                    // Worked example: visible post times 30, 20, 10. A
                                                    // new post at 15 finds 20 as the last entry at or
                                                    // after it (index 1) and goes in at 2, giving 30,
                                                    // 20, 15, 10. A post at 20 goes after the existing
                                                    // 20, and a post at 40 finds nothing and goes to
                                                    // index 0.
                                                    SelviMexContentItems.Insert(SelviMexContentItems.IndexOf(searchview) + 1, view);
                                                }
                                                else
                                                {
                                                    // 맨처음에 추가 
                                                    SelviMexContentItems.Insert(0, view);
                                                }
                                            }
                                            else
                                            {
                                                // Pending entries keep the post time in Date. They
                                                // stay hidden until UpdateCollectionViewItems moves
                                                // them.
                                                _collectionlist.Add(new LazyViewMoel() { Guid = loaddata.Guid, ViewModel = new Lazy<SelviMexContentViewItemViewModel>(() => view), Date = contentitem.RecordTimestamp });
                                            }

                                            {
                                                // The preloaded record serialises everything the
                                                // view was built from, including the parsed data,
                                                // both entities, the locale and the access label,
                                                // with the post time in round-trip "O" format in
                                                // both Timestamp and LastDate.
                                                PreloadingData loadingdata = new PreloadingData() { Guid = loaddata.Guid, Type = nameof(FeedItemDataItemModelData), Data = JsonDataController.GetJSONStringFromData(new FeedItemDataItemModelData()
                                                {
                                                    Guid = loaddata.Guid,
                                                    ItemKind = item.Kind,
                                                    Kind = contentitem.Kind,
                                                    Section = contentitem.Section,
                                                    ObjetGuid = item.ObjetGuid,
                                                    ObjetItemGuid = item.ObjetItemGuid,
                                                    ObjeLinkGuid = item.RowKey,
                                                    ObjeLinkItemGuid = item.ItemLinkGuid,
                                                    Data = loaddata,
                                                    Timestamp = contentitem.RecordTimestamp.ToString("O"),
                                                    CurrentSelviMexDataEntity = author,
                                                    CurrentSelviMexDataItemEntity = contentitem,
                                                    Locale = CurrentLocale,
                                                    AuthMode = "나만",
                                                    AuthModeIcon = "key_b_90.png",
                                                }), LastDate = contentitem.RecordTimestamp.ToString("O") };
                                                // 중복방지 
                                                if (currentpreloadingdatalist.FirstOrDefault(e => e.Guid == loaddata.Guid) == null)
                                                {
                                                    currentpreloadingdatalist.Add(loadingdata);
                                                    addedguid.Add(loaddata.Guid);
                                                }
                                            }
                                        }
                                        break;
                                    // A followed post needs its author book. Here the author is
                                    // looked up before the duplicate check, unlike MyObjet, so
                                    // even a duplicate row costs that lookup.
                                    case "FollowObjet":
                                        {
                                            // 작성자 고유키 저장된 상태 
                                            var author = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == item.ItemLinkGuid && e.BookKind == "Social");
                                            // A followed post whose book is gone, or is no Social
                                            // book, has no author to read; the row is skipped.
                                            if (author == null)
                                            {
                                                continue;
                                            }
                                            string authmode;
                                            string authmodeicon;
                                            // The book's AccessLevel picks the label and icon,
                                            // public, friends-only or private. Any unknown or null
                                            // level gets the private ones.
                                            switch (author.AccessLevel)
                                            {
                                                case "PublicAuth":
                                                    {
                                                        authmode = "공개";
                                                        authmodeicon = "earth_b_100.png";
                                                        break;
                                                    }
                                                case "PrivateAuth":
                                                    {
                                                        authmode = "나만";
                                                        authmodeicon = "key_b_90.png";
                                                        break;
                                                    }
                                                case "MemberOnlyAuth":
                                                    {
                                                        authmode = "친구만";
                                                        authmodeicon = "fr_b_96.png";

                                                        break;
                                                    }
                                                default:
                                                    {
                                                        authmode = "나만";
                                                        authmodeicon = "key_b_90.png";
                                                        break;
                                                    }
                                            }


                                            // The same join, parse and duplicate check as for the
                                            // user's own posts.
                                            DataItem? loaddata = JsonDataController.LoadDataFromJSON<DataItem>(contentitem.Data + contentitem.DataMore);
                                            // 중복 방지 
                                            if (SelviMexContentItems.FirstOrDefault(e => e.Data.Guid == loaddata.Guid) != null
                                                || _collectionlist.FirstOrDefault(e => e.Guid == loaddata.Guid) != null)
                                            {
                                                continue;
                                            }

                                            SelviMexContentViewItemViewModel view = new SelviMexContentViewItemViewModel(CurrentLocale, contentitem.Section, contentitem.Kind, loaddata, SelviMexItemCommand, "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                            {
                                                OwnerEntity = author,
                                                CurrentSelviMexDataItemEntity = contentitem,
                                                Timestamp = contentitem.RecordTimestamp,
                                                AuthMode = authmode,
                                                AuthModeIcon = authmodeicon,
                                                ObjetGuid = item.ObjetGuid,
                                                ObjetItemGuid = item.ObjetItemGuid,
                                                ObjetLinkGuid = item.RowKey,
                                                ObjetLinkItemGuid = item.ItemLinkGuid,
                                            };

                                            if (SelviMexContentItems.Count > 0)
                                            {
                                                var searchview = SelviMexContentItems.LastOrDefault(e => (e.CurrentSelviMexDataItemEntity?.RecordTimestamp ?? e.Timestamp) >= contentitem.RecordTimestamp);
                                                if (searchview != null)
                                                {
                                                    SelviMexContentItems.Insert(SelviMexContentItems.IndexOf(searchview) + 1, view);
                                                }
                                                else
                                                {
                                                    // 맨처음에 추가 
                                                    SelviMexContentItems.Insert(0, view);
                                                }
                                            }
                                            else
                                            {
                                                _collectionlist.Add(new LazyViewMoel() { Guid = loaddata.Guid, ViewModel = new Lazy<SelviMexContentViewItemViewModel>(() => view), Date = contentitem.RecordTimestamp });
                                            }


                                            {
                                                PreloadingData loadingdata = new PreloadingData() { Guid = loaddata.Guid, Type = nameof(FeedItemDataItemModelData), Data = JsonDataController.GetJSONStringFromData(new FeedItemDataItemModelData()
                                                {
                                                    Guid = loaddata.Guid,
                                                    ItemKind = item.Kind,
                                                    Kind = contentitem.Kind,
                                                    Section = contentitem.Section,
                                                    ObjetGuid = item.ObjetGuid,
                                                    ObjetItemGuid = item.ObjetItemGuid,
                                                    ObjeLinkGuid = item.RowKey,
                                                    ObjeLinkItemGuid = item.ItemLinkGuid,
                                                    Data = loaddata,
                                                    Timestamp = contentitem.RecordTimestamp.ToString("O"),
                                                    CurrentSelviMexDataEntity = author,
                                                    CurrentSelviMexDataItemEntity = contentitem,
                                                    Locale = CurrentLocale,
                                                    AuthMode = authmode,
                                                    AuthModeIcon = authmodeicon,
                                                }), LastDate = contentitem.RecordTimestamp.ToString("O") };
                                                if (currentpreloadingdatalist.FirstOrDefault(e => e.Guid == loaddata.Guid) == null)
                                                {
                                                    currentpreloadingdatalist.Add(loadingdata);

                                                    addedguid.Add(loaddata.Guid);
                                                }
                                            }
                                        }
                                        break;
                                    // Public feed posts are always labelled public and carry no
                                    // OwnerEntity, so their reactions and comments stand under the
                                    // post's own row.
                                    case "PublicFeedItem":
                                        {
                                            DataItem? loaddata = JsonDataController.LoadDataFromJSON<DataItem>(contentitem.Data + contentitem.DataMore);
                                            // 중복 방지 
                                            if (SelviMexContentItems.FirstOrDefault(e => e.Data.Guid == loaddata.Guid) != null
                                                || _collectionlist.FirstOrDefault(e => e.Guid == loaddata.Guid) != null)
                                            {
                                                continue;
                                            }

                                            // Public feed items have no OwnerEntity, so the
                                            // preloaded record below also stores a null
                                            // CurrentSelviMexDataEntity.
                                            SelviMexContentViewItemViewModel view = new SelviMexContentViewItemViewModel(CurrentLocale, contentitem.Section, contentitem.Kind, loaddata, SelviMexItemCommand, "View", ObroLixServiceManager.SelviMexDataContainer, null, CollectionViewWidth, CollectionViewHeight)
                                            {
                                                CurrentSelviMexDataItemEntity = contentitem,
                                                Timestamp = contentitem.RecordTimestamp,
                                                AuthMode = "공개",
                                                AuthModeIcon = "earth_b_100.png",
                                                ObjetGuid = item.ObjetGuid,
                                                ObjetItemGuid = item.ObjetItemGuid,
                                                ObjetLinkGuid = item.RowKey,
                                                ObjetLinkItemGuid = item.ItemLinkGuid,
                                            };

                                            if (SelviMexContentItems.Count > 0)
                                            {
                                                var searchview = SelviMexContentItems.LastOrDefault(e => (e.CurrentSelviMexDataItemEntity?.RecordTimestamp ?? e.Timestamp) >= contentitem.RecordTimestamp);
                                                if (searchview != null)
                                                {
                                                    SelviMexContentItems.Insert(SelviMexContentItems.IndexOf(searchview) + 1, view);
                                                }
                                                else
                                                {
                                                    // 맨처음에 추가 
                                                    SelviMexContentItems.Insert(0, view);
                                                }
                                            }
                                            else
                                            {
                                                _collectionlist.Add(new LazyViewMoel() { Guid = loaddata.Guid, ViewModel = new Lazy<SelviMexContentViewItemViewModel>(() => view), Date = contentitem.RecordTimestamp });
                                            }

                                            {
                                                PreloadingData loadingdata = new PreloadingData() { Guid = loaddata.Guid, Type = nameof(FeedItemDataItemModelData), Data = JsonDataController.GetJSONStringFromData(new FeedItemDataItemModelData()
                                                {
                                                    CurrentSelviMexDataEntity = null,
                                                    CurrentSelviMexDataItemEntity = contentitem,
                                                    Guid = loaddata.Guid,
                                                    ItemKind = item.Kind,
                                                    Kind = contentitem.Kind,
                                                    Section = contentitem.Section,
                                                    ObjetGuid = item.ObjetGuid,
                                                    ObjetItemGuid = item.ObjetItemGuid,
                                                    ObjeLinkGuid = item.RowKey,
                                                    ObjeLinkItemGuid = item.ItemLinkGuid,
                                                    Data = loaddata,
                                                    Timestamp = contentitem.RecordTimestamp.ToString("O"),
                                                    Locale = CurrentLocale,
                                                    AuthMode = "공개",
                                                    AuthModeIcon = "earth_b_100.png",
                                                }), LastDate = contentitem.RecordTimestamp.ToString("O") };
                                                if (currentpreloadingdatalist.FirstOrDefault(e => e.Guid == loaddata.Guid) == null)
                                                {
                                                    currentpreloadingdatalist.Add(loadingdata);

                                                    addedguid.Add(loaddata.Guid);
                                                }
                                            }
                                            break;
                                        }
                                }
                            }
                        }
                    }
                    // Runs once after the loop whenever a user is signed in, persisting the
                    // rebuilt list.
                    PreloadingFeedItemDataManager.Instance.Save();
                }
            }
            catch(Exception ex)
            {
                // An exception is only logged. Posts added before it stay in the feed, and the
                // preloading list is left as it was then, not saved.
                LogHelper.CreateLogWithException("ObroLixSocialFeedManagerViewModel", "LoadRecent", ex);
            }
        }


        /// <summary>
        /// Runs one feed load at a time. After a 500 ms pause it asks the local agent to build
        /// content from the five-month window, reads the cloud rows only when the agent reports
        /// ContentUpdated, and then releases the first pending posts.
        /// </summary>
        async Task LoadSocialFeedData()
        {

            if (_isLoading == true)
            {
                return;
            }
            _isLoading = true;

            // During a pull-to-refresh the refresh indicator is already showing, so IsBusy stays
            // off.
            if (IsRefreshing == false)
            {
                IsBusy = true;
            }

            try
            {

                var signedInUser = GlobalParameters.Instance.UserEntity;
                if (signedInUser != null)
                {
                    // 여유시간 가지기 
                    await Task.Delay(500);

                    // 로딩된 데이터 갯수 체크
                    DateTimeOffset maxdate = await PreLoadingData();

                    #region Test

                    // 이러는 이유는 단지 로컬 및 클라우드에서 가지오가는 데이터 갯수를 맺추자는것 .....
                    {
                        // 내소식에서만 최신자료 동기화하고 자료를 로딩할수있으므로 
                        var latestparam = DataItemHelper.BuildDefaultDataItem(signedInUser.RowKey, "GetData");
                        DataItemHelper.SetString(latestparam, "MaxDate", maxdate.ToString("O"));      // 입력된 날짜이상 모든 데이터 
                        DataItemHelper.SetString(latestparam, "UserGuid", signedInUser.RowKey);      // 
                        // MaxDate is read back from the request. Because "O" round-trips the
                        // instant, a successful read leaves maxdate with the same value.
                        var finddatetime = DataItemHelper.GetDateTime(latestparam, "MaxDate");
                        if (finddatetime.found == true)
                        {
                            maxdate = finddatetime.dateTimeoffset.Value;
                        }

                        // Only a non-null result with Status OK is acted on. NoMoreContent and any
                        // other command leave the lists unchanged. ContentUpdated reloads from the
                        // cloud rows.
                        var localres = await PELTAVIAAgentManager.BuildOSMContent(signedInUser.RowKey, latestparam); // 예약무시 
                        if (localres != null && localres.Status == "OK")
                        {
                            switch (localres.Command)
                            {
                                case ("NoMoreContent"):
                                    {
                                        // 업데이트 되는 것이 없음 = 이전자료 요청하는게 필요할수 있음
                                    }
                                    break;
                                case ("ContentUpdated"):
                                    {
                                        await LoadRecent(maxdate);
                                    }
                                    break;
                            }
                        }
                    }
                    #endregion
                    // Called after every signed-in load. On a first load with 12 accepted rows, 5
                    // posts appear here and 7 wait for the scroll handler.
                    UpdateCollectionViewItems();
                }
            }
            catch (Exception ex)
            {
                // Load failures are shown to the user as an alert with the exception and inner
                // exception messages. The flags below are still reset afterwards.
                await Shell.Current.DisplayAlert("Error", "LoadSocialFeedData Exception = " + ex.Message + " " + ex.InnerException?.Message, "OK");
            }
            IsBusy = false;
            // Cleared last, so another load can start only after IsBusy has been reset.
            _isLoading = false;
        }

        #endregion
    }
}
