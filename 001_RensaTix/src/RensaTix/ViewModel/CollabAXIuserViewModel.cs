using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// One user in a collaborator or friend list: the user's key, name, image and sign-in entity, the
/// friend or book-member row it was built from, its status text and date, whether it is selected
/// and alive, and the command a tap runs.
/// </summary>
public partial class CollabAXIuserViewModel : ObservableObject
{
    public CollabAXIuserViewModel(string guid)
    {
        Guid = guid;
    }

    public CollabAXIuserViewModel(PELTAVIARensaTixObjetFriendDataEntity entity)
    {
        CurrentPELTAVIARensaTixObjetFriendDataEntity = entity;
        Guid = entity.RowKey;
        PartitionKey = entity.PartitionKey;
    }

    public CollabAXIuserViewModel(SelviMexUserDataEntity entity)
    {
        CurrentSelviMexUserDataEntity = entity;
        Guid = entity.RowKey;
        PartitionKey = entity.PartitionKey;
    }

    public string Guid { get; set; }

    public string PartitionKey { get; set; }

    public string ObroLixCode { get; set; }

    public string UserPhotoThumbnail { get; set; }

    public PELTAVIARensaTixObjetFriendDataEntity CurrentPELTAVIARensaTixObjetFriendDataEntity { get; set; }

    public SelviMexUserDataEntity CurrentSelviMexUserDataEntity { get; set; }

    /// <summary>The book member's role, shown by the row's role pill (null for a friend row, so the pill hides).</summary>
    public string UserRole => CurrentSelviMexUserDataEntity?.Role;

    public PELTAVIAPlatformUserSignInItemEntity UserEntity { get; set; }

    [ObservableProperty]
    private bool _isSelected;

    [ObservableProperty]
    private bool _isAlive;

    [ObservableProperty]
    private string _userName;

    [ObservableProperty]
    private ImageSource _userImage;

    [ObservableProperty]
    private string _statusText;

    [ObservableProperty]
    private string _date;

    public ICommand Command { get; set; }

    /// <summary>What a tap and a long press on the user's row send with Command (the lists' templates bind them).</summary>
    public CommandParamData CommandParam => new() { Guid = Guid, CommandParam = "Select" };
    public CommandParamData LongPressCommandParam => new() { Guid = Guid, CommandParam = "LongPressSelect" };
}
