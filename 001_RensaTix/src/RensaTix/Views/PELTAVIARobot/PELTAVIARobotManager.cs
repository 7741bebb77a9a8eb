/*
 * A popup that returns a bool and lets the user edit one record held in _entity: its cover image,
 * its title and description, its user list, and whether access is limited to the signed-in user.
 * On load it compares the record's owner with the current user's RowKey to set IsOwner, then loads
 * the user list. The view sends string commands to OnNavigateCommand, which saves each change
 * through the ObroLixServiceManager singleton and copies each successful save onto
 * CurrentObroLixViewModel. Apply closes with true after a successful save, and ExitPage closes
 * with false.
 */
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Media;

namespace RensaTix.Views.PELTAVIARobot;

public partial class PELTAVIARobotManager : Popup<bool>
{
    async void OnLoaded()
    {
        var _userEntity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;

        // Ownership is decided only by comparing AccessControlOwner with the signed-in user's
        // RowKey, so a record whose owner was cleared to an empty string reads as not owned.
        if (_entity.AccessControlOwner == _userEntity.RowKey)
        {
            IsOwner = true;
        }
        else
        {
            IsOwner = false;
        }

        // The change is announced by name before the user list is awaited, so the ownership
        // binding refreshes without waiting for the load.
        OnPropertyChanged("IsOwner");
        await LoadAXObjetUserList();

    }

    async void OnUnLoaded()
    {
        Dispatcher.Dispatch(async () =>
        {

        });
    }

    private async void OnNavigateCommand(string param)
    {
        // A parameter that matches no case reaches only the trace at the end.
        switch (param)
        {
            case "EditPELTAVIACuratorImage":
                {
                    var imagepicked = await MediaPicker.PickPhotoAsync(new MediaPickerOptions
                    {
                        Title = "포 이미지를 선택합니다."
                    });

                    // A cancelled pick returns null, which skips the whole image branch.
                    if (imagepicked != null)
                    {
                        System.Diagnostics.Trace.WriteLine("_msg =" + imagepicked.FullPath);

                        var localfilepath = await LoadPhotoAsync(imagepicked);
                        // The preview points at the local copy right away, before any upload or
                        // save is tried.
                        coverImageControl.Source = ImageSource.FromFile(localfilepath);

                        if (!string.IsNullOrEmpty(localfilepath))
                        {
                            if (System.IO.File.Exists(localfilepath))
                            {
                                #region picked image compress
                                //compress first
                                var blobfile = $"{Guid.NewGuid().ToString().ToUpper()}{System.IO.Path.GetExtension(localfilepath)}";
                                var blobfilenameonly = $"{Guid.NewGuid().ToString().ToUpper()}{System.IO.Path.GetExtension(localfilepath)}";
                                // The resized copy is written to the cache directory under a fresh
                                // uppercase GUID name that keeps the source extension, so
                                // "photo.jpg" becomes something like "3F2A….jpg".
                                var newcoverimagefilepath = System.IO.Path.Combine(FileSystem.CacheDirectory, blobfilenameonly);
                                // Only this copy, capped at 512, is uploaded, not the picked
                                // original.
                                await DravaRen.Helpers.Utility.ResizeImageAsync(localfilepath, newcoverimagefilepath, 512);
                                #endregion

                                // The progress grid covers both the upload and the save; a failed
                                // upload hides it and leaves the switch through break, so the
                                // trace still runs.
                                uploadprogGrid.IsVisible = true;

                                //upload blob
                                if (!await UploadToBlob(newcoverimagefilepath, blobfile, VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.ObroLixDataContainer))
                                {
                                    uploadprogGrid.IsVisible = false;
                                    break;
                                }

                                // The record stores the blob name, not an image; the view model
                                // fetches the actual image from the container only after the save
                                // succeeds.
                                _entity.CoverImage = blobfile;

                                // If the save fails, _entity still holds the new CoverImage in
                                // memory while the view model keeps the old image.
                                if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(_entity))
                                {
                                    CurrentObroLixViewModel.CoverImage = await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.ObroLixDataContainer, _entity.CoverImage);
                                    OnPropertyChanged("CurrentObroLixViewModel");
                                    CurrentObroLixViewModel.Update();
                                }

                                uploadprogGrid.IsVisible = false;
                            }
                        }

                    }
                }
                break;

