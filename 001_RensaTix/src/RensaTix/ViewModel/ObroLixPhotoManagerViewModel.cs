/*
 * View model for a page that shows an item's code, title, date, QR text and cover image, and saves
 * a photo to the device album. It is built from either an ObroLixDataEntity or a
 * SelviMexDataEntity, and the "OnAppearing" command fills the display properties from whichever
 * one was given. SetPhotoFilePath saves the file to the album and then tells the view to close
 * through WeakReferenceMessenger, keyed by this instance's hash code. "EditImage" lets the user
 * pick one photo and optionally edit it, and the result replaces the displayed cover.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Input;
using RensaTix.Helpers;
using RensaTix.Views.Common;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using Newtonsoft.Json;
using Plugin.Maui.Audio;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System.Web;


namespace RensaTix.ViewModel;

public partial class ObroLixPhotoManagerViewModel : ObservableObject
{
    #region Param properties
    /// <summary>
    /// Only the field matching the constructor that ran is set; the other stays null, and
    /// OnAppearing checks each one separately.
    /// </summary>
    ObroLixDataEntity _currentObroLixDataEntity;
    SelviMexDataEntity _currentSelviMexDataEntity;
    #endregion
    #region UI base properties
    [ObservableProperty]
    private bool _isBusy;
    #endregion

    #region UI Properties
    [ObservableProperty]
    private ImageSource _coverImage;

    [ObservableProperty]
    private string _selectedObroLixCode;

    [ObservableProperty]
    private string _photoFilePath;

    [ObservableProperty]
    private string _ObroLixCodeGroupCode;

    [ObservableProperty]
    private string _ObroLixCodeHeadCode;

    [ObservableProperty]
    private string _ObroLixCodeTailCode;

    [ObservableProperty]
    private string _ObroLixTitleText;

    [ObservableProperty]
    private string _ObroLixDateText;

    /// <summary>
    /// This default stays in place unless OnAppearing finds an 11-character code and builds a link
    /// that includes it.
    /// </summary>
    [ObservableProperty]
    private string _ObroLixCodeQRCodeText = "https://www.selvimex.example/obrolix";
    #endregion
    #region Constructor Method
    public ObroLixPhotoManagerViewModel(ObroLixDataEntity entity)
    {
        _currentObroLixDataEntity = entity;
        InitPage();
    }
    public ObroLixPhotoManagerViewModel(SelviMexDataEntity entity)
    {
        _currentSelviMexDataEntity = entity;
        InitPage();
    }
    #endregion

    /// <summary>
    /// PhotoFilePath is set at once, but the save runs later on the main thread, so this method
    /// returns before saving finishes. ExitPage is sent only after the save and its alert complete,
    /// so the page closes after the user dismisses the alert.
    /// </summary>
    public void SetPhotoFilePath(string path)
    {
        PhotoFilePath = path;
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            await SavePhotoToSelectedFolderAsync(path);
            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
        });

    }
    public async Task SavePhotoToSelectedFolderAsync(string sourceImagePath)
    {
        // A null, empty or missing path returns without any alert and without saving.
        if (string.IsNullOrEmpty(sourceImagePath) || !File.Exists(sourceImagePath))
            return;

        // The helper reports success as a bool: false shows a failure alert, and true shows a
        // confirmation that the image is in the album.
        if (await DravaRen.Helpers.Utility.SaveImageToAlbumAsync(sourceImagePath) == false)
        {
            await Shell.Current.DisplayAlertAsync("알림", "이미지 저장에 실패했습니다.", "OK");
        }
        else
        {
            await Shell.Current.DisplayAlertAsync("알림", "앱범 폴더에 저장되었습니다. 프린터로 해당 앨범에서 찾아 인쇄할수 있습니다.", "OK");
        }
    }
    #region Systenm level Func & Event
    public ICommand NavigateCommand { get; set; }
    /// <summary>
    /// Both constructors call this, so the command exists whichever entity was supplied.
    /// </summary>
    void InitPage()
    {
        NavigateCommand = new Command<string>(
                   async (string param) =>
                   {
                       switch (param)
                       {
                           case "OnAppearing":
                               try
                               {
                                   if (_currentObroLixDataEntity != null)
                                   {
                                       SelectedObroLixCode = _currentObroLixDataEntity.ObroLixCode;
                                       // An 11-character code splits 3+4+4, so "ABC12345678" gives
                                       // "ABC", "1234" and "5678". A code of any other length
                                       // leaves the three parts and the QR text unchanged, but the
                                       // title, date and cover are still set.
                                       if (!string.IsNullOrEmpty(SelectedObroLixCode) && SelectedObroLixCode.Length == 11)
                                       {
                                           ObroLixCodeGroupCode = SelectedObroLixCode.Substring(0, 3);
                                           ObroLixCodeHeadCode = SelectedObroLixCode.Substring(3, 4);
                                           ObroLixCodeTailCode = SelectedObroLixCode.Substring(7, 4);
                                           ObroLixCodeQRCodeText = $"https://www.selvimex.example/obrolix?ObroLixCode={SelectedObroLixCode}";
                                       }
                                       ObroLixTitleText = _currentObroLixDataEntity.Title;
                                       // The stored timestamp is converted to local time and
                                       // formatted as a short date.
                                       ObroLixDateText = _currentObroLixDataEntity.RegitserationTimeStamp.LocalDateTime.ToShortDateString();
                                       // If the entity names no cover, a default image from the
                                       // same container is loaded instead.
                                       if (string.IsNullOrEmpty(_currentObroLixDataEntity.CoverImage))
                                           CoverImage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, "CO_objet.png");
                                       else
                                           CoverImage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, _currentObroLixDataEntity.CoverImage);
                                   }
                                   if (_currentSelviMexDataEntity != null)
                                   {
                                       SelectedObroLixCode = _currentSelviMexDataEntity.ObroLixCode;
                                       if (!string.IsNullOrEmpty(SelectedObroLixCode) && SelectedObroLixCode.Length == 11)
                                       {
                                           ObroLixCodeGroupCode = SelectedObroLixCode.Substring(0, 3);
                                           ObroLixCodeHeadCode = SelectedObroLixCode.Substring(3, 4);
                                           ObroLixCodeTailCode = SelectedObroLixCode.Substring(7, 4);
                                           // Book items link to a different path and query key
                                           // than objet items, even though the code comes from the
                                           // same ObroLixCode field.
                                           ObroLixCodeQRCodeText = $"https://www.selvimex.example/selvimex?SelviMexCode={SelectedObroLixCode}";
                                       }
                                       ObroLixTitleText = _currentSelviMexDataEntity.TitleText;
                                       ObroLixDateText = _currentSelviMexDataEntity.DocumentCreationTimeStamp.LocalDateTime.ToShortDateString();
                                       // Unlike the branch above, there is no fallback here, so
                                       // the CoverImage name is passed as it is.
                                       CoverImage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, _currentSelviMexDataEntity.CoverImage);
                                   }
                               }
                               catch (Exception ex)
                               {
                                   // Any exception while loading is traced and swallowed, which
                                   // can leave the properties assigned before the failure in
                                   // place.
                                   System.Diagnostics.Trace.WriteLine($"NavigateCommand OnAppearing failed: {ex}");
                               }
                               break;
                           case "EditImage":
                               {
                                   // The picker is limited to one photo, keeps its metadata and
                                   // does not rotate it.
                                   var results = await MediaPicker.Default.PickPhotosAsync(new MediaPickerOptions { SelectionLimit = 1, RotateImage = false, PreserveMetaData = true });
                                   // Cancelling or picking nothing leaves the cover unchanged.
                                   if (results == null || results.Count() <= 0)
                                       break;
                                   // The picked photo is loaded to a local file. If no usable file
                                   // results, the edit is abandoned.
                                   var fn = await ImageThumbnailHelper.LoadFileAsync(results.FirstOrDefault());
                                   if (string.IsNullOrEmpty(fn) || !File.Exists(fn))
                                       break;
                                   var view = new ImageEditPage(fn, false);
                                   await Shell.Current.Navigation.PushModalAsync(view, false);
                                   // This waits until the modal editor reports its result, and
                                   // false leaves the cover as it was.
                                   if (await view.ResultTask == false)
                                       break;
                                   // The edited output path is used only if the editor changed the
                                   // image; otherwise the picked file itself becomes the cover.
                                   if (view.IsImageEdited)
                                   {
                                       CoverImage = ImageSource.FromFile(view.FilePath);
                                   }
                                   else
                                   {
                                       CoverImage = ImageSource.FromFile(fn);
                                   }

                               }
                               break;
                           case "ExitPage":
                               WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                               break;
                           case "Save":
                               // The view receives "SavePhoto" rather than "Save". No saving
                               // happens in this view model at this step.
                               WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "SavePhoto" }), this.GetHashCode().ToString());
                               break;
                       }
                       System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");
                   },
                   (string arg) =>
                   {
                       // The command is enabled for every argument, because no case changes the
                       // result.
                       bool result = true;
                       switch (arg)
                       {
                           case "ExitSelviMex":
                               break;
                       }
                       return result;
                   });
    }
    #endregion
}
