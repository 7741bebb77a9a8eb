/*
 * A popup that returns a bool and edits one stored record: its cover image, its title and
 * description, its access owner and the list of users attached to it. The constructor runs
 * InitPage, which builds the commands and a view-model from the record and binds the page to
 * itself. When the popup is loaded it decides whether the signed-in user owns the record and then
 * fills the user list from storage. NavigateCommand carries each edit: it uploads and saves a new
 * cover, saves edited text, adds or deletes user rows, and applies access settings before closing
 * with true. MyObjetCommand keeps at most one user row selected, which is the row that DeleteUser
 * acts on.
 */
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using FFImageLoading.Maui;

using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;

using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

using System.Diagnostics;
using System.Windows.Input;

namespace RensaTix.Views.PELTAVIARobot;

public partial class PELTAVIARobotManager : Popup<bool>
{
    /// <summary>
    /// The record the popup edits and saves; every NavigateCommand case except ExitPage reads or
    /// writes it, as do the view-model build and the user list load.
    /// </summary>
    ObroLixDataEntity _entity = null;

    /// <summary>
    /// Lazy runs the parameterless constructor only on the first read of Instance, and later reads
    /// return that same popup.
    /// </summary>
    static readonly Lazy<PELTAVIARobotManager> instanceHolder = new(() => new PELTAVIARobotManager());

    public static PELTAVIARobotManager Instance
    { get { return instanceHolder.Value; } }

    public void SetParam()
    {

    }
    /// <summary>
    /// Plain auto-property with no change notification, so bindings see a new value only through
    /// the explicit OnPropertyChanged call in the Loaded handler; Apply reads it.
    /// </summary>
    public bool IsOwner
    {
        get; set;
    }
    public Command LoadItemsCommand
    { get; set; }

    public ICommand NavigateCommand
    { get; set; }

    public ICommand MyObjetCommand
    { get; set; }

    public PELTAVIARobotManager()
    {
        // Runs before InitPage because the command handlers use the named XAML elements, such as
        // coverImageControl and progMsg, that it creates.
        InitializeComponent();

        InitPage();

        Loaded += PELTAVIARobotManager_Loaded;
    }

    public PELTAVIARobotManager(ObroLixDataEntity entity)
    {
        InitializeComponent();

        // Assigned before InitPage, which reads _entity.RowKey synchronously before its first
        // await.
        _entity = entity;

        InitPage();

        Loaded += PELTAVIARobotManager_Loaded;
    }

    /// <summary>
    /// Ownership is decided once the popup is loaded: a device nobody owns yet (the one offered for
    /// registration) or one whose AccessControlOwner is the signed-in user's RowKey. The user list is
    /// loaded only after IsOwner has been raised.
    /// </summary>
    private void PELTAVIARobotManager_Loaded(object sender, EventArgs e)
    {
        // The lambda is async, so the Loaded handler returns at once and the user list fills in
        // later on the UI thread.
        Dispatcher.Dispatch(async () =>
        {
            PELTAVIAPlatformUserSignInItemEntity param = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
            // With an empty AccessControlOwner, IsOwner is true; with owner "A" and a user RowKey
            // of "A" it is true; with a user RowKey of "B" it is false.
            if (string.IsNullOrEmpty(_entity.AccessControlOwner) || _entity.AccessControlOwner == param.RowKey)
            {
                IsOwner = true;
            }
            else
            {
                IsOwner = false;
            }

            OnPropertyChanged("IsOwner");

            await this.LoadAXObjetUserList();
        });
    }

    /// <summary>
    /// Copies the picked photo into the cache under its own file name. A same-named earlier file is
    /// replaced.
    /// </summary>
    async Task<string> LoadPhotoAsync(FileResult photo)
    {
        // save the file into local storage
        var newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);
        // Both streams are disposed before the path is returned, so the copy is complete and
        // closed when the caller resizes it.
        using (var stream = await photo.OpenReadAsync())
        using (var newStream = File.Create(newFile))
            await stream.CopyToAsync(newStream);

