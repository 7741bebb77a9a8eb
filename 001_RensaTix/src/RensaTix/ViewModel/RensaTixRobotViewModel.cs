using System.Diagnostics;
using System.Windows.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;

namespace RensaTix.ViewModel;

/// <summary>
/// The robot badge popup's model on the current objet (GlobalParameters.ObroLixEntity): its code
/// split 3 + 4 + 4 and as a QR link. "PrintBadge" has the popup capture the badge ("SavePhoto"),
/// whose file SetPhotoFilePath saves to the album before the popup is closed ("ExitPage"); messages
/// go to the popup with this view model's hash code as token.
/// </summary>
public partial class RensaTixRobotViewModel : ObservableObject
{
    [ObservableProperty]
    private string _obroLixCodeGroupCode;

    [ObservableProperty]
    private string _obroLixCodeHeadCode;

    [ObservableProperty]
    private string _obroLixCodeTailCode;

    [ObservableProperty]
    private string _obroLixCodeQRCodeText = "https://www.selvimex.example/obrolix";

    [ObservableProperty]
    private string _photoFilePath;

    public ICommand NavigateCommand { get; set; }

    public RensaTixRobotViewModel()
    {
        NavigateCommand = new Command<string>((string param) =>
        {
            Trace.WriteLine($"{GetType().Name} NavigateCommand = {param}");
            switch (param)
            {
                case "Opened":
                    ShowObroLixCode(GlobalParameters.Instance.ObroLixEntity?.ObroLixCode);
                    break;
                case "PrintBadge":
                    Send("SavePhoto");
                    break;
                case "ExitPage":
                    Send("ExitPage");
                    break;
            }
        });
    }

    /// <summary>Only an 11-character code is split (3 + 4 + 4); another length shows nothing.</summary>
    void ShowObroLixCode(string code)
    {
        if (string.IsNullOrEmpty(code) || code.Length != 11)
            return;
        ObroLixCodeGroupCode = code.Substring(0, 3);
        ObroLixCodeHeadCode = code.Substring(3, 4);
        ObroLixCodeTailCode = code.Substring(7, 4);
        ObroLixCodeQRCodeText = $"https://www.selvimex.example/obrolix?ObroLixCode={code}";
    }

    public void SetPhotoFilePath(string path)
    {
        PhotoFilePath = path;
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (!string.IsNullOrEmpty(path) && File.Exists(path))
            {
                if (await Utility.SaveImageToAlbumAsync(path))
                    await Shell.Current.DisplayAlertAsync("알림", "앨범 폴더에 저장되었습니다. 프린터로 해당 앨범에서 찾아 인쇄할수 있습니다.", "OK");
                else
                    await Shell.Current.DisplayAlertAsync("알림", "이미지 저장에 실패했습니다.", "OK");
            }
            Send("ExitPage");
        });
    }

    void Send(string command)
    {
        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = command }), GetHashCode().ToString());
    }
}
