using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using LocalizationResourceManager.Maui;
using RensaTix.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The objet tab's list: the user's own objets (MyObjet), friends' objets (FriendsObjet, accepted
    /// friends only) and linked objets (LinkedObjet), shown through the kind filter chips; the menus
    /// the item commands open; the page's query (an objet to show) and back button.
    /// </summary>
    public partial class ObroLixMainPageViewModel : ObservableObject
    {
        private readonly ILocalizationResourceManager _resourceManager;
        private bool _isLoading;
        private ObroLixDataEntity _queryEntity;
        private string _queryUser;

        public ObservableCollection<ObroLixViewModel> MyObjetItems { get; } = new();
        public ObservableCollection<ObroLixViewModel> FilteredMyObjetItems { get; } = new();

        public ICommand MyObjetCommand { get; }

        /// <summary>
        /// The page's objet list, handed over by the page once it has a size (used to scroll to an objet).
        /// </summary>
        public CollectionView ObjetCollectionView { get; set; }

        [ObservableProperty] private bool _isObroLixMenuVisible;
        [ObservableProperty] private bool _isObroLixUserItemMenuVisible;
        [ObservableProperty] private bool _isObroLixCodeMenuVisible;
        [ObservableProperty] private bool _isRegisterObroLixMenuVisible;
        [ObservableProperty] private bool _isSheetObroLixSelectorMenuVisible;
        [ObservableProperty] private bool _myObroLixChecked = true;
        [ObservableProperty] private bool _favorLinkObroLixChecked = true;
        [ObservableProperty] private bool _friendsObroLixChecked = true;
        [ObservableProperty] private bool _canMakeFriend;
        [ObservableProperty] private bool _canCancelMakeFriend;
        [ObservableProperty] private string _selectedObroLixCode;
        [ObservableProperty] private string _selectedObroLixKind;

        public ObroLixMainPageViewModel()
        {
            _resourceManager = IPlatformApplication.Current?.Services.GetService<ILocalizationResourceManager>();
            MyObjetCommand = new Command<object>(HandleObjetItemCommand);
            // The sign-in's setup (the robot tab) ends with InitPlatform; a new user's own objet is stored by then,
            // so the tab reloads as when it is shown.
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", (r, m) =>
            {
                if (m.Command == "InitPlatform")
                    MainThread.BeginInvokeOnMainThread(async () => await Navigate("OnAppearing"));
            });
        }

        /// <summary>
        /// The page was opened with "CurrentShellShareData": an objet (Kind "ObroLix") is loaded into
        /// the list if missing (and kept in on the tab's reloads for the user it was opened for), selected and scrolled to.
        /// </summary>
        public async void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query == null || !query.TryGetValue("CurrentShellShareData", out var value) || value is not ShellShareData data)
                return;
            if (data.Kind != "ObroLix" || data.Data is not ObroLixDataEntity entity)
                return;
            _queryEntity = entity;
            _queryUser = GlobalParameters.Instance.UserEntity?.RowKey;
            // A load under way was started without the entity; it is loaded once that one ends.
            while (_isLoading)
                await Task.Delay(50);
            if (_queryEntity != entity)
                return; // a later query waited too; it loads and selects its own objet
            await LoadObroLixContent(entity);
            var found = MyObjetItems.FirstOrDefault(s => s.Guid == entity.RowKey);
            foreach (var item in MyObjetItems)
                item.IsSelected = item == found;
            if (found != null && FilteredMyObjetItems.Contains(found))
                ObjetCollectionView?.ScrollTo(found, position: ScrollToPosition.Start, animate: true);
        }

        /// <summary>
        /// Back: an open menu closes first; else the robot tab is shown (told it was returned to).
        /// </summary>
        public void BackButtonPressed()
        {
            if (IsObroLixMenuVisible || IsObroLixUserItemMenuVisible || IsObroLixCodeMenuVisible || IsRegisterObroLixMenuVisible || IsSheetObroLixSelectorMenuVisible)
            {
                IsObroLixMenuVisible = IsObroLixUserItemMenuVisible = IsObroLixCodeMenuVisible = IsRegisterObroLixMenuVisible = IsSheetObroLixSelectorMenuVisible = false;
                return;
            }
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Task.Yield();
                var query = new ShellNavigationQueryParameters
                {
                    { "CurrentShellShareData", new ShellShareData { Kind = "Command", Param = "Return" } }
                };
                await Shell.Current.GoToAsync("//MainTab/RensaTixRobotManager", true, query);
            });
        }

        /// <summary>
        /// Loads the signed-in user's objets, every friend's objet (any status but Blocked: a
        /// blocked friend's is left out, as the social feed skips blocked rows) and linked objets into the
        /// list: rows already listed are refreshed when their entity changed, new ones added, ones no
        /// longer there removed; a given entity is kept in even if none of the lookups return it.
        /// A linked objet keeps its link row's key (TagData), which its removal deletes. Then the
        /// kind filter is applied.
        /// </summary>
        public async Task LoadObroLixContent(ObroLixDataEntity entity)
        {
            var userentity = GlobalParameters.Instance.UserEntity;
            if (userentity == null || _isLoading)
                return;
            _isLoading = true;
            try
            {
                var found = new HashSet<string>();

                var mylist = await ObroLixServiceManager.Instance.GetObroLixDataEntityByOwnerGuidAsync(userentity.RowKey);
                foreach (var item in mylist.OrderByDescending(s => s.RegitserationTimeStamp))
                    await AddOrUpdateObjet(item, "MyObjet", null, found);

                var friends = await ObroLixServiceManager.Instance.GetPELTAVIARensaTixObjetFriendDataEntityAsync(userentity.RowKey);
                foreach (var friend in friends ?? [])
                {
                    if (friend.Status == "Blocked")
                        continue;
                    var friendobjet = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.PartitionKey == friend.RowKey && e.Kind == "RensaTix");
                    if (friendobjet != null)
                        await AddOrUpdateObjet(friendobjet, "FriendsObjet", friend, found);
                }

                var links = await ObroLixServiceManager.Instance.GetObroLixMyCollectionDataEntityByOwnerGuidAsync(userentity.RowKey);
                foreach (var link in links.Where(s => s.Kind != "SelviMex").OrderByDescending(s => s.RegitserationTimeStamp))
                {
                    var linked = await ObroLixServiceManager.Instance.GetObroLixDataEntityAsync(link.ItemGuid);
                    if (linked != null)
                        await AddOrUpdateObjet(linked, "LinkedObjet", null, found, link.RowKey);
                }

                if (entity != null && !found.Contains(entity.RowKey))
                    await AddOrUpdateObjet(entity, entity.PartitionKey == userentity.RowKey ? "MyObjet" : "LinkedObjet", null, found);

                foreach (var gone in MyObjetItems.Where(s => !found.Contains(s.Guid)).ToList())
                    MyObjetItems.Remove(gone);

                UpdateFilteredData();
            }
            catch (Exception ex)
            {
                LogHelper.CreateLogWithException("ObroLixMainPageViewModel", "LoadObroLixContent", ex);
            }
            finally
            {
                _isLoading = false;
            }
        }

        async Task AddOrUpdateObjet(ObroLixDataEntity entity, string kind, PELTAVIARensaTixObjetFriendDataEntity friend, HashSet<string> found, string link = null)
        {
            if (!found.Add(entity.RowKey))
                return;
            var listed = MyObjetItems.FirstOrDefault(s => s.Guid == entity.RowKey);
            if (listed != null)
            {
                listed.Option = "Found";
                // The card may be another user's, kept from before a sign-out: its kind and friend row are this user's.
                listed.Kind = kind;
                listed.ObroLixBadgeIcon = entity.CertificationKey == "Certificated" ? "obrolixbadge.png" : kind == "FriendsObjet" ? "friendsobjet.png" : "licensed.png";
                listed.TagData = link;
                listed.ObroLixFriendEntity = friend;
                listed.StatusText = FriendStatusText(friend);
                if (listed.Entity?.Timestamp != entity.Timestamp || listed.CoverImage == null)
                {
                    listed.Entity = entity;
                    listed.ObjetOwner = await OwnerName(entity);
                    listed.CoverImage = await SCUtility.Instance.GetObroLixCoverImageAsync(entity);
                    listed.TitleText = entity.Title;
                    listed.ObjetNameText = entity.ObjetName;
                    listed.DescriptionText = entity.Description;
                    listed.Date = DateTimeFormat.EasyFormat(entity.RegitserationTimeStamp);
                    listed.ObroLixCode = entity.ObroLixCode;
                    listed.ObroLixClassCode = entity.ObroLixClassCode;
                    listed.Update();
                }
                return;
            }
            MyObjetItems.Add(new ObroLixViewModel(entity, true)
            {
                Kind = kind,
                Guid = entity.RowKey,
                Command = MyObjetCommand,
                TitleText = entity.Title,
                DescriptionText = entity.Description,
                ObjetNameText = entity.ObjetName,
                Date = DateTimeFormat.EasyFormat(entity.RegitserationTimeStamp),
                ObroLixCode = entity.ObroLixCode,
                ObroLixClassCode = entity.ObroLixClassCode,
                ObroLixBadgeIcon = entity.CertificationKey == "Certificated" ? "obrolixbadge.png" : kind == "FriendsObjet" ? "friendsobjet.png" : "licensed.png",
                Entity = entity,
                Option = "Found",
                AccessControlText = AppUtilityHelper.GetObroLixAccessControl(entity),
                ObroLixFriendEntity = friend,
                StatusText = FriendStatusText(friend),
                ObjetOwner = await OwnerName(entity),
                CoverImage = await SCUtility.Instance.GetObroLixCoverImageAsync(entity),
                TagData = link,
            });
            Trace.WriteLine($"ObroLixMainPageViewModel: {kind} {entity.RowKey}");
        }

        // A friend's card tells the friend row's status, as the objet selector's friend list does.
        static string FriendStatusText(PELTAVIARensaTixObjetFriendDataEntity friend) =>
            friend == null ? null : friend.Status switch { "Blocked" => "친구차단", "Accepted" => "친구", _ => "친구요청" };

        // The objet's owner (AppUtilityHelper.GetObroLixOwner), whom the card, its toasts and the friend notices name.
        static async Task<string> OwnerName(ObroLixDataEntity entity)
        {
            var owner = AppUtilityHelper.GetObroLixOwner(entity);
            return (await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == owner, ["RowKey", "PartitionKey", "UserName"]))?.UserName;
        }
    }
}
