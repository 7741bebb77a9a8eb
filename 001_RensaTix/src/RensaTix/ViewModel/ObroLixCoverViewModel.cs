/*
 * Backs one card in a list of story or objet entries, built from either a SelviMexDataEntity or an
 * ObroLixDataEntity. The constructors set the kind, the three command parameters that carry the
 * row key, and the labels that need no I/O. For SelviMex cards the heavier work waits for
 * LoadedCommand, which fetches the cover image, text fields and author thumbnail once. It then
 * calls Update to fill the view and like counts from table queries. IsSelected drives the
 * highlight colour and opacity when no MenuCommand is set, and the global alias makes
 * ObroLixHistoryItemViewModel name this same type across the project.
 */
global using ObroLixHistoryItemViewModel = RensaTix.ViewModel.ObroLixCoverViewModel;
using CommunityToolkit.Maui.Animations;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using DravaRen.Helpers;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using SkiaSharp;
using System;
using System.Windows.Input;

namespace RensaTix.ViewModel;

public partial class ObroLixCoverViewModel : ObservableObject
{
    /// <summary>
    /// The generated IconTintColor and IconTintInvColor stay a contrasting pair. Only the guid
    /// constructor swaps them for the dark theme; the entity constructors keep these black-on-white
    /// defaults.
    /// </summary>
    [ObservableProperty]
    private Color _iconTintColor = Colors.Black;

    [ObservableProperty]
    private Color _iconTintInvColor = Colors.White;

    public string SelviMexGuid { get; set; }

    public string MicroDocumentGuid { get; set; }

    public string SelviMexKind { get; set; }

    /// <summary>
    /// Selects the branch in Update: "SelviMex" or "ObroLix" runs the count queries, and any other
    /// value leaves both counts alone. The entity constructors overwrite this default with their
    /// own kind.
    /// </summary>
    public string ObroLixKind { get; set; } = "SelviMex";

    /// <summary>
    /// Guards LoadedCommand so its fetches run once per instance. It is set before the first await,
    /// so a second invocation during loading does nothing.
    /// </summary>
    private bool _isLoaded;

    [ObservableProperty]
    private string _titleText = string.Empty;

    [ObservableProperty]
    private string _timeStamp = string.Empty;

    [ObservableProperty]
    private string _abstractText = string.Empty;

    [ObservableProperty]
    private ImageSource _coverImage;

    [ObservableProperty]
    private ImageSource _userTImage;

    [ObservableProperty]
    private string _user = string.Empty;

    [ObservableProperty]
    private string _obroLixCode = string.Empty;

    [ObservableProperty]
    private string _obroLixClassCode = string.Empty;

    [ObservableProperty]
    private string _storyKindText = string.Empty;

    /// <summary>
    /// Counts are kept as display strings produced by Utility.FormattedCount and start at "0" until
    /// Update replaces them.
    /// </summary>
    [ObservableProperty]
    private string _likeCount = "0";

    [ObservableProperty]
    private string _viewCount = "0";

    [ObservableProperty]
    private string _bookMode = string.Empty;

    [ObservableProperty]
    private string _accessControlText = string.Empty;

    public string MicroQRCode { get; set; } = "http://www.sample.example";

    [ObservableProperty]
    private double _viewWidth = double.NaN;

    [ObservableProperty]
    private double _viewHeight = double.NaN;

    [ObservableProperty]
    private ICommand _command;

    [ObservableProperty]
    private ICommand _menuCommand;

    /// <summary>
    /// Backing field for IsSelected, which is written by hand rather than generated so the same
    /// setter can update the highlight fields.
    /// </summary>
    private bool _isselectedItem;

    [ObservableProperty]
    bool _IsViewSelected;

    [ObservableProperty]
    Color _selectedColor = Colors.White;

    /// <summary>
    /// Stays 0 while unselected; IsSelected sets 0.05 for a faint tint.
    /// </summary>
    [ObservableProperty]
    private double _selectionOpacity = 0;

