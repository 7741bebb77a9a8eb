using CommunityToolkit.Mvvm.ComponentModel;

namespace RensaTix.ViewModel;

/// <summary>
/// One friend (or group) in a chat friend list: its key, how many messages it got and how many
/// of them are still unread.
/// </summary>
public partial class ChatFriendListItemViewModel : ObservableObject
{
    public string RowKey { get; set; }

    [ObservableProperty]
    private int _updateCount;

    [ObservableProperty]
    private int _readCount;
}
