using CommunityToolkit.Mvvm.ComponentModel;
using DravaRen.Data;
using System.Windows.Input;

namespace RensaTix.ViewModel;

/// <summary>
/// One file of the file box: the data item it was read from, its name, path, date, size and icon,
/// whether it is selected, and the command a tap (CommandParam) or long press
/// (LongPressCommandParam) runs.
/// </summary>
public partial class FileBoxItemViewModel : ObservableObject
{
    public FileBoxItemViewModel(DataItem data)
    {
        Data = data;
    }

    public DataItem Data { get; set; }

    public string Guid { get; set; }

    /// <summary>
    /// "Found" while the item is still in the file box, "NotFound" once a reload no longer sees it.
    /// </summary>
    public string Option { get; set; }

    [ObservableProperty]
    private bool _isSelected;

    [ObservableProperty]
    private bool _hasFileInfo;

    [ObservableProperty]
    private string _fileName;

    [ObservableProperty]
    private string _filePath;

    [ObservableProperty]
    private string _fileDate;

    [ObservableProperty]
    private string _fileSize;

    [ObservableProperty]
    private ImageSource _fileIcon;

    public ICommand Command { get; set; }
    public CommandParamData CommandParam => new() { Guid = Guid, CommandParam = "Select" };
    public CommandParamData LongPressCommandParam => new() { Guid = Guid, CommandParam = "LongPressSelect" };
}
