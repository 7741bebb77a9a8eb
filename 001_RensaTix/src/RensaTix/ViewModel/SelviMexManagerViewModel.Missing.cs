using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using RensaTix.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    /// <summary>
    /// The story list's state and helpers that its pieces use and none of them declares: the shared
    /// instance, the busy/menu flags, the filtered list, loading the user's stories and item sizes.
    /// </summary>
    public partial class SelviMexManagerViewModel
    {
        /// <summary>The story list the tab page shows; the posting commands reach it through here.</summary>
        public static SelviMexManagerViewModel Instance { get; private set; }

        /// <summary>Reads and writes the story's postings in the table store.</summary>
        public RensaTix.Services.SelviMexService SelviMexService { get; } = new RensaTix.Services.SelviMexService();

        readonly LocalizationResourceManager.Maui.LocalizationResourceManager _resourceManager = LocalizationResourceManager.Maui.LocalizationResourceManager.Instance;

        [ObservableProperty] private bool _isBusy;
        [ObservableProperty] private double _collectionViewWidth = double.NaN;
        /// <summary>The card menu's flag (IsSheetSelviMexMenuVisible), under the name the menu's commands close it by.</summary>
        public bool IsSheeSelviMexMenuVisible { get => IsSheetSelviMexMenuVisible; set => IsSheetSelviMexMenuVisible = value; }
        [ObservableProperty] private bool _isBookKindSelectionMenuVisible;
        [ObservableProperty] private bool _isEnableSelviMex = true;
        [ObservableProperty] private bool _isObroLixPostingMenuVisible;
        [ObservableProperty] private bool _isPELTAVIABbookEditorVisible;
        [ObservableProperty] private bool _isSelviMexUserItemMenuVisible;
        [ObservableProperty] private string _currentSelviMexPropertiesState;
        [ObservableProperty] private string _selectedObroLixCode;
        [ObservableProperty] private string _selectedObroLixKind;
        [ObservableProperty] private BindingSelviMexViewModel _currentSelectedSelviMexViewModel;

        public ObservableCollection<SelviMexCoverViewModel> FilteredContentltems { get; set; } = new();
        public ObservableCollection<CollabAXIuserViewModel> CollabPELTAVIAUserltems { get; set; } = new();
        public ObservableCollection<ObroLixPostingViewModel> ObroLixPostingItems { get; set; } = new();
        public ObservableCollection<Label> PrivateAuthItems { get; set; } = new();

        /// <summary>Access groups (key → name) the chips of a posting are titled with.</summary>
        public ObservableCollection<SelviMexKeyItem> PolicyItems { get; set; } = new();

        /// <summary>Owner types (key → image) the chips of a posting show.</summary>
        public ObservableCollection<SelviMexKeyItem> OwnerTypeItems { get; set; } = new();

        public SelviMexManagerViewModel()
        {
            Instance = this;
            // The sign-in's setup (the robot tab) ends with InitPlatform; a new user's default books are stored by then.
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", (r, m) =>
            {
                if (m.Command == "InitPlatform")
                    MainThread.BeginInvokeOnMainThread(async () => await LoadSelviMexList());
            });
        }

        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            if (query.TryGetValue("CurrentShellShareData", out var value) && value is ShellShareData data)
            {
                Trace.WriteLine($"SelviMexManagerViewModel ApplyQueryAttributes Kind={data.Kind} Guid={data.Guid}");
                if (!string.IsNullOrEmpty(data.Guid))
                {
                    var item = Contentltems.FirstOrDefault(x => x.Guid == data.Guid);
                    if (item is not null)
                        SelectSelviMex(item);
                }
            }
        }

        /// <summary>The story cards' tap, long press and more-menu go through the menu command.</summary>
        [RelayCommand]
        async Task SelviMexItem(CommandParamData data)
        {
            if (data is null)
                return;
            var item = Contentltems.FirstOrDefault(x => x.Guid == data.Guid || x.Entity?.RowKey == data.Guid);
            await OpenObroLixMenu(new CommandParamData
            {
                CommandParam = data.CommandParam,
                Guid = data.Guid,
                Param = data.CommandParam == "Select" ? item : new BindingSelviMexViewModel { Guid = data.Guid, Entity = item?.Entity },
            });
        }

        /// <summary>A collaborator row's tap selects that row only.</summary>
        [RelayCommand]
        void CollabUserItem(CommandParamData data)
        {
            foreach (var item in CollabPELTAVIAUserltems)
            {
                item.IsSelected = item.Guid == data?.Guid;
            }
            IsSelviMexUserItemMenuVisible = CollabPELTAVIAUserltems.Any(x => x.IsSelected);
        }

        /// <summary>Drops the tapped chip from the posting being edited.</summary>
        [RelayCommand]
        void RemoveChipItem(CommonChipViewModel chip)
        {
            var chips = CurrentSelectedObroLixPostingViewModel?.CurrentSelectedObroLixPostingViewModel?.Entity?.ChipItems;
            if (chip is not null && chips is not null)
                chips.Remove(chip);
        }

        /// <summary>Selects one story card and clears the others.</summary>
        void SelectSelviMex(SelviMexCoverViewModel view)
        {
            foreach (var item in Contentltems)
            {
                item.IsSelected = item.Guid == view?.Guid;
            }
            SelectedSelviMexCoverViewModel = view;
            SelectedObroLixCode = view?.ObroLixCode;
        }

        /// <summary>
        /// Rebuilds the shown list from Contentltems in place (bindings keep the same collection),
        /// one card per Guid, in Contentltems order.
        /// </summary>
        public void UpdateFilteredData()
        {
            FilteredContentltems.Clear();
            foreach (var item in Contentltems)
            {
                if (FilteredContentltems.FirstOrDefault(s => s.Guid == item.Guid) == null)
                    FilteredContentltems.Add(item);
            }
        }

        /// <summary>Two columns on a phone, four on a tablet; NaN until the list has a width.</summary>
        double GetSelviMexItemWidth()
        {
            double width = CollectionViewWidth / 2;
            if (Microsoft.Maui.Devices.DeviceInfo.Idiom == Microsoft.Maui.Devices.DeviceIdiom.Tablet)
                width = CollectionViewWidth / 4;
            return width;
        }

        /// <summary>The card's width plus its title band, bottom band and margin.</summary>
        double GetSelviMexItemHeight()
        {
            int canvasheight = 44;
            int canvasbottomheight = 80;
            int margin = 4;
            return GetSelviMexItemWidth() + (canvasheight + canvasbottomheight + margin);
        }

        partial void OnCollectionViewWidthChanged(double value)
        {
            foreach (var item in Contentltems)
            {
                item.ViewWidth = GetSelviMexItemWidth();
                item.ViewHeight = GetSelviMexItemHeight();
            }
        }

        /// <summary>
        /// Loads the signed-in user's stories (partition = the user's id or row key), the stories linked
        /// into the user's collection and those shared with the user as a collaborator, newest first:
        /// known cards are refreshed when their entity changed, new ones added, vanished ones removed.
        /// </summary>
        async Task LoadSelviMexList()
        {
            if (IsBusy)
                return;
            IsBusy = true;
            try
            {
                var userentity = GlobalParameters.Instance.UserEntity;
                if (userentity != null && Connectivity.Current.NetworkAccess == NetworkAccess.Internet)
                {
                    var entities = new List<SelviMexDataEntity>();
                    await foreach (var item in ObroLixServiceManager.Instance
                        .GetTableDataAsync<SelviMexDataEntity>(e => e.PartitionKey == userentity.UserID || e.PartitionKey == userentity.RowKey))
                    {
                        entities.Add(item);
                    }
                    // Stories linked into the list (the tab's code entry and search, a shared link): the
                    // user's collection rows of kind "SelviMex"; their card keeps the row's key.
                    var links = new Dictionary<string, ObroLixMyCollectionDataEntity>();
                    await foreach (var link in ObroLixServiceManager.Instance
                        .GetTableDataAsync<ObroLixMyCollectionDataEntity>(e => e.PartitionKey == userentity.RowKey && e.Kind == "SelviMex"))
                    {
                        var linked = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == link.ItemGuid);
                        if (linked != null && links.TryAdd(linked.RowKey, link))
                            entities.Add(linked);
                    }
                    // Stories shared with the user (a collaborator): the user's member rows (row key = the
                    // user's key, partition = the story's key); their card is a "PeerSelviMex".
                    var peers = new HashSet<string>();
                    await foreach (var member in ObroLixServiceManager.Instance
                        .GetTableDataAsync<SelviMexUserDataEntity>(e => e.RowKey == userentity.RowKey))
                    {
                        var shared = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == member.PartitionKey);
                        if (shared != null && entities.All(s => s.RowKey != shared.RowKey) && peers.Add(shared.RowKey))
                            entities.Add(shared);
                    }

                    foreach (var item in Contentltems)
                    {
                        item.Option = "NotFound";
                    }
                    foreach (var entity in entities.OrderByDescending(s => s.Timestamp))
                    {
                        links.TryGetValue(entity.RowKey, out var collectionRow);
                        var selviMexClass = collectionRow is not null ? "LinkedSelviMex" : peers.Contains(entity.RowKey) ? "PeerSelviMex" : "SelviMex";
                        var found = Contentltems.Where(s => s.Guid == entity.RowKey).ToList();
                        if (found.Any())
                        {
                            foreach (var item in found)
                            {
                                item.Option = "Found";
                                // The card may be another user's, kept from before a sign-out: its class is this user's.
                                item.SelviMexClass = selviMexClass;
                                if (item.Entity?.Timestamp != entity.Timestamp)
                                {
                                    item.Entity = entity;
                                    item.TitleText = entity.TitleText;
                                    item.AbstractText = entity.AbstractText;
                                    item.ObroLixCode = entity.ObroLixCode;
                                    item.ObroLixClassCode = entity.ObroLixClassCode;
                                    item.TimeStamp = DateTimeFormat.SimpleEasyFormat(entity.DocumentCreationTimeStamp);
                                    item.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, entity.CoverImage, "coverimage");
                                    item.Update();
                                }
                            }
                            continue;
                        }

                        var view = new SelviMexCoverViewModel(entity)
                        {
                            ViewWidth = GetSelviMexItemWidth(),
                            ViewHeight = GetSelviMexItemHeight(),
                            SelviMexClass = selviMexClass,
                            Guid = entity.RowKey,
                            Command = SelviMexItemCommand,
                            MenuCommand = SelviMexItemCommand,
                            SelviMexGuid = collectionRow?.RowKey ?? entity.MicroDocumentGuid,
                            TitleText = entity.TitleText,
                            AbstractText = entity.AbstractText,
                            TimeStamp = DateTimeFormat.SimpleEasyFormat(entity.DocumentCreationTimeStamp),
                            MicroCode = entity.Ukey,
                            ObroLixCode = entity.ObroLixCode,
                            ObroLixClassCode = entity.ObroLixClassCode,
                            SelviMexKind = entity.MDXKind,
                            CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, entity.CoverImage, "coverimage"),
                            User = userentity.UserName,
                            MicroQRCode = $"https://www.storybook.example/book?obrolixcode={entity.ObroLixCode}",
                            Entity = entity,
                            Option = "Found",
                        };
                        Contentltems.Add(view);
                    }

                    foreach (var item in Contentltems.Where(s => s.Option == "NotFound").ToList())
                    {
                        Contentltems.Remove(item);
                    }
                }
                UpdateFilteredData();
            }
            catch (Exception ex)
            {
                LogHelper.CreateLogWithException("Error", "SelviMexManagerViewModel.LoadSelviMexList", ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>Re-reads the tags and access rights whenever a card's selection changes.</summary>
        void ObserveProperties()
        {
            foreach (var item in Contentltems)
            {
                item.PropertyChanged -= Cover_PropertyChanged;
                item.PropertyChanged += Cover_PropertyChanged;
            }
        }

        void Cover_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelviMexCoverViewModel.IsSelected))
            {
                ReadTagItems();
                ReadPrivateAuthItems();
            }
        }

        /// <summary>The table a data entity class is stored in (the entity name without "DataEntity").</summary>
        static string GetEntityNameFromDataEntityName(string dataEntityName)
        {
            return dataEntityName.EndsWith("DataEntity") ? dataEntityName[..^"DataEntity".Length] : dataEntityName;
        }

        /// <summary>The posting's dialog items as stored: each dialog item's key and its properties.</summary>
        Dictionary<string, string> TransFormToDocuemntToDao()
        {
            return new Dictionary<string, string>(CurrentSelectedObroLixPostingViewModel?.DialogItemPropertiesDict ?? new Dictionary<string, string>());
        }

        /// <summary>Loads the postings of the given story (the selected one when it is that story).</summary>
        public Task LoadSelviMexPostingItems(SelviMexDataEntity entity)
        {
            var binding = CurrentSelectedSelviMexViewModel?.Entity?.RowKey == entity?.RowKey && CurrentSelectedSelviMexViewModel is not null
                ? CurrentSelectedSelviMexViewModel
                : new BindingSelviMexViewModel { Entity = entity };
            return LoadSelviMexPostingItems(binding);
        }

        /// <summary>Opens the posting editor sheet in the given design state.</summary>
        async Task LoadSelviMexDiagramDesignEditor(string state)
        {
            CurrentSelviMexPropertiesState = state;
            IsPELTAVIABbookEditorVisible = true;
            await Task.CompletedTask;
        }
    }

    /// <summary>A keyed entry of a chip source list (key, display value, image).</summary>
    public class SelviMexKeyItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public ImageSource Image { get; set; }
    }
}
