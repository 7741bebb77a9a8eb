/*
 * A page that lists the current user's indexing entries, lets the user edit one, and returns a
 * chosen entry to whoever opened it. A single shared instance is reused. The caller passes a token
 * through SetParam, and the page's Loaded event then fetches the entries and rebuilds
 * ObroLixIndexingList. Tapping a row copies its fields into the page's own properties, which the
 * bound editors show. NavigateCommand then saves those values back to the entity, opens a purchase
 * popup and reloads, or sends the chosen entity to the caller's token and closes the modal.
 */
using System.Collections.ObjectModel;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using DravaRen.Helpers;
using System.Windows.Input;
using RensaTix.ViewModel;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using Syncfusion.Maui.ListView;
using Syncfusion.Maui.TreeView;
using Syncfusion.Maui.Toolkit.BottomSheet;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Expander;
using Syncfusion.Maui.Buttons;
using System.Diagnostics;
using PELTAVIA = RensaTix;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Views.ObroLix;
namespace RensaTix.Views.ObroLixIndexing;

public partial class ObroLixIndexingManager : ContentPage
{
    /// <summary>
    /// Every caller gets the same lazily created page, so _token, the list and the edit properties
    /// persist between showings.
    /// </summary>
    public static ObroLixIndexingManager Instance => instanceHolder.Value;
    string _token;
    bool _IsLoaded = false;
    /// <summary>
    /// Call this before presenting the page. The token becomes the recipient key for the Apply
    /// message, and clearing _IsLoaded lets the next Loaded event reload the list.
    /// </summary>
    public void SetParam(string token)
    {
        _token = token;
        _IsLoaded = false;
    }

    /// <summary>
    /// The factory runs on the first read of Instance, and the default Lazy mode ensures it runs
    /// once even across threads.
    /// </summary>
    private static readonly Lazy<ObroLixIndexingManager> instanceHolder = new Lazy<ObroLixIndexingManager>(() => { return new ObroLixIndexingManager(); });


    public ObroLixIndexingManager()
    {
        InitializeComponent();
        InitPage();
        Loaded += ObroLixIndexingManager_Loaded;
        Unloaded += ObroLixIndexingManager_Unloaded;
    }

    private void ObroLixIndexingManager_Unloaded(object sender, EventArgs e)
    {
       
    }

    private void ObroLixIndexingManager_Loaded(object sender, EventArgs e)
    {
        // The load is dispatched onto the page's dispatcher, so ObservableCollection changes
        // happen on the UI thread.
        Dispatcher.Dispatch(async () =>
        {

            if (!_IsLoaded)
            {
                await LoadMyPELTAVIAObjectIndexingData();
                System.Diagnostics.Trace.WriteLine($"{GetType().Name} Loaded");
            }
        });
    }

