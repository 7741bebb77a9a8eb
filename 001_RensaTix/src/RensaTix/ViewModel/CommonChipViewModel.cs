using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;

namespace RensaTix.ViewModel;

/// <summary>
/// One chip of a chip group: the key it is matched by, its text and image, the chip's own title,
/// image and command (CchipCommand, run with ParentParam), and whether it is the main chip.
/// </summary>
public partial class CommonChipViewModel : ObservableObject
{
    public string Key { get; set; }

    [ObservableProperty]
    private string _text;

    [ObservableProperty]
    private ImageSource _imageSource;

    [ObservableProperty]
    private string _cchipTitle;

    [ObservableProperty]
    private ImageSource _cchipImage;

    [ObservableProperty]
    private bool _isMain;

    public ICommand CchipCommand { get; set; }
    public CommandParamData ParentParam { get; set; }
}
