/*
 * Holds one message row's display state. The constructor copies the entity's RowKey into Guid and
 * builds the parameters for the row's tap, long press and, when asked, its more menu, each naming
 * the row by that Guid. Update in the other part of the class refills title, content and date from
 * Entity. IsRead and IsSelected also raise change notices for the properties derived from them.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;
using VelleRio.CloudService.Azure.TableDataEntity;
namespace RensaTix.ViewModel;

/// <summary>
/// One row of the message list (PELTAVIAMessageManager) and the message the viewer opens. Unread
/// rows show bold; a selected row shows the check icon.
/// </summary>
public partial class PELTAVIAMessageItemViewModel : ObservableObject
{
    public PELTAVIAMessageItemViewModel(PELTAVIAMessageDataItemEntity entity, bool hasMoreMenu)
    {
        Entity = entity;
        // Entity may be null; Guid is then null, and so is the Guid in every command parameter
        // built below.
        Guid = entity?.RowKey;
        CommandParam = new CommandParamData() { Guid = Guid, CommandParam = "Select" };
        LongPressCommandParam = new CommandParamData() { Guid = Guid, CommandParam = "LongPressSelect" };
        // Without a more menu, MoreMneuCommandParam stays null.
        if (hasMoreMenu)
            MoreMneuCommandParam = new CommandParamData() { Guid = Guid, CommandParam = "MoreMenuSelect" };
    }

    public PELTAVIAMessageDataItemEntity Entity { get; set; }
    public string Guid { get; set; }
    public ICommand Command { get; set; }
    public CommandParamData CommandParam { get; set; }
    public CommandParamData LongPressCommandParam { get; set; }
    public CommandParamData MoreMneuCommandParam { get; set; }
    public string Option { get; set; }
    public string ContentText { get; set; }

    [ObservableProperty]
    private string _titleText;

    [ObservableProperty]
    private string _contentToDisplayText;

    [ObservableProperty]
    private string _dateText;

    [ObservableProperty]
    private ImageSource _senderIcon;

    [ObservableProperty]
    private string _senderName;

    [ObservableProperty]
    private ImageSource _coverImage;

    [ObservableProperty]
    private string _msgKind;

    [ObservableProperty]
    private Color _msgKColor;

    [ObservableProperty]
    private ImageSource _msgKIcon;

    [ObservableProperty]
    private ImageSource _iconFuncInfo;

    /// <summary>
    /// NotifyPropertyChangedFor makes a change of IsRead also raise CurrentFontAttributes, which
    /// has no field of its own; without it the row would keep its old font weight.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(CurrentFontAttributes))]
    private bool _isRead;

    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(IconFuncCheck))]
    private bool _isSelected;

    public FontAttributes CurrentFontAttributes => IsRead ? FontAttributes.None : FontAttributes.Bold;

    /// <summary>
    /// A new file image source is made on each read; when the row is not selected this is null, so
    /// no check shows.
    /// </summary>
    public ImageSource IconFuncCheck => IsSelected ? ImageSource.FromFile("check_g_96.png") : null;
}
