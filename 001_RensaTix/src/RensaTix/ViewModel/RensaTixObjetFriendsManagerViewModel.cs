/*
 * Backs a friends-management screen. It loads the signed-in user's friend rows from cloud table
 * storage, pairs each row with the other user's profile, and shows the results filtered by one of
 * four chips. The constructor builds the chips and two commands, then selects the second chip,
 * whose change handler starts the first load through MainThread. ContentItemCommand keeps at most
 * one list item selected, and NavigateCommand acts on that item by changing its stored status or
 * by deleting it together with the matching reverse row. Loads are serialized by _isLoading, and
 * each load checks the chip again when it ends so that a change made during the load still takes
 * effect.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RensaTix.ViewModel
{
    using CloudServices = VelleRio.CloudService.Azure.CloudServices;
    public partial class RensaTixObjetFriendsManagerViewModel : ObservableObject
    {
        /// <summary>
        /// Fixed chip list for the filter bar. Its Key values are the four strings that
        /// LoadRensaTixObjetCollabUser and OnSelectedFriendViewModelChanged switch on, so a key
        /// outside those four would neither start a load when selected nor match any filter case.
        /// </summary>
        public ObservableCollection<CommonChipViewModel> FriendsViewModeList { get; set; }

        /// <summary>
        /// The active chip. Setting it runs the generated OnSelectedFriendViewModelChanged hook,
        /// which starts a reload; the load itself reads Key only once, at its start.
        /// </summary>
        [ObservableProperty]
        CommonChipViewModel selectedFriendViewModel;

        /// <summary>
        /// True from the start to the end of a load, and reset even when the load ends in the catch
        /// block. A call dropped by the _isLoading guard does not touch it.
        /// </summary>
        [ObservableProperty]
        bool isBusy;

        /// <summary>
        /// Set on long-press from the selected row's status. It is false only for "Accepted" and
        /// true for "Pending", "Blocked", any other status and a row with no friend entity.
        /// </summary>
        [ObservableProperty]
        bool canMakeFriend;

        [ObservableProperty]
        bool canMakeBlockedFriend;

        /// <summary>
        /// Shown by a long-press that leaves a row selected. Each status-changing navigation case
        /// hides it before its first await, whatever the outcome of the save.
        /// </summary>
        [ObservableProperty]
        bool isObroLixUserItemMenuVisible;

        /// <summary>
        /// Recomputed from the IsSelected flags on every read. The selection handlers in this class
        /// clear every flag but one, so the list they leave has zero or one entry.
        /// </summary>
        public List<CollabAXIuserViewModel> SelectedCollabPELTAVIAUserltemsList
        {
            get
            {
                return CollabPELTAVIAUserltems.Where(e => e.IsSelected == true).ToList();
            }
        }

        /// <summary>
        /// Builds a new list on each call, and the list is empty when no row is selected.
        /// </summary>
        public List<CollabAXIuserViewModel> GetSelectedCollabAXIuserViewModel()
        {
            var itemList = CollabPELTAVIAUserltems.Where(e => e.IsSelected == true).ToList();
            if (itemList is not null)
            {
                return itemList;
            }
            return null;
        }

        /// <summary>
        /// The chips must exist before InitPage runs, because InitPage ends by selecting
        /// FriendsViewModeList[1], the "Friend" chip, which starts the first load.
        /// </summary>
        public RensaTixObjetFriendsManagerViewModel()
        {
            FriendsViewModeList =
            [
                new CommonChipViewModel() { Key = "All", Text = "전체" },
                new CommonChipViewModel() { Key = "Friend", Text = "친구" },
                new CommonChipViewModel() { Key = "PendingFriend", Text = "친구요청" },
                new CommonChipViewModel() { Key = "BlockedFriend", Text = "친구차단" },
            ];
            InitPage();
        }

        public ICommand NavigateCommand { get; set; }

        public ICommand ContentItemCommand { get; set; }

        /// <summary>
        /// Creates both commands and the item collection and then selects the starting chip. The
        /// command lambdas read CollabPELTAVIAUserltems each time they run, so they always act on
        /// the collection the load fills.
        /// </summary>
        private void InitPage()
        {
            // The string parameter picks the action. The four status cases all act on the first
            // selected row and do nothing when no row is selected or when that row has no friend
            // entity.
            NavigateCommand = new Command<string>(async (param) =>
            {
                Debug.WriteLine($"NavigateCommand = {param}");
                switch (param)
                {
                    case "Opened":
                        {
                            // The chip-change load may still be running at this point; if so, this
                            // call returns at once through the _isLoading guard, and the
                            // end-of-load chip check covers any later chip change.
                            await LoadRensaTixObjetCollabUser();
                            break;
                        }
                    case "BlockFriend":
                        {
                            IsObroLixUserItemMenuVisible = false;
                            // Takes the first row with IsSelected set. Under the single-selection
                            // rule of ContentItemCommand, this is the row the user long-pressed.
                            var item = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected == true);
                            if (item != null && item.CurrentPELTAVIARensaTixObjetFriendDataEntity != null)
                            {
                                // The status is set on the in-memory entity before the save. If
                                // the save fails, the previous status is put back and the item
                                // stays in the list.
                                var result = await SaveStatusAsync(item.CurrentPELTAVIARensaTixObjetFriendDataEntity, "Blocked");
                                // Blocking saves only this user's row, unlike accept, reject and
                                // unfriend; the reverse row is left unchanged.
                                if (result)
                                {
                                    // The row leaves the visible list under any chip, even "All"
                                    // or "BlockedFriend", and the next load lists it again
                                    // according to the filter.
                                    CollabPELTAVIAUserltems.Remove(item);
                                    SystemMessageHelper.ToastMessage($"삭제되었습니다.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14);
                                }
                                else
                                {
                                    SystemMessageHelper.ToastMessage($"삭제가 진행되지 않았습니다. 인터넷 연결을 확인하세요.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14);
                                }
                            }
                            break;
                        }
                    case "AllowFriend":
                        {
                            IsObroLixUserItemMenuVisible = false;
                            var item = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected == true);
                            if (item != null && item.CurrentPELTAVIARensaTixObjetFriendDataEntity != null)
                            {
                                // If this save fails, SaveStatusAsync restores the old status, and
                                // the other half is never fetched.
                                var result = await SaveStatusAsync(item.CurrentPELTAVIARensaTixObjetFriendDataEntity, "Accepted");
                                // The requester's row (the pair's other half) is accepted too, as the objet tab's acceptance does.
                                var entity = item.CurrentPELTAVIARensaTixObjetFriendDataEntity;
                                // opposite is null both when the first save failed and when no
                                // reverse row exists. In the second case result stays true, and
                                // the acceptance succeeds with only one row changed.
                                var opposite = result ? await GetOtherHalfAsync(entity) : null;
                                if (opposite != null)
                                {
                                    opposite.Status = "Accepted";
                                    // From here on, result reflects only the reverse-row save. If
                                    // that save fails, this user's row is already Accepted in
                                    // storage and in memory, while the failure toast is shown.
                                    result = await CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(opposite);
                                }
                                if (result)
                                {
                                    // Relabels the row from its in-memory status. After a
                                    // successful accept the status is "Accepted", so the label
                                    // becomes the friend text. The row stays in the list even
                                    // under the "PendingFriend" chip until the next load.
                                    switch (item.CurrentPELTAVIARensaTixObjetFriendDataEntity.Status)
                                    {
                                        case "Pending":
                                            item.StatusText = "친구요청";
                                            break;
                                        case "Blocked":
                                            item.StatusText = "친구차단";
                                            break;
                                        case "Accepted":
                                            item.StatusText = "친구";
                                            break;
                                    }
                                    SystemMessageHelper.ToastMessage($"{item.UserName}님을 친구로 등록했습니다.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14);
                                }
                                else
                                {
                                    SystemMessageHelper.ToastMessage($"{item.UserName}님을 친구로 등록하지 못했습니다. 인터넷 연결을 확인하세요.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14);
                                }
                            }
                            break;
                        }
                    case "RejectFriend":
                        {
                            IsObroLixUserItemMenuVisible = false;
                            var item = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected == true);
                            if (item != null && item.CurrentPELTAVIARensaTixObjetFriendDataEntity != null)
                            {
                                // Reject deletes the friend row and the pair's other half, as the
                                // objet tab's rejection does, and then removes the row from the list.
                                var entity = item.CurrentPELTAVIARensaTixObjetFriendDataEntity;
                                // Deletes this user's row first. The entity object still holds its
                                // keys afterwards, so GetOtherHalfAsync can still build the
                                // swapped-key query from it.
                                var result = await CloudServices.ObroLixServiceManager.Instance.DeleteTableDataAsync(entity);
                                var opposite = result ? await GetOtherHalfAsync(entity) : null;
                                if (opposite != null)
                                    result = await CloudServices.ObroLixServiceManager.Instance.DeleteTableDataAsync(opposite);
                                if (result)
                                {
                                    CollabPELTAVIAUserltems.Remove(item);
                                    SystemMessageHelper.ToastMessage($"삭제되었습니다.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14);
                                }
                                else
                                {
                                    SystemMessageHelper.ToastMessage($"삭제가 진행되지 않았습니다. 인터넷 연결을 확인하세요.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14);
                                }
                            }
                            break;
                        }
                    case "PendingFriend":
                        {
                            IsObroLixUserItemMenuVisible = false;
                            var item = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected == true);
                            if (item != null && item.CurrentPELTAVIARensaTixObjetFriendDataEntity != null)
                            {
                                // Unfriending sets the status back to "Pending" instead of
                                // deleting the row, so both rows stay listed under the
                                // "PendingFriend" chip on the next load.
                                var result = await SaveStatusAsync(item.CurrentPELTAVIARensaTixObjetFriendDataEntity, "Pending");
                                // The friend's row (the pair's other half) is set pending too, as the objet tab's unfriend does.
                                var entity = item.CurrentPELTAVIARensaTixObjetFriendDataEntity;
                                var opposite = result ? await GetOtherHalfAsync(entity) : null;
                                if (opposite != null)
                                {
                                    opposite.Status = "Pending";
                                    // As in AllowFriend, once a reverse row is found, result
                                    // follows only this second save.
                                    result = await CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(opposite);
                                }
                                if (result)
                                {
                                    // After success the in-memory status is "Pending", so the
                                    // label becomes the request text.
                                    switch (item.CurrentPELTAVIARensaTixObjetFriendDataEntity.Status)
                                    {
                                        case "Pending":
                                            item.StatusText = "친구요청";
                                            break;
                                        case "Blocked":
                                            item.StatusText = "친구차단";
                                            break;
                                        case "Accepted":
                                            item.StatusText = "친구";
                                            break;
                                    }
                                    SystemMessageHelper.ToastMessage($"{item.UserName}님과 친구끊기를 진행했습니다.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14);
                                }
                                else
                                {
                                    SystemMessageHelper.ToastMessage($"{item.UserName}님과 친구끊기를 진행 못했습니다. 인터넷 연결을 확인하세요.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14);
                                }
                            }
                            break;
                        }
                    case "Save":
                        {
                            // Save and ExitPage only notify the view. The message uses this
                            // instance's hash code, as a string, as its token, and
                            // WeakReferenceMessenger delivers it only to recipients registered
                            // with that same token.
                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Select" }), this.GetHashCode().ToString());
                            break;
                        }
                    case "ExitPage":
                        {
                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                            break;
                        }
                }
            },
            (arg) =>
            {
                // Navigation is always enabled. The "ExitSelviMex" case does not change the
                // result.
                var isEnable = true;
                switch (arg)
                {
                    case "ExitSelviMex":
                        {
                            break;
                        }
                }
                return isEnable;
            });

            // Handles taps from list items, because each item's Command is set to this command
            // during the load. It expects a non-null CommandParamData whose Guid is compared with
            // each item's Guid, the friend row's RowKey.
            ContentItemCommand = new Command<CommandParamData>(async (param) =>
                    {
                        switch (param.CommandParam)
                        {
                            case "LongPressSelect":
                                {
                                    // Toggles the matching row and clears every other row.
                                    // Example: with rows A and B and A selected, a long-press on B
                                    // selects B and clears A; a second long-press on B clears B
                                    // too, so no row is selected.
                                    foreach (var citem in CollabPELTAVIAUserltems)
                                    {
                                        if (citem.Guid == param.Guid)
                                        {
                                            if (citem.IsSelected == false)
                                            {
                                                citem.IsSelected = true;
                                            }
                                            else
                                            {
                                                citem.IsSelected = false;
                                            }
                                        }
                                        else
                                        {
                                            citem.IsSelected = false;
                                        }
                                    }

                                    // When the toggle leaves no row selected, CanMakeFriend and
                                    // the menu visibility keep their previous values.
                                    var item = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected == true);
                                    if (item != null)
                                    {
                                        switch (item.CurrentPELTAVIARensaTixObjetFriendDataEntity?.Status)
                                        {
                                            case "Pending":
                                            default:
                                                CanMakeFriend = true;
                                                break;
                                            case "Blocked":
                                                CanMakeFriend = true;
                                                break;
                                            case "Accepted":
                                                CanMakeFriend = false;
                                                break;
                                        }
                                        IsObroLixUserItemMenuVisible = true;
                                        Trace.WriteLine($"CollabAXIuserViewModel Selected : {item.Guid}");
                                    }
                                    break;
                                }
                            case "Select":
                                {
                                    // Uses the same single-selection toggle as a long-press, but
                                    // it leaves CanMakeFriend and the item menu as they are.
                                    foreach (var citem in CollabPELTAVIAUserltems)
                                    {
                                        if (citem.Guid == param.Guid)
                                        {
                                            if (citem.IsSelected == false)
                                            {
                                                citem.IsSelected = true;
                                            }
                                            else
                                            {
                                                citem.IsSelected = false;
                                            }
                                        }
                                        else
                                        {
                                            citem.IsSelected = false;
                                        }
                                    }

                                    var selectedItem = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected == true);
                                    if (selectedItem != null)
                                    {
                                        Trace.WriteLine($"CollabAXIuserViewModel Selected : {selectedItem.Guid}");
                                    }
                                    break;
                                }
                            case "MoreMenuSelect":
                                {
                                    break;
                                }
                        }
                    },
                    (arg) =>
                    {
                        return true;
                    });

            CollabPELTAVIAUserltems = new ObservableCollection<CollabAXIuserViewModel>();
            // Setting the chip raises OnSelectedFriendViewModelChanged, which queues a load on the
            // main thread. CollabPELTAVIAUserltems is assigned on the line before so that load
            // finds a collection to clear. The "Opened" navigation also loads, and the _isLoading
            // guard drops whichever call arrives second while one is running.
            SelectedFriendViewModel = FriendsViewModeList[1];
        }

        /// <summary>
        /// The items shown on screen. InitPage creates the instance once, each load clears and
        /// refills it, and the status actions remove or relabel items in place.
        /// </summary>
        public ObservableCollection<CollabAXIuserViewModel> CollabPELTAVIAUserltems { get; set; }

        /// <summary>
        /// Set only inside LoadRensaTixObjetCollabUser. It is cleared after the try/catch, so an
        /// exception inside a load does not leave it set.
        /// </summary>
        bool _isLoading = false;

        /// <summary>
        /// Sets the friend row's status and saves it; if the save fails, the previous status is
        /// put back.
        /// </summary>
        private static async Task<bool> SaveStatusAsync(PELTAVIARensaTixObjetFriendDataEntity entity, string status)
        {
            // Keeps the old status so that a failed save leaves the in-memory row as it was. The
            // item's StatusText is not changed here; the callers set it.
            var oldStatus = entity.Status;
            entity.Status = status;
            var result = await CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(entity);
            if (!result) entity.Status = oldStatus;
            return result;
        }

        /// <summary>
        /// The pair's other half: the friend's row for the same two users (keys swapped), or null.
        /// </summary>
        private static Task<PELTAVIARensaTixObjetFriendDataEntity> GetOtherHalfAsync(PELTAVIARensaTixObjetFriendDataEntity entity)
        {
            // Friend rows are keyed owner to other user: the load queries PartitionKey equal to
            // the signed-in user, and RowKey names the other user. Example: the row (A, B) finds
            // its reverse, (B, A).
            return CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == entity.RowKey && e.RowKey == entity.PartitionKey);
        }

        private async Task LoadRensaTixObjetCollabUser()
        {
            // Guards against overlapping loads. A call that arrives during a load is dropped; a
            // chip changed meanwhile gets one more load when the current one ends.
            if (_isLoading) return;
            _isLoading = true;
            IsBusy = true;
            // Captured once. Both the filter below and the check after the load compare against
            // this value, not against the live chip.
            var key = SelectedFriendViewModel?.Key;
            try
            {
                // With no signed-in user, nothing is cleared or queried, and the list keeps what
                // it showed before.
                var signedInUser = GlobalParameters.Instance.UserEntity;
                if (signedInUser != null)
                {
                    // The list is cleared before the query runs. If the query throws, the screen
                    // is left empty and the catch below traces the error and shows a toast.
                    CollabPELTAVIAUserltems.Clear();

                    // All rows owned by the signed-in user. They are collected in full before any
                    // profile lookups start.
                    var collabdatalist = CloudServices.ObroLixServiceManager.Instance.GetTableDataAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == signedInUser.RowKey);
                    List<PELTAVIARensaTixObjetFriendDataEntity> datalist = [];
                    await foreach (var item in collabdatalist)
                    {
                        datalist.Add(item);
                    }
                    // Makes one profile query and one image fetch per row, awaited one after
                    // another, so load time grows with the number of rows. Rows whose user has no
                    // profile entity are skipped.
                    foreach (var item in datalist)
                    {
                        // Requests only the listed columns. The profile looked up is the one whose
                        // RowKey equals the friend row's RowKey, which is the other user.
                        var collabUserEntity = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == item.RowKey, ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"]);
                        if (collabUserEntity is not null)
                        {
                            CollabAXIuserViewModel citem = new(item)
                            {
                                Command = ContentItemCommand,
                                UserName = collabUserEntity.UserName,
                                UserImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity.RowKey),
                                Date = DateTimeFormat.EasyFormat(item.RegisterationTimeStamp, DateTimeKind.Utc),
                                Guid = item.RowKey,
                                CurrentPELTAVIARensaTixObjetFriendDataEntity = item,
                                UserEntity = collabUserEntity,
                            };
                            // Filters by the chip selected when the load started. A key that
                            // matches none of the four cases adds no rows at all.
                            switch (key)
                            {
                                // Under "All", every status other than "Blocked" and "Accepted", a
                                // missing one included, is labelled as a request.
                                case "All":
                                    {
                                        switch (item.Status)
                                        {
                                            case "Pending":
                                            default:
                                                citem.StatusText = "친구요청";
                                                CollabPELTAVIAUserltems.Add(citem);
                                                break;
                                            case "Blocked":
                                                citem.StatusText = "친구차단";
                                                CollabPELTAVIAUserltems.Add(citem);
                                                break;
                                            case "Accepted":
                                                citem.StatusText = "친구";
                                                CollabPELTAVIAUserltems.Add(citem);
                                                break;
                                        }
                                        break;
                                    }
                                // The three single-status chips each add a row only on an exact
                                // status match, so a row with an unknown status appears only under
                                // "All".
                                case "Friend":
                                    {
                                        if (item.Status == "Accepted")
                                        {
                                            citem.StatusText = "친구";
                                            CollabPELTAVIAUserltems.Add(citem);
                                        }
                                        break;
                                    }
                                case "PendingFriend":
                                    {
                                        if (item.Status == "Pending")
                                        {
                                            citem.StatusText = "친구요청";
                                            CollabPELTAVIAUserltems.Add(citem);
                                        }
                                        break;
                                    }
                                case "BlockedFriend":
                                    {
                                        if (item.Status == "Blocked")
                                        {
                                            citem.StatusText = "친구차단";
                                            CollabPELTAVIAUserltems.Add(citem);
                                        }
                                        break;
                                    }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Traces the message, any inner message and the stack. Items already added before
                // the exception stay in the list.
                Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
                SystemMessageHelper.ToastMessage($"목록을 불러오지 못했습니다. 인터넷 연결을 확인하세요.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14);
            }
            // Both flags are reset after the catch, so a failed load can be retried by the next
            // chip change or "Opened".
            IsBusy = false;
            _isLoading = false;
            // Example: a load starts with "Friend" and the user picks "All" during it; the "All"
            // load is dropped by the guard, and here "Friend" differs from "All", so one more load
            // runs with "All". The chain stops once the chip stays unchanged through a whole load.
            if (SelectedFriendViewModel?.Key != key)
                await LoadRensaTixObjetCollabUser();
        }

        /// <summary>
        /// Generated hook for SelectedFriendViewModel. Each of the four keys hands the same load to
        /// MainThread.BeginInvokeOnMainThread, and the load reads the chip itself. A null value or
        /// any other key starts no load.
        /// </summary>
        partial void OnSelectedFriendViewModelChanged(CommonChipViewModel value)
        {
            if (value != null)
            {
                Trace.WriteLine("OnSelectedCommonChipViewModelChanged " + value.Key + " " + value.Text);
                switch (value.Key)
                {
                    case "All":
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await LoadRensaTixObjetCollabUser();
                            });
                            break;
                        }
                    case "Friend":
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await LoadRensaTixObjetCollabUser();
                            });
                            break;
                        }
                    case "PendingFriend":
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await LoadRensaTixObjetCollabUser();
                            });
                            break;
                        }
                    case "BlockedFriend":
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await LoadRensaTixObjetCollabUser();
                            });
                            break;
                        }
                }
            }
        }
    }
}