    /// <summary>
    /// Leaves every command parameter and LoadedCommand null, so callers using this constructor
    /// must assign whatever they bind to.
    /// </summary>
    public ObroLixCoverViewModel()
    {

    }

    /// <summary>
    /// Only this constructor reads Application.Current.RequestedTheme. The theme is sampled once,
    /// so a later theme change does not recolour an existing card.
    /// </summary>
    public ObroLixCoverViewModel(string guid)
    {
        if (Application.Current.RequestedTheme == AppTheme.Dark)
        {
            IconTintColor = Colors.White;
            IconTintInvColor = Colors.Black;
        }
        else
        {
            IconTintColor = Colors.Black;
            IconTintInvColor = Colors.White;
        }

        // All three parameters share the same Guid and differ only in the CommandParam string,
        // which lets one handler tell select, long press and menu apart.
        CommandParam = new CommandParamData() { Guid = guid, CommandParam = "Select" };
        LongPressCommandParam = new CommandParamData() { Guid = guid, CommandParam = "LongPressSelect" };
        MoreMneuCommandParam = new CommandParamData() { Guid = guid, CommandParam = "MoreMenuSelect" };
    }

    [ObservableProperty]
    private bool _isActive = true;

    /// <summary>
    /// Synchronous work here is limited to the command parameters, LoadedCommand and StoryKindText,
    /// so constructing a card makes no table or image calls.
    /// </summary>
    public ObroLixCoverViewModel(SelviMexDataEntity entity)
    {
        ObroLixKind = "SelviMex";

        CommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "Select" };
        LongPressCommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "LongPressSelect" };
        MoreMneuCommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "MoreMenuSelect" };

        LoadedCommand = new Command(async () =>
        {
            if (!_isLoaded)
            {
                _isLoaded = true;

                // SelviMexClass is read when the card loads, not in the constructor, so callers can
                // assign it after construction. The peer and linked classes always get a label,
                // with a fallback for unknown modes. The own-book default leaves BookMode empty
                // for an unknown mode.
                switch (SelviMexClass)
                {
                    case ("PeerSelviMex"):
                        {
                            switch (entity.BookMode)
                            {
                                case ("MyHomePageBook"):
                                    BookMode = "친구 홈스토리";
                                    break;
                                case ("MyStoryBook"):
                                    BookMode = "친구 스토리북";
                                    break;
                                case ("MyMemoBook"):
                                    BookMode = "친구 메모장";
                                    break;
                                default:
                                    BookMode = "친구 스토리";
                                    break;
                            }
                        }
                        break;
                    case ("LinkedSelviMex"):
                        {
                            switch (entity.BookMode)
                            {
                                case ("MyHomePageBook"):
                                    BookMode = "링크 홈스토리";
                                    break;
                                case ("MyStoryBook"):
                                    BookMode = "링크 스토리북";
                                    break;
                                case ("MyMemoBook"):
                                    BookMode = "링크 메모장";
                                    break;
                                default:
                                    BookMode = "링크 스토리";
                                    break;
                            }
                        }
                        break;
                    default:
                        {
                            switch (entity.BookMode)
                            {
                                case ("MyHomePageBook"):
                                    BookMode = "나의 홈스토리";
                                    break;
                                case ("MyStoryBook"):
                                    BookMode = "나의 스토리";
                                    break;
                                case ("MyMemoBook"):
                                    BookMode = "나의 메모장";
                                    break;
                                default:
                                    break;
                            }
                        }
                        break;
                }

                // Title, abstract, time stamp, codes and SelviMexKind are copied only when
                // CoverImage is still null, so a card whose cover was assigned beforehand keeps
                // its other text fields as the caller left them.
                if (CoverImage == null)
                {
                    var imgsrc = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, entity.CoverImage, "coverimage");
                    CoverImage = imgsrc;
                    TitleText = entity.TitleText;
                    AbstractText = entity.AbstractText;
                    TimeStamp = DateTimeFormat.SimpleEasyFormat(entity.DocumentCreationTimeStamp);
                    ObroLixCode = entity.ObroLixCode;
                    ObroLixClassCode = entity.ObroLixClassCode;
                    SelviMexKind = entity.MDXKind;
                }


                if (UserTImage == null)
                {
                    // The projection fetches just these five columns. The user row matches when
                    // either its RowKey or its UserID equals the story's PartitionKey.
                    string[] attrName = ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"];

                    var collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == entity.PartitionKey || e.UserID == entity.PartitionKey, attrName);
                    // When no user row matches, UserTImage and User keep their defaults, and
                    // _isLoaded prevents another attempt on this instance.
                    if (collabUserEntity != null)
                    {
                        var imgsrc = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity?.RowKey);
                        UserTImage = imgsrc;
                        User = collabUserEntity?.UserName;
                    }
                }

                // Update is async void, so this call is not awaited and the counts arrive after
                // the load lambda has moved on.
                Update();
            }
        });

        // StoryKindText is set here at construction. An MDXKind outside these four leaves it
        // empty.
        switch (entity.MDXKind)
        {
            case ("Story"):
                {
                    StoryKindText = "STORY";
                }
                break;
            case ("TimeLine"):
                {
                    StoryKindText = "TIMELINE";
                }
                break;
            case ("ShortStory"):
                {
                    StoryKindText = "SHORT";
                }
                break;
            case ("Social"):
                {
                    StoryKindText = "SOCIAL";
                }
                break;
            default:
                break;
        }

    }

    /// <summary>
    /// Raises PropertyChanged for any name the caller passes. This refreshes bindings to the plain
    /// auto properties here, which do not notify on their own.
    /// </summary>
    public void Update(string property)
    {
        OnPropertyChanged(property);
    }


    /// <summary>
    /// This is async void, so callers cannot await it and exceptions from the table calls are not
    /// returned to them. The SelviMex and ObroLix branches differ only in the observation kind and
    /// the ObjetKind filter. Any other ObroLixKind leaves both counts unchanged.
    /// </summary>
    public async void Update()
    {
        switch (ObroLixKind)
        {
            case ("SelviMex"):
                {
                    string[] attrName = ["IndexData"];

                    // ViewCount changes only when an observation row of kind SelviMexRead exists
                    // for Guid; otherwise it keeps its previous value.
                    var readindex = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixObservationDataEntity>(e => e.PartitionKey == Guid && e.Kind == "SelviMexRead", attrName);
                    if (readindex != null)
                    {
                        ViewCount = DravaRen.Helpers.Utility.FormattedCount(readindex.IndexData) ?? "";
                    }

                    attrName = ["ItemGuid"];

                    // Likes are counted as reaction comments with Data "LikeIt" under
                    // Entity.RowKey. Only ItemGuid is fetched, because only the number of rows is
                    // used. Entity must be set before this runs, including for ObroLix cards.
                    var todocommentlist = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixCommentDataEntity>(e => e.PartitionKey == Entity.RowKey && e.ObjetKind == "SelviMex" && e.Kind == "Reaction" && e.Data == "LikeIt", attrName).ToListAsync();
                    // A null list resets LikeCount to "0", while a null from FormattedCount yields
                    // an empty string instead.
                    if (todocommentlist != null)
                    {
                        LikeCount = DravaRen.Helpers.Utility.FormattedCount(todocommentlist.Count()) ?? "";
                    }
                    else
                    {
                        LikeCount = "0";
                    }
                }
                break;
            case ("ObroLix"):
                {
                    string[] attrName = ["IndexData"];

                    // Same read-count rule as the SelviMex branch, using the ObroLixRead kind.
                    var readindex = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixObservationDataEntity>(e => e.PartitionKey == Guid && e.Kind == "ObroLixRead", attrName);
                    if (readindex != null)
                    {
                        ViewCount = DravaRen.Helpers.Utility.FormattedCount(readindex.IndexData) ?? "";
                    }

                    attrName = ["ItemGuid"];

                    // This branch also filters on Entity.RowKey, the SelviMexDataEntity property,
                    // so Entity must be set for objet cards too.
                    var todocommentlist = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixCommentDataEntity>(e => e.PartitionKey == Entity.RowKey && e.ObjetKind == "ObroLix" && e.Kind == "Reaction" && e.Data == "LikeIt", attrName).ToListAsync();
                    if (todocommentlist != null)
                    {
                        LikeCount = DravaRen.Helpers.Utility.FormattedCount(todocommentlist.Count()) ?? "";
                    }
                    else
                    {
                        LikeCount = "0";
                    }
                }
                break;
        }

    }

    /// <summary>
    /// Objet cards get fixed BookMode and StoryKindText labels and no LoadedCommand. Nothing here
    /// triggers image loading or Update, and LoadedCommand stays null unless a caller assigns it.
    /// </summary>
    public ObroLixCoverViewModel(ObroLixDataEntity entity)
    {
        ObroLixKind = "ObroLix";
        CommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "Select" };
        LongPressCommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "LongPressSelect" };
        MoreMneuCommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "MoreMenuSelect" };

        BookMode = "오브제";
        StoryKindText = "OBJET";
    }

    /// <summary>
    /// LoadedCommand reads this only once. Changing it after the card has loaded does not change
    /// BookMode.
    /// </summary>
    public string SelviMexClass { get; set; }
    public DravaRen.Data.DataItem Data { get; set; }

    public SelviMexDataEntity Entity { get; set; }
    public ObroLixDataEntity CurrentObroLixDataEntity { get; set; }
    public ObroLixItemDataEntity CurrentObroLixItemDataEntity { get; set; }

    /// <summary>
    /// Used as the PartitionKey filter for the read counts in Update. The constructors do not
    /// assign it, so callers set it before Update runs.
    /// </summary>
    public string Guid { get; set; }

    public CommandParamData CommandParam { get; set; }

    public CommandParamData LongPressCommandParam { get; set; } //ICommand.Command Parameter : Guid

    public CommandParamData MoreMneuCommandParam { get; set; } //ICommand.Command Parameter : Guid

    /// <summary>
    /// With a MenuCommand set, only the stored value changes and the highlight fields are left as
    /// they were. Example: setting true with no MenuCommand gives SelectedColor Orange,
    /// SelectionOpacity 0.05 and IsViewSelected true, and setting false restores White, 0 and
    /// false.
    /// </summary>
    public bool IsSelected
    {
        get { return _isselectedItem; }
        set
        {
            SetProperty(ref _isselectedItem, value);
            if(MenuCommand == null)
            {
                if (_isselectedItem)
                {
                    SelectedColor = Colors.Orange;
                    SelectionOpacity = 0.05;
                    IsViewSelected = true;
                }
                else
                {
                    SelectedColor = Colors.White;
                    SelectionOpacity = 0;
                    IsViewSelected = false;
                }
                OnPropertyChanged(nameof(SelectedColor));
                OnPropertyChanged(nameof(SelectionOpacity));
                OnPropertyChanged(nameof(IsSelected));
            }
        }
    }

    public string TagData { get; set; }

    public string Option { get; set; }

    Command _loadedCommand;
    /// <summary>
    /// Goes through SetProperty, so a view bound to it sees a command assigned after construction.
    /// </summary>
    public Command LoadedCommand
    {
        get => _loadedCommand;
        set => SetProperty(ref _loadedCommand, value);
    }

    /// <summary>
    /// ObjectData, MicroCode, DistanceText and AddressText are plain properties that raise no
    /// change notification. Call Update(string) after changing one of them while it is bound.
    /// </summary>
    public object ObjectData { get; set; }

    public string MicroCode { get; set; }
    public string DistanceText { get; set; }
    public string AddressText { get; set; }
}
