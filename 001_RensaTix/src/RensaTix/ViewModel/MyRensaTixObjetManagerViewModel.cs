/*
 * Shows one objet, the ObroLixDataEntity held in GlobalParameters.Instance.ObroLixEntity, and
 * keeps a list of the SelviMex books linked to it. NavigateCommand takes a string that names an
 * action: the first-appearance load, popups that edit the objet's text or cover image and save it,
 * page navigation, and linking or unlinking books, where each link change is also announced to
 * other clients over RensaTixWebPubSubManager. SelviMexItemCommand handles taps on list entries
 * and marks one entry as selected. The posting, edit and unregister actions later read that
 * selection. LoadObroLixItems rebuilds ObroLixItems from the link rows stored for the objet, and a
 * messenger registration handles an AddSelviMex message. The upload helpers send files to blob
 * containers and report progress through the ItemProg properties.
 */
using VelleRio.CloudService.Azure.CloudServices;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Cryptography;
using System.Windows.Input;
using Azure.Storage.Blobs.Models;
using RensaTix.Helpers;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.TableDataEntity;
using Syncfusion.Maui.DataSource;
using Syncfusion.Maui.DataSource.Extensions;
using RensaTix.Views.ObroLix;
using RensaTix.Views.SelviMex;
using Microsoft.Extensions.DependencyInjection;
using RensaTix.Views.Common;
using FileInfo = System.IO.FileInfo;

namespace RensaTix.ViewModel;

public partial class MyRensaTixObjetManagerViewModel : ObservableObject
{
    /// <summary>
    /// Cleared by LoadObroLixItems as soon as the link-row fetch returns.
    /// </summary>
    [ObservableProperty]
    private bool _isBusy;

    /// <summary>
    /// Set to true only by the ShowObroLixCodeBadge action, together with SelectedObroLixKind.
    /// </summary>
    [ObservableProperty]
    private bool _isObroLixCodeMenuVisible;



    /// <summary>
    /// Holds "ObroLix" once the code badge has been requested.
    /// </summary>
    [ObservableProperty]
    private string _selectedObroLixKind = string.Empty;

    /// <summary>
    /// The objet's code and class code are copied from the entity on first appearance. No edit
    /// action assigns them afterwards.
    /// </summary>
    [ObservableProperty]
    private string _obroLixCode = string.Empty;

    [ObservableProperty]
    private string _obroLixClassCode = string.Empty;
    /// <summary>
    /// Bound name of the objet, replaced by the EditObjetName action before that action saves.
    /// </summary>
    [ObservableProperty]
    private string _obroLixName = string.Empty;
    /// <summary>
    /// Title and description are replaced by the EditObjetTitleProperty and EditRensaTixContent
    /// actions.
    /// </summary>
    [ObservableProperty]
    private string _obroLixTitle = string.Empty;
    [ObservableProperty] 
    private string _obroLixDescription = string.Empty;
    /// <summary>
    /// Long date text of the registration time, for example a UTC timestamp late on one day can
    /// show as the next day after ToLocalTime, and the time of day is dropped.
    /// </summary>
    [ObservableProperty]
    private string _obroLixDate = string.Empty;
    /// <summary>
    /// Set to the bundled "user_l.png" when the entity has no cover on load, but to null when an
    /// edit leaves the cover empty.
    /// </summary>
    [ObservableProperty]
    private ImageSource _obroLixCoverImage = string.Empty;

    #region <<Check bool enables>>
    /// <summary>
    /// True only while UploadToBlob runs its upload. UploadFileOnSSAzureContainer does not set it.
    /// </summary>
    [ObservableProperty]
    private bool _isItemProgEnable;

    /// <summary>
    /// Integer percent written by UploadToBlob's progress callback.
    /// </summary>
    [ObservableProperty]
    private int _itemProgIndex ;
    /// <summary>
    /// Both upload helpers set this to 100, so the progress values are percents.
    /// </summary>
    [ObservableProperty]
    private int _itemProgMax;
    /// <summary>
    /// Percent written by UploadFileOnSSAzureContainer's progress callback, computed in long
    /// arithmetic before it is stored as a double.
    /// </summary>
    [ObservableProperty]
    private double _itemProgValue;

    /// <summary>
    /// Text of the form "sent / total" plus a status word, built from FileSizeFormat.ByteSize of
    /// both byte counts.
    /// </summary>
    [ObservableProperty]
    private string _itemProgText = string.Empty;

    #endregion

    /// <summary>
    /// Only builds the commands, the list and the messenger registration. No data is loaded until
    /// NavigateCommand receives "OnAppearing".
    /// </summary>
    public MyRensaTixObjetManagerViewModel()
    {
        InitPage();
    }

    /// <summary>
    /// Command&lt;string&gt; whose parameter selects one case of the switch in InitPage.
    /// </summary>
    public ICommand? NavigateCommand { get; set; }
    /// <summary>
    /// Assigned as both Command and MenuCommand of every list entry that LoadObroLixItems creates.
    /// </summary>
    public ICommand? SelviMexItemCommand { get; set; }

    /// <summary>
    /// Shown by the MoreMenuSelect item action and hidden first by each action that works on the
    /// selected entry.
    /// </summary>
    [ObservableProperty]
    private bool _isSelviMexItemMenuVisible;
    /// <summary>
    /// Set on the first "OnAppearing" and never reset in this class, so later appearances of the
    /// same instance reload nothing.
    /// </summary>
    private bool _IsLoaded = false;

