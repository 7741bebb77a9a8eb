/*
 * Drives a friends screen for the signed-in user: an observable list of friend entries loaded from
 * cloud table storage, plus two commands that act on it. NavigateCommand takes a string action
 * from the page, and covers loading on appearing, adding friends from a scanned QR link or a user
 * picker popup, and accepting, removing or pausing the selected entry. RensaTixObjetItemCommand is
 * bound to each entry; through GetSelectedItem it marks that entry selected, sets the menu flags
 * from the entry's Ack and Status, and navigates for accepted friends. The menu actions in
 * NavigateCommand read that selection, so an item command must run before them. Each friendship is
 * stored as two mirrored records whose keys are swapped, and the actions try to write or delete
 * both.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using Syncfusion.Maui.DataSource.Extensions;

namespace RensaTix.ViewModel
{
    public partial class MyRensaTixFriendsManagerViewModel : ObservableObject
    {
        /// <summary>
        /// Generated as the observable IsBusy property; it is raised only around the list rebuild
        /// in LoadRensaTixObjetFriendItems, after the cloud fetch has already returned.
        /// </summary>
        [ObservableProperty]
        bool _isBusy = false;

        /// <summary>
        /// Menu flag set by the item command from the chosen entry's Status: false for Accepted,
        /// true for Pending, Blocked or any other value.
        /// </summary>
        [ObservableProperty]
        bool _canMakeFriend = false;
        /// <summary>
        /// Set only by the MoreMenuSelect item action: true when the entry's Ack is Request, false
        /// when it is Allow. LongPressSelect does not touch it, so it keeps the value from the last
        /// MoreMenuSelect.
        /// </summary>
        [ObservableProperty]
        bool _canCancelMakeFriend = false;

        /// <summary>
        /// Opened by the MoreMenuSelect and LongPressSelect item actions; every menu action in
        /// NavigateCommand closes it first, before it checks the selection.
        /// </summary>
        [ObservableProperty]
        bool _isObroLixUserItemMenuVisible = false;


        /// <summary>
        /// Builds the commands and the empty item collection at construction so bindings find them
        /// at once. No data is fetched until the page sends OnAppearing.
        /// </summary>
        public MyRensaTixFriendsManagerViewModel()
        {
            InitPage();
        }

        /// <summary>
        /// Receives a string action name; a name that matches no case falls through the switch and
        /// does nothing.
        /// </summary>
        public ICommand NavigateCommand { get; set; }
        public ICommand RensaTixObjetItemCommand { get; set; }
        /// <summary>
        /// The command lambdas only dereference RensaTixObjetFriendItems when they run, so creating
        /// the collection at the end of this method is enough.
        /// </summary>
        void InitPage()
        {
            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "OnAppearing":
                        {
                            // A full reload on each appearance merges the cloud records into the
                            // existing collection instead of replacing it, so bound views keep
                            // their items.
                            await LoadRensaTixObjetFriendItems();
                        }
                        break;
                    case "ConnectFromQR":
                        {
                            // Opens the QR reader modally without animation, then awaits its
                            // ResultTask until the reader reports a scanned value.
                            RensaTix.Views.Common.QRCodeReader reader = new RensaTix.Views.Common.QRCodeReader();
                            await Shell.Current.Navigation.PushModalAsync(reader,false);
                            var result = await reader.ResultTask;
                            string QRResult = result;
                            // A null result skips all processing, so nothing is traced or shown.
                            if (QRResult != null)
                            {
                                await Task.Delay(500); //ISSUE Work around showpopup and pushmodel animation confilict
                                try
                                {
                                    // new Uri throws on a relative or malformed string; the catch
                                    // below only traces the exception, so the user sees no
                                    // message.
                                    var uri = new Uri(QRResult);
                                    var queryParams = System.Web.HttpUtility.ParseQueryString(uri.Query);
                                    // The code parameter wins over obrolixcode. For example,
                                    // "?obrolixcode=X" yields X only because code is absent, and
                                    // "?code=Y&obrolixcode=X" yields Y.
                                    string obrolixcodeparam = queryParams.Get("code") ?? queryParams.Get("obrolixcode");
                                    // A code of any other length is ignored with no toast, but it
                                    // still reaches the trace line below.
                                    if (!string.IsNullOrEmpty(obrolixcodeparam) && obrolixcodeparam.Length == 11)
                                    {
                                        // Resolves the scanned code to its record of kind
                                        // RensaTix. If no record matches, nothing is shown apart
                                        // from the trace.
                                        var objetentity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.ObroLixDataEntity>(e => e.Kind == "RensaTix" && e.ObroLixCode == obrolixcodeparam);
                                        if (objetentity != null)
                                        {
                                            // The code record's PartitionKey is matched against a
                                            // user sign-in record's RowKey, which gives the user
                                            // who owns the code.
                                            var collabUserEntity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == objetentity.PartitionKey);
                                            if (collabUserEntity != null)
                                            {
                                                // This duplicate check covers only the entries
                                                // already loaded, so a friend whose list has not
                                                // been loaded yet is not caught here. The return
                                                // skips the trace line below.
                                                var found = RensaTixObjetFriendItems.FirstOrDefault(s => s.Entity.RowKey == collabUserEntity.RowKey);
                                                if (found != null)
                                                {
                                                    DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{found.UserName}님은 이미 친구로 등록되어 있습니다.");
                                                    return;
                                                }
                                                // The two records are built with the key order
                                                // swapped; the Allow one is saved first, and the
                                                // Request one is saved only after it succeeds. Both
                                                // start as Accepted, so a QR connection needs no
                                                // confirmation step.
                                                var ogentity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                                                var tempentity = new VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity(collabUserEntity.RowKey, ogentity.RowKey) { Ack = "Allow", Status = "Accepted" };
                                                if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SavePELTAVIARensaTixObjetFriendDataEntitysync(tempentity))
                                                {
                                                    var reqentity = new VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity(ogentity.RowKey, collabUserEntity.RowKey) { Ack = "Request", Status = "Accepted" };
                                                    if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SavePELTAVIARensaTixObjetFriendDataEntitysync(reqentity))
                                                    {
                                                        await LoadRensaTixObjetFriendItems();
                                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{collabUserEntity.UserName}님을 친구로 등록했습니다.");
                                                    }
                                                    else
                                                    {
                                                        // Rolls back the first saved record when the second
                                                        // save fails, so the pair does not stay half
                                                        // written.
                                                        await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.DeleteTableDataAsync(tempentity);
                                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{collabUserEntity.UserName}님을 친구로 등록중 문제가 발생했습니다.. 인터넷 연결을 확인하세요.");
                                                    }
                                                }
                                                else
                                                {
                                                    DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{collabUserEntity.UserName}님을 친구로 등록중 문제가 발생했습니다.. 인터넷 연결을 확인하세요.");
                                                }
                                            }
                                            else
                                            {
                                                // Reached when the code exists but no user record
                                                // matches its PartitionKey.
                                                DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{obrolixcodeparam}는 유효한 인데스가 아닙니다.");
                                            }
                                        }
                                    }
                                    // Runs after any path through the try that does not return,
                                    // including codes that failed the length check.
                                    System.Diagnostics.Trace.WriteLine($"QRRecogintion code ={obrolixcodeparam}");
                                }
                                catch (Exception ex)
                                {
                                    // Any failure in parsing or in the cloud calls ends here,
                                    // logged with its inner message and stack trace.
                                    System.Diagnostics.Trace.WriteLine($"QRRecogintion Exception = {ex.Message} {ex.InnerException?.Message} {ex.StackTrace}");
                                }
                            }

                        }
                        break;
                    case "AllowFriend":
                        {
                            // AllowFriend, RejectFriend, CancelRequetFriend and PendingFriend all
                            // act on the entry that GetSelectedItem last flagged. If no entry is
                            // flagged, or its Entity is null, they only close the menu.
                            IsObroLixUserItemMenuVisible = false;
                            var found = RensaTixObjetFriendItems.FirstOrDefault(e => e.IsSelected);
                            if (found != null)
                            {
                                if (found.Entity != null)
                                {

                                    // The in-memory entity is changed before the save, so if the
                                    // save fails it still reads Accepted until the next reload.
                                    found.Entity.Status = "Accepted";
                                    if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(found.Entity))
                                    {

                                        // Finds the mirrored record by swapping the keys. For
                                        // example, an entry keyed (A, B) looks up the record keyed
                                        // (B, A).
                                        var selectEntity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity>(b => b.PartitionKey == found.Entity.RowKey && b.RowKey == found.Entity.PartitionKey);
                                        if(selectEntity != null)
                                        {
                                            selectEntity.Status = "Accepted";
                                            if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(selectEntity))
                                            {
                                                // Refreshes the label from the now-saved status
                                                // using the same three labels as the loader.
                                                switch (found.Entity.Status)
                                                {
                                                    case "Pending":
                                                        found.StatusText = "친구요청";
                                                        break;
                                                    case "Blocked":
                                                        found.StatusText = "친구차단";
                                                        break;
                                                    case "Accepted":
                                                        found.StatusText = "친구";
                                                        break;
                                                }
                                                DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{found.UserName}님을 친구로 등록했습니다.");
                                            }
                                        }
                                        else
                                        {
                                            // Reached when the mirrored record is missing. The
                                            // entry's own record has already been saved as
                                            // Accepted and is left that way.
                                            DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{found.UserName}님을 친구로 등록하지 못했습니다. 관리자에게 문의하세요.");
                                        }
                                    }
                                    else
                                    {
                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{found.UserName}님을 친구로 등록하지 못했습니다. 인터넷 연결을 확인하세요.");
                                    }
                                }
                            }

                        }
                        break;
                    case "RejectFriend":
                        {
                            IsObroLixUserItemMenuVisible = false;
                            var found = RensaTixObjetFriendItems.FirstOrDefault(e => e.IsSelected);
                            if (found != null)
                            {
                                if (found.Entity != null)
                                {
                                    // The mirrored record is deleted first and the entry's own
                                    // record second. The list entry is removed only if both
                                    // deletes succeed, and a failed delete shows no message.
                                    var selectEntity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity>(b => b.PartitionKey == found.Entity.RowKey && b.RowKey == found.Entity.PartitionKey);
                                    if (selectEntity != null)
                                    {
                                        if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.DeleteTableDataAsync(selectEntity))
                                        {
                                            if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.DeleteTableDataAsync(found.Entity))
                                            {
                                                RensaTixObjetFriendItems.Remove(found);
                                                DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{found.UserName}님과의 친구을 취소했습니다.");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{found.UserName}님을 친구요청을 취소하지 못했습니다.. 관리자에게 문의하세요.");
                                    }
                                }
                            }

                        }
                        break;
                    // Follows the same lookup, delete order and list removal as RejectFriend; only
                    // the toast text differs.
                    case "CancelRequetFriend":
                        {
                            IsObroLixUserItemMenuVisible = false;
                            var found = RensaTixObjetFriendItems.FirstOrDefault(e => e.IsSelected);
                            if (found != null)
                            {
                                if (found.Entity != null)
                                {
                                    var selectEntity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity>(b => b.PartitionKey == found.Entity.RowKey && b.RowKey == found.Entity.PartitionKey);
                                    if (selectEntity != null)
                                    {
                                        if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.DeleteTableDataAsync(selectEntity))
                                        {
                                            if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.DeleteTableDataAsync(found.Entity))
                                            {
                                                RensaTixObjetFriendItems.Remove(found);
                                                DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{found.UserName}님과의 친구요청을 취소했습니다.");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{found.UserName}님을 친구요청을 취소하지 못했습니다.. 관리자에게 문의하세요.");
                                    }
                                }
                            }

                        }
                        break;
                    case "PendingFriend":
                        {
                            IsObroLixUserItemMenuVisible = false;
                            var found = RensaTixObjetFriendItems.FirstOrDefault(e => e.IsSelected);
                            if (found != null)
                            {
                                if (found.Entity != null)
                                {

                                    // Both records are set to Pending, mirroring AllowFriend's
                                    // order: the own record is saved first, then the swapped-key
                                    // record is looked up and saved.
                                    found.Entity.Status = "Pending";
                                    if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(found.Entity))
                                    {
                                        var selectEntity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity>(b => b.PartitionKey == found.Entity.RowKey && b.RowKey == found.Entity.PartitionKey);
                                        if (selectEntity != null)
                                        {
                                            selectEntity.Status = "Pending";
                                            if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveTableDataAsync(selectEntity))
                                            {
                                                switch (found.Entity.Status)
                                                {
                                                    case "Pending":
                                                        found.StatusText = "친구요청";
                                                        break;
                                                    case "Blocked":
                                                        found.StatusText = "친구차단";
                                                        break;
                                                    case "Accepted":
                                                        found.StatusText = "친구";
                                                        break;
                                                }
                                                DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{found.UserName}님과 친구끊기를 진행했습니다.");
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Shown only when the first save fails. A missing mirrored
                                        // record or a failed second save ends with no message, and
                                        // the own record stays Pending.
                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{found.UserName}님과 친구끊기를 진행 못했습니다. 인터넷 연결을 확인하세요.");
                                    }
                                }
                            }
                        }
                        break;
                    case "RegisterRensaTixFriend":
                        {
                            #region Register
                            // The selector's view model is kept in a local so the chosen users can
                            // be read from it after the popup closes.
                            var axiplatformuserselectorviewmodel = new PELTAVIAPlatformUserSelectorViewModel();
                            var userselector = new PELTAVIAPlatformUserSelector(axiplatformuserselectorviewmodel);
                            var results = await Application.Current.MainPage.ShowPopupAsync<bool>(userselector);
                            // A tap outside the popup counts as cancel; otherwise the popup's bool
                            // result decides whether the selection is used.
                            if(!results.WasDismissedByTappingOutsideOfPopup)
                            {
                                var results2 = results.Result;
                                if (results2)
                                {
                                    var Items = axiplatformuserselectorviewmodel.SelectedCollabPELTAVIAUserltemsList;
                                    if (Items != null)
                                    {
                                        if (Items.Count > 0)
                                        {
                                            var ogentity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                                            // Each chosen user gets the same two swapped-key
                                            // records as the QR path, but with Status Pending. One
                                            // user's failure does not stop the loop for the
                                            // others.
                                            foreach (var item in Items)
                                            {
                                                System.Diagnostics.Trace.WriteLine($"AddPELTAVIARensaTixFriend : {item.Guid} - {item.UserName}");
                                                var collabUserEntity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(item.Guid);
                                                var tempentity = new VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity(collabUserEntity.RowKey, ogentity.RowKey) { Ack = "Allow", Status = "Pending" };
                                                if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SavePELTAVIARensaTixObjetFriendDataEntitysync(tempentity))
                                                {
                                                    tempentity = new VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity(ogentity.RowKey, collabUserEntity.RowKey) { Ack = "Request", Status = "Pending" };
                                                    if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SavePELTAVIARensaTixObjetFriendDataEntitysync(tempentity))
                                                    {
                                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{item.UserName}님을 친구로 요청했습니다.");
                                                    }
                                                    else
                                                    {
                                                        // The rollback builds a key-only entity to delete
                                                        // the first record, since tempentity now holds the
                                                        // second one.
                                                        await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.DeleteTableDataAsync(new VelleRio.CloudService.Azure.TableDataEntity.PELTAVIARensaTixObjetFriendDataEntity(collabUserEntity.RowKey, ogentity.RowKey));
                                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage($"{item.UserName}님을 친구로 요청했습니다. 인터넷 연결을 확인하세요.");
                                                    }
                                                }
                                            }
                                            // Reloads once after the whole loop rather than per
                                            // user, so the new Pending entries appear together.
                                            await LoadRensaTixObjetFriendItems();
                                        }
                                    }
                                }
                            }
                            #endregion Register
                        }
                        break;
                }
            }, (arg) =>
            {
                // Always enabled, and nothing here raises CanExecuteChanged, so bound controls
                // never disable.
                bool enabled = true;
                return enabled;
            });
            // Bound to every entry (each loaded entry's Command is set to it); the parameter must
            // be a CommandParamData carrying the entry's Guid and an action name, and anything
            // else is ignored.
            RensaTixObjetItemCommand = new Command<object>(async (param) =>
            {
                if (param is CommandParamData parm)
                {
                    // Besides returning the entry, this call flags it as the single selected item,
                    // which is what the NavigateCommand menu actions later read.
                    var found = GetSelectedItem(parm.Guid);
                    if (found != null)
                    {
                        switch (parm.CommandParam)
                        {
                            case "MoreMenuSelect":
                                {
                                    // Ack sets CanCancelMakeFriend and Status sets CanMakeFriend.
                                    // For example, Ack Request with Status Accepted gives
                                    // CanCancelMakeFriend true and CanMakeFriend false, and Ack
                                    // Allow with Status Pending gives false and true.
                                    switch (found.Entity?.Ack)
                                    {
                                        case "Request":
                                            {
                                                CanCancelMakeFriend = true;
                                                switch (found.Entity?.Status)
                                                {
                                                    case "Pending":
                                                    default:
                                                        {
                                                            CanMakeFriend = true;
                                                        }
                                                        break;
                                                    case "Blocked":
                                                        {
                                                            CanMakeFriend = true;
                                                        }
                                                        break;
                                                    case "Accepted":
                                                        {
                                                            CanMakeFriend = false;
                                                        }
                                                        break;
                                                }
                                            }
                                            break;
                                        case "Allow":
                                            {
                                                CanCancelMakeFriend = false;
                                                switch (found.Entity?.Status)
                                                {
                                                    case "Pending":
                                                    default:
                                                        {
                                                            CanMakeFriend = true;
                                                        }
                                                        break;
                                                    case "Blocked":
                                                        {
                                                            CanMakeFriend = true;
                                                        }
                                                        break;
                                                    case "Accepted":
                                                        {
                                                            CanMakeFriend = false;
                                                        }
                                                        break;
                                                }
                                            }
                                            break;
                                    }
                                    // The menu opens even when Ack is neither Request nor Allow
                                    // (or Entity is null); in that case both flags keep their
                                    // previous values.
                                    IsObroLixUserItemMenuVisible = true;
                                }
                                break;
                            // Accepted, but it performs no action.
                            case "Share":
                                break;
                            // Sets only CanMakeFriend, using the same Status rule as
                            // MoreMenuSelect, and then opens the menu.
                            case "LongPressSelect":
                                {
                                    if (found != null)
                                    {
                                        switch (found.Entity?.Status)
                                        {
                                            case "Pending":
                                            default:
                                                {
                                                    CanMakeFriend = true;
                                                }
                                                break;
                                            case "Blocked":
                                                {
                                                    CanMakeFriend = true;
                                                }
                                                break;
                                            case "Accepted":
                                                {
                                                    CanMakeFriend = false;
                                                }
                                                break;
                                        }
                                        IsObroLixUserItemMenuVisible = true;
                                    }
                                }
                                break;
                            // Only Accepted entries navigate; Pending, Blocked, unknown statuses
                            // and a null Entity do nothing.
                            case "Select":
                                {
                                    if (found.Entity != null)
                                    {
                                        switch (found.Entity.Status)
                                        {
                                            case "Pending":
                                            case "Blocked":
                                                break;
                                            case "Accepted":
                                                {

                                                    // Wraps the friend record with its RowKey as Guid so
                                                    // the target page can identify the friend.
                                                    ShellShareData shelldata = new ShellShareData();
                                                    shelldata.Guid = found.Entity.RowKey;
                                                    shelldata.Kind = "RensaTixObjet";
                                                    shelldata.Data = found.Entity;
                                                    var navigationParameter = new ShellNavigationQueryParameters
                                                    {
                                                        { "CurrentShellShareData", shelldata }
                                                    };
                                                    // Navigates with an absolute route and passes the
                                                    // data under the key CurrentShellShareData, which
                                                    // the receiving page must read by that exact key.
                                                    await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, navigationParameter);
                                                    System.Diagnostics.Trace.WriteLine($"//ObroLixCollection data ={found.Guid} shelldata = {shelldata.ToString()}");
                                                }
                                                break;
                                        }
                                    }
                                }
                                break;
                        }
                    }
                }
            }, (arg) =>
            {
                return true;
            });
            // Created last but before anything can call the commands, because OnAppearing is the
            // first action that touches the list.
            RensaTixObjetFriendItems = new ObservableCollection<RensaTixObjetFriendViewModel>();
        }

        /// <summary>
        /// Returns the entry whose Guid matches and clears IsSelected on every other entry, so at
        /// most the matching entries stay flagged. With duplicate Guids, all matches are flagged
        /// and the last one is returned. A null collection or no match returns null.
        /// </summary>
        RensaTixObjetFriendViewModel? GetSelectedItem(string guid)
        {
            RensaTixObjetFriendViewModel? found = null;
            if (RensaTixObjetFriendItems != null)
            {
                foreach (var item in RensaTixObjetFriendItems)
                {
                    // The comparison is ordinal and case-sensitive, so "ab" does not match "AB". A
                    // null guid matches an entry whose Guid is also null.
                    if (string.Equals(item.Guid, guid))
                    {
                        item.IsSelected = true;
                        found = item;
                    }
                    else
                    {
                        item.IsSelected = false;
                    }
                }
            }
            return found;
        }
        /// <summary>
        /// Owned by this view model and updated in place by the loader;
        /// LoadRensaTixObjetFriendItems and the menu actions add and remove entries rather than
        /// replacing the collection.
        /// </summary>
        public ObservableCollection<RensaTixObjetFriendViewModel>? RensaTixObjetFriendItems { get; set; }
        /// <summary>
        /// Reconciles the collection with the cloud records in three passes: tag every entry
        /// NotFound, re-tag and refresh the entries that still have a record while building new
        /// entries for unseen ones, then drop whatever is still NotFound. Without a signed-in user
        /// or a global ObroLix entity, nothing changes.
        /// </summary>
        async Task LoadRensaTixObjetFriendItems()
        {
            var userentity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
            var obrolixentity = DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity;
            if (userentity != null)
            {
                if(obrolixentity != null)
                {
                    // Fetches the friend records for the signed-in user. Each record's RowKey is
                    // used below as the other user's id and as the entry's Guid.
                    var ret = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetPELTAVIARensaTixObjetFriendDataEntityAsync(userentity.RowKey);
                    IsBusy = true;
                    // A null result leaves the current list untouched, with no entries removed.
                    if (ret != null)
                    {
                        // Newest first, so the new entries are appended in descending registration
                        // time. Entries that already exist keep their positions.
                        ret = ret.OrderByDescending(s => s.RegisterationTimeStamp).ToList();
                        // Every entry starts as NotFound; an entry that no fetched record re-tags
                        // is removed at the end.
                        RensaTixObjetFriendItems.ForEach(s => s.Option = "NotFound");
                        foreach (var item in ret)
                        {
                            // Matches on Guid equal to the record's RowKey. A match has its Entity
                            // and label refreshed in place, so its images and title are not
                            // fetched again.
                            var thisitem = RensaTixObjetFriendItems.Where(s => s.Guid == item.RowKey);
                            if (thisitem.Any())
                            {
                                thisitem.ForEach(s => s.Option = "Found");
                                foreach (var xr in thisitem)
                                {
                                    xr.Entity = item;
                                    switch (item.Status)
                                    {
                                        case "Pending":
                                        default:
                                            {
                                                xr.StatusText = "친구요청";
                                            }
                                            break;
                                        case "Blocked":
                                            {
                                                xr.StatusText = "친구차단";
                                            }
                                            break;
                                        case "Accepted":
                                            {
                                                xr.StatusText = "친구";
                                            }
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                // A new entry needs the other user's record of kind RensaTix; a
                                // user who has none is skipped and gets no entry.
                                var chatobjetentitys = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetObroLixDataEntityByKindAsync(item.RowKey, "RensaTix");
                                if (chatobjetentitys != null)
                                {
                                    if (chatobjetentitys.Count > 0)
                                    {
                                        // Only the first record is used when the user has several
                                        // of this kind; it supplies the title, description and
                                        // cover image.
                                        var axichatobjetentity = chatobjetentitys.FirstOrDefault();

                                        // Passed along with the filter as the field names to
                                        // return. RowKey and UserName are the fields read from the
                                        // result below.
                                        string[] values = { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail","UserID" };
                                        var collabUserEntity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == item.RowKey, values);
                                        // Skips records whose user no longer exists instead of
                                        // adding an entry without a name.
                                        if (collabUserEntity == null)
                                            continue;
                                        // The entry is built with Option Found and with this view
                                        // model's item command, so its menu actions come back
                                        // through RensaTixObjetItemCommand. Both images are
                                        // awaited before the entry is added.
                                        RensaTixObjetFriendViewModel temp = new RensaTixObjetFriendViewModel(item)
                                        {
                                            Guid = item.RowKey,
                                            TitleText = axichatobjetentity.Title,
                                            TitleDescription = axichatobjetentity.Description,
                                            CoverImage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.ObroLixDataContainer, axichatobjetentity.CoverImage, "coverimage"),
                                            Command = RensaTixObjetItemCommand,
                                            UserName = collabUserEntity.UserName,
                                            UserImage = await DravaRen.Helpers.SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity.RowKey),
                                            Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(item.RegisterationTimeStamp, DateTimeKind.Utc),
                                            Entity = item,
                                            Option = "Found"
                                        };
                                        // Pending and any unrecognised status share the request
                                        // label; Blocked and Accepted each get their own label.
                                        switch (item.Status)
                                        {
                                            case "Pending":
                                            default:
                                                {
                                                    temp.StatusText = "친구요청";
                                                }
                                                break;
                                            case "Blocked":
                                                {
                                                    temp.StatusText = "친구차단";
                                                }
                                                break;
                                            case "Accepted":
                                                {
                                                    temp.StatusText = "친구";
                                                }
                                                break;
                                        }


                                        // Appended at the end, so a new friend appears after all
                                        // entries that were already listed.
                                        RensaTixObjetFriendItems.Add(temp);
                                    }
                                }
                            }
                        }
                        // Copied to a list first, because removing items from the collection while
                        // enumerating the Where query over it would throw.
                        var templist = RensaTixObjetFriendItems.Where(s => s.Option == "NotFound").ToList();
                        if(templist.Any())
                        {
                            foreach (var item in templist)
                            {
                                RensaTixObjetFriendItems.Remove(item);
                            }
                        }
                    }
                    // Cleared only after the whole reconciliation has finished.
                    IsBusy = false;
                }
            }
        }
    }
}
