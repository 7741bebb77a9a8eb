/*
 * A MAUI view model for a panel that shows one ObroLixDataEntity, which it receives through its
 * constructor or as Shell query data. The entity's RowKey names the Web PubSub group the panel
 * joins, and Dispose leaves that group and drops every messenger registration. When the panel is
 * loaded, UpdateVisible pulses the shimmer flag, reconnects the group if it has dropped, sends a
 * connection acknowledgement for the PELTAVIASignageRobot partition, and loads the items. The
 * expand command moves the container with its top padding and reloads the items after it expands.
 * A debounced 20-second watchdog clears the robot-connection icon when it is not restarted in
 * time.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using RensaTix.Helpers;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LocalizationResourceManager.Maui;
using DravaRen.Data;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using DravaRen.Helpers;
using RensaTix.Resources.Strings;

namespace RensaTix.ViewModel
{
    public partial class ObroLixManagerViewPanelViewModel : ObservableObject, IDisposable
    {
        #region Property
        /// <summary>
        /// The parameterless constructor sets this to true, while the entity constructor leaves it
        /// at its default of false.
        /// </summary>
        bool _isPageMode;
        ShellShareData _shellsharedata;
        private readonly ILocalizationResourceManager _resourceManager;
        /// <summary>
        /// Dispose runs before navigating, so the group connection and the messenger registrations
        /// are released before the page goes away; ".." returns to the previous route with
        /// animation.
        /// </summary>
        public async void BackButtonPressed()
        {
            Dispose();
            await Shell.Current.GoToAsync("..", true);
        }
        #endregion Property
        public string NavigationOption { get; set; }
        /// <summary>
        /// If RowKey is null, the group name passed is the empty string, the same fallback that
        /// Connect uses elsewhere here.
        /// </summary>
        public void Dispose()
        {
            // No group is left if no entity was ever set.
            if (_currentObroLixDataEntity != null)
                RensaTixWebPubSubManager.Instance.DisConnect(_currentObroLixDataEntity.RowKey ?? "");
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }
        /// <summary>
        /// The payload is accepted only when Kind is "ObroLix" and Data is an ObroLixDataEntity; in
        /// any other case the current entity stays as it was.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, object> query)
        {
            try
            {
                if (query != null && query.ContainsKey("CurrentShellShareData"))
                {
                    _shellsharedata = query["CurrentShellShareData"] as ShellShareData;
                    Trace.WriteLine($"CurrentShellShareData {this.GetType().Name} = {_shellsharedata.Guid} {_shellsharedata.Kind} {_shellsharedata.Data}");
                    // The entity is assigned later on the main thread, not before this method
                    // returns, so code that runs right after navigation may still see the previous
                    // entity or null.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        if (_shellsharedata != null)
                        {
                            if (_shellsharedata?.Kind == "ObroLix")
                            {
                                if (_shellsharedata.Data is ObroLixDataEntity obroLixEntity)
                                {
                                    _currentObroLixDataEntity = obroLixEntity;
                                }
                            }
                        }
                    });
                }
            }
            catch (Exception ex) 
            {
                // Exceptions are written to the trace and not rethrown, so a bad payload leaves
                // the view model without a new entity.
                Trace.WriteLine("RensaTixMainPage ApplyQueryAttributes Exception = " + ex.Message);
            }
        }
        /// <summary>
        /// This is the constructor for Shell navigation, where the entity arrives afterwards
        /// through ApplyQueryAttributes.
        /// </summary>
        public ObroLixManagerViewPanelViewModel()
        {
            _isPageMode = true;
            // GetService returns null when the service is not registered, so _resourceManager can
            // be null.
            _resourceManager = IPlatformApplication.Current.Services.GetService<ILocalizationResourceManager>();
            InitPage();
            RensaTixObjetViewList = new ObservableCollection<ContentView>();
            RensaTixObjetViewList.CollectionChanged += RensaTixObjetViewList_CollectionChanged;
        }

        /// <summary>
        /// This is the constructor for direct hosting; the entity is available right away, so group
        /// and item calls can run before any query data arrives.
        /// </summary>
        public ObroLixManagerViewPanelViewModel(ObroLixDataEntity entity)
        {
            _resourceManager = IPlatformApplication.Current.Services.GetService<ILocalizationResourceManager>();
            _currentObroLixDataEntity = entity;
            InitPage();
            RensaTixObjetViewList = new ObservableCollection<ContentView>();
            RensaTixObjetViewList.CollectionChanged += RensaTixObjetViewList_CollectionChanged;
        }
        private void RensaTixObjetViewList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {

        }
        public ObservableCollection<ObroLixPostingSearchViewModel> FoundObroLixItems { get; set; }
        public ObservableCollection<ContentView> RensaTixObjetViewList { get; set; }
        /// <summary>
        /// The generated ContainerExpandedCommand does not allow overlapping runs by default, so
        /// taps during the 500 ms waits do not start a second toggle.
        /// </summary>
        [RelayCommand]
        async Task ContainerExpanded()
        {
            // When collapsing, the visual properties change first and IsContainerExpanded turns
            // false only after the 500 ms delay, so bindings on the flag still see the expanded
            // state during the transition.
            if (IsContainerExpanded)
            {
                ContainerPadding = new Thickness(0, -10, 0, 0);
                IconExpandOrCollapsed = "up_s_50.png";
                ExpandOrCollapsedText = "확장";
                await Task.Delay(500);
                IsContainerExpanded = false;
            }
            else
            {
                // When expanding, the top padding equals ContainerExpandedHeight; a height of 300,
                // for example, gives Thickness(0, 300, 0, 0). The items reload only when the panel
                // is loaded.
                ContainerPadding = new Thickness(0, ContainerExpandedHeight, 0, 0);
                IconExpandOrCollapsed = "down_s_50.png";
                ExpandOrCollapsedText = "축소";
                await Task.Delay(500);
                IsContainerExpanded = true;
                if (IsLoaded)
                {
                    await LoadObroLixItems();
                }
            }
        }
        [ObservableProperty]
        private double _collectionViewWidth = double.NaN;

        public Command LoadItemsCommand { get; set; }
        public ICommand NavigateCommand { get; set; }
        public ICommand RensaTixItemCommand { get; set; }
        public ICommand RensaTixItemMenuCommand { get; set; }
        public ICommand SelviMexItemCommand { get; set; }
        public ICommand ObroLixCommand { get; set; }

        [ObservableProperty]
        bool _isMainViewSimmerActive = true;

        [ObservableProperty]
        string _followerText = "0+";

        [ObservableProperty]
        string _followingText = "0+";

        [ObservableProperty]
        string _iconExpandOrCollapsed = "up_s_50.png";

        [ObservableProperty]
        bool _isContainerExpanded;

        [ObservableProperty]
        Thickness _containerPadding = new Thickness(0, -10, 0, 0);

        /// <summary>
        /// These are three rows: one sized to its content, one fixed at 48, and one that takes the
        /// remaining space.
        /// </summary>
        [ObservableProperty]
        RowDefinitionCollection _containerRowDefintions = new RowDefinitionCollection()
        {
            new RowDefinition { Height = GridLength.Auto },
            new RowDefinition { Height = 48 },
            new RowDefinition { Height = new GridLength(1, GridUnitType.Star) }
        };

        [ObservableProperty]
        double _containerExpandedHeight;

        [ObservableProperty]
        string _expandOrCollapsedText = "확장";

        [ObservableProperty]
        bool _isObroLixMarkerMenuVisible;

        [ObservableProperty]
        bool _isSpeakingViewActive;

        [ObservableProperty]
        bool _isSelviMexStoryContainerVisible;


        [ObservableProperty]
        bool _isBusy;

        [ObservableProperty]
        bool _itemProgEnable;

        [ObservableProperty]
        double _itemProgMax;

        [ObservableProperty]
        double _itemProgValue;

        [ObservableProperty]
        string _itemProgText = string.Empty;

        [ObservableProperty]
        bool _itemProgIndeterminate;

        [ObservableProperty]
        double _pELTAVIAFuelGauge = 100;

        [ObservableProperty]
        bool _enableObroLixFriendsEdit = true;

        /// <summary>
        /// The text is read through a getter on AppResources.Common_Fuel rather than stored as a
        /// fixed string.
        /// </summary>
        [ObservableProperty]
        LocalizedString _fuelText = new LocalizedString(() => AppResources.Common_Fuel);

        [ObservableProperty]
        bool _canEdit = true;

        /// <summary>
        /// This entity supplies the RowKey used as the group name and message target, and the
        /// PartitionKey that selects robot handling.
        /// </summary>
        private VelleRio.CloudService.Azure.TableDataEntity.ObroLixDataEntity _currentObroLixDataEntity;

        private CancellationTokenSource tokenSource;

        /// <summary>
        /// The group is connected only while the panel is not yet loaded; once it is loaded,
        /// UpdateVisible takes over reconnection.
        /// </summary>
        public void InitChatEvent(VelleRio.CloudService.Azure.TableDataEntity.ObroLixDataEntity entity)
        {
            if (!IsLoaded)
            {
                RensaTixWebPubSubManager.Instance.Connect(entity.RowKey ?? "");
            }
        }

        /// <summary>
        /// UpdateVisible is async void, so callers cannot await it or catch its exceptions. It
        /// expects _currentObroLixDataEntity to be set whenever IsLoaded is true.
        /// </summary>
        public async void UpdateVisible()
        {            
            if (IsLoaded)
            {
                // The shimmer pulse runs on the UI dispatcher: if the shimmer is off, it turns on
                // for 100 ms and then off again, which retriggers bindings that react to the
                // change.
                Shell.Current.Dispatcher.Dispatch(async () =>
                {
                    if (!this.IsMainViewSimmerActive)
                    {
                        this.IsMainViewSimmerActive = true;
                        await Task.Delay(100);
                        this.IsMainViewSimmerActive = false;
                    }
                });
                // This rejoins the group if the connection dropped while the panel was hidden.
                if (!RensaTixWebPubSubManager.Instance.IsGroupConnected(_currentObroLixDataEntity.RowKey ?? "")) 
                {
                    RensaTixWebPubSubManager.Instance.Connect(_currentObroLixDataEntity.RowKey ?? "");
                }
                if (_currentObroLixDataEntity.PartitionKey == "PELTAVIASignageRobot")
                {                    
                    // The acknowledgement runs on a background task after a 500 ms delay, and this
                    // method does not wait for it before loading the items.
                    Task.Run(async () =>
                    {
                        await Task.Delay(500);
                        // The message id is a new upper-case GUID, so every acknowledgement
                        // carries its own id.
                        var messageid = Guid.NewGuid().ToString().ToUpper();
                        var item = DataItemUtility.NewDataItem(messageid, "ObroLixEvent");
                        item.Properties.Set("Command", "PELTAVIARobotControl");
                        item.Properties.Set("CommandParam", "ConnectionAck");
                        item.Properties.Set("ToObjetKind", "CObjet");
                        item.Properties.Set("To", _currentObroLixDataEntity.RowKey);
                        // The cast expects the global user entity to be a
                        // PELTAVIAPlatformUserSignInItemEntity; if it is another type, the
                        // exception is raised inside the task handed to FireAndForgetSafeAsync.
                        var user = (VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity)GlobalParameters.Instance.UserEntity;
                        item.Properties.Set("FromObjetKind", "RensaTix");
                        item.Properties.Set("From", user.RowKey);
                        // The item is serialized to JSON and sent to the group named by the
                        // entity's RowKey, which is also the "To" address inside the message.
                        RensaTixWebPubSubManager.Instance.SendTo(_currentObroLixDataEntity.RowKey ?? "", JsonDataController.GetJSONStringFromData(item));
                    }).FireAndForgetSafeAsync(null);
                }
                await this.LoadObroLixItems();
            }
        }

        [ObservableProperty]
        bool _isRefreshing;

        [ObservableProperty]
        bool _isSelviMexItemMenuVisible;

        [ObservableProperty]
        ObroLixViewModel _currentObroLixViewModel;

        [ObservableProperty]
        string _obroLixClassCode;

        [ObservableProperty]
        string _obroLixCode;

        [ObservableProperty]
        bool _isObroLixCodeMenuVisible;

        [ObservableProperty]
        string _selectedObroLixKind = string.Empty;

        [ObservableProperty]
        bool _isRobotSettingMenuVisible;

        [ObservableProperty]
        bool _isRobotOperationModeEnable;

        [ObservableProperty]
        string _robotOperationMenuName = string.Empty;

        [ObservableProperty]
        string _robotOperationMenuIcon = string.Empty;

        /// <summary>
        /// This token source belongs to the connection watchdog below; each restart replaces it.
        /// </summary>
        private CancellationTokenSource _axiroboteventtokenSource = new CancellationTokenSource();
        /// <summary>
        /// IsLoaded gates item loading in UpdateVisible and ContainerExpanded, and gates the
        /// initial connect in InitChatEvent.
        /// </summary>
        private bool IsLoaded;
        private bool _isLoading;
        private bool _isContentLoading;
        /// <summary>
        /// Each call cancels the pending wait and starts a new 20-second one, and the
        /// robot-connection icon is cleared only if no newer call arrives in time. For example,
        /// calls at 0 s and 15 s clear the icon at 35 s. A cancelled wait ends quietly through the
        /// caught OperationCanceledException.
        /// </summary>
        private async void PELTAVIARobotConnectionCheck()
        {
            if (_axiroboteventtokenSource != null)
            {
                _axiroboteventtokenSource.Cancel();
            }
            _axiroboteventtokenSource = new CancellationTokenSource();
            try
            {
                await Task.Delay(TimeSpan.FromMilliseconds(20000), _axiroboteventtokenSource.Token);
                CurrentObroLixViewModel.IconPELTAVIARobotConnect = null;
            }
            catch (OperationCanceledException)
            {
            }
        }
    }
}