    public ICommand NavigateCommand { get; set; }
    public ICommand MDXContentItemCommand { get; set; }
    void InitPage()
    {
        NavigateCommand = new Command<string>(async (string param) =>
        {
            switch (param)
            {
                case "SaveObroLixIndexingInfo":
                    // Saving uses the page's edit properties, which the row tap filled. The entity
                    // is changed before the service call so the new values are written, but the
                    // row's displayed values and Update only follow when the save returns true.
                    var selectedItem = obrolixIndexingCodeListView.SelectedItem as ObroLixIndexingViewModel;
                    if (selectedItem != null)
                    {
                        Dispatcher.Dispatch(async () =>
                        {
                            selectedItem.Entity.ObroLixID = ObroLixID;
                            selectedItem.Entity.ObroLixName = ObroLixName;
                            selectedItem.Entity.Comment = Comment;
                            var ret = await ObroLixServiceManager.Instance.SaveObroLixIndexingDataEntityAsync(selectedItem.Entity);
                            if (ret == true)
                            {
                                selectedItem.ObroLixID = ObroLixID;
                                selectedItem.ObroLixName = ObroLixName;
                                selectedItem.Comment = Comment;
                                selectedItem.Update();
                            }
                        });
                    }
                    break;

                case "MakeMicroCode":
                    var popup = new ObroLixIndexingPaymentManager();
                    // A new entry is reported only if the popup was closed by its own result of
                    // true rather than by an outside tap. The reload then makes the purchased
                    // entry appear. The alert joins the popup entity's class code and code with a
                    // hyphen: "A" and "7" give "A-7", and a null entity gives "-".
                    var result = await this.ShowPopupAsync<bool>(popup, new PopupOptions());
                    if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                    {
                        await LoadMyPELTAVIAObjectIndexingData();
                        await DisplayAlert("구입완료", popup.CurrentObroLixIndexingDataEntity?.ObroLixClassCode + "-" + popup.CurrentObroLixIndexingDataEntity?.ObroLixCode + "를 구입완료했습니다", "확인");
                    }
                    break;

                case "ExitPage":
                case "GoBackward":
                    await Navigation.PopModalAsync();
                    break;

                case "Apply":
                    // Apply does nothing without a selection. With one, the entity is sent on the
                    // channel keyed by _token, so only a recipient registered with that same token
                    // receives it, and then the modal closes.
                    var selectedItemApply = obrolixIndexingCodeListView.SelectedItem as ObroLixIndexingViewModel;
                    if (selectedItemApply != null)
                    {
                        System.Diagnostics.Trace.WriteLine($"SelectedItem = {_token} {selectedItemApply.ObroLixName} {selectedItemApply.ObroLixClassCode} {selectedItemApply.ObroLixCode}");
                        WeakReferenceMessenger.Default.Send<PELTAVIA.MessageData, string>(new PELTAVIA.MessageData
                        {
                            Command = "SelectObroLixCode",
                            Data = selectedItemApply.Entity
                        }, _token);

                        await Navigation.PopModalAsync();
                    }
                    break;

                case "GoMenu":
                    break;

                case "CheckID":
                    break;
            }
            System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
        },
            (arg) =>
            {
                if (arg == "ExitSelviMex") return true;
                return true;
            });


        MDXContentItemCommand = new Command<Object>(async (Object param) =>
        {
            if (param is string)
            {
                var target = param as string;
                switch (target)
                {
                    case "Selected":
                        break;
                }
            }
            System.Diagnostics.Trace.WriteLine($"MDXContentItemCommand = {param.GetType()}");
        },
            (arg) =>
            {
                var t = arg as string;
                if (t == "VoiceRecoginition")
                    return true;

                return true;
            });

        ObroLixIndexingList = new ObservableCollection<ObroLixIndexingViewModel>();
        // The XAML binds to this page's own commands and properties rather than to a separate view
        // model.
        BindingContext = this;

        // The registration token is the page's type name, so only messages sent with that string
        // reach this handler. The handler moves to the main thread, but for every command it only
        // logs.
        WeakReferenceMessenger.Default.Register<PELTAVIA.MessageData, string>(
            this, GetType().Name, (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    System.Diagnostics.Trace.WriteLine($"{GetType().Name} = {m.Command}");
                    switch (m.Command)
                    {
                        case "ExperienceCPR":
                            break;
                    }
                });
            });

        ((Command)NavigateCommand).ChangeCanExecute();
    }

    public ObservableCollection<ObroLixIndexingViewModel> ObroLixIndexingList { get; set; }
    async Task LoadMyPELTAVIAObjectIndexingData()
    {
        // With no signed-in user entity, the fetch is skipped and the existing rows stay as they
        // are.
        var userEntity = GlobalParameters.Instance.UserEntity;
        if (userEntity != null)
        { 
            var ret = await ObroLixServiceManager.Instance.GetObroLixIndexingDataEntityByOwnerGuidAsync(userEntity.RowKey);
            // The list is cleared only after the fetch returns, so old rows stay visible meanwhile
            // and a reload never duplicates rows.
            ObroLixIndexingList.Clear();
            foreach (var item in ret)
            {
                // Each row keeps the fetched entity in Entity, and the save and Apply cases act on
                // that object. The registration time is shown as text with a 24-hour clock.
                var viewModel = new ObroLixIndexingViewModel
                {
                    ObroLixName = item.ObroLixName,
                    ObroLixClassCode = item.ObroLixClassCode,
                    ObroLixCode = item.ObroLixCode,
                    ObroLixID = item.ObroLixID,
                    Keyword = item.Keyword,
                    Comment = item.Comment,
                    RegDate = item.RegitserationTimeStamp.ToString("yyyy-MM-dd HH:mm:ss"),
                    Status = item.Status,
                    Entity = item
                };
                ObroLixIndexingList.Add(viewModel);
                Trace.WriteLine($"ObroLixIndexingList.Add {item.ObroLixName} {item.ObroLixClassCode} {item.ObroLixCode} {item.Keyword} {item.Comment} {item.RegitserationTimeStamp.ToString("yyyy-MM-dd HH:mm:ss")} {item.Status}");
            }
        }
    }

    private void obrolixIndexingCodeListView_ItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
        var selectedItem = e.DataItem as ObroLixIndexingViewModel;
        if (selectedItem != null)
        {
            Dispatcher.Dispatch(async () =>
            { 
                // The ID check flag is true only when the tapped row has a non-empty ID.
                ObroLixID = selectedItem.ObroLixID;
                if (string.IsNullOrEmpty(ObroLixID))
                {
                    IsObroLixIDCheck = false;
                }
                else
                {
                    IsObroLixIDCheck = true;
                }
                ObroLixName = selectedItem.ObroLixName;
                Comment = selectedItem.Comment;
                ObroLixClassCode = selectedItem.ObroLixClassCode;
                ObroLixCode = selectedItem.ObroLixCode;
                // The page properties are plain auto-properties with no change notification, so
                // these explicit calls are what make the bound controls show the tapped row's
                // values.
                OnPropertyChanged("IsObroLixIDCheck");
                OnPropertyChanged("ObroLixID");
                OnPropertyChanged("ObroLixName");
                OnPropertyChanged("Comment");
                OnPropertyChanged("ObroLixClassCode");
                OnPropertyChanged("ObroLixCode");
                Trace.WriteLine($"SelectedItem = {selectedItem.ObroLixName} {selectedItem.ObroLixClassCode} {selectedItem.ObroLixCode} {selectedItem.Keyword} {selectedItem.Comment} {selectedItem.RegDate} {selectedItem.Status}");
            });
        }
    }

    /// <summary>
    /// These hold the editor values. A row tap fills all of them except Keyword, and the save case
    /// reads ObroLixID, ObroLixName and Comment.
    /// </summary>
    public bool IsObroLixIDCheck { get; set; }
    public string ObroLixID { get; set; }
    public string ObroLixName { get; set; }
    public string Keyword { get; set; }
    public string Comment { get; set; }
    public string ObroLixClassCode { get; set; }
    public string ObroLixCode { get; set; }
}