    /// <summary>
    /// Builds NavigateCommand, then SelviMexItemCommand, then the empty list, then the messenger
    /// handler. The list must be assigned before either command or a message can trigger
    /// LoadObroLixItems.
    /// </summary>
    private void InitPage()
    {
        // Each case reads the objet from GlobalParameters.Instance.ObroLixEntity when it runs, so
        // every case sees whichever objet is current at that moment.
        NavigateCommand = new Command<string>(async (param) =>
        {
            // Shared local reused by several cases and set back to null at their ends. It holds
            // the same object as the global, so edits made through it change the global entity.
            ObroLixDataEntity? ObroLixEntity = null;

            switch (param)
            {
                // First-appearance load: copies the entity into the bound properties and then
                // loads the linked books.
                case "OnAppearing":

                    await Task.Delay(100);

                    // The flag is checked and set only after the 100 ms delay.
                    if (_IsLoaded)
                        break;

                    _IsLoaded = true;

                    ObroLixEntity = GlobalParameters.Instance.ObroLixEntity;
                    // With no current objet the bound properties keep their defaults, but
                    // LoadObroLixItems still runs and returns without work.
                    if (ObroLixEntity != null)
                    {
                        // A null or empty cover name uses the local placeholder image. Otherwise
                        // the blob is fetched from the objet data container with the "coverimage"
                        // option.
                        if (string.IsNullOrEmpty(ObroLixEntity.CoverImage))
                        {
                            ObroLixCoverImage = "user_l.png";
                        }
                        else
                        {
                            ObroLixCoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, ObroLixEntity.CoverImage, "coverimage");
                        }

                        ObroLixName = ObroLixEntity.ObjetName;
                        ObroLixDescription = ObroLixEntity.Description;
                        ObroLixTitle = ObroLixEntity.Title;
                        ObroLixCode = ObroLixEntity.ObroLixCode;
                        ObroLixClassCode = ObroLixEntity.ObroLixClassCode;
                        ObroLixDate = ObroLixEntity.RegitserationTimeStamp.ToLocalTime().Date.ToLongDateString();
                    }

                    // Awaited inside the command, so the list is filled after the properties above
                    // are already shown.
                    await LoadObroLixItems();

                    ObroLixEntity = null;
                    break;
                // Opens the ObroLixCollection tab and passes the objet as ShellShareData under the
                // key "CurrentShellShareData", with Option "OpenWithChatPanel".
                case "GoChatPanel":

                    // Unlike the other cases, this one reads the entity's RowKey with no null
                    // check.
                    ObroLixDataEntity entity = GlobalParameters.Instance.ObroLixEntity ;
                    ShellShareData shellShareData = new ShellShareData
                    {
                        Guid = entity.RowKey,
                        Kind = "RensaTixObjet",
                        Data = entity,
                        Option = "OpenWithChatPanel"
                    };
                    ShellNavigationQueryParameters queryData = new ShellNavigationQueryParameters
                    {
                        {"CurrentShellShareData" , shellShareData }
                    };
                    await Shell.Current.GoToAsync("//MainTab/ObroLixCollection",true, queryData);

                    break;
                // Pushes a modal property editor in "EditFriendsMode" and awaits its ResultTask,
                // so the command does not finish until the page reports a result. The result is
                // not used and nothing is reloaded here.
                case "EditFriends":

                    var friendsEditManager = new ObroLixCollabUserPropertyEditManager(new ObroLixPropertyEditViewModel(GlobalParameters.Instance.ObroLixEntity, "EditFriendsMode"));
                    await Shell.Current.Navigation.PushModalAsync(friendsEditManager, true);
                    await friendsEditManager.ResultTask;

                    break;
                // Same pattern as EditFriends, with the air-posting editor in "AirPostingMode".
                case "EditAirPosting":

                    var airPostingEditManager = new ObroLixAirPostingPropertyEditManager(new ObroLixPropertyEditViewModel(GlobalParameters.Instance.ObroLixEntity, "AirPostingMode"));
                    await Shell.Current.Navigation.PushModalAsync(airPostingEditManager, true);
                    await airPostingEditManager.ResultTask;

                    break;
                // Edits the single cover image through the image collection popup, then applies
                // each resulting action to blob storage and to the entity.
                case "EditCoverImage":

                    ObroLixEntity = GlobalParameters.Instance.ObroLixEntity;

                    // Holds at most one entry: the current cover, marked as a remote file to view.
                    // An objet with no cover opens the popup with an empty list.
                    List<ImageEditCollectionData> coverImageList = [];
                    if (!string.IsNullOrEmpty(ObroLixEntity.CoverImage))
                    {
                        coverImageList.Add(new ImageEditCollectionData
                        {
                            Guid = Guid.NewGuid().ToString().ToUpper(),
                            File = ObroLixEntity.CoverImage,
                            Localtion = "Remote",
                            Action = "View",
                            ContentType = "Image",
                            BlobContainer = ObroLixServiceManager.ObroLixDataContainer
                        });
                    }

                    var imageEditVM = new ImageCollectionEditManagerViewModel(coverImageList, ObroLixServiceManager.ObroLixDataContainer);
                    var imagePopup = new ImageCollectionEditorPopup(imageEditVM);

                    var imageResult = await Shell.Current.ShowPopupAsync<bool>(imagePopup);
                    // Only a popup that returned true, and was not closed by a tap outside it,
                    // counts as confirmed. Every other outcome leaves cover and display unchanged.
                    if (imageResult is { WasDismissedByTappingOutsideOfPopup: false, Result: true })
                    {
                        bool isCoverImageChanged = false;

                        // Entries are applied in list order, and each successful upload overwrites
                        // CoverImage, so the last upload wins. For example, an Add processed
                        // before the Remove of the old cover leaves the new name in place, because
                        // Remove clears CoverImage only when the removed file equals the current
                        // name.
                        foreach (var image in imageEditVM.ImageEditCollectionDataList)
                        {
                            switch (image.Action)
                            {
                                case "Update":
                                    // Only a replacement picked from the device is uploaded. A
                                    // replacement that is already remote is ignored.
                                    if (image.UpdateLocaltion == "Local")
                                    {
                                        // New blob name: an uppercase GUID plus the picked file's
                                        // extension, for example ".jpg". The resized copy is
                                        // written to the cache directory under that name and then
                                        // uploaded from there.
                                        string updateBlob = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(image.UpdatedFile);
                                        await Utility.ResizeImageAsync(image.UpdatedFile, Path.Combine(FileSystem.CacheDirectory, updateBlob), 1080);

                                        // No blob to delete is passed, so a replaced cover blob
                                        // stays in the container unless the list also holds a
                                        // Remove for it.
                                        if (await UploadFileOnSSAzureContainer(Path.Combine(FileSystem.CacheDirectory, updateBlob), updateBlob, ObroLixServiceManager.ObroLixDataContainer))
                                        {
                                            ObroLixEntity.CoverImage = updateBlob;
                                            isCoverImageChanged = true;
                                        }
                                    }
                                    break;
                                case "Add":
                                    // Only entries picked from the device are uploaded. Remote
                                    // entries with Action "Add" fall through untouched.
                                    if (image.Localtion == "Local")
                                    {
                                        string addBlob = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(image.File);
                                        await Utility.ResizeImageAsync(image.File, Path.Combine(FileSystem.CacheDirectory, addBlob), 1080);

                                        if (await UploadFileOnSSAzureContainer(Path.Combine(FileSystem.CacheDirectory, addBlob), addBlob, ObroLixServiceManager.ObroLixDataContainer))
                                        {
                                            ObroLixEntity.CoverImage = addBlob;
                                            isCoverImageChanged = true;
                                        }
                                    }
                                    break;
                                case "Remove":
                                    // The remote blob is deleted whether or not it is the current
                                    // cover. The entity changes only when it is.
                                    if (image.Localtion == "Remote")
                                    {
                                        await ObroLixServiceManager.Instance.RemoveFileAtContainer(image.File, image.BlobContainer);
                                        if (string.Equals(image.File, ObroLixEntity.CoverImage))
                                        {
                                            ObroLixEntity.CoverImage = string.Empty;
                                            isCoverImageChanged = true;
                                        }
                                    }
                                    break;
                                default:
                                    break;
                            }
                        }

                        // The entity is saved only when a new cover was uploaded or the current
                        // cover was removed.
                        if (isCoverImageChanged)
                        {
                            if (await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(ObroLixEntity))
                            {
                                SystemMessageHelper.ToastMessage("저장되었습니다.");
                            }
                            else
                            {
                                SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.");
                            }
                        }

                        // Refreshes the bound image from the entity after the changes. An emptied
                        // cover shows null here, while the first load shows the placeholder.
                        ObroLixCoverImage = string.IsNullOrEmpty(ObroLixEntity.CoverImage)
                            ? null
                            : await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, ObroLixEntity.CoverImage, null);
                    }

                    ObroLixEntity = null;
                    break;
                // Only sets the two properties that show the code badge menu. Nothing is loaded or
                // saved.
                case "ShowObroLixCodeBadge":
                    SelectedObroLixKind = "ObroLix";
                    IsObroLixCodeMenuVisible = true;
                    break;
                case "ShowQRCode":

                    // The QR code encodes a link carrying the current objet code, so it reflects
                    // ObroLixCode at the moment it is shown.
                    var qrpopup = new QRCodePopup("http://www.objetshare.example/obrolix?code="+ObroLixCode);
                    // Shown over Application.Current.MainPage rather than the Shell, and the
                    // popup's result is ignored.
                    await Application.Current.MainPage.ShowPopupAsync<bool>(qrpopup);

                    break;
                // Edits only the name: the popup gets a title editor seeded from the bound name
                // and no description editor.
                case "EditObjetName":

                    ObroLixEntity = GlobalParameters.Instance.ObroLixEntity;

                    var vm = new CommonTextContentEditorPopupViewModel
                    {
                        PopupHeaderText = "오브제 이름 편집하기",
                        TitleText = this.ObroLixName,
                        HasTitleEditor = true,
                        HasDescriptionEditor = false
                    };
                    var editpopup = new CommonTextContentEditorPopup(vm);

                    var editresult = await Shell.Current.ShowPopupAsync<bool>(editpopup);
                    // A cancelled or outside-tapped popup leaves both the entity and the display
                    // untouched.
                    if (editresult is not { WasDismissedByTappingOutsideOfPopup: false, Result: true })
                    {
                        break;
                    }

                   
                    Trace.WriteLine($"_msg ={vm?.TitleText} {vm?.DescriptionText}");
                    // The bound name changes before the save, so it shows the new text even when
                    // the save fails and the toast reports a problem.
                    this.ObroLixName = vm.TitleText;
                    ObroLixEntity.ObjetName = vm.TitleText;
                    if (await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(ObroLixEntity))
                    {
                        SystemMessageHelper.ToastMessage("저장되었습니다.");
                    }
                    else
                    {
                        SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.");
                    }

                    ObroLixEntity = null;
                    vm = null;
                    break;
                // Edits title and description together, seeded from the bound properties rather
                // than from the entity.
                case "EditObjetTitleProperty":

                    ObroLixEntity = GlobalParameters.Instance.ObroLixEntity;

                    var otitlevm = new CommonTextContentEditorPopupViewModel
                    {
                        PopupHeaderText = "오브제 주제와 설명 편집",
                        TitleText = this.ObroLixTitle,
                        DescriptionText = this.ObroLixDescription,
                        PopupDescriptionText = "새로운 오브제를 주제와 설명을 입력하세요"
                    };
                    var otitlepopup = new CommonTextContentEditorPopup(otitlevm);

                    var otitleresult = await Shell.Current.ShowPopupAsync<bool>(otitlepopup);
                    if (otitleresult is not { WasDismissedByTappingOutsideOfPopup: false, Result: true })
                    {
                        break;
                    }

                 
                    Trace.WriteLine($"_msg ={otitlevm?.TitleText} {otitlevm?.DescriptionText}");
                    // As in EditObjetName, the display and the shared entity take the new text
                    // before the save result is known.
                    this.ObroLixTitle = otitlevm.TitleText;
                    this.ObroLixDescription = otitlevm.DescriptionText;
                    ObroLixEntity.Title = otitlevm.TitleText;
                    ObroLixEntity.Description = otitlevm.DescriptionText;
                    if (await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(ObroLixEntity))
                    {
                        SystemMessageHelper.ToastMessage("저장되었습니다.");
                    }
                    else
                    {
                        SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.");
                    }

                    ObroLixEntity = null;
                    otitlevm = null;
                    break;
                // Opens the posting options for the entry last marked selected, normally through
                // MoreMenuSelect.
                case "EditSelviMexPostingInfo":

                    IsSelviMexItemMenuVisible = false;

                    ObroLixEntity = GlobalParameters.Instance.ObroLixEntity;
                    if (ObroLixEntity != null)
                    {
                        // Selection comes from IsSelected as set by GetSelectedSelviMexItem. When
                        // no entry is selected nothing happens.
                        var postingItem = this.ObroLixItems
                            .Where(s => s.IsSelected == true)
                            .FirstOrDefault();

                        if (postingItem != null)
                        {
                            // The popup is given the link row (CurrentObroLixEntity), not the book
                            // entity.
                            var postingPopup = new SelviMexPostingOptionPopup(postingItem.CurrentObroLixEntity);

                            var postingResult = await Application.Current.MainPage.ShowPopupAsync<bool>(postingPopup);
                            if (postingResult is { WasDismissedByTappingOutsideOfPopup: false, Result: true })
                            {
                                // This case saves nothing itself. After a confirmed popup it only
                                // announces UpdateSelviMex with the objet and book keys, then
                                // reloads.
                                DataItem item = DataItemUtility.NewDataItem(ObroLixEntity.RowKey, "ObroLixEvent");
                                item.Properties.Set("Command", "UpdateSelviMex");
                                item.Properties.Set("ToObjetKind", "CObjet");
                                item.Properties.Set("To", ObroLixEntity.RowKey);

                                var uentity = GlobalParameters.Instance.UserEntity;
                                item.Properties.Set("FromObjetKind", "RensaTix");
                                item.Properties.Set("From", uentity.RowKey);

                                item.Properties.Set("ObroLixGuid", ObroLixEntity.RowKey);
                                item.Properties.Set("SelviMexGuid", postingItem.Entity.RowKey);

                                // The objet's RowKey is the send target, with an empty string used
                                // when the key is null. The payload is the DataItem serialized to
                                // JSON.
                                RensaTixWebPubSubManager.Instance.SendTo(ObroLixEntity.RowKey ?? "", JsonDataController.GetJSONStringFromData(item));

                                await LoadObroLixItems();
                            }
                        }
                    }

                    ObroLixEntity = null;
                    break;
                // Links every book picked in the selector to the current objet, saves one link row
                // per book, announces each saved link, and reloads once at the end.
                case "RegisterSelviMex":

                    // SelectedList is read from the instance that the service provider returns.
                    // The selection reaches this code only if the selector page works on that same
                    // instance.
                    var itemSelectorVM = IPlatformApplication.Current.Services.GetService<SelviMexSelectorViewModel>();
                    var itemSelector = new SelviMexItemSelector();

                    var snackResult = await Shell.Current.ShowPopupAsync<bool>(itemSelector);
                    if (snackResult is not { WasDismissedByTappingOutsideOfPopup: false, Result: true })
                    {
                        break;
                    }
                    // Each pick is fetched again by RowKey. Books that cannot be fetched, or link
                    // rows that fail to save, are skipped with no message.
                    foreach (var selvimexitem in itemSelectorVM.SelectedList)
                    {
                        var selvimexentity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(selvimexitem.Entity.RowKey);
                        if (selvimexentity != null)
                        {
                            var _entity = GlobalParameters.Instance.ObroLixEntity;
                            if (_entity != null)
                            {
                                

                                // Each link row gets a fresh uppercase GUID as RowKey and the
                                // objet's RowKey as its second constructor argument. Registering
                                // the same book twice therefore creates two link rows.
                                ObroLixItemDataEntity commentItem = new ObroLixItemDataEntity(Guid.NewGuid().ToString().ToUpper(), _entity.RowKey)
                                {
                                    SelviMexGuid = selvimexentity.RowKey,
                                    Kind = "SelviMex",
                                    PostingMethod = "Always",
                                    ActiveStatus = "Active",
                                };

                                if (await ObroLixServiceManager.Instance.SaveObroLixItemDataEntityAsync(commentItem))
                                {

                                    DataItem item = DataItemUtility.NewDataItem(_entity.RowKey, "ObroLixEvent");
                                    item.Properties.Set("Command", "AddSelviMex");
                                    item.Properties.Set("ToObjetKind", "CObjet");
                                    item.Properties.Set("To", _entity.RowKey);

                                    var uentity = GlobalParameters.Instance.UserEntity;
                                    item.Properties.Set("FromObjetKind", "RensaTix");
                                    item.Properties.Set("From", uentity.RowKey);

                                    item.Properties.Set("ObroLixGuid", _entity.RowKey);
                                    item.Properties.Set("SelviMexGuid", selvimexentity.RowKey);

                                    RensaTixWebPubSubManager.Instance.SendTo(_entity.RowKey ?? "", JsonDataController.GetJSONStringFromData(item));
                                }

                            }
                        }
                    }

                    // Runs even when nothing was saved, so the list is rebuilt after every
                    // confirmed selection.
                    await LoadObroLixItems();
                    break;
                // Deletes the link row of the selected entry after a confirmation alert. The book
                // entity itself is not deleted.
                case "UnRegisterSelviMex":

                    IsSelviMexItemMenuVisible = false;

                    ObroLixEntity = GlobalParameters.Instance.ObroLixEntity;
                    if (ObroLixEntity != null)
                    {
                        var selectedItem = this.ObroLixItems
                            .Where(s => s.IsSelected == true)
                            .FirstOrDefault();

                        if (selectedItem != null)
                        {
                            var delAnswer = await App.Current.MainPage.DisplayAlert(
                                "확인",
                                "선택한 SelviMex을 삭제하시겠습니까?",
                                "삭제",
                                "취소");

                            // Only the "삭제" (delete) button returns true. Cancel leaves everything
                            // unchanged.
                            if (delAnswer == true)
                            {
                                if (await ObroLixServiceManager.Instance.DeleteObroLixItemDataEntityAsync(selectedItem?.CurrentObroLixEntity))
                                {
                                    // The local list is reloaded before other clients are told.
                                    // The removal message carries no SelviMexGuid, unlike the
                                    // Add and Update messages.
                                    await LoadObroLixItems();

                                    DataItem item = DataItemUtility.NewDataItem(ObroLixEntity.RowKey, "ObroLixEvent");
                                    item.Properties.Set("Command", "RemoveSelviMex");
                                    item.Properties.Set("ToObjetKind", "CObjet");
                                    item.Properties.Set("To", ObroLixEntity.RowKey);

                                    var uentity = GlobalParameters.Instance.UserEntity;
                                    item.Properties.Set("FromObjetKind", "RensaTix");
                                    item.Properties.Set("From", uentity.RowKey);

                                    item.Properties.Set("ObroLixGuid", ObroLixEntity.RowKey);

                                    RensaTixWebPubSubManager.Instance.SendTo(ObroLixEntity.RowKey ?? "", JsonDataController.GetJSONStringFromData(item));
                                }
                            }

                        }

                        ObroLixEntity = null;

                    }


                    break;
                // Same popup as EditObjetTitleProperty, but seeded from the entity's own fields.
                case "EditRensaTixContent":

                    ObroLixEntity = GlobalParameters.Instance.ObroLixEntity;

                    if (ObroLixEntity != null)
                    {
                        var cahvm = new CommonTextContentEditorPopupViewModel
                        {
                            PopupHeaderText = "오브제 주제와 설명 편집",
                            TitleText = ObroLixEntity.Title,
                            DescriptionText = ObroLixEntity.Description,
                            PopupDescriptionText = "새로운 오브제를 주제와 설명을 입력하세요"
                        };
                        var cahpopup = new CommonTextContentEditorPopup(cahvm);

                        var cahresult = await App.Current.MainPage.ShowPopupAsync<bool>(cahpopup);
                        if (cahresult is not { WasDismissedByTappingOutsideOfPopup: false, Result: true })
                        {
                            break;
                        }

                       
                        // The shared entity takes the new text before the save, so after a failed
                        // save the entity holds it while the bound properties keep the old text.
                        ObroLixEntity.Title = cahvm.TitleText;
                        ObroLixEntity.Description = cahvm.DescriptionText;

                        if (await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(ObroLixEntity))
                        {
                           
                            // Bound properties are updated only after a successful save. No toast
                            // is shown in either case.
                            this.ObroLixTitle = ObroLixEntity.Title;
                            this.ObroLixDescription = ObroLixEntity.Description;
                            this.OnPropertyChanged("ObroLixDescription");
                            this.OnPropertyChanged("ObroLixTitle");
                            this.OnPropertyChanged("ObroLixCode");
                            this.OnPropertyChanged("ObroLixClassCode");



                        }
                        Trace.WriteLine($"_msg ={cahvm?.TitleText} {cahvm?.DescriptionText}");

                        cahvm = null;
                    }

                    ObroLixEntity = null;

                    break;
                // Opens the content manager page for the selected book, passing the book entity
                // with Kind "OpenSelviMex".
                case "EditSelviMex":
                    this.IsSelviMexItemMenuVisible = false;

                    if (GlobalParameters.Instance.ObroLixEntity != null)
                    {
                        var selectedbook = this.ObroLixItems.Where(s => s.IsSelected == true).FirstOrDefault();
                        // Both a selected entry and its book entity are required. Otherwise the
                        // menu is only hidden.
                        if (selectedbook != null && selectedbook.Entity != null)
                        {
                            ShellShareData bookShareData = new ShellShareData
                            {
                                Guid = selectedbook.Entity.RowKey,
                                Kind = "OpenSelviMex",
                                Data = selectedbook.Entity
                            };
                            ShellNavigationQueryParameters bookQueryData = new ShellNavigationQueryParameters
                            {
                                {"CurrentShellShareData" , bookShareData }
                            };
                            await Shell.Current.GoToAsync("//SelviMexContentManager", true, bookQueryData);
                        }
                    }

                    break;

                default:
                    break;
            }
            // Reached after every case, including early breaks and unknown parameters, so each
            // command run is traced.
            Trace.WriteLine($"NavigateCommand = {param}");
        }, (arg) =>
        {
            // Both branches return true, so the command is executable for any parameter.
            if (arg == "Save")
            {
                return true;
            }
            else
            {
                return true;
            }
        });

        // Any parameter that is not a CommandParamData is ignored. Otherwise the entry whose Guid
        // matches is selected first, and CommandParam then chooses the action.
        this.SelviMexItemCommand = new Command<object>(async (param) =>
        {
            if (param is CommandParamData)
            {
                var cmParam = param as CommandParamData;

                Trace.WriteLine($"data ={cmParam.CommandParam}");

                // This call also clears IsSelected on every other entry. When nothing matches, all
                // entries end deselected and the command stops.
                var musicselectedItem = GetSelectedSelviMexItem(cmParam.Guid);
                if (musicselectedItem == null)
                    return;

                Trace.WriteLine($"data ={cmParam.CommandParam}, {musicselectedItem.SelviMexGuid}");

                switch (cmParam.CommandParam)
                {
                    case "Select":

                        if (musicselectedItem.Entity != null)
                        {
                            // Fire-and-forget read event: the book's RowKey is passed twice and
                            // then the user's RowKey, and navigation does not wait for it.
                            RensaTix.Helpers.PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", musicselectedItem?.Entity?.RowKey, musicselectedItem?.Entity?.RowKey, GlobalParameters.Instance.UserEntity?.RowKey);


                            ShellShareData shellShareData = new ShellShareData
                            {
                                Guid = musicselectedItem.Entity.RowKey,
                                Kind = "OpenSelviMex",
                                Data = musicselectedItem.Entity
                            };
                            ShellNavigationQueryParameters queryData = new ShellNavigationQueryParameters
                            {
                                {"CurrentShellShareData" , shellShareData }
                            };
                            await Shell.Current.GoToAsync("//SelviMexContentManager", true, queryData);
                        }

                        break;
                    case "MoreMenuSelect":
                        // Only opens the menu. The selection made just above is what EditSelviMex,
                        // UnRegisterSelviMex and EditSelviMexPostingInfo act on afterwards.
                        if (musicselectedItem != null)
                        {
                            IsSelviMexItemMenuVisible = true;

                        }

                        break;
                    default:
                        break;
                }



            }

        }, (arg) =>
        {

            // Always executable. Filtering is done in the execute body.
            return true;

        });


        // The collection must exist before any load runs, because LoadObroLixItems calls
        // ForEach and Add on it without a null check.
        this.ObroLixItems = [];



        // Messages reach this handler only when sent with this instance's hash code, as a string,
        // as the token. WeakReferenceMessenger does not keep the view model alive.
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, this.GetHashCode().ToString(), (r, m) =>
        {
            // The handler's work is posted to the main thread, because it changes ObroLixItems and
            // bound state.
            MainThread.BeginInvokeOnMainThread(async () =>
            {

                Trace.WriteLine($"MessageData = {this.GetType().Name} = {m.Command}");


                // Only AddSelviMex is handled. It repeats the link, save and notify steps of
                // RegisterSelviMex for the single book whose RowKey arrives in CommandParam,
                // then reloads.
                if (m.Command == "AddSelviMex")
                {
                    Trace.WriteLine($"SelviMex Guid = {m.CommandParam}");

                    // The handler waits 500 ms before fetching the book named in CommandParam.
                    await Task.Delay(500);

                    var selvimexentity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(m.CommandParam);
                    if (selvimexentity != null)
                    {
                        var _entity = GlobalParameters.Instance.ObroLixEntity;
                        if (_entity != null)
                        {
                            ObroLixItemDataEntity commentItem = new ObroLixItemDataEntity(Guid.NewGuid().ToString().ToUpper(), _entity.RowKey)
                            {
                                SelviMexGuid = selvimexentity.RowKey,
                                Kind = "SelviMex",
                                PostingMethod = "Always",
                                ActiveStatus = "Active",
                            };

                            if (await ObroLixServiceManager.Instance.SaveObroLixItemDataEntityAsync(commentItem))
                            {

                                DataItem item = DataItemUtility.NewDataItem(_entity.RowKey, "ObroLixEvent");
                                item.Properties.Set("Command", "AddSelviMex");
                                item.Properties.Set("ToObjetKind", "CObjet");
                                item.Properties.Set("To", _entity.RowKey);

                                var uentity = GlobalParameters.Instance.UserEntity;
                                item.Properties.Set("FromObjetKind", "RensaTix");
                                item.Properties.Set("From", uentity.RowKey);

                                item.Properties.Set("ObroLixGuid", _entity.RowKey);
                                item.Properties.Set("SelviMexGuid", selvimexentity.RowKey);

                                RensaTixWebPubSubManager.Instance.SendTo(_entity.RowKey ?? "", JsonDataController.GetJSONStringFromData(item));

                                await LoadObroLixItems();

                            }
                        }
                    }

                }


            });

        });

    }


    #region << Upload to Azure >>

    /// <summary>
    /// Returns the MD5 of the file's bytes as lowercase hex with the dashes removed (32
    /// characters). For example, bytes AB 01 give "AB-01" from BitConverter, which becomes "ab01".
    /// </summary>
    public string checkMD5(string filename)
    {
        using (var md5 = MD5.Create())
        {
            using (var stream = File.OpenRead(filename))
            {
                return BitConverter.ToString(md5.ComputeHash(stream)).Replace("-", "").ToLowerInvariant();
            }
        }
    }
    /// <summary>
    /// Hashes from the stream's current position to its end. The stream is not rewound before or
    /// after.
    /// </summary>
    public string checkMD5(MemoryStream ms)
    {
        using (var md5 = MD5.Create())
        {
            return BitConverter.ToString(md5.ComputeHash(ms)).Replace("-", "").ToLowerInvariant();
        }
    }

    /// <summary>
    /// Uploads a local file as the named blob and returns true only when the file exists and the
    /// upload succeeds. Exceptions from the service are not caught here.
    /// </summary>
    private async Task<bool> UploadFileOnSSAzureContainer(string path, string blob, string container, string? blobtodelete = null)
    {
        long length;

        if (File.Exists(path))
        {
            FileInfo fi = new FileInfo(path);
            length = fi.Length;
            Trace.WriteLine($"UploadFileOnSSAzureContainer path = {path} length = {length}");


            // Progress is reset before the hash is computed, so the bar shows 0 while a large file
            // is still being read.
            ItemProgMax = 100;
            ItemProgValue = 0;
            ItemProgText = "잠시기다리세요...";

            // The file's MD5 is attached as blob metadata under "contentmd5".
            string md5 = checkMD5(path);
            Dictionary<string, string> metadata = [];
            metadata.Add("contentmd5", md5);

            // Progress<long> posts its callbacks to the synchronization context captured when it
            // is created, here the caller's.
            if (await ObroLixServiceManager.Instance.UploadFileToContainerAsync(path, blob, container, new Progress<long>((s) =>
            {
                ItemProgText = FileSizeFormat.ByteSize(s) + " / " + FileSizeFormat.ByteSize(length) + " 전숭중...";
                // Long integer division gives whole percents, for example 512,000 of 2,048,000
                // bytes gives 25; an empty file reports 100.
                ItemProgValue = length > 0 ? s * 100 / length : 100;

            }), metadata))
            {
                // The old blob is removed only after the new one has been uploaded.
                if (!string.IsNullOrEmpty(blobtodelete) && blobtodelete != blob)
                {
                    await ObroLixServiceManager.Instance.RemoveFileAtContainer(blobtodelete, container);
                }
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// Copies a picked file into the cache directory, using FileName or else the name taken from
    /// FullPath, and overwrites any file of that name. Any failure, including a null file, returns
    /// null instead of throwing.
    /// </summary>
    private async Task<string?> LoadFileAsync(FileResult file)
    {
        try
        {
            if (file is null) return null;

            var targetFile = Path.Combine(FileSystem.CacheDirectory, file.FileName ?? Path.GetFileName(file.FullPath));

            Stream? srcStream = null;

            srcStream = await file.OpenReadAsync();

            if (srcStream is null)
                throw new InvalidOperationException("선택된 파일 스트림을 열 수 없습니다.");

            using (srcStream)
            {
                using var outStream = File.Open(targetFile, FileMode.Create, FileAccess.Write, FileShare.None);

                // Setting Position throws on a stream that cannot seek, and the catch below turns
                // that into a null result.
                srcStream.Position = 0;

                await srcStream.CopyToAsync(outStream);
                await outStream.FlushAsync();
            }
            return targetFile;
        }
        catch (Exception)
        {
            return null;
        }
    }

    /// <summary>
    /// Like LoadFileAsync but without the null check or catch, so failures propagate to the caller.
    /// File.Create overwrites an existing cached file.
    /// </summary>
    private async Task<string> LoadPhotoAsync(FileResult photo)
    {
        var newFile = Path.Combine(FileSystem.CacheDirectory, photo.FileName);
        using (var stream = await photo.OpenReadAsync())
        using (var newStream = File.Create(newFile))
            await stream.CopyToAsync(newStream);

        return newFile;
    }

    /// <summary>
    /// Uploads with no metadata, shows the progress flag only during the upload, and reports
    /// integer percents. For example, 1,500 of 3,000 bytes gives 50. Exceptions are caught, traced
    /// and returned as false.
    /// </summary>
    private async Task<bool> UploadToBlob(string file, string refblob, string blobcontainer)
    {
        long length;
        try
        {
            if (!string.IsNullOrEmpty(file) && File.Exists(file))
            {
                Trace.WriteLine($"UploadToBlob = {file} refblob ={refblob}, {blobcontainer}");

                IsItemProgEnable = true;

                ItemProgMax = 100;


                FileInfo fi = new FileInfo(file);
                length = fi.Length;

                var uploadSuccess = await ObroLixServiceManager.Instance.UploadFileToContainerAsync(file, refblob, blobcontainer, new Progress<long>((s) =>
                {
                    ItemProgText = FileSizeFormat.ByteSize(s) + " / " + FileSizeFormat.ByteSize(length) + " 전숭중...";
                    ItemProgIndex = length > 0 ? (int)(s * 100 / length) : 100;

                }));

                // The flag is cleared on both success and failure of the upload call, and again in
                // the catch.
                IsItemProgEnable = false;



                if (uploadSuccess == true)
                {
                    return true;
                }


            }
        }
        catch (Exception er)
        {

            IsItemProgEnable = false;

            Trace.WriteLine($"UploadToBlob = {er.Message}");
        }


        return false;
    }

    #endregion

    /// <summary>
    /// List entry for a linked book. It adds the link row so that actions on the entry can reach
    /// the link rather than the book.
    /// </summary>
    public class SelviMexCoverViewModelExt : SelviMexCoverViewModel
    {
        public SelviMexCoverViewModelExt(SelviMexDataEntity entity) : base(entity)
        {
        }

        public ObroLixItemDataEntity CurrentObroLixEntity { get; set; }
    }

    #region <<Items>>
    /// <summary>
    /// Entries shown for the objet's linked books. Assigned once in InitPage and then changed in
    /// place by LoadObroLixItems.
    /// </summary>
    public ObservableCollection<SelviMexCoverViewModelExt> ObroLixItems
    {
        get; set;
    }

    /// <summary>
    /// Marks the entry whose Guid equals the argument as selected and clears every other entry. If
    /// several entries share the Guid, all of them are marked and the last one is returned.
    /// </summary>
    private SelviMexCoverViewModel? GetSelectedSelviMexItem(string guid)
    {
        SelviMexCoverViewModel? selectedSelviMexCover = null;

        if (this.ObroLixItems != null)
        {
            foreach (var item in this.ObroLixItems)
            {
                if (string.Equals(item.Guid, guid))
                {
                    item.IsSelected = true;
                    selectedSelviMexCover = item;
                }
                else
                {
                    item.IsSelected = false;
                }
            }
        }

        return selectedSelviMexCover;
    }

    /// <summary>
    /// Fetches the objet's link rows and rebuilds ObroLixItems. A signed-in user and a current
    /// objet are both required, and a null fetch result leaves the list unchanged.
    /// </summary>
    private async Task LoadObroLixItems()
    {
        if (GlobalParameters.Instance.UserEntity != null)
        {
            var _entity = GlobalParameters.Instance.ObroLixEntity;
            if (_entity is not null)
            {
                var objetlist = await ObroLixServiceManager.Instance.GetObroLixItemDataEntityByObroLixGuidAsync(_entity.RowKey);
                this.IsBusy = false;
                if (objetlist != null)
                {
                    // Newest link rows first, so new entries are appended in descending
                    // registration order.
                    objetlist = objetlist
                        .OrderByDescending(s => s.RegitserationTimeStamp)
                        .ToList();

                    // Every entry starts as "NotFound". Entries not matched below keep that mark
                    // and are removed at the end.
                    this.ObroLixItems.ForEach(s => s.Option = "NotFound");

                    foreach (var item in objetlist)
                    {
                        // An existing entry is kept when its Guid equals the link row's RowKey.
                        // Such a link row creates no new entry.
                        var acclist = this.ObroLixItems.Where(s => s.Guid == item.RowKey);
                        if (acclist.Any() == true)
                        {
                            acclist.ForEach(s => s.Option = "Found");
                        }
                        else
                        {
                            // Only link rows of Kind "SelviMex" produce entries. Rows whose book
                            // cannot be fetched are skipped.
                            if (item.Kind == "SelviMex")
                            {
                                Trace.WriteLine($"SelviMex = {item.Kind} {item.SelviMexGuid}");
                                var selvimexentity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(item.SelviMexGuid);
                                if (selvimexentity != null)
                                {
                                    string[] projection;

                                    projection = ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"];

                                    // Looks up the book's owner by RowKey or UserID equal to the
                                    // book's PartitionKey, reading only the projected columns. A
                                    // miss gives null, which the entry tolerates through
                                    // null-conditional reads.
                                    var collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == selvimexentity.PartitionKey || e.UserID == selvimexentity.PartitionKey, projection);
                                    // Both Command and MenuCommand are the same
                                    // SelviMexItemCommand. The tap and the more-menu are told apart
                                    // only by CommandParam. CurrentObroLixEntity keeps the
                                    // link row so that delete and posting act on the link, not on
                                    // the book.
                                    SelviMexCoverViewModelExt item1 = new SelviMexCoverViewModelExt(selvimexentity)
                                    {
                                        SelviMexClass = "SelviMex",
                                        Guid = selvimexentity.RowKey,
                                        Command = SelviMexItemCommand,
                                        MenuCommand = SelviMexItemCommand,
                                        SelviMexGuid = selvimexentity.MicroDocumentGuid,
                                        TitleText = selvimexentity.TitleText,
                                        AbstractText = selvimexentity.AbstractText,
                                        TimeStamp = DateTimeFormat.SimpleEasyFormat(selvimexentity.DocumentCreationTimeStamp, DateTimeKind.Local),
                                        MicroCode = selvimexentity.Ukey,
                                        ObroLixCode = selvimexentity.ObroLixCode,
                                        ObroLixClassCode = selvimexentity.ObroLixClassCode,
                                        SelviMexKind = selvimexentity.MDXKind,
                                        CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, selvimexentity.CoverImage, "coverimage"),
                                        UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity?.RowKey),
                                        User = collabUserEntity?.UserName,
                                        MicroQRCode = "http://www.objetshare.example/SelviMexViewer?guid=" + selvimexentity.MicroDocumentGuid,
                                        Entity = selvimexentity,
                                        CurrentObroLixEntity = item,
                                        Option = "Found"
                                    };

                                    // New entries are added one at a time, so a bound list updates
                                    // while the remaining images are still being fetched.
                                    this.ObroLixItems.Add(item1);
                                }
                            }
                        }
                    }

                    // A snapshot is taken with ToList, because removing items while enumerating
                    // the lazy Where query over the same collection would throw.
                    var notfvmlist = this.ObroLixItems.Where(s => s.Option == "NotFound").ToList();

                    if (notfvmlist.Any() == true)
                    {
                        foreach (var item in notfvmlist)
                        {
                            this.ObroLixItems.Remove(item);
                        }
                    }

                }
            }
        }
    }
    #endregion

}
