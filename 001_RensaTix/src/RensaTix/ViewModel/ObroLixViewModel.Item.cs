/*
 * Builds a card from an objet entity by copying its fields into bindable properties, once, at
 * construction. Each of the four command parameters carries the entity's row key as Guid and its
 * own CommandParam string, so one shared command can tell which card was touched and by which
 * gesture. Fields marked ObservableProperty notify the view on each set; the plain properties do
 * not.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// The objet card: an ObroLixViewModel built from an objet entity, as the objet lists (my objets,
/// found objets, friends' objets) show it. Callers fill the rest (command, kind, owner, images).
/// </summary>
public partial class ObroLixViewModel
{
    /// <summary>
    /// Leaves every field null; the search view model uses such an empty card as the "nothing
    /// selected" item.
    /// </summary>
    public ObroLixViewModel()
    {
    }

    public ObroLixViewModel(ObroLixDataEntity entity, bool isExpanded)
    {
        // Entity and IsExpanded are set before the null check, so a null entity still gives a card
        // with these two set and all other fields null.
        Entity = entity;
        IsExpanded = isExpanded;
        if (entity == null)
            return;

        // Guid must equal the row key in the command parameters below: the search view model marks
        // a card selected by comparing its Guid with the tapped parameter's Guid.
        Guid = entity.RowKey;
        ObjetGuid = entity.RowKey;
        TitleText = entity.Title;
        DescriptionText = entity.Description;
        ObjetNameText = entity.ObjetName;
        ObroLixName = entity.ObjetName;
        ObroLixCode = entity.ObroLixCode;
        ObroLixClassCode = entity.ObroLixClassCode;
        // The stored timestamp is read as UTC.
        Date = DateTimeFormat.EasyFormat(entity.RegitserationTimeStamp, DateTimeKind.Utc);
        AccessControlText = AppUtilityHelper.GetObroLixAccessControl(entity);
        AccessControlIcon = AppUtilityHelper.GetObroLixAccessControlIcon(entity);
        // Counts are shown raw here (1500 gives "1500"), while LoadContent passes them through
        // Utility.FormattedCount.
        FollowerText = $"{entity.FollowerCount}";
        FollowingText = $"{entity.FollowingCount}";
        CommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "Select" };
        LongPressCommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "LongPressSelect" };
        ObroLixCodeMneuCommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "ObroLixCodeMenuSelect" };
        MoreMneuCommandParam = new CommandParamData() { Guid = entity.RowKey, CommandParam = "MoreMenuSelect" };
    }

    /// <summary>Refreshes every binding of the card after its caller has changed fields.</summary>
    public void Update() => OnPropertyChanged(string.Empty);

    /// <summary>Whether the card shows its details (set by the constructor's caller).</summary>
    public bool IsExpanded { get; set; }

    /// <summary>
    /// These plain properties raise no change notice, so a caller that changes one after binding
    /// calls Update.
    /// </summary>
    public ObroLixDataEntity Entity { get; set; }
    public PELTAVIARensaTixObjetFriendDataEntity ObroLixFriendEntity { get; set; }
    public string Guid { get; set; }
    public string ObjetGuid { get; set; }
    public string Kind { get; set; }
    public string Option { get; set; }
    public string TagData { get; set; }
    public string ObjetOwnerKind { get; set; }
    public CommandParamData CommandParam { get; set; }
    public CommandParamData LongPressCommandParam { get; set; }
    public CommandParamData ObroLixCodeMneuCommandParam { get; set; }
    public CommandParamData MoreMneuCommandParam { get; set; }

    [ObservableProperty]
    private string _titleText;

    [ObservableProperty]
    private string _descriptionText;

    [ObservableProperty]
    private string _objetNameText;

    [ObservableProperty]
    private string _date;

    [ObservableProperty]
    private ImageSource _coverImage;

    [ObservableProperty]
    private string _accessControlText;

    [ObservableProperty]
    private ImageSource _accessControlIcon;

    [ObservableProperty]
    private string _statusText;

    [ObservableProperty]
    private string _objetOwner;

    [ObservableProperty]
    private ImageSource _objetOwnerTImage;

    [ObservableProperty]
    private ImageSource _obroLixBadgeIcon;

    [ObservableProperty]
    private bool _isActiveStoryChat;

    [ObservableProperty]
    private string _objetKindName;

    [ObservableProperty]
    private string _objetKindText;

    [ObservableProperty]
    private ImageSource _objetKindIcon;

    [ObservableProperty]
    private string _followerText;

    [ObservableProperty]
    private string _followingText;
}
