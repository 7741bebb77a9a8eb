using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel;

/// <summary>
/// One friend's chat objet in the friends list: the friend row it comes from, the objet's title,
/// description and cover, the friend's name, image and status text, and the command a tap runs.
/// </summary>
public partial class RensaTixObjetFriendViewModel : ObservableObject
{
    public RensaTixObjetFriendViewModel(PELTAVIARensaTixObjetFriendDataEntity entity)
    {
        Entity = entity;
    }

    public PELTAVIARensaTixObjetFriendDataEntity Entity { get; set; }

    public string Guid { get; set; }

    public string Option { get; set; }

    [ObservableProperty]
    private bool _isSelected;

    [ObservableProperty]
    private string _titleText;

    [ObservableProperty]
    private string _titleDescription;

    [ObservableProperty]
    private ImageSource _coverImage;

    [ObservableProperty]
    private string _userName;

    [ObservableProperty]
    private ImageSource _userImage;

    [ObservableProperty]
    private string _statusText;

    [ObservableProperty]
    private string _date;

    public ICommand Command { get; set; }
}
