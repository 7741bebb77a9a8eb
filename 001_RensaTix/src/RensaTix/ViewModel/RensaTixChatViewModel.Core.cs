using CommunityToolkit.Maui.Extensions;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using LocalizationResourceManager.Maui;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui.Media;
using RensaTix.Helpers;
using RensaTix.Views.PELTAVIATalk;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// Which conversation a RensaTixChatViewModel shows: the signed-in user's own RensaTix chat, a
    /// story book's chat, an objet's chat, or an objet reached as a guest / from a mobile link.
    /// </summary>
    public enum RensaTixChatViewMode
    {
        None,
        MyRensaTixChatViewMode,
        SelviMexChatViewMode,
        ObroLixChatViewMode,
        AccessGuestChatViewMode,
        AccessMobileChatViewMode,
    }

    /// <summary>
    /// The chat view model's own state: the conversation it shows (mode and entities), the chat
    /// table rows it writes to, its commands and the values its pages bind.
    /// </summary>
    public partial class RensaTixChatViewModel : ObservableObject, IDisposable
    {
        #region Fields
        private readonly ILocalizationResourceManager _resourceManager;
        private RensaTixChatViewMode _currentRensaTixChatViewMode = RensaTixChatViewMode.None;
        private ObroLixDataEntity _currentObroLixDataEntity;
        private SelviMexDataEntity _currentSelviMexDataEntity;
        /// <summary>The chat (table row) of the current conversation; its RowKey is the partition of the chat items.</summary>
        private ObroLixChatDataEntity _axiobjchatentity;
        /// <summary>The signed-in user's membership row in the current chat.</summary>
        private ObroLixChatUserDataEntity _axiuserentity;
        private ShellShareData _shellsharedata;
        /// <summary>The view model the chat-item message handler works on: this one.</summary>
        private readonly RensaTixChatViewModel _moduleUserControl;
        /// <summary>Talk items built but not yet shown; UpdateCollectionViewItems moves them into TalkDataItemViewList 20 at a time.</summary>
        private readonly MvvmHelpers.ObservableRangeCollection<Lazy<PELTAVIATalkViewItemViewModel>> _talkDataItemViewLazyList = new();
        /// <summary>The last message DataItem turned into a talk item; later loads start after it.</summary>
        private DataItem _lastupdateddata;
        private bool _isTalkDataLoading;
        /// <summary>A load was asked for while another ran; the running one loads again when done.</summary>
        private bool _isTalkDataLoadAsked;
        private bool _isChattingDataLoad;
        private bool _isFirstLoading = true;
        private bool _isLoaded;
        /// <summary>The signed-in user the chat was loaded for.</summary>
        private string _loadedUser;
        private int _savedIndex = -1;
        private CancellationTokenSource _axiroboteventtokenSource;
        #endregion

        #region Constructors
        /// <summary>
        /// The page form: no conversation yet (mode None); the page sets the entity later.
        /// </summary>
        public RensaTixChatViewModel()
        {
            _resourceManager = IPlatformApplication.Current?.Services.GetService<ILocalizationResourceManager>();
            _moduleUserControl = this;
            InitPage();
            RensaTixCommand = NavigateCommand;
            RensaTixObjetViewList = new ObservableCollection<ContentView>();
            WeakReferenceMessenger.Default.Register<RensaTixItemMessage>(this, (r, m) => OnPELTAVIAItemCommandAsync(m));
        }

        /// <summary>
        /// An objet's chat. isMyRensaTix is true for the signed-in user's own RensaTix objet, whose
        /// chat is the user's own chat (MyRensaTixChatViewMode); otherwise it is the objet's chat.
        /// The chat joins and loads itself once the app's dispatcher runs it.
        /// </summary>
        public RensaTixChatViewModel(ObroLixDataEntity entity, bool isMyRensaTix) : this()
        {
            _currentObroLixDataEntity = entity;
            _currentRensaTixChatViewMode = isMyRensaTix ? RensaTixChatViewMode.MyRensaTixChatViewMode : RensaTixChatViewMode.ObroLixChatViewMode;
            if (entity != null)
            {
                _ = LoadObroLixData(entity);
            }
            Application.Current?.Dispatcher?.Dispatch(UpdateVisible);
        }

        /// <summary>
        /// A story book's chat; isEditorMode is true for the chat of the book's editors, which is
        /// kept apart from the readers' chat (its keys end in ".Edit").
        /// </summary>
        public RensaTixChatViewModel(SelviMexDataEntity entity, bool isEditorMode) : this()
        {
            _currentSelviMexDataEntity = entity;
            _isEditorMode = isEditorMode;
            _currentRensaTixChatViewMode = RensaTixChatViewMode.SelviMexChatViewMode;
            Application.Current?.Dispatcher?.Dispatch(UpdateVisible);
        }
        #endregion

        #region State the pages read
        public RensaTixChatViewMode CurrentRensaTixChatViewMode => _currentRensaTixChatViewMode;

        public ObroLixDataEntity CurrentObroLixDataEntity => _currentObroLixDataEntity;

        /// <summary>The chat list the view model scrolls (set by the page or panel that shows it).</summary>
        public CollectionView CurrentChatCollectionView { get; set; }
        #endregion

        #region Commands
        public Command LoadItemsCommand { get; set; }
        public ICommand NavigateCommand { get; set; }
        public ICommand RensaTixItemCommand { get; set; }
        public ICommand RensaTixItemMenuCommand { get; set; }
        public ICommand SelviMexItemCommand { get; set; }
        public ICommand ObroLixCommand { get; set; }
        #endregion

        #region Bound values
        public ObservableCollection<ObroLixPostingSearchViewModel> FoundObroLixItems { get; set; } = new();

        [ObservableProperty]
        private ObroLixViewModel _currentObroLixViewModel;

        [ObservableProperty]
        private RensaTixGenerativeMenuViewModel _currentRensaTixGenerativeMenuViewModel;

        [ObservableProperty]
        private bool _hasRensaTixSelectedItem;

        [ObservableProperty]
        private bool _isRensaTixItemMenuVisible;

        [ObservableProperty]
        private bool _isSelviMexItemMenuVisible;

        [ObservableProperty]
        private bool _isRefreshing;

        [ObservableProperty]
        private string _chatMessageText;

        [ObservableProperty]
        private string _talkSendIcon = "plus_48.png";

        [ObservableProperty]
        private ItemsUpdatingScrollMode _currentItemsUpdatingScrollMode = ItemsUpdatingScrollMode.KeepScrollOffset;

        [ObservableProperty]
        private string _objetName;

        [ObservableProperty]
        private string _titleText;

        [ObservableProperty]
        private string _descriptionText;

        [ObservableProperty]
        private string _titleIcon;

        [ObservableProperty]
        private string _obroLixCode;

        [ObservableProperty]
        private string _obroLixClassCode;

        [ObservableProperty]
        private double _pELTAVIAFuelGauge = 100;

        [ObservableProperty]
        private double _itemProgMax;

        [ObservableProperty]
        private double _itemProgValue;

        [ObservableProperty]
        private string _itemProgText = string.Empty;

        [ObservableProperty]
        private double _chatSendInputModeHeight;

        [ObservableProperty]
        private double _collectionViewWidth = double.NaN;

        [ObservableProperty]
        private double _containerExpandedHeight;

        [ObservableProperty]
        private LayoutAlignment _chatFooterPanelXAlign = LayoutAlignment.Fill;

        [ObservableProperty]
        private double _chatFooterPaddingHorizontal = 16;

        [ObservableProperty]
        private Thickness _chatFooterMargin = new Thickness(16, 0, 16, 0);

        [ObservableProperty]
        private double _chatFooterMaximumWidth = 1000;

        /// <summary>While true the page does not scroll the list on data updates.</summary>
        [ObservableProperty]
        private bool _isLockUpdateTopicList;

        /// <summary>The list position (index text) and message id at the centre of the chat page after scrolling.</summary>
        public string modelIndexString { get; set; }

        public string PELTAVIATalkGuid { get; set; }

        /// <summary>Set by the chat page when it leaves asking to keep its state for the return.</summary>
        public bool _formerPageJumpRequested;

        /// <summary>The chat page's actions ("StartingSpeaking" ...), handled like NavigateCommand.</summary>
        public ICommand RensaTixCommand { get; set; }
        #endregion

        #region Dispose
        /// <summary>
        /// Leaves the conversation's messaging group and drops every messenger registration.
        /// </summary>
        public void Dispose()
        {
            var group = GetConversationGroup();
            if (!string.IsNullOrEmpty(group) && _currentRensaTixChatViewMode != RensaTixChatViewMode.MyRensaTixChatViewMode)
            {
                RensaTixWebPubSubManager.Instance.DisConnect(group);
            }
            _axiroboteventtokenSource?.Cancel();
            CurrentRensaTixGenerativeMenuViewModel?.Dispose();
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }
        #endregion

        #region Conversation
        /// <summary>
        /// The Web PubSub group the conversation's events go to, as SendChatItemEventToPeer sends
        /// them: the user's own RowKey, the objet's RowKey, or the book's RowKey (".Edit" in editor
        /// mode).
        /// </summary>
        string GetConversationGroup()
        {
            switch (_currentRensaTixChatViewMode)
            {
                case RensaTixChatViewMode.MyRensaTixChatViewMode:
                    return GlobalParameters.Instance.UserEntity?.RowKey;
                case RensaTixChatViewMode.SelviMexChatViewMode:
                    return _isEditorMode ? _currentSelviMexDataEntity?.RowKey + ".Edit" : _currentSelviMexDataEntity?.RowKey;
                case RensaTixChatViewMode.ObroLixChatViewMode:
                case RensaTixChatViewMode.AccessGuestChatViewMode:
                case RensaTixChatViewMode.AccessMobileChatViewMode:
                    return _currentObroLixDataEntity?.RowKey;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Called when the page or panel showing this chat becomes visible: joins the
        /// conversation's messaging group if not joined, and the first time (again for another
        /// signed-in user, or after Reload) loads the chat (config and messages). A signage robot objet is asked
        /// for a connection acknowledgement.
        /// </summary>
        public async void UpdateVisible()
        {
            try
            {
                var group = GetConversationGroup();
                if (string.IsNullOrEmpty(group))
                {
                    return;
                }
                if (!RensaTixWebPubSubManager.Instance.IsGroupConnected(group))
                {
                    await RensaTixWebPubSubManager.Instance.Connect(group);
                }
                if (_currentRensaTixChatViewMode == RensaTixChatViewMode.ObroLixChatViewMode
                    && _currentObroLixDataEntity?.PartitionKey == "PELTAVIASignageRobot"
                    && GlobalParameters.Instance.UserEntity is PELTAVIAPlatformUserSignInItemEntity user)
                {
                    var item = DataItemUtility.NewDataItem(Guid.NewGuid().ToString().ToUpper(), "ObroLixEvent");
                    item.Properties.Set("Command", "PELTAVIARobotControl");
                    item.Properties.Set("CommandParam", "ConnectionAck");
                    item.Properties.Set("ToObjetKind", "CObjet");
                    item.Properties.Set("To", _currentObroLixDataEntity.RowKey);
                    item.Properties.Set("FromObjetKind", "RensaTix");
                    item.Properties.Set("From", user.RowKey);
                    RensaTixWebPubSubManager.Instance.SendTo(_currentObroLixDataEntity.RowKey ?? "", JsonDataController.GetJSONStringFromData(item));
                }
                // The page lives with the shell: for another signed-in user (or another objet, see ApplyQueryAttributes) the
                // chat is loaded afresh (that user's room membership and messages), not shown as loaded before.
                var signedIn = GlobalParameters.Instance.UserEntity?.RowKey;
                if (_loadedUser != signedIn)
                {
                    _isLoaded = false;
                    _axiobjchatentity = null;
                    _axiuserentity = null;
                    _lastupdateddata = null;
                    _talkDataItemViewLazyList.Clear();
                    TalkDataItemViewList.Clear();
                }
                if (!_isLoaded)
                {
                    _isLoaded = true;
                    _loadedUser = signedIn;
                    IsBusy = true;
                    await LoadRensaTixConfig();
                    await LoadPELTAVIATalkData();
                    IsBusy = false;
                }
            }
            catch (Exception ex)
            {
                LogHelper.CreateLogWithException("Error", GetType().Name + " UpdateVisible", ex);
            }
        }

        /// <summary>
        /// The page navigated to again (by a room's row or the objet panel's 채팅) or the RensaTix page shown again: as it comes into view its chat is
        /// loaded again, with the texts written while it was away; a load under way (its first) is left to end.
        /// </summary>
        public void Reload()
        {
            if (!IsBusy)
                _isLoaded = false;
        }

        /// <summary>
        /// A page showing this chat coming into view joins the chat again (and loads it the first time).
        /// </summary>
        partial void OnIsPageVisibleChanged(bool value)
        {
            if (value)
            {
                UpdateVisible();
            }
        }

        /// <summary>
        /// Clears the robot connection icon when no acknowledgement follows within 20 seconds; a
        /// new acknowledgement restarts the wait.
        /// </summary>
        private async void PELTAVIARobotConnectionCheck()
        {
            _axiroboteventtokenSource?.Cancel();
            _axiroboteventtokenSource = new CancellationTokenSource();
            try
            {
                await Task.Delay(TimeSpan.FromMilliseconds(20000), _axiroboteventtokenSource.Token);
                if (CurrentObroLixViewModel != null)
                {
                    CurrentObroLixViewModel.IconPELTAVIARobotConnect = null;
                }
            }
            catch (OperationCanceledException)
            {
            }
        }

        /// <summary>
        /// In the guest and mobile access modes, records the newest shown message as the last one
        /// read (the chat pages do this themselves when they are in front).
        /// </summary>
        private async Task xzg()
        {
            if (_axiuserentity != null)
            {
                _axiuserentity.LastAccessTimestamp = DateTimeOffset.UtcNow;
                _axiuserentity.LastAccessGuid = TalkDataItemViewList.LastOrDefault()?.Guid;
                await ObroLixServiceManager.Instance.SaveObroLixChatUserDataEntityAsync(_axiuserentity);
            }
        }

        /// <summary>
        /// Asks the view showing this chat to leave text input (unfocus the editor, hide the keyboard).
        /// </summary>
        private void ClearInputMode()
        {
            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ClearInputMode" }), GetHashCode().ToString());
        }

        private string checkMD5(string path) => Utility.checkMD5(path);

        /// <summary>
        /// Leaves the chat (its messaging group and registrations) and goes back one page.
        /// </summary>
        public async void BackButtonPressed()
        {
            Dispose();
            try
            {
                await Shell.Current.GoToAsync("..", true);
            }
            catch (Exception ex)
            {
                LogHelper.CreateLogWithException("Error", GetType().Name + " BackButtonPressed", ex);
            }
        }

        /// <summary>
        /// Loads the conversation's new messages into the list; with scrollToEnd the pending
        /// older ones are shown too, so the end of the list is complete.
        /// </summary>
        public async Task LoadChatDataItems(bool scrollToEnd)
        {
            await LoadPELTAVIATalkData();
            if (scrollToEnd)
            {
                while (_talkDataItemViewLazyList.Count > 0)
                {
                    await UpdateCollectionViewItems();
                    // A scroll's load inserting meanwhile returns the call at once; it goes on before the next.
                    await Task.Yield();
                }
            }
        }

        /// <summary>
        /// Called as the chat page scrolls: near the top of the list (within the first 20 items)
        /// the next older messages waiting in the pending list are shown.
        /// </summary>
        public async Task ExecuteLoadMoreChat(int lastVisibleIndex)
        {
            if (lastVisibleIndex < 20 && _talkDataItemViewLazyList.Count > 0)
            {
                await UpdateCollectionViewItems();
            }
        }
        #endregion

        #region Commands' work
        /// <summary>
        /// A text, pictures or files sent while the chat loads (an opened objet's room is looked up anew, or its load not yet
        /// begun) go once it is loaded and its room known.
        /// </summary>
        private async Task WhenLoaded()
        {
            while (IsBusy || _axiobjchatentity == null)
                await Task.Delay(50);
        }

        /// <summary>
        /// The page and panel actions: "Loaded"/"Opened"/"OnAppearing" show the chat,
        /// "SendMessage"/"SendText" send the typed text, "SendMoreMenu" opens or closes the send menu,
        /// whose "SendImages"/"SendFiles" send the pictures or files the user picks, "FollowingMenu"/"FollowersMenu" open the
        /// objet's follow lists, "GotoBottom" scrolls to the newest message, "ExitObroLixContainer" closes the found
        /// objets, "ExitPELTAVIAChatPanel"/"ExitPage"/"Save" ask the view to close.
        /// </summary>
        private async Task ProcessRensaTixNavigateCommand(string param)
        {
            switch (param)
            {
                case "Loaded":
                case "Opened":
                case "OnAppearing":
                    IsPageVisible = true;
                    UpdateVisible();
                    // An objet panel lists its stories once it is loaded; a signage robot's has its panel view model's load
                    // work out its robot button (IsRobotSettingMenuVisible, hidden on any other objet's panel).
                    if (param == "Loaded")
                    {
                        await LoadObroLixItems();
                        if (_currentObroLixDataEntity?.PartitionKey == "PELTAVIASignageRobot")
                            await ObroLixPanelViewModel.ExecuteCommand(param);
                    }
                    break;
                case "Unloaded":
                case "Closed":
                case "OnDisappearing":
                    IsPageVisible = false;
                    break;
                case "SendMessage":
                case "SendText":
                    if (!string.IsNullOrWhiteSpace(ChatMessageText))
                    {
                        var text = ChatMessageText;
                        ChatMessageText = null;
                        await WhenLoaded();
                        await SendText(text);
                    }
                    break;
                case "FollowingMenu":
                    // Only the objet's owner sees whom the objet follows.
                    if (_currentObroLixDataEntity != null && _currentObroLixDataEntity.PartitionKey == GlobalParameters.Instance.UserEntity?.RowKey)
                    {
                        await Shell.Current.ShowPopupAsync<bool>(new RensaTix.Views.ObroLix.ObroLixFollowManagerPoup(new ObroLixFollowManagerViewModel(_currentObroLixDataEntity, "Following")));
                    }
                    break;
                case "FollowersMenu":
                    if (_currentObroLixDataEntity != null)
                    {
                        await Shell.Current.ShowPopupAsync<bool>(new RensaTix.Views.ObroLix.ObroLixFollowManagerPoup(new ObroLixFollowManagerViewModel(_currentObroLixDataEntity, "Follower")));
                        if (CurrentObroLixViewModel != null)
                        {
                            CurrentObroLixViewModel.FollowerText = Utility.FormattedCount(_currentObroLixDataEntity.FollowerCount) ?? "";
                            CurrentObroLixViewModel.FollowingText = Utility.FormattedCount(_currentObroLixDataEntity.FollowingCount) ?? "";
                        }
                    }
                    break;
                case "SendMoreMenu":
                    IsTalkSendMenuVisible = !IsTalkSendMenuVisible;
                    TalkSendIcon = IsTalkSendMenuVisible ? "close_48.png" : "plus_48.png";
                    break;
                case "SendImages":
                    IsTalkSendMenuVisible = false;
                    var photos = await MediaPicker.Default.PickPhotosAsync(new MediaPickerOptions { SelectionLimit = 20 });
                    await WhenLoaded();
                    await SendImageFiles(photos?.Select(e => e.FullPath).ToList() ?? []);
                    break;
                case "SendFiles":
                    IsTalkSendMenuVisible = false;
                    var files = await FilePicker.Default.PickMultipleAsync();
                    await WhenLoaded();
                    await SendFiles(files?.Select(e => e.FullPath).ToList() ?? []);
                    break;
                case "GotoBottom":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ScrollToEnd", CommandSubParam = "Animated" }), GetHashCode().ToString());
                    break;
                case "ExitObroLixContainer":
                    IsSelviMexStoryContainerVisible = false;
                    FoundObroLixItems.Clear();
                    break;
                case "ExitPELTAVIAChatPanel":
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), GetHashCode().ToString());
                    break;
                case "Save":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), GetHashCode().ToString());
                    break;
                default:
                    Trace.WriteLine($"{GetType().Name} NavigateCommand = {param}");
                    break;
            }
        }

        /// <summary>
        /// Loads the books linked to the current objet into ObroLixItems (newest link first):
        /// entries still linked stay, new links are added, entries whose link is gone are removed.
        /// </summary>
        private async Task LoadObroLixItems()
        {
            if (GlobalParameters.Instance.UserEntity == null || _currentObroLixDataEntity == null)
            {
                return;
            }
            var objetlist = await ObroLixServiceManager.Instance.GetObroLixItemDataEntityByObroLixGuidAsync(_currentObroLixDataEntity.RowKey);
            if (objetlist == null)
            {
                return;
            }
            objetlist = objetlist.OrderByDescending(s => s.RegitserationTimeStamp).ToList();
            foreach (var item in ObroLixItems)
            {
                item.Option = "NotFound";
            }
            foreach (var item in objetlist)
            {
                var found = ObroLixItems.Where(s => s.CurrentObroLixEntity?.RowKey == item.RowKey).ToList();
                if (found.Count > 0)
                {
                    found.ForEach(s => s.Option = "Found");
                    continue;
                }
                if (item.Kind != "SelviMex")
                {
                    continue;
                }
                var selvimexentity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(item.SelviMexGuid);
                if (selvimexentity == null)
                {
                    continue;
                }
                var useritem = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == selvimexentity.PartitionKey || e.UserID == selvimexentity.PartitionKey, new string[] { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" });
                ObroLixItems.Add(new MyRensaTixObjetManagerViewModel.SelviMexCoverViewModelExt(selvimexentity)
                {
                    SelviMexClass = "SelviMex",
                    Guid = selvimexentity.RowKey,
                    Command = SelviMexItemCommand,
                    MenuCommand = SelviMexItemCommand,
                    SelviMexGuid = selvimexentity.MicroDocumentGuid,
                    TitleText = selvimexentity.TitleText,
                    AbstractText = selvimexentity.AbstractText,
                    TimeStamp = DateTimeFormat.SimpleEasyFormat(selvimexentity.DocumentCreationTimeStamp, DateTimeKind.Local),
                    MicroCode = selvimexentity.Ukey,
                    ObroLixCode = selvimexentity.ObroLixCode,
                    ObroLixClassCode = selvimexentity.ObroLixClassCode,
                    SelviMexKind = selvimexentity.MDXKind,
                    CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, selvimexentity.CoverImage, "coverimage"),
                    UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(useritem?.RowKey),
                    User = useritem?.UserName,
                    Entity = selvimexentity,
                    CurrentObroLixEntity = item,
                    Option = "Found"
                });
            }
            foreach (var item in ObroLixItems.Where(s => s.Option == "NotFound").ToList())
            {
                ObroLixItems.Remove(item);
            }
        }

        /// <summary>
        /// Attaches the files to a chat message: each is copied into the local chat folder under
        /// a new blob name, uploaded to the Rensatix data container and listed as a child, with
        /// its size ("FileSize"): an image as "ImageDataItem" ("ImageData" the blob name,
        /// "ImageDataFileName", "CoverImageData" its scaled-down copy, or the image itself when
        /// it cannot be scaled), any other file as "FileDataItem" ("FileData", "FileDataFileName";
        /// a video's stored thumbnail, if any, as "CoverImageData"), the names a story reads when
        /// the message is written into it. The message becomes "FileData" with DataExtKind
        /// "Images" (kind "Images"), "VideoFile" (only videos) or "File". progress, when given,
        /// gets the number of files attached so far.
        /// </summary>
        private async Task SendTalkFileData(DataItem talkitem, List<string> files, IProgress<int> progress, string kind)
        {
            var extkind = kind == "Images" ? "Images"
                : files.All(f => Path.GetExtension(f).ToLower() is ".mp4" or ".mov") ? "VideoFile" : "File";
            talkitem.Properties.Set("DataKind", "FileData");
            talkitem.Properties.Set("DataExtKind", extkind);
            int count = 0;
            foreach (var file in files)
            {
                if (!File.Exists(file))
                {
                    continue;
                }
                var blob = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(file).ToLower();
                var local = Path.Combine(FileSystem.CacheDirectory, "chat", blob);
                Directory.CreateDirectory(Path.GetDirectoryName(local)!);
                File.Copy(file, local, true);
                if (!await UploadFileOnSSAzureContainer(local, blob, ObroLixServiceManager.RensatixDataContainer))
                {
                    continue;
                }
                var image = extkind == "Images";
                var fileitem = DataItemUtility.NewDataItem(blob, image ? "ImageDataItem" : "FileDataItem");
                fileitem.Properties.Set(image ? "ImageData" : "FileData", blob);
                fileitem.Properties.Set(image ? "ImageDataFileName" : "FileDataFileName", Path.GetFileName(file));
                fileitem.Properties.Set("FileSize", new FileInfo(file).Length.ToString());
                var cover = Guid.NewGuid().ToString().ToUpper() + ".jpg";
                var coverlocal = image ? Path.Combine(FileSystem.CacheDirectory, "chat", cover) : LocalVideoThumbnailService.ThumbnailPath(file, 600);
                if (image && !await Utility.ResizeImageAsync(local, coverlocal, 512))
                    fileitem.Properties.Set("CoverImageData", blob);
                else if (File.Exists(coverlocal) && await UploadFileOnSSAzureContainer(coverlocal, cover, ObroLixServiceManager.RensatixDataContainer))
                    fileitem.Properties.Set("CoverImageData", cover);
                talkitem.Items.Add(fileitem);
                progress?.Report(++count);
            }
        }

        /// <summary>
        /// Scans for the objets and books posted around the location (the found list and the
        /// choice popup).
        /// </summary>
        private Task ScanObroLixsAt(Location location) => OnBecomeCurrentPage(location);

        /// <summary>
        /// Records in the current chat the objets that carry the given ObroLix code, one "ObroLix"
        /// message each (its code and guid), so the talk list shows what was opened.
        /// </summary>
        private async Task QueryObroLixs(string obrolixcode)
        {
            if (string.IsNullOrEmpty(obrolixcode) || _axiobjchatentity == null
                || GlobalParameters.Instance.UserEntity is not PELTAVIAPlatformUserSignInItemEntity user)
            {
                return;
            }
            var objets = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixDataEntity>(e => e.ObroLixCode == obrolixcode).ToListAsync();
            foreach (var objet in objets)
            {
                var talkentity = new ObroLixChatItemDataEntity(Guid.NewGuid().ToString().ToUpper(), _axiobjchatentity.RowKey)
                {
                    ToObjectKind = "Objet",
                    To = "RensaTix",
                    FromObjectKind = "PELTAVIAUser",
                    From = user.RowKey
                };
                var talkitem = new DataItem() { Guid = talkentity.RowKey, Name = "TalkData", Properties = new Properties(), Items = new List<DataItem>() };
                talkitem.Properties.Set("From", user.RowKey);
                talkitem.Properties.Set("To", "CObjet");
                talkitem.Properties.Set("DataKind", "ObroLix");
                talkitem.Properties.Set("ObroLixCode", objet.ObroLixCode);
                talkitem.Properties.Set("ObroLixGuid", objet.RowKey);
                talkitem.Properties.Set("ChatMessageText", objet.Title);
                talkitem.Properties.Set("TimeStamp", DateTimeOffset.UtcNow.ToString("O"));
                talkentity.JsonData = JsonDataController.GetJSONStringFromData(talkitem);
                if (await ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(talkentity))
                {
                    SendChatItemEventToPeer(talkentity);
                }
            }
        }
        #endregion
    }
}
