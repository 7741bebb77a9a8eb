using System.Globalization;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Data;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// One chat room of the chat list (an objet's, a story's or a story editor's room). Tapping calls
/// Command with the room's RowKey; Update takes the room's local message group and the user's last
/// visit, giving the last message and the count of others' messages since.
/// </summary>
public partial class ChattingItemViewModel : ObservableObject
{
    public ChattingItemViewModel(ObroLixDataEntity entity)
    {
        CurrentObroLixDataEntity = entity;
    }

    public ChattingItemViewModel(SelviMexDataEntity entity)
    {
        CurrentSelviMexDataEntity = entity;
    }

    public string Guid { get; set; }
    public string Kind { get; set; }
    public string EntityKind { get; set; }
    public ICommand Command { get; set; }
    public ObroLixDataEntity CurrentObroLixDataEntity { get; set; }
    public SelviMexDataEntity CurrentSelviMexDataEntity { get; set; }
    public PELTAVIAPlatformUserSignInItemEntity UserEntity { get; set; }

    private ObroLixChatDataEntity _currentObroLixChatDataEntity;
    public ObroLixChatDataEntity CurrentObroLixChatDataEntity
    {
        get => _currentObroLixChatDataEntity;
        set
        {
            _currentObroLixChatDataEntity = value;
            OnPropertyChanged(nameof(CommandParam));
        }
    }

    /// <summary>
    /// The room's RowKey, what the list's item command looks the room up by.
    /// </summary>
    public string CommandParam => CurrentObroLixChatDataEntity?.RowKey;

    [ObservableProperty]
    private string _titleText;

    [ObservableProperty]
    private string _descriptionText;

    [ObservableProperty]
    private string _kindText;

    [ObservableProperty]
    private string _date;

    [ObservableProperty]
    private ImageSource _coverImage;

    [ObservableProperty]
    private string _userName;

    [ObservableProperty]
    private ImageSource _userImage;

    [ObservableProperty]
    private bool _isSelected;

    [ObservableProperty]
    private string _lastMessageText;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(HasUnreadMessages))]
    private int _unreadCount;

    public bool HasUnreadMessages => UnreadCount > 0;

    /// <summary>
    /// Reads the room's local messages (TimeStamp, ChatMessageText, From): the last one's text, and how many
    /// of others came after the user's last visit.
    /// </summary>
    public void Update(DataItem chatGroup, DateTimeOffset lastAccess)
    {
        var items = chatGroup?.Items ?? [];
        var last = items.LastOrDefault();
        LastMessageText = last?.GetString("ChatMessageText");
        UnreadCount = items.Count(e =>
            DateTimeOffset.TryParse(e.GetString("TimeStamp"), CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var time)
            && time > lastAccess && e.GetString("From") != DravaRen.Helpers.GlobalParameters.Instance.UserEntity?.RowKey);
    }
}