            case "EditPELTAVIACuratorInfo":
                {
                    // The editor is seeded with the record's current title and description, so the
                    // user edits the existing text.
                    var viewmodel = new RensaTix.ViewModel.CommonTextContentEditorPopupViewModel()
                    {
                        PopupHeaderText = "디렉托 정보를 수정 하임",
                        TitleText = _entity.Title,
                        DescriptionText = _entity.Description,
                        PopupDescriptionText = "새로운 디렉托의 정보를 무엇을 입력하에요"
                    };

                    var popup = new RensaTix.Views.Common.CommonTextContentEditorPopup(viewmodel);
                    var popupResult = await CommunityToolkit.Maui.Extensions.PopupExtensions.ShowPopupAsync<bool>(Application.Current.MainPage, popup);
                    
                    // A tap outside the popup and a false result both leave the record untouched.
                    if (!popupResult.WasDismissedByTappingOutsideOfPopup)
                    {
                        if (popupResult.Result)
                        {
                            System.Diagnostics.Trace.WriteLine("_msg =" + viewmodel.TitleText + " " + viewmodel.DescriptionText);

                            // The record is changed before the save, so a failed save leaves the
                            // new text in memory but not in the view model.
                            _entity.Title = viewmodel.TitleText;
                            _entity.Description = viewmodel.DescriptionText;

                            if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(_entity))
                            {
                                CurrentObroLixViewModel.TitleText = _entity.Title;
                                CurrentObroLixViewModel.DescriptionText = _entity.Description;
                                CurrentObroLixViewModel.Update();
                                OnPropertyChanged("CurrentObroLixViewModel");
                            }
                        }
                    }
                }
                break;

            case "DeleteUser":
                {
                    // Only the first selected item is deleted; the Select command keeps at most
                    // one item selected.
                    var selecteditem = ObroLixUserList.FirstOrDefault(x => x.IsSelected);

                    if (selecteditem != null)
                    {
                        if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.DeleteObroLixUserDataEntityAsync(selecteditem.Entity))
                        {
                            // The item leaves the local list only after the cloud delete reports
                            // success.
                            ObroLixUserList.Remove(selecteditem);
                        }
                    }
                }
                break;

            case "Apply":
                {
                    if (_entity != null)
                    {
                        var _userEntity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity; 
                        // The IsOwner toggle becomes stored state here: true writes "Private" with
                        // the current user's RowKey, and false clears both fields to empty
                        // strings.
                        if (IsOwner)
                        {                            
                            _entity.AccessControl = "Private";
                            _entity.AccessControlOwner = _userEntity.RowKey;
                        }
                        else
                        {
                            _entity.AccessControl = string.Empty;
                            _entity.AccessControlOwner = string.Empty;
                        }

                        if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(_entity))
                        {                            
                            // Closing is limited to five seconds, and it happens only after a
                            // successful save, so a failed save keeps the popup open.
                            var tokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                            await CloseAsync(result: true, token: tokenSource.Token);
                        }
                    }
                }
                break;
            case "ExitPage":
                {
                    var tokenSource = new CancellationTokenSource(TimeSpan.FromSeconds(5));
                    await CloseAsync(result: false, token: tokenSource.Token);
                }
                break;
        }

        System.Diagnostics.Trace.WriteLine($"NavigateCommand = {param}");

    }

    /// <summary>
    /// Handles commands from the user list items; the work runs on the main thread because it
    /// changes IsSelected on bound items, and any parameter that is not CommandParamData is ignored
    /// after the first trace.
    /// </summary>
    async void OnObroLixUserCommand(object param)
    {
        System.Diagnostics.Trace.WriteLine("MDXContentItemCommand = " + param.GetType().ToString());
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            if (param is CommandParamData)
            {
                var data = param as CommandParamData;

                switch (data.CommandParam)
                {
                    case "Select":
                        {
                            // Every item is cleared first, which keeps the selection single; if no
                            // Guid matches, the list ends with nothing selected.
                            foreach (var item in ObroLixUserList)
                            {
                                item.IsSelected = false;
                            }

                            var selectedUser = ObroLixUserList.Where(x => x.Guid == data.Guid).FirstOrDefault();

                            if (selectedUser != null)
                            {
                                selectedUser.IsSelected = true;
                                System.Diagnostics.Trace.WriteLine("Select ObroLixUser : " + selectedUser.UserName + " - " + selectedUser.UserName);

                            }
                        }
                        break;
                    // LongPressSelect and MoreMenuSelect are accepted but do nothing.
                    case "LongPressSelect":
                        {
                        }
                        break;
                    case "MoreMenuSelect":
                        {

                        }
                        break;
                }

                System.Diagnostics.Trace.WriteLine("data =" + data.Guid + " CommandParam = " + data.CommandParam);
            }

        });

    }

    /// <summary>
    /// On each message it makes NavigateCommand query CanExecute again on the main thread; the cast
    /// needs NavigateCommand to be a MAUI Command.
    /// </summary>
    void UpdatedObroLixEventHandle(object r, MessageData m)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            System.Diagnostics.Trace.WriteLine($"{GetType().Name} = {m.Command}");

            ((Microsoft.Maui.Controls.Command)NavigateCommand).ChangeCanExecute();

        });
    }

}
