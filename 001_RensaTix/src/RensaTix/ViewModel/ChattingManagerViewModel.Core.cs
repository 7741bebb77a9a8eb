using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using RensaTix.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The chat tab's list: one row per chat room the signed-in user belongs to (objet, story and
    /// story-editor rooms), newest visit first, each with its last message and the count of messages
    /// since the user's last visit. Loads once the user is signed in.
    /// </summary>
    public partial class ChattingManagerViewModel : ObservableObject
    {
        private bool _isLoggedIn;
        private bool _isLoading;
        /// <summary>How many rooms <see cref="RensaTixRobotManagerViewModel.LeftRooms"/> held when the tab last showed.</summary>
        private int _leftAtShow;
        /// <summary>The user the rows were listed for; the user the messages count was read for.</summary>
        private string _listedFor, _countFor;

        public ObservableCollection<ChattingItemViewModel> ChattingItemViewModelList { get; } = new();

        [ObservableProperty] private bool _isBusy;
        [ObservableProperty] private bool _isChattingRoomItemMenuVisible;
        [ObservableProperty] private int _pELTAVIAMessageCount;
        [ObservableProperty] private string _pELTAVIAMessageCountText;
        [ObservableProperty] private double _pELTAVIAFuelGauge;

        /// <summary>
        /// A row's tap: the room (by its RowKey) becomes the selected one and opens at its shell item
        /// ("//Chat.{key}", made when a list, this one or the robot tab's, first shows the room), as the robot tab's rows do.
        /// </summary>
        public ICommand ChattingItemCommand { get; }

        /// <summary>
        /// A row's long press: the room (by its RowKey) becomes the selected one and the room menu
        /// ("채팅방 나가기") shows.
        /// </summary>
        public ICommand ChattingItemMenuCommand { get; }

        public ChattingManagerViewModel()
        {
            ChattingItemMenuCommand = new Command<string>(rowKey => IsChattingRoomItemMenuVisible = SelectRow(rowKey) != null);
            ChattingItemCommand = new Command<string>(async rowKey =>
            {
                if (SelectRow(rowKey) is not ChattingItemViewModel row)
                    return;
                try
                {
                    var shared = new ShellShareData { Guid = row.Guid, Kind = "ObroLix", Data = (object)row.CurrentObroLixDataEntity ?? row.CurrentSelviMexDataEntity, Option = "//MainTab/ChattingManager", Param = "FromChattingManager" };
                    await Shell.Current.GoToAsync($"//Chat.{ChatKey(row)}", true, new ShellNavigationQueryParameters { { "CurrentShellShareData", shared } });
                }
                catch (Exception ex)
                {
                    LogHelper.CreateLogWithException("Error", $"{GetType().Name} ChattingItemCommand", ex);
                }
            });
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", (r, m) =>
            {
                if (m.Command is "LoginComplete" or "SilentLoginComplete")
                {
                    _isLoggedIn = true;
                    RensaTixRobotManagerViewModel.DropRoomsListedForAnother(ChattingItemViewModelList, ref _listedFor);
                    ObjectSubscribe_OnLoggedInDone();
                }
            });
        }

        ChattingItemViewModel SelectRow(string rowKey)
        {
            foreach (var item in ChattingItemViewModelList)
                item.IsSelected = item.CommandParam == rowKey;
            return ChattingItemViewModelList.FirstOrDefault(e => e.IsSelected);
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query != null && query.TryGetValue("CurrentShellShareData", out var value) && value is ShellShareData { Kind: "Command", Param: "Reload" })
                LoadChattingItems();
        }

        public async void LoadChattingItems() => await LoadChattingItemList();

        public async Task LoadChattingItemList()
        {
            var user = GlobalParameters.Instance.UserEntity;
            // A count read for another user (signed in before a log out) goes at once, even when a load running returns below.
            if (_countFor != user?.RowKey)
                (_countFor, PELTAVIAMessageCount, PELTAVIAMessageCountText) = (user?.RowKey, 0, null);
            if (user == null || _isLoading)
                return;
            _isLoading = true;
            RensaTixRobotManagerViewModel.DropRoomsListedForAnother(ChattingItemViewModelList, ref _listedFor);
            IsBusy = ChattingItemViewModelList.Count == 0;
            try
            {
                var count = await ObroLixServiceManager.Instance.GetTableDataAsync<PELTAVIAMessageDataItemEntity>(e => e.Receiver == user.RowKey && e.Status == "Received").CountAsync();
                if (user.RowKey == GlobalParameters.Instance.UserEntity?.RowKey)
                    (PELTAVIAMessageCount, PELTAVIAMessageCountText) = (count, count > 0 ? count.ToString() : null);
                var began = RensaTixRobotManagerViewModel.LeftRooms.Count;
                var memberships = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.PartitionKey == user.RowKey).ToListAsync();
                var listed = new HashSet<string>();
                foreach (var membership in memberships.OrderByDescending(e => e.LastAccessTimestamp))
                {
                    var chat = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.RowKey == membership.RowKey);
                    if (chat == null)
                        continue;
                    var row = ChattingItemViewModelList.FirstOrDefault(e => e.CurrentObroLixChatDataEntity?.RowKey == chat.RowKey)
                        ?? await CreateChattingItem(chat, user);
                    if (row == null || RensaTixRobotManagerViewModel.LeftSince(chat.RowKey, began))
                        continue;
                    // Once its user is no longer signed in (another user signed in during its awaits) the load lists no more.
                    if (user.RowKey != GlobalParameters.Instance.UserEntity?.RowKey)
                        break;
                    listed.Add(chat.RowKey);
                    if (!ChattingItemViewModelList.Contains(row))
                        ChattingItemViewModelList.Add(row);
                    row.Date = DateTimeFormat.SimpleEasyFormat(membership.RegisterationDate, DateTimeKind.Local);
                    // A kept row may have been made for a user signed in before: the owner is named for this one.
                    row.UserName = row.UserEntity?.RowKey == user.RowKey ? "나" : row.UserEntity?.UserName;
                    row.Update(GetChatGroup(row), membership.LastAccessTimestamp);
                    RensaTixRobotManagerViewModel.AddChattingRoomShellItem(row);
                }
                listed.RemoveWhere(room => RensaTixRobotManagerViewModel.LeftSince(room, began));
                foreach (var gone in ChattingItemViewModelList.Where(e => !listed.Contains(e.CurrentObroLixChatDataEntity?.RowKey)).ToList())
                    ChattingItemViewModelList.Remove(gone);
            }
            catch (Exception ex)
            {
                LogHelper.CreateLogWithException("ChattingManagerViewModel", "LoadChattingItemList", ex);
            }
            _isLoading = false;
            IsBusy = false;
            // A load that went on after a log out and the next sign-in stopped listing the user it began for (that
            // user's own calls returned at the guard): it runs again for the user signed in now.
            if (user.RowKey != GlobalParameters.Instance.UserEntity?.RowKey)
                await LoadChattingItemList();
        }

        async Task<ChattingItemViewModel> CreateChattingItem(ObroLixChatDataEntity chat, PELTAVIAPlatformUserSignInItemEntity user)
        {
            ChattingItemViewModel row;
            switch (chat.ObjetKind)
            {
                case "RensaTix":
                case "ObroLix":
                {
                    var objet = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == chat.PartitionKey);
                    if (objet == null)
                        return null;
                    row = new ChattingItemViewModel(objet)
                    {
                        Guid = objet.RowKey,
                        TitleText = objet.Title,
                        DescriptionText = objet.Description,
                        CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, objet.CoverImage),
                    };
                    break;
                }
                case "SelviMex":
                case "SelviMexEdit":
                {
                    // An editor room's key is the story's RowKey with ".Edit" appended.
                    var storyKey = chat.ObjetKind == "SelviMexEdit" && chat.PartitionKey.EndsWith(".Edit") ? chat.PartitionKey[..^5] : chat.PartitionKey;
                    var story = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == storyKey);
                    if (story == null)
                        return null;
                    row = new ChattingItemViewModel(story)
                    {
                        Guid = story.RowKey,
                        TitleText = story.TitleText,
                        DescriptionText = story.AbstractText,
                    };
                    break;
                }
                default:
                    return null;
            }
            row.Kind = chat.ObjetKind;
            row.EntityKind = chat.ObjetKind;
            row.Command = ChattingItemCommand;
            row.CurrentObroLixChatDataEntity = chat;
            var owner = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == chat.ObjetCreatorGuid);
            row.UserEntity = owner;
            row.UserName = owner?.RowKey == user.RowKey ? "나" : owner?.UserName;
            row.UserImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(owner?.RowKey);
            return row;
        }

        /// <summary>
        /// The room's local message group (objet rooms by the objet's key, story rooms by the story's,
        /// editor rooms by the story's key with ".Edit").
        /// </summary>
        static DataItem GetChatGroup(ChattingItemViewModel row)
        {
            return LocalStorageController.Instance.GetObroLixDataItem()?.GetDataItemByGuid(ChatKey(row));
        }

        static string ChatKey(ChattingItemViewModel row) => row.Kind == "SelviMexEdit" ? row.Guid + ".Edit" : row.Guid;
    }
}
