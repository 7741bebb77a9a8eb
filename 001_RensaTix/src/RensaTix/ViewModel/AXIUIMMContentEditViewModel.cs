using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;

namespace RensaTix.ViewModel;

/// <summary>
/// One content item in an edit list: its name, description and thumbnail, whether it can be edited
/// and is selected, and the command a tap (CommandParam) or long press (LongPressCommandParam) runs.
/// </summary>
public partial class AXIUIMMContentEditViewModel : ObservableObject
{
    [ObservableProperty]
    public partial string Name { get; set; }

    [ObservableProperty]
    public partial string Description { get; set; }

    [ObservableProperty]
    public partial ImageSource ThumbnailSource { get; set; }

    [ObservableProperty]
    public partial bool IsSelected { get; set; }

    [ObservableProperty]
    public partial bool IsEditable { get; set; }

    public ICommand Command { get; set; }
    public object CommandParam { get; set; }
    public object LongPressCommandParam { get; set; }
}
