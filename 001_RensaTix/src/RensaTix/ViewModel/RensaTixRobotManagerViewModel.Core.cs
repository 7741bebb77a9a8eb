using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using LocalizationResourceManager.Maui;
using Microsoft.Maui.Graphics;
using RensaTix.Helpers;
using RensaTix.Views.Common;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The robot tab: the signed-in user's own RensaTix objet (its robot record, fuel and counts) and
    /// the list of chat rooms the user belongs to, each with a shell item ("Chat.{key}") to open it.
    /// The page's one-second timer drives PeriodicProcess, which reloads the list every minute.
    /// </summary>
    public partial class RensaTixRobotManagerViewModel
    {
        private bool _isLoggedIn;
        private bool _isLoading;
        private bool _isfirstloading = true;
        private ObroLixDataEntity _obrolixentity;
        private int _periodicTicks;
        /// <summary>The user the rows were listed for, and the user the card shows.</summary>
        private string _listedFor, _cardFor;

        /// <summary>Seconds (timer ticks) between two reloads of the chat list.</summary>
        const int ChattingListReloadTicks = 60;

        public ObservableCollection<ChattingItemViewModel> ChattingItemViewModelList { get; } = new();

        [ObservableProperty] bool isMainViewSimmerActive;
        [ObservableProperty] int pELTAVIAMessageCount;
        [ObservableProperty] string pELTAVIAMessageCountText;

        /// <summary>The page's buttons and taps (OnNavigateCommand's cases).</summary>
        public ICommand NavigateCommand { get; }

        /// <summary>A room row's long press: the row is selected and the room menu shows.</summary>
        public ICommand ChattingItemMenuCommand { get; }

        public RensaTixRobotManagerViewModel()
        {
            NavigateCommand = new Command<string>(OnNavigateCommand);
            ChattingItemMenuCommand = new Command<string>(rowKey =>
            {
                foreach (var item in ChattingItemViewModelList)
                    item.IsSelected = item.CommandParam == rowKey;
                IsChattingRoomItemMenuVisible = ChattingItemViewModelList.Any(e => e.IsSelected);
            });
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", (r, m) =>
            {
                if (m.Command is "LoginComplete" or "SilentLoginComplete")
                {
                    _isLoggedIn = true;
                    DropRoomsListedForAnother(ChattingItemViewModelList, ref _listedFor);
                }
            });
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query != null && query.TryGetValue("CurrentShellShareData", out var value) && value is ShellShareData { Kind: "Command", Param: "Reload" })
                LoadChattingItems();
        }

        /// <summary>Called once a second by the page's timer: the chat list is reloaded every minute once signed in.</summary>
        public void PeriodicProcess()
        {
            if (!_isLoggedIn)
                return;
            if (++_periodicTicks < ChattingListReloadTicks)
                return;
            _periodicTicks = 0;
            LoadChattingItems();
        }

        public async void LoadChattingItems() => await LoadChattingItemList();

        /// <summary>
        /// The user's RensaTix setup at sign-in, as the RensaTix page (the shell's rensatixMainPage) makes it:
        /// the user's own objet (made on first use), the default books a new user lacks, the group joined and
        /// the fuel record, all into GlobalParameters. Then the robot's session is loaded (once signed in).
        /// </summary>
        public async Task LoadMyRensaTixConfig()
        {
            try
            {
                if (GlobalParameters.Instance.UserEntity == null)
                    return;
                if (Shell.Current?.FindByName("rensatixMainPage") is RensaTixObjetMainPage page)
                    await page.LoadMyRensaTixConfig();
                _obrolixentity = GlobalParameters.Instance.ObroLixEntity;

                // The robot's session (fuel, robot record, desktop status) follows once the objet is known.
                if (_obrolixentity != null)
                    LoadRobotSessionAfterLogin();
            }
            catch (Exception ex)
            {
                LogHelper.CreateLogWithException("Error", $"{GetType().Name} LoadMyRensaTixConfig", ex);
            }
        }

        /// <summary>The header (the user's name, picture and last visit), the objet's robot and the fuel gauge.</summary>
        public async Task Update()
        {
            var user = GlobalParameters.Instance.UserEntity;
            if (user == null)
                return;
            // Another user's card (a sign-in after a log out): the previous user's picture, count and objet go at once.
            if (_cardFor != user.RowKey)
            {
                _cardFor = user.RowKey;
                (IamImage, PELTAVIAMessageCount, PELTAVIAMessageCountText) = (null, 0, null);
                (ObroLixCode, ObjetNameText, TitleText, DescriptionText, Date, CoverImage, FollowerText, FollowingText) = (null, null, null, null, null, null, null, null);
            }
            IamName = user.UserName;
            // Shown with the name, before the picture's lookup: an Update going on after a log out sets no last visit of the user it read.
            LastAccessDate = DateTimeFormat.SimpleEasyFormat(user.LastAccessDate, DateTimeKind.Local);
            IamImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(user.RowKey);
            _obrolixentity ??= GlobalParameters.Instance.ObroLixEntity;
            if (_obrolixentity != null)
                await LoadRensaTixRobot(_obrolixentity);
            await LoadPELTAVIAFuelInfo();
        }

        /// <summary>The fuel record of the objet (GlobalParameters, else the store) as a percentage and a "level / capacity" text.</summary>
        async Task LoadPELTAVIAFuelInfo()
        {
            var fuel = GlobalParameters.Instance.ObroLixFuelDataEntity;
            if (fuel == null && _obrolixentity != null)
            {
                fuel = await ObroLixServiceManager.Instance.GetObroLixFuelDataEntityAsync(_obrolixentity.RowKey);
                GlobalParameters.Instance.ObroLixFuelDataEntity = fuel;

                // The robot's session (fuel, robot record, desktop status) follows once the objet is known.
                LoadRobotSessionAfterLogin();
            }
            if (fuel == null)
                return;
            PeltaViaFuelGauge = fuel.CurrentLevel / fuel.Capacity * 100;
            FuelText = new LocalizedString(() => string.Format(CultureInfo.CurrentCulture, "{0:N0} / {1:N0}", fuel.CurrentLevel, fuel.Capacity));
        }

        /// <summary>The messages button's count: the unread received messages of the user signed in now (its text null when none).</summary>
        async Task LoadPELTAVIAMessageCount()
        {
            var user = GlobalParameters.Instance.UserEntity;
            if (user == null)
                return;
            PELTAVIAMessageCount = await ObroLixServiceManager.Instance.GetTableDataAsync<PELTAVIAMessageDataItemEntity>(e => e.Receiver == user.RowKey && e.Status == "Received").CountAsync();
            PELTAVIAMessageCountText = PELTAVIAMessageCount > 0 ? PELTAVIAMessageCount.ToString() : null;
        }

        /// <summary>
        /// Shows the objet (code, names, cover, counts, access) and its agent robot record, which is
        /// made on first use and kept in GlobalParameters.
        /// </summary>
        async Task LoadRensaTixRobot(ObroLixDataEntity entity)
        {
            // An objet not the signed-in user's (the previous user's, kept here or still in GlobalParameters before this
            // user's is set, read by an Update or the robot's session going on after a sign-in) is dropped, not shown.
            if (entity.PartitionKey != GlobalParameters.Instance.UserEntity?.RowKey)
            {
                _obrolixentity = null;
                return;
            }
            ObroLixCode = entity.ObroLixCode;
            SelectedObroLixCode = entity.ObroLixCode;
            ObroLixClassCode = entity.ObroLixClassCode;
            ObjetNameText = entity.ObjetName;
            ObjetKindName = entity.Kind;
            TitleText = entity.Title;
            DescriptionText = entity.Description;
            Date = DateTimeFormat.EasyFormat(entity.RegitserationTimeStamp);
            FollowerText = entity.FollowerCount.ToString(CultureInfo.CurrentCulture);
            FollowingText = entity.FollowingCount.ToString(CultureInfo.CurrentCulture);
            AccessControlText = AppUtilityHelper.GetObroLixAccessControl(entity);
            ObroLixBadgeIcon = entity.CertificationKey == "Certificated" ? "obrolixbadge.png" : "licensed.png";
            CoverImage = await SCUtility.Instance.GetObroLixCoverImageAsync(entity);
            var user = GlobalParameters.Instance.UserEntity;
            ObjetOwner = user?.UserName;
            ObjetOwnerTImage = IamImage;

            var robot = GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity;
            if (robot == null || robot.PartitionKey != entity.RowKey)
            {
                robot = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixAgentRobotDataEntity>(e => e.PartitionKey == entity.RowKey);
                if (robot == null)
                {
                    robot = new ObroLixAgentRobotDataEntity(Guid.NewGuid().ToString().ToUpper(), entity.RowKey)
                    {
                        Kind = entity.Kind,
                        Status = "Active",
                        OwnerGuid = user?.RowKey,
                    };
                    await ObroLixServiceManager.Instance.SaveTableDataAsync(robot);
                }
                GlobalParameters.Instance.CurrentObroLixAgentRobotDataEntity = robot;
            }
            StatusText = robot.DesktopPlatformStatus ?? robot.Status;
            RensaTixRobotRspColor = StatusText == "Active" ? Colors.LimeGreen : Colors.Gray;
        }

        /// <summary>The local message group of a room: objet rooms by the objet's key, story rooms by the story's, editor rooms by the story's key with ".Edit".</summary>
        static string GetKindRowKey(ChattingItemViewModel item)
        {
            return item.Kind switch
            {
                "SelviMexEdit" => item.CurrentSelviMexDataEntity?.RowKey + ".Edit",
                "SelviMex" => item.CurrentSelviMexDataEntity?.RowKey,
                _ => item.CurrentObroLixDataEntity?.RowKey,
            };
        }

        /// <summary>The room's message group in the local chat store, or null when the room has none yet.</summary>
        DataItem GetObroLixChatDataItemGroup(string obrolixguid)
        {
            if (string.IsNullOrEmpty(obrolixguid))
                return null;
            return LocalStorageController.Instance.GetObroLixDataItem()?.GetDataItemByGuid(obrolixguid);
        }

        /// <summary>
        /// Brings each listed room's local group up to date with the room's messages in the store
        /// newer than the last one kept (oldest first), then saves the local chat store.
        /// </summary>
        public async Task PreLoadingData()
        {
            try
            {
                var root = LocalStorageController.Instance.GetObroLixDataItem();
                if (root == null)
                    return;
                foreach (var row in ChattingItemViewModelList.ToList())
                {
                    var chat = row.CurrentObroLixChatDataEntity;
                    var key = GetKindRowKey(row);
                    if (chat == null || string.IsNullOrEmpty(key))
                        continue;
                    var group = GetObroLixChatDataItemGroup(key);
                    var since = DateTimeOffset.UnixEpoch;
                    if (group?.Items?.LastOrDefault()?.GetString("TimeStamp") is string last
                        && DateTimeOffset.TryParse(last, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var time))
                        since = time;
                    var newer = (await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == chat.RowKey && e.RegitserationTimeStamp > since).ToListAsync())
                        .OrderBy(e => e.RegitserationTimeStamp).Select(e => JsonDataController.LoadDataFromJSON<DataItem>(e.JsonData + e.JsonExtData)).Where(e => e != null).ToList();
                    if (newer.Count == 0)
                        continue;
                    if (group == null)
                    {
                        group = new DataItem() { Guid = key, Name = row.Kind, Properties = new Properties(), Items = new List<DataItem>() };
                        root.Items.Add(group);
                    }
                    group.Items ??= new List<DataItem>();
                    group.Items.AddRange(newer.Where(n => group.Items.All(e => e.Guid != n.Guid)).ToList());
                }
                await SavePreLoadingData();
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"{GetType().Name} PreLoadingData {ex.Message}");
            }
        }

        /// <summary>Saves the local chat store.</summary>
        async Task SavePreLoadingData()
        {
            await Task.Run(() => LocalStorageController.Instance.SaveObroLixDataItem());
        }

        /// <summary>
        /// Each listed room has its shell item ("Chat.{key}", the route a row's tap goes to: an
        /// ObroLixSplitView for objet rooms, a SelviMexEditView / SelviMexEditReadView for a story's
        /// editing / reading room) showing the room's title; a room's group is joined when its item
        /// is made.
        /// </summary>
        async Task UpdateChattingRoomShellItem()
        {
            foreach (var row in ChattingItemViewModelList.ToList())
                AddChattingRoomShellItem(row);
            await Task.CompletedTask;
        }

        /// <summary>
        /// The rooms left in either tab (their chat's RowKey, in the order left). A list's load notes the count before it
        /// reads the memberships: a room added after that may have been left after the read, so the load neither lists it
        /// nor makes its shell item again (<see cref="LeftSince"/>).
        /// </summary>
        internal static readonly List<string> LeftRooms = new();

        /// <summary>Whether the room was left after <see cref="LeftRooms"/> held <paramref name="began"/> rooms.</summary>
        internal static bool LeftSince(string room, int began) => LeftRooms.Skip(began).Contains(room);

        /// <summary>
        /// A tab's show: its rows whose room was left since its last show (<paramref name="shown"/> rooms left then) go at once,
        /// not at the end of a load (this one or one still running). Gives the count for the next show.
        /// </summary>
        internal static int DropRoomsLeftSince(ObservableCollection<ChattingItemViewModel> rows, int shown)
        {
            foreach (var row in rows.Where(e => LeftSince(e.CurrentObroLixChatDataEntity?.RowKey, shown)).ToList())
                rows.Remove(row);
            return LeftRooms.Count;
        }

        /// <summary>
        /// A tab's rows listed for another user (<paramref name="listedFor"/>, the user signed in before a log out) go at once:
        /// at the next user's sign-in, at a load's start and at the tab's show. The rows are then the signed-in user's.
        /// </summary>
        internal static void DropRoomsListedForAnother(ObservableCollection<ChattingItemViewModel> rows, ref string listedFor)
        {
            if (listedFor != GlobalParameters.Instance.UserEntity?.RowKey)
                rows.Clear();
            listedFor = GlobalParameters.Instance.UserEntity?.RowKey;
        }

        /// <summary>
        /// The room's shell item ("Chat.{key}"), made once (its group joined then) and titled with the
        /// room's title; the robot tab's and the chat tab's lists both call it for each room they list.
        /// </summary>
        internal static void AddChattingRoomShellItem(ChattingItemViewModel row)
        {
            var shell = Shell.Current;
            var key = GetKindRowKey(row);
            if (shell != null && !string.IsNullOrEmpty(key))
            {
                var item = shell.Items.FirstOrDefault(e => e.Route == $"Chat.{key}");
                if (item == null)
                {
                    item = row.Kind switch
                    {
                        "SelviMexEdit" => new SelviMexEditView(new SelviMexEditViewModel(row.CurrentSelviMexDataEntity), new DataTemplate(() => new ObroLixChatManagerPage(row.CurrentSelviMexDataEntity, true))),
                        "SelviMex" => new SelviMexEditReadView(new SelviMexEditViewModel(row.CurrentSelviMexDataEntity), new DataTemplate(() => new ObroLixChatManagerPage(row.CurrentSelviMexDataEntity, false))),
                        _ => new ObroLixSplitView(new RensaTixObjetViewModel(row.CurrentObroLixDataEntity), new DataTemplate(() => new ObroLixChatManagerPage(row.CurrentObroLixDataEntity))),
                    };
                    shell.Items.Add(item);
                    if (!RensaTixWebPubSubManager.Instance.IsGroupConnected(key))
                        RensaTixWebPubSubManager.Instance.Connect(key);
                }
                if (item != null)
                    item.Title = row.TitleText;
            }
        }

        /// <summary>
        /// Tells the room's group that the room is gone ("ChatUserGroupRemove" event to <paramref name="to"/>)
        /// and leaves the group.
        /// </summary>
        async Task SendChatUserGroupRemove(string to, string group)
        {
            var user = GlobalParameters.Instance.UserEntity;
            if (user == null || string.IsNullOrEmpty(group))
                return;
            var eventdata = DataItemUtility.NewDataItem(Guid.NewGuid().ToString().ToUpper(), "ObroLixEvent");
            eventdata.Properties.Set<string>("Command", "ChatUserGroupRemove");
            eventdata.Properties.Set<string>("To", to);
            eventdata.Properties.Set<string>("Group", group);
            eventdata.Properties.Set<string>("From", user.RowKey);
            RensaTixWebPubSubManager.Instance.SendTo(group, JsonDataController.GetJSONStringFromData(eventdata));
            RensaTixWebPubSubManager.Instance.DisConnect(group);
            await Task.CompletedTask;
        }

        /// <summary>Drops the room's message group from the local chat store and saves it.</summary>
        void RemoveObroLixChatDataItemGroup(string obrolixguid)
        {
            DataItem root = LocalStorageController.Instance.GetObroLixDataItem();
            var item = root?.Items?.FirstOrDefault(e => e.Guid == obrolixguid);
            if (item != null)
            {
                root.Items.Remove(item);
                LocalStorageController.Instance.SaveObroLixDataItem();
            }
        }
    }
}