        return newFile;
    }
    async Task<bool> UploadToBlob(string file, string refblob, string blobcontainer)
    {
        try
        {
            // An empty or missing path returns false without contacting storage.
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                Trace.WriteLine($"UploadToBlob = {file} refblob ={refblob}, {blobcontainer}");

                // The size is read once and used as the denominator for both the progress text and
                // the percentage.
                long fileSize = new FileInfo(file).Length;

                // Progress<T> raises its handler through the synchronization context current when
                // it is created, which here is the context running the command.
                if (await ObroLixServiceManager.Instance.UploadFileToContainerAsync(file, refblob, blobcontainer, new Progress<long>(finishedBytes =>
                {
                    Trace.WriteLine($"finishedBytes = {finishedBytes}");
                    progMsg.Text = DravaRen.Helpers.FileSizeFormat.ByteSize(finishedBytes) + " / " + DravaRen.Helpers.FileSizeFormat.ByteSize(fileSize) + " ������...";

                    // Integer division on longs: 512,000 of 2,048,000 bytes gives 51,200,000 /
                    // 2,048,000 = 25.
                    uploadProg.Progress = finishedBytes * 100 / fileSize;
                })))
                {
                    return true;
                }
            }
        }
        catch (Exception ex)
        {
            // Any exception is logged and turned into a false result, so the caller hides the
            // progress grid and skips the save.
            Trace.WriteLine($"UploadToBlob = " + ex.Message);
        }

        return false;
    }

    /// <summary>
    /// Runs from both constructors. The parameterless one leaves _entity null, so the view-model
    /// build below dereferences null; only the entity constructor yields a usable popup. Being
    /// async void, it returns at the first await, so BindingContext may be set after the
    /// constructor has returned (the user list is made before that await).
    /// </summary>
    async void InitPage()
    {
        LoadItemsCommand = new Command(async () =>
        {
            Dispatcher.Dispatch(async () =>
            {

            });
        });

        // The string parameter is the case key bound from the XAML; the second lambda supplies
        // CanExecute.
        NavigateCommand = new Command<string>(async (param) =>
        {
            switch (param)
            {
                case "EditPELTAVIACuratorImage":
                    FileResult photo = await Microsoft.Maui.Media.MediaPicker.PickPhotoAsync(new MediaPickerOptions
                    {
                        Title = "ǥ���̹����� �����մϴ�."
                    });
                    // A cancelled pick returns with nothing changed; the final trace line is
                    // skipped on this path.
                    if (photo == null)
                    {
                        return;
                    }

                    Trace.WriteLine($"_msg =" + photo.FullPath);

                    var localfile = await LoadPhotoAsync(photo);

                    // The preview shows the cached copy before the upload, so it appears even if
                    // the upload or save fails afterwards.
                    coverImageControl.Source = ImageSource.FromFile(localfile);

                    if (string.IsNullOrEmpty(localfile) || !File.Exists(localfile))
                        return;

                    // Two separate GUIDs are used: one names the blob in storage and one names the
                    // resized local file. Both keep the original extension, and only the GUID is
                    // upper-cased.
                    var blobfile = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(localfile);
                    var filename = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(localfile);

                    var newcoverimagefilepath = Path.Combine(FileSystem.CacheDirectory, filename);

                    // The upload sends this resized file, not the picked original.
                    await DravaRen.Helpers.Utility.ResizeImageAsync(localfile, newcoverimagefilepath);

                    uploadprogGrid.IsVisible = true;
                    // CoverImage is set and saved only once the upload has put the blob in storage.
                    if (!await UploadToBlob(newcoverimagefilepath, blobfile, ObroLixServiceManager.ObroLixDataContainer))
                    {
                        uploadprogGrid.IsVisible = false;
                        break;
                    }

                    // If the save returns false, _entity keeps the new blob name in memory while
                    // the view-model still shows the old cover.
                    _entity.CoverImage = blobfile;

                    if (await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(_entity))
                    {
                        // The image is fetched back from the container by blob name rather than
                        // taken from the local file.
                        this.CurrentObroLixViewModel.CoverImage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, _entity.CoverImage);

                        OnPropertyChanged(nameof(CurrentObroLixViewModel));

                        this.CurrentObroLixViewModel.Update();
                    }
                    uploadprogGrid.IsVisible = false;
                    break;
                case "EditPELTAVIACuratorInfo":
                    // The editor view-model starts with the current title and description, and its
                    // fields are read back after the popup closes.
                    ViewModel.CommonTextContentEditorPopupViewModel viewmodel = new ViewModel.CommonTextContentEditorPopupViewModel
                    {
                        PopupHeaderText = "���÷κ� ������ ���� ����",
                        TitleText = _entity.Title,
                        DescriptionText = _entity.Description,
                        PopupDescriptionText = "���ο� ���÷κ��� ������ ������ �Է��ϼ���"
                    };
                    var editorPopup = new Views.Common.CommonTextContentEditorPopup(viewmodel);
                    var pResult = await CommunityToolkit.Maui.Extensions.PopupExtensions.ShowPopupAsync<bool>(Application.Current.MainPage, editorPopup);
                    // Both a tap outside the popup and a false result leave the record untouched.
                    if (pResult.WasDismissedByTappingOutsideOfPopup || pResult.Result == false)
                        break;
                    Trace.WriteLine($"_msg =" + viewmodel.TitleText + " " + viewmodel.DescriptionText);

                    _entity.Title = viewmodel.TitleText;
                    _entity.Description = viewmodel.DescriptionText;

                    if (await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(_entity))
                    {
                        this.CurrentObroLixViewModel.TitleText = _entity.Title;
                        this.CurrentObroLixViewModel.DescriptionText = _entity.Description;

                        this.CurrentObroLixViewModel.Update();
                        OnPropertyChanged(nameof(CurrentObroLixViewModel));
                    }
                    break;
                case "AddUser":
                    // As the objet editor adds friends to an objet's user rows, of the kind the robot's access check reads: those picked and not yet listed.
                    var picker = new ViewModel.RensaTixObjetFriendsManagerViewModel();
                    var pickResult = await CommunityToolkit.Maui.Extensions.PopupExtensions.ShowPopupAsync<bool>(Application.Current.MainPage, new Views.Common.RensaTixObjetFriendsManager(picker));
                    if (pickResult.WasDismissedByTappingOutsideOfPopup || pickResult.Result == false)
                        break;
                    // The saves are awaited one at a time, and a friend whose Guid already appears
                    // in the list is never added twice.
                    foreach (var friend in picker.SelectedCollabPELTAVIAUserltemsList.Where(f => this.ObroLixUserList.All(x => x.Guid != f.Guid)))
                        await ObroLixServiceManager.Instance.SaveObroLixUserDataEntityAsync(new ObroLixUserDataEntity(friend.Guid, _entity.RowKey) { UserKind = "ObroLixUser" });
                    // The list is rebuilt from storage so that new rows show with their names and
                    // images.
                    await this.LoadAXObjetUserList();
                    break;
                case "DeleteUser":
                    // The Select handler leaves at most one item selected, so FirstOrDefault picks
                    // that one.
                    var selecteditem = this.ObroLixUserList.FirstOrDefault(x => x.IsSelected == true);
                    if (selecteditem == null)
                        break;

                    if (await ObroLixServiceManager.Instance.DeleteObroLixUserDataEntityAsync(selecteditem.Entity) == false)
                        break;

                    // The row is removed locally only after the stored row was deleted.
                    this.ObroLixUserList.Remove(selecteditem);
                    break;
                case "Apply":
                    if (_entity == null)
                        break;

                    PELTAVIAPlatformUserSignInItemEntity userentity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;

                    // An owner makes the record Private and owned by the signed-in user; otherwise
                    // both fields are cleared, which the Loaded check treats as having no owner.
                    if (IsOwner)
                    {
                        _entity.AccessControl = "Private";
                        _entity.AccessControlOwner = userentity.RowKey;
                    }
                    else
                    {
                        _entity.AccessControl = string.Empty;
                        _entity.AccessControlOwner = string.Empty;
                    }
                    if (await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(_entity))
                    {
                        // The five-second token bounds the close; a true result tells the opener
                        // that the record was saved.
                        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));

                        // If the save fails, the popup stays open.
                        await this.CloseAsync(true, cancellationTokenSource.Token);
                    }
                    break;
                case "ExitPage":
                    {
                        CancellationTokenSource cancellationTokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));

                        // ExitPage closes with false and saves nothing.
                        await this.CloseAsync(false, cancellationTokenSource.Token);
                    }
                    break;
            }

            // Logged after each case that ends in a break; the early returns in the cover image
            // path skip it.
            Trace.WriteLine($"NavigateCommand = {param}");
        }, (arg) =>
        {
            // Stays true for every argument, since no case in the switch changes it.
            var result = true;

            switch (arg)
            {
                case "Save":
                    break;
                case "Edit":
                    break;
                case "Remove":
                    break;
            }
            return result;
        });

        MyObjetCommand = new Command<object>(async (param) =>
        {
            Trace.WriteLine($"MDXContentItemCommand = " + param.GetType().ToString());

            // The work is marshalled to the main thread because changing IsSelected drives bound
            // UI.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (param is CommandParamData)
                {
                    var data = (CommandParamData)param;

                    switch (data.CommandParam)
                    {
                        case "Select":
                            // Clearing every item first keeps at most one selected; a Guid with no
                            // match leaves all items deselected.
                            foreach (var item in this.ObroLixUserList)
                            {
                                item.IsSelected = false;
                            }
                            var selecteditem = this.ObroLixUserList.Where(x => x.Guid == data.Guid).FirstOrDefault();
                            if (selecteditem != null)
                            {
                                selecteditem.IsSelected = true;

                                Trace.WriteLine("Select ObroLixUser : " + selecteditem.UserName + " - " + selecteditem.UserName);
                            }
                            break;
                        case "LongPressSelect":
                            break;
                        case "MoreMenuSelect":
                            break;
                    }
                    Trace.WriteLine($"data =" + data.Guid + $" CommandParam = " + data.CommandParam);
                }
            });
        }, (arg) =>
        {
            return true;
        });

        // Must exist before Loaded fires, since LoadAXObjetUserList clears it and the Select and
        // DeleteUser paths enumerate it; so it is made before the cover image fetch below is awaited.
        this.ObroLixUserList = new System.Collections.ObjectModel.ObservableCollection<ViewModel.ObroLixUserViewModel>();
        // Built once here; a record without a CoverImage shows the bundled mc_128.png instead of a
        // storage fetch.
        CurrentObroLixViewModel = new ViewModel.ObroLixViewModel
        {
            Guid = _entity.RowKey,
            Command = NavigateCommand,
            CoverImage = string.IsNullOrEmpty(_entity.CoverImage) ? ImageSource.FromFile("mc_128.png") : await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, _entity.CoverImage),
            TitleText = _entity.Title,
            DescriptionText = _entity.Description,
            Date = _entity.RegitserationTimeStamp.ToLocalTime().Date.ToLongDateString(),
            ObroLixCode = _entity.ObroLixCode,
            ObroLixClassCode = _entity.ObroLixClassCode,
            ObjetKindName = "Robot"
        };
        // Copied once from the record; later edits update CurrentObroLixViewModel and not these
        // two properties.
        TitleText = _entity.Title;
        DescriptionText = _entity.Description;

        // The page is its own binding context, so the XAML binds to the commands and properties
        // above.
        this.BindingContext = this;

        // The token is this instance's hash code as a string, so only messages sent with that
        // token reach this handler; the weak messenger does not keep the popup alive.
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, this.GetHashCode().ToString(), (r, m) =>
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                Trace.WriteLine($"{this.GetType().Name} = {m.Command}");

                switch (m.Command)
                {
                    case "AddObroLix":
                        break;
                }
                ((Command)NavigateCommand).ChangeCanExecute();
            });
        });

        ((Command)NavigateCommand).ChangeCanExecute();
    }

    public string TitleText
    {
        get; set;
    }

    public string DescriptionText
    {
        get; set;
    }
    public ViewModel.ObroLixViewModel CurrentObroLixViewModel
    {
        get; set;
    }

    public System.Collections.ObjectModel.ObservableCollection<ViewModel.ObroLixUserViewModel> ObroLixUserList
    {
        get; set;
    }

    /// <summary>
    /// Does nothing when no user is signed in; otherwise it reads the user rows stored under the
    /// record's RowKey.
    /// </summary>
    async Task LoadAXObjetUserList()
    {
        var param = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;

        if (param != null)
        {
            var list = await ObroLixServiceManager.Instance.GetObroLixUserDataEntityByObroLixGuidAsync(_entity.RowKey);

            // Cleared only after the fetch completes, so the old rows stay visible while it runs.
            this.ObroLixUserList.Clear();

            foreach (var item in list)
            {
                // Each row's RowKey is used as the user key, and the lookups run one after
                // another.
                var collabUserEntity = await ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(item.RowKey);
                // Rows with no matching user record are skipped, so the list can be shorter than
                // the stored rows.
                if (collabUserEntity == null)
                    continue;

                // The date shown is the user's first registration, read as UTC, not the date the
                // row was added.
                ViewModel.ObroLixUserViewModel useritem = new ViewModel.ObroLixUserViewModel(item)
                {
                    Guid = item.RowKey,
                    Command = MyObjetCommand,
                    UserName = collabUserEntity.UserName,
                    UserImage = await DravaRen.Helpers.SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity.RowKey),
                    Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(collabUserEntity.FirstRegisteredDate, DateTimeKind.Utc),
                    Entity = item
                };
                this.ObroLixUserList.Add(useritem);
            }
        }
    }
}
