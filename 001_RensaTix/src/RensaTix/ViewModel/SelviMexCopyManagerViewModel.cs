/*
 * A page view model that pairs one SelviMex entity with a list of users the signed-in user can
 * choose from, and records whether the action is a copy or a link. The constructor stores the
 * entity and builds the commands and the user collection. The "Opened" navigation loads a cover
 * view model for the entity, then fills the list with the signed-in user and accepted friends.
 * "Save" and "DoLink" set CopyMode and then message the view with "Select". Item taps and long
 * presses go through ContentItemCommand, which keeps a single selection and updates the menu
 * flags.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Maui.Audio;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net.Mail;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RensaTix.ViewModel
{
    using CloudServices = VelleRio.CloudService.Azure.CloudServices;
    public partial class SelviMexCopyManagerViewModel : ObservableObject
    {

        /// <summary>
        /// Supplied once at construction: its PartitionKey is used to find the owning user, and its
        /// other fields fill the cover view model.
        /// </summary>
        readonly SelviMexDataEntity _entity;
        /// <summary>
        /// "DoLink" sets this to "Link" and "Save" sets it back to "Copy" before the Select message
        /// is sent, so a receiver reading it sees the mode of the latest action.
        /// </summary>
        public string CopyMode { get; set; } = "Copy";
        public SelviMexCopyManagerViewModel(SelviMexDataEntity entity)
        {
            _entity = entity;
            // Must run in the constructor, because the commands and the item collection are
            // created only in InitPage; bindings and the "Opened" load depend on them.
            InitPage();
        }

        [ObservableProperty]
        public partial bool IsBusy { get; set; }
        /// <summary>
        /// Set only on a long-press selection: false when the selected contact's friend status is
        /// "Accepted", true for any other status or when there is no friend record.
        /// </summary>
        [ObservableProperty]
        public partial bool CanMakeFriend { get; set; }
        /// <summary>
        /// Only ever set to true in this code, when a long press leaves an item selected.
        /// </summary>
        [ObservableProperty]
        public partial bool IsObroLixUserItemMenuVisible { get; set; }
        /// <summary>
        /// Builds a new list on every read; it is empty when nothing is selected and matches
        /// GetSelectedCollabAXIuserViewModel.
        /// </summary>
        public List<CollabAXIuserViewModel> SelectedCollabPELTAVIAUserltemsList => CollabPELTAVIAUserltems.Where(e => e.IsSelected == true).ToList();
        public List<CollabAXIuserViewModel> GetSelectedCollabAXIuserViewModel()
        {
            return CollabPELTAVIAUserltems.Where(e => e.IsSelected == true).ToList();
        }

        /// <summary>
        /// Replaced on each "Opened" load once the owner lookup and cover image fetch finish.
        /// </summary>
        [ObservableProperty]
        public partial SelviMexCoverViewModel CurrentSelviMexCoverViewModel { get; set; }

        public ICommand NavigateCommand { get; set; }
        public ICommand ContentItemCommand { get; set; }

        void InitPage()
        {
            // Parameters other than the four handled strings fall through to the trace line alone.
            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "Opened":
                        await LoadRensaTixObjetCollabUser();
                        break;
                    case "DoLink":
                        this.CopyMode = "Link";
                        // The token is this instance's hash code as a string, so only a recipient
                        // registered with that same token receives the message.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Select" }), this.GetHashCode().ToString() ?? "");
                        break;
                    case "Save":
                        this.CopyMode = "Copy";
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Select" }), this.GetHashCode().ToString() ?? "");
                        break;
                    case "ExitPage":
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString() ?? "");
                        break;
                }
                System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
            }, (arg) =>
            {
                return true;
            }
            );

            // Parameters carry an action name and the target item's Guid.
            ContentItemCommand = new Command<CommandParamData>(async (param) =>
            {
                switch (param.CommandParam)
                {
                    case "LongPressSelect":
                        // Toggles the matching item and clears every other one. For example, with
                        // A selected, a long press on A leaves nothing selected, while a long
                        // press on B deselects A and selects B.
                        foreach (var item in CollabPELTAVIAUserltems)
                        {
                            if (item.Guid == param.Guid)
                            {
                                if (item.IsSelected == false)
                                {
                                    item.IsSelected = true;
                                }
                                else
                                {
                                    item.IsSelected = false;
                                }
                            }
                            else
                            {
                                item.IsSelected = false;
                            }
                        }
                        // When the toggle leaves nothing selected, CanMakeFriend and the menu flag
                        // keep their previous values.
                        var selectedCollabAXIuserViewModel = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected == true);
                        if (selectedCollabAXIuserViewModel != null)
                        {
                            var accountStatus = selectedCollabAXIuserViewModel.CurrentPELTAVIARensaTixObjetFriendDataEntity?.Status;
                            // The signed-in user's own item has no friend record, so its status is
                            // null and takes the default branch (true). Loaded friend items are
                            // all "Accepted", so they give false.
                            switch (accountStatus)
                            {
                                case "Pending":
                                    CanMakeFriend = true;
                                    break;
                                case "Blocked":
                                    CanMakeFriend = true;
                                    break;
                                case "Accepted":
                                    CanMakeFriend = false;
                                    break;
                                default :
                                    CanMakeFriend = true;
                                    break;
                            }
                            IsObroLixUserItemMenuVisible = true;
                            Trace.WriteLine("CollabAXIuserViewModel Selected : " + selectedCollabAXIuserViewModel.Guid);
                        }
                        break;
                    case "Select":
                        // Unlike a long press, this always selects the match and never toggles; a
                        // Guid that matches nothing clears every selection.
                        foreach (var item in CollabPELTAVIAUserltems)
                        {
                            if (item.Guid == param.Guid)
                            {
                                item.IsSelected = true;
                            }
                            else
                            {
                                item.IsSelected = false;
                            }
                        }
                        var selectedItem = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected == true);
                        if (selectedItem != null)
                        {
                            Trace.WriteLine("CollabAXIuserViewModel Selected : " + selectedItem.Guid);
                        }
                        break;
                    // Accepted, but no action is taken.
                    case "MoreMenuSelect":
                        break;
                }
            }, (arg) =>
            {
                return true;
            }
           );
            // Created after the commands, so each item built during loading can be given
            // ContentItemCommand.
            CollabPELTAVIAUserltems = new ObservableCollection<CollabAXIuserViewModel>();
        }

        public ObservableCollection<CollabAXIuserViewModel> CollabPELTAVIAUserltems { get; set; }

        /// <summary>
        /// Does nothing without a signed-in user. Any exception stops the load partway and is only
        /// traced, so the list may hold just some of the users.
        /// </summary>
        async Task LoadRensaTixObjetCollabUser()
        {
            try
            {
                var signedInUser = GlobalParameters.Instance.UserEntity;
                if (signedInUser != null)
                {
                    string[] select = { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" };
                    // Looks up the entity's owner by matching either RowKey or UserID to its
                    // PartitionKey, reading only the listed columns. A null result leaves User
                    // empty.
                    PELTAVIAPlatformUserSignInItemEntity? collabUserEntity = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == this._entity.PartitionKey || e.UserID == this._entity.PartitionKey, select);
                    // Each property is filled in turn, and the cover and owner images are awaited
                    // before the object is assigned, so the bound cover changes only once.
                    CurrentSelviMexCoverViewModel = new SelviMexCoverViewModel(this._entity)
                    {
                        SelviMexClass = "SelviMex",
                        Guid = this._entity.RowKey,
                        AccessControlText = AppUtilityHelper.GetObroLixAccessControl(this._entity),
                        SelviMexGuid = this._entity.MicroDocumentGuid,
                        TitleText = this._entity.TitleText,
                        AbstractText = this._entity.AbstractText,
                        TimeStamp = DateTimeFormat.SimpleEasyFormat(_entity.DocumentCreationTimeStamp),
                        MicroCode = this._entity.Ukey,
                        ObroLixCode = this._entity.ObroLixCode,
                        ObroLixClassCode = this._entity.ObroLixClassCode,
                        SelviMexKind = this._entity.MDXKind,
                        CoverImage = await SCUtility.Instance.GetImageFileAsync(CloudServices.ObroLixServiceManager.SelviMexDataContainer, this._entity.CoverImage, "coverimage"),
                        UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity?.RowKey),
                        User = collabUserEntity?.UserName,
                        Entity = this._entity,
                        Option = "Found",
                    };
                    // Clearing first keeps a repeated "Opened" from duplicating entries.
                    CollabPELTAVIAUserltems.Clear();
                    // The signed-in user is always added first and preselected, labelled with the
                    // fixed "나" text; a user just signed up has no Timestamp until its row is read back.
                    var T = new CollabAXIuserViewModel(signedInUser.RowKey)
                    {
                        Command = this.ContentItemCommand,
                        UserName = signedInUser.UserName,
                        UserImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(signedInUser.RowKey),
                        Date = signedInUser.Timestamp is { } stamp ? DateTimeFormat.EasyFormat(stamp) : null,
                        Guid = signedInUser.RowKey,
                        UserEntity = signedInUser,
                        IsSelected = true,
                        StatusText = "나",
                        IsAlive = true
                    };
                    CollabPELTAVIAUserltems.Add(T);

                    // Friend rows are partitioned by the signed-in user's RowKey, and each row's
                    // RowKey is the friend's user key used in the lookup below.
                    var chatBotFriendentities = await CloudServices.ObroLixServiceManager.Instance.GetTableDataAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == signedInUser.RowKey).ToListAsync();
                    foreach (var item in chatBotFriendentities)
                    {
                        // Reuses the owner variable, which the cover no longer needs. Rows whose
                        // user is not found are skipped.
                        collabUserEntity = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == item.RowKey, select);
                        if (collabUserEntity != null)
                        {
                            // Liveness comes from the contact's "RensaTixRobot" agent record; no
                            // record, or any status other than "Active", shows the contact as not
                            // alive.
                            var statusentity = await CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixAgentRobotDataEntity>(e => e.OwnerGuid == collabUserEntity.RowKey && e.Kind == "RensaTixRobot");
                            if (statusentity != null)
                            {
                                // Only traced; the status is read again below for IsAlive.
                                Trace.WriteLine($"CollabAXIuserViewModel Found Status : {statusentity.RowKey} => { statusentity.Status}");
                            }
                            // The item's date comes from the friend record's registration time,
                            // not from the user record.
                            T = new CollabAXIuserViewModel(item)
                            {
                                Command = this.ContentItemCommand,
                                UserName = collabUserEntity.UserName,
                                UserImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity.RowKey),
                                Date = DateTimeFormat.EasyFormat(item.RegisterationTimeStamp),
                                Guid = item.RowKey,
                                CurrentPELTAVIARensaTixObjetFriendDataEntity = item,
                                UserEntity = collabUserEntity,
                                IsAlive = (statusentity?.Status == "Active" ? true : false)
                            };
                            // Only "Accepted" contacts are added; "Blocked" and "Pending" items
                            // get a label but are dropped. For example, rows with the statuses
                            // Accepted, Pending and Blocked produce a list of the signed-in user
                            // plus one friend.
                            switch (item.Status)
                            {
                                case "Blocked":
                                    T.StatusText = "친구차단";
                                    break;
                                case "Accepted":
                                    T.StatusText = "친구";
                                    CollabPELTAVIAUserltems.Add(T);
                                    break;
                                case "Pending":
                                default:
                                    T.StatusText = "친구요청";
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The message, inner message and stack trace are joined into one trace line; the
                // exception is not rethrown.
                Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
            }
        }
    }
}
