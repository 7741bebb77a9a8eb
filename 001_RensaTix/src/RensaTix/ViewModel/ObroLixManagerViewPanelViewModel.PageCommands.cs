/*
 * Runs every action of the item manager panel through one async command whose string parameter
 * picks the case, and all of them work on the entity held in _currentObroLixDataEntity. Many
 * actions open a popup or modal page and wait for its result. They then write the changed fields
 * back onto that same entity, save it through ObroLixServiceManager, and refresh
 * CurrentObroLixViewModel or the linked item list so the panel shows what was saved. Changes to
 * linked items are also sent as JSON events to the pub/sub group named by the item's RowKey. The
 * lifecycle cases decide edit rights from PartitionKey and AccessControlOwner, and they share
 * IsLoaded, so the full load happens only once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Text.Unicode;
using System.Threading.Tasks;
using RensaTix.Helpers;
using RensaTix.Services;
using RensaTix.Views.SelviMex;
using RensaTix.Views.ObroLix;
using RensaTix.Views.PELTAVIARobot;
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.PlatformConfiguration;
using Microsoft.Maui.Storage;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.ViewModel
{
    public partial class ObroLixManagerViewPanelViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// The toolkit generates an ExecuteCommandCommand property from this method: the method
        /// name with Command appended, taking a string parameter. Because the method returns Task,
        /// the generated command is async. With the toolkit's default settings, it refuses a new
        /// execution while one is still running. A case that is awaiting a popup or modal page
        /// therefore holds the command until that case returns.
        /// </summary>
        [RelayCommand]
        public async Task ExecuteCommand(string param)
        {
            // The switch has no default branch. A parameter string that matches no case returns
            // without doing anything, so a new action needs its own case label.
            switch (param)
            {
                case "MakeAIRLink":
                    {
                        // The marker menu is closed before the AIR link popup opens. The same
                        // popup is not reopened if the menu stays visible behind it.
                        this.IsObroLixMarkerMenuVisible = false;

                        // The popup's view model wraps the same entity instance. After the popup
                        // closes, its ResultCommand and CurrentLocation are read back here and
                        // copied onto that entity.
                        AIRLinkManagerViewModel viewModel = new AIRLinkManagerViewModel(this._currentObroLixDataEntity);
                        AIRLinkManagerPopup popup = new AIRLinkManagerPopup(viewModel);
                        var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                        // A tap outside the popup and a false result are both treated as cancel.
                        // The entity is left as it was and nothing is saved.
                        if (result.WasDismissedByTappingOutsideOfPopup || result.Result == false)
                        {

                        }
                        else
                        {
                            // After confirmation, ResultCommand chooses between setting and
                            // removing the link. Any other value leaves the entity untouched, even
                            // though the popup returned true.
                            if (viewModel.ResultCommand == "MakeAIRLink")
                            {
                                // Setting the link marks the status "Active" and takes the centre
                                // coordinates from the location the popup holds. For example, a
                                // location of 37.5 and 127.0 is stored as CenterLat 37.5 and
                                // CenterLng 127.0.
                                this._currentObroLixDataEntity.GCStatus = "Active";
                                this._currentObroLixDataEntity.CenterLat = viewModel.CurrentLocation.Latitude;
                                this._currentObroLixDataEntity.CenterLng = viewModel.CurrentLocation.Longitude;
                                // The save result decides which toast appears. On success,
                                // LoadContent re-reads the entity into the item view model so the
                                // panel shows the new status. When that view model is null, the
                                // refresh is skipped but the toast still appears.
                                bool result1 = await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(this._currentObroLixDataEntity);
                                if (result1)
                                {
                                    if (this.CurrentObroLixViewModel is not null) await this.CurrentObroLixViewModel.LoadContent(this._currentObroLixDataEntity);
                                    SystemMessageHelper.ToastMessage("에어링크가 설정되었습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                }
                                else
                                {
                                    SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                }
                            }
                            else if (viewModel.ResultCommand == "RemoveAIRLink")
                            {
                                // Removal resets the status to "Ready" and clears both coordinates
                                // to null. These are the same three fields the set branch writes,
                                // so the two branches stay symmetric.
                                this._currentObroLixDataEntity.GCStatus = "Ready";
                                this._currentObroLixDataEntity.CenterLat = null;
                                this._currentObroLixDataEntity.CenterLng = null;
                                // This save and the toast logic below mirror the set branch,
                                // differing only in the success message.
                                bool result1 = await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(this._currentObroLixDataEntity);
                                if (result1)
                                {
                                    if (this.CurrentObroLixViewModel is not null) await this.CurrentObroLixViewModel.LoadContent(this._currentObroLixDataEntity);
                                    SystemMessageHelper.ToastMessage("에어링크가 제거되었습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                }
                                else
                                {
                                    SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                }
                            }
                            else
                            {

                            }
                        }
                    }
                    break;
                case "GoObjetMarkerMenu":
                    {
                        // This is the only case that shows the marker menu. MakeAIRLink,
                        // OrderObroLixMarker, SaveObroLixPhoto, EditCoverImage and EditAirPosting
                        // each hide it before opening their editor.
                        this.IsObroLixMarkerMenuVisible = true;
                    }
                    break;
                case "OrderObroLixMarker":
                    {
                        this.IsObroLixMarkerMenuVisible = false;

                        // The marker manager gets its own view model over the current entity. Its
                        // result is awaited only so the command ends after the popup closes;
                        // nothing on this panel is refreshed from it.
                        ObroLixMarkerManagerPopup popup = new ObroLixMarkerManagerPopup(new ObroLixMarkerManagerViewModel(this._currentObroLixDataEntity));
                        var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                        if (result.WasDismissedByTappingOutsideOfPopup || result.Result == false)
                        {

                        }
                        else
                        {

                        }
                    }
                    break;
                case "SaveObroLixPhoto":
                    {
                        this.IsObroLixMarkerMenuVisible = false;

                        ObroLixPhotoManager popup = new ObroLixPhotoManager(new ObroLixPhotoManagerViewModel(this._currentObroLixDataEntity));
                        // PushModalAsync completes once the page is shown, not when it is closed.
                        // This command therefore returns while the photo manager is still open,
                        // and the panel does not reload afterwards.
                        await Shell.Current.Navigation.PushModalAsync(popup, true);
                    }
                    break;
                case "FollowingMenu":
                    {
                        // Only the owner, meaning the user whose RowKey equals the item's
                        // PartitionKey, can open the following list. Anyone else gets no popup and
                        // no toast.
                        if (this._currentObroLixDataEntity.PartitionKey == GlobalParameters.Instance.UserEntity.RowKey)
                        {
                            ObroLixFollowManagerPoup popup = new ObroLixFollowManagerPoup(new ObroLixFollowManagerViewModel(this._currentObroLixDataEntity, "Following"));
                            var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                            if (result.WasDismissedByTappingOutsideOfPopup || result.Result == false)
                            {

                            }
                            else
                            {

                            }
                        }
                    }
                    break;
                case "FollowersMenu":
                    {
                        // The follower list opens for every user, in "Follower" mode, over the
                        // same entity instance.
                        ObroLixFollowManagerPoup popup = new ObroLixFollowManagerPoup(new ObroLixFollowManagerViewModel(this._currentObroLixDataEntity, "Follower"));
                        var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                        if (result.WasDismissedByTappingOutsideOfPopup || result.Result == false)
                        {

                        }
                        else
                        {

                        }
                        // The counts are re-formatted from the entity however the popup closed, so
                        // any count the popup changed on that entity shows up here. A null from
                        // FormattedCount becomes an empty text.
                        this.CurrentObroLixViewModel.FollowerText = DravaRen.Helpers.Utility.FormattedCount(this._currentObroLixDataEntity.FollowerCount) ?? "";
                        this.CurrentObroLixViewModel.FollowingText = DravaRen.Helpers.Utility.FormattedCount(this._currentObroLixDataEntity.FollowingCount) ?? "";
                    }
                    break;
                case "LikeCommand":
                    {
                        // The like event is sent with kind "ObroLixLikeEvent", and the item's
                        // RowKey serves as both the object kind and the goal data. The user RowKey
                        // is null when GlobalParameters has no user entity.
                        string goalKind = "ObroLixLikeEvent";
                        string objetKind = this._currentObroLixDataEntity.RowKey;
                        string goalData = this._currentObroLixDataEntity.RowKey;

                        PELTAVIAPlatformResponseData responseData = await PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventAsync(goalKind, objetKind, goalData, GlobalParameters.Instance.UserEntity?.RowKey);
                        // The response is not inspected. After half a second the item view model
                        // is asked to update its view and like status. That call is discarded
                        // rather than awaited, so the command finishes without waiting for it, and
                        // a null view model skips it.
                        await Task.Delay(500);
                        _ = this.CurrentObroLixViewModel?.UpdateViewAndLikeStatus();
                    }
                    break;
                case "OpenSocialStoryContainer":
                    {
                        // The share data is passed under the key "CurrentShellShareData", and the
                        // receiving page reads it by that name. The leading "//" makes this an
                        // absolute Shell route, which replaces the current navigation stack.
                        ShellShareData data = new ShellShareData() { Guid = this._currentObroLixDataEntity.RowKey, Kind = "ObroLix", Data = this._currentObroLixDataEntity };
                        ShellNavigationQueryParameters navitaionParams = new ShellNavigationQueryParameters() { { "CurrentShellShareData", data } };
                        await Shell.Current.GoToAsync($"//PELTAVIASocialBookManager", true, navitaionParams);
                    }
                    break;
                case "OpenChatContainer":
                    {
                        // The chat page route is built from the item's RowKey, so RowKey "A1B2"
                        // gives "Chat.A1B2". The search matches a top-level Shell item with that
                        // route, or a content two levels down inside one. A new page is added only
                        // when neither is found, so opening the same chat again reuses its page.
                        string chatRoute = $"Chat.{this._currentObroLixDataEntity.RowKey}";
                        if (Shell.Current.Items.FirstOrDefault(x => x.Route == chatRoute || x.Items.Any(s => s.Items.Any(c => c.Route == chatRoute))) is null)
                        {
                            ShellContent chatContent = new ShellContent()
                            {
                                Content = new ObroLixChatManagerPage(this._currentObroLixDataEntity),
                                Route = chatRoute,
                            };
                            // The new content is appended to the Shell's items. There is a short
                            // 100 ms wait before the group connection and the navigation that
                            // follow.
                            Shell.Current.Items.Add(chatContent);
                            await Task.Delay(100);

                            // The pub/sub group named by the RowKey is joined only when it is not
                            // already connected. Joining happens only on the path that first
                            // creates the chat page.
                            if (!RensaTixWebPubSubManager.Instance.IsGroupConnected(this._currentObroLixDataEntity.RowKey ?? string.Empty))
                            {
                                RensaTixWebPubSubManager.Instance.Connect(this._currentObroLixDataEntity.RowKey ?? string.Empty);
                            }
                        }

                        // Option carries the route to go back to, and Param the value
                        // "FromChattingManager". Both travel with the same entity and RowKey as in
                        // the social book case.
                        ShellShareData data = new ShellShareData()
                        {
                            Guid = this._currentObroLixDataEntity.RowKey,
                            Kind = "ObroLix",
                            Data = this._currentObroLixDataEntity,
                            Option = "//MainTab/ObroLixCollection",
                            Param = "FromChattingManager",
                        };
                        ShellNavigationQueryParameters navitaionParams = new ShellNavigationQueryParameters() { { "CurrentShellShareData", data } };
                        // This route must stay identical to chatRoute above. Otherwise navigation
                        // would target a route that the check did not find or add.
                        await Shell.Current.GoToAsync($"//Chat.{this._currentObroLixDataEntity?.RowKey}", true, navitaionParams);
                    }
                    break;
                case "ShowObroLixCodeBadge":
                    {
                        // The kind is set before the menu becomes visible, so the code menu opens
                        // already set to "ObroLix".
                        this.SelectedObroLixKind = "ObroLix";
                        this.IsObroLixCodeMenuVisible = true;
                    }
                    break;
                case "EditObroLixManager":
                    {
                        // The owner fails this condition, so the case reaches break without
                        // opening any editor. Robot items go through the owner check below. Every
                        // other non-owner gets a toast and returns.
                        if (this._currentObroLixDataEntity.PartitionKey != GlobalParameters.Instance.UserEntity.RowKey)
                        {
                            // A robot item with an empty AccessControlOwner can be edited by any
                            // user. Once an owner is set, only the user whose RowKey matches it
                            // passes.
                            if (this._currentObroLixDataEntity.PartitionKey == "PELTAVIASignageRobot")
                            {
                                // check owner
                                if (!string.IsNullOrEmpty(this._currentObroLixDataEntity.AccessControlOwner))
                                {
                                    if (this._currentObroLixDataEntity.AccessControlOwner != GlobalParameters.Instance.UserEntity.RowKey)
                                    {
                                        SystemMessageHelper.ToastMessage("로봇의 속성은 소유자만 편집할 수 있습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                        return;
                                    }
                                }

                                // The robot manager page gets a view model over the same entity.
                                // Its ResultTask, awaited below, completes when the page reports
                                // whether it saved.
                                PELTAVIASignageRobotManager robotManager = new PELTAVIASignageRobotManager(new PELTAVIASignageRobotManagerViewModel(this._currentObroLixDataEntity));
                                await Shell.Current.Navigation.PushModalAsync(robotManager);
                                // A save on the page is shown on the panel, as the owner's own edit does.
                                if (await robotManager.ResultTask && this.CurrentObroLixViewModel is not null)
                                {
                                    this.CurrentObroLixViewModel.TitleText = this._currentObroLixDataEntity.Title;
                                    this.CurrentObroLixViewModel.DescriptionText = this._currentObroLixDataEntity.Description;
                                }
                            }
                            else
                            {
                                SystemMessageHelper.ToastMessage("오브제 주제와 설명은 오브제 소유자만 편집할 수 있습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                return;
                            }
                        }
                    }
                    break;
                case "EditCoverImage":
                    {
                        this.IsObroLixMarkerMenuVisible = false;
                        // The editor starts with the current cover as one remote entry marked
                        // "View" and tagged with a fresh upper-case GUID. When CoverImage is
                        // empty, the list starts empty and the editor opens with no image.
                        List<ImageEditCollectionData> dataList = new List<ImageEditCollectionData>();
                        if (string.IsNullOrEmpty(this._currentObroLixDataEntity.CoverImage) == false)
                        {
                            dataList.Add(new ImageEditCollectionData
                            {
                                Guid = Guid.NewGuid().ToString().ToUpper(),
                                File = this._currentObroLixDataEntity.CoverImage,
                                Localtion = "Remote",
                                Action = "View",
                                ContentType = "Image",
                                BlobContainer = ObroLixServiceManager.ObroLixDataContainer
                            });
                        }

                        // The editor view model gets the list together with the item container
                        // name. It then fills ImageEditCollectionDataList, which is read back
                        // below, with the entries the user left.
                        var viewModel = new ImageCollectionEditManagerViewModel(dataList,ObroLixServiceManager.ObroLixDataContainer);
                        ImageCollectionEditorPopup popup = new ImageCollectionEditorPopup(viewModel);
                        var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                        // Only a confirmed close goes on to process entries. A dismissal or a
                        // false result leaves the cover as it was.
                        if (result.WasDismissedByTappingOutsideOfPopup == false && result.Result == true)
                        {
                            try
                            {
                                // isChanged becomes true only when an upload succeeds. It decides
                                // whether the entity is saved after the loop.
                                bool isChanged = false;
                                foreach (var d in viewModel.ImageEditCollectionDataList)
                                {
                                    // Each entry's Action tells what the editor did with it.
                                    // Entries still marked "View", or with any other value, match
                                    // no case and are passed over.
                                    switch (d.Action)
                                    {
                                        case "Add":
                                            if (d.Localtion == "Local")
                                            {

                                                // The uploaded name is an upper-case GUID plus the
                                                // picked file's extension, so "photo.jpg" becomes a
                                                // GUID followed by ".jpg". The resized copy is
                                                // written to the cache folder under that name and
                                                // uploaded from there. The blob name then becomes
                                                // the new CoverImage.
                                                string destFile = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(d.File);
                                                string fileName = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(d.File);
                                                string sourceFilePath = d.File;
                                                string destPath = Path.Combine(FileSystem.Current.CacheDirectory, destFile);
                                                await DravaRen.Helpers.Utility.ResizeImageAsync(d.File, destPath);
                                                bool result1 = await this.UploadFileOnSSAzureContainer(Path.Combine(FileSystem.Current.CacheDirectory, destFile), destFile, ObroLixServiceManager.ObroLixDataContainer);
                                                if (result1)
                                                {
                                                    // There is only one cover field, so when several
                                                    // entries upload, the last successful upload is the
                                                    // cover that stays.
                                                    this._currentObroLixDataEntity.CoverImage = destFile;
                                                    isChanged = true;
                                                }

                                                destFile = null;
                                            }
                                            break;
                                        case "Update":
                                            // Updated entries keep their new source in
                                            // UpdateLocaltion and UpdatedFile. The original File
                                            // and Localtion still describe the image being
                                            // replaced.
                                            if (d.UpdateLocaltion == "Local")
                                            {
                                                string destFile = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(d.UpdatedFile);
                                                string fileName = Guid.NewGuid().ToString().ToUpper() + Path.GetExtension(d.UpdatedFile);
                                                string sourceFilePath = d.UpdatedFile;
                                                string destPath = Path.Combine(FileSystem.Current.CacheDirectory, destFile);
                                                await DravaRen.Helpers.Utility.ResizeImageAsync(d.UpdatedFile, destPath);
                                                // Resizing into the cache and uploading under a GUID
                                                // name work as in the "Add" branch, using the
                                                // updated file as the source.
                                                bool result1 = await this.UploadFileOnSSAzureContainer(Path.Combine(FileSystem.Current.CacheDirectory, destFile), destFile, ObroLixServiceManager.ObroLixDataContainer);
                                                if (result1)
                                                {
                                                    this._currentObroLixDataEntity.CoverImage = destFile;
                                                    isChanged = true;
                                                }

                                                destFile = null;
                                            }

                                            break;
                                        case "Remove":
                                            // Removal applies only to entries that came from
                                            // remote storage. It deletes the named file from the
                                            // container recorded on the entry, and the result is
                                            // not read.
                                            if (d.Localtion == "Remote")
                                            {
                                                bool result1 = await ObroLixServiceManager.Instance.RemoveFileAtContainer(d.File, d.BlobContainer);
                                            }
                                            break;
                                    }

                                }
                                // The entity is saved once, after every entry is handled. Several
                                // uploads therefore lead to a single save and a single toast.
                                if (isChanged)
                                {
                                    bool saveResult = await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(this._currentObroLixDataEntity);
                                    if (saveResult)
                                    {
                                        SystemMessageHelper.ToastMessage("저장되었습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                    }
                                    else
                                    {
                                        SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                    }
                                }
                                // The displayed cover is refreshed whether or not anything
                                // changed. An empty CoverImage shows no image; otherwise the file
                                // is fetched from the item container.
                                var vm = this.CurrentObroLixViewModel;
                                if (vm is not null)
                                {
                                    vm.CoverImage = string.IsNullOrEmpty(this._currentObroLixDataEntity.CoverImage) ? null : await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, this._currentObroLixDataEntity.CoverImage);
                                }

                            }
                            catch (Exception ex)
                            {
                                // Any exception from resizing, uploading, deleting or saving ends
                                // the remaining work and is logged. The popup has already closed
                                // by this point.
                                LogHelper.CreateLogWithException("ObroLixManagerViewPanelViewModel", "EditCoverImage", ex);
                            }
                        }
                    }
                    break;
                case "EditObjetName":
                    {
                        // This follows the same ownership rule as EditObroLixManager. Here,
                        // however, an owner or a permitted robot user goes on to the name editor.
                        if (this._currentObroLixDataEntity.PartitionKey != GlobalParameters.Instance.UserEntity.RowKey)
                        {
                            // The robot rule works as in EditObroLixManager. For example, with
                            // AccessControlOwner "U1", user "U1" goes on to the editor and user
                            // "U2" gets the toast.
                            if (this._currentObroLixDataEntity.PartitionKey == "PELTAVIASignageRobot")
                            {
                                // check owner
                                if (!string.IsNullOrEmpty(this._currentObroLixDataEntity.AccessControlOwner))
                                {
                                    if (this._currentObroLixDataEntity.AccessControlOwner != GlobalParameters.Instance.UserEntity.RowKey)
                                    {
                                        SystemMessageHelper.ToastMessage("로봇의 속성은 소유자만 편집할 수 있습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                SystemMessageHelper.ToastMessage("오브제 이름은 오브제 소유자만 편집할 수 있습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                return;
                            }
                        }

                        // The shared text editor is set up for the name only: the title editor is
                        // on, the description editor off, and the title is prefilled with the name
                        // the panel shows.
                        CommonTextContentEditorPopupViewModel viewModel = new CommonTextContentEditorPopupViewModel
                        {
                            PopupHeaderText = "오브제 이름 편집하기",
                            TitleText = this.CurrentObroLixViewModel?.ObjetNameText, HasTitleEditor = true, HasDescriptionEditor = false
                        };
                        CommonTextContentEditorPopup popup = new CommonTextContentEditorPopup(viewModel);            
                        var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                        if (result.WasDismissedByTappingOutsideOfPopup || result.Result == false)
                        {

                        }
                        else
                        {
                            // Both edited texts are traced, and DescriptionText is included even
                            // though this editor hides that field.
                            Trace.WriteLine($"_msg ={viewModel.TitleText} {viewModel.DescriptionText}");
                            try
                            {
                                if (this.CurrentObroLixViewModel is not null)
                                {
                                    // The new name goes to the view model first, and the entity's
                                    // ObjetName is then read from the view model. The panel and
                                    // the saved entity therefore show the same value.
                                    this.CurrentObroLixViewModel.ObjetNameText = viewModel.TitleText;
                                }

                                this._currentObroLixDataEntity.ObjetName = this.CurrentObroLixViewModel?.ObjetNameText;

                                PELTAVIALangDataItemEntity titleEntity = null;
                                // Localized text rows are looked up by the item's RowKey as
                                // partition together with Kind "ObroLix" and Item "NameText". One
                                // row is kept per item and field, so an existing row is updated
                                // instead of a new one being added.
                                titleEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIALangDataItemEntity>(e => e.PartitionKey == this._currentObroLixDataEntity.RowKey && e.Kind == "ObroLix" && e.Item == "NameText");
                                if (titleEntity is null)
                                {
                                    // A new row gets a fresh upper-case GUID as RowKey and the
                                    // item's RowKey as partition. Locale is stamped with the
                                    // current culture name, for example "en-US".
                                    titleEntity = new PELTAVIALangDataItemEntity(Guid.NewGuid().ToString().ToUpper(), this._currentObroLixDataEntity.RowKey);
                                    titleEntity.Kind = "ObroLix";
                                    titleEntity.Item = "NameText";
                                    titleEntity.Data = this._currentObroLixDataEntity.ObjetName;
                                    titleEntity.Locale = CultureInfo.CurrentCulture.Name;
                                    // Whether this row saves does not change the flow. The entity
                                    // save below still runs, and only that save decides the toast.
                                    bool addResult = await ObroLixServiceManager.Instance.SaveTableDataAsync<PELTAVIALangDataItemEntity>(titleEntity);
                                    if (addResult)
                                    {
                                    }
                                    else
                                    {
                                    }
                                }
                                else
                                {
                                    // Reusing the existing row overwrites its text and restamps
                                    // its Locale with the current culture. A row saved earlier
                                    // under another culture now carries the current one.
                                    titleEntity.Data = this._currentObroLixDataEntity.ObjetName;
                                    titleEntity.Locale = CultureInfo.CurrentCulture.Name;
                                    bool saveResult = await ObroLixServiceManager.Instance.SaveTableDataAsync<PELTAVIALangDataItemEntity>(titleEntity);
                                    if (saveResult)
                                    {
                                    }
                                    else
                                    {
                                    }

                                }

                                // The item entity is saved after its localized name row. The toast
                                // reports only this save.
                                bool saveDataResult = await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(this._currentObroLixDataEntity);
                                if (saveDataResult)
                                {
                                    SystemMessageHelper.ToastMessage("저장되었습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                }
                                else
                                {
                                    SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);

                                }
                            }
                            catch (Exception ex)
                            {
                                // An exception in any lookup or save is logged, and no toast
                                // follows.
                                LogHelper.CreateLogWithException("ObroLixManagerViewPanelViewModel", "EditObjetTitleProperty", ex);
                            }
                        }
                    }
                    break;
                case "EditObjetTitleProperty":
                    {
                        // The same ownership and robot rules guard this editor as the name editor.
                        if (this._currentObroLixDataEntity.PartitionKey != GlobalParameters.Instance.UserEntity.RowKey)
                        {
                            if (this._currentObroLixDataEntity.PartitionKey == "PELTAVIASignageRobot")
                            {
                                // check owner
                                if (!string.IsNullOrEmpty(this._currentObroLixDataEntity.AccessControlOwner))
                                {
                                    if (this._currentObroLixDataEntity.AccessControlOwner != GlobalParameters.Instance.UserEntity.RowKey)
                                    {
                                        SystemMessageHelper.ToastMessage("로봇의 속성은 소유자만 편집할 수 있습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                        return;
                                    }
                                }
                            }
                            else
                            {
                                SystemMessageHelper.ToastMessage("오브제 주제와 설명은 오브제 소유자만 편집할 수 있습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                return;
                            }
                        }

                        // Title and description are both prefilled from the panel's view model.
                        // The title and description editor flags keep the editor view model's own
                        // defaults.
                        CommonTextContentEditorPopupViewModel viewModel = new CommonTextContentEditorPopupViewModel
                        {
                            PopupHeaderText = "오브제 주제와 설명 편집",
                            TitleText = this.CurrentObroLixViewModel?.TitleText,
                            DescriptionText = this.CurrentObroLixViewModel?.DescriptionText,
                            PopupDescriptionText = "새로운 오브제를 주제와 설명을 입력하세요",
                        };
                        CommonTextContentEditorPopup popup = new CommonTextContentEditorPopup(viewModel);            
                        var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                        if (result.WasDismissedByTappingOutsideOfPopup || result.Result == false)
                        {

                        }
                        else
                        {
                            try
                            {
                                Trace.WriteLine($"_msg ={viewModel.TitleText} {viewModel.DescriptionText}");

                                if (this.CurrentObroLixViewModel is not null)
                                {
                                    // Both texts go to the view model first, and the entity is
                                    // then filled from it, keeping the panel and the saved data
                                    // equal.
                                    this.CurrentObroLixViewModel.TitleText = viewModel.TitleText;
                                    this.CurrentObroLixViewModel.DescriptionText = viewModel.DescriptionText;
                                }

                                this._currentObroLixDataEntity.Title = this.CurrentObroLixViewModel?.TitleText;
                                this._currentObroLixDataEntity.Description = this.CurrentObroLixViewModel?.DescriptionText;


                                PELTAVIALangDataItemEntity titleEntity = null;
                                // The title is stored in its own localized row with Item
                                // "TitleText", looked up and created the same way as the
                                // "NameText" row.
                                titleEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIALangDataItemEntity>(e => e.PartitionKey == this._currentObroLixDataEntity.RowKey && e.Kind == "ObroLix" && e.Item == "TitleText");
                                if (titleEntity is null)
                                {
                                    titleEntity = new PELTAVIALangDataItemEntity(Guid.NewGuid().ToString().ToUpper(), this._currentObroLixDataEntity.RowKey);
                                    titleEntity.Kind = "ObroLix";
                                    titleEntity.Item = "TitleText";
                                    titleEntity.Data = this._currentObroLixDataEntity.Title;
                                    titleEntity.Locale = CultureInfo.CurrentCulture.Name;
                                    bool addResult = await ObroLixServiceManager.Instance.SaveTableDataAsync<PELTAVIALangDataItemEntity>(titleEntity);
                                    if (addResult)
                                    {
                                    }
                                    else
                                    {
                                    }
                                }
                                else
                                {
                                    titleEntity.Data = this._currentObroLixDataEntity.Title;
                                    titleEntity.Locale = CultureInfo.CurrentCulture.Name;
                                    bool saveResult = await ObroLixServiceManager.Instance.SaveTableDataAsync<PELTAVIALangDataItemEntity>(titleEntity);
                                    if (saveResult)
                                    {
                                    }
                                    else
                                    {
                                    }

                                }


                                PELTAVIALangDataItemEntity descEntity = null;
                                // The description uses a separate "DescriptionText" row. The two
                                // rows are found and saved independently, so one may be created
                                // while the other is updated.
                                descEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIALangDataItemEntity>(e => e.PartitionKey == this._currentObroLixDataEntity.RowKey && e.Kind == "ObroLix" && e.Item == "DescriptionText");
                                if (descEntity is null)
                                {
                                    descEntity = new PELTAVIALangDataItemEntity(Guid.NewGuid().ToString().ToUpper(), this._currentObroLixDataEntity.RowKey);
                                    descEntity.Kind = "ObroLix";
                                    descEntity.Item = "DescriptionText";
                                    descEntity.Data = this._currentObroLixDataEntity.Description;
                                    descEntity.Locale = CultureInfo.CurrentCulture.Name;
                                    bool addResult = await ObroLixServiceManager.Instance.SaveTableDataAsync<PELTAVIALangDataItemEntity>(descEntity);
                                    if (addResult)
                                    {
                                    }
                                    else
                                    {
                                    }
                                }
                                else
                                {
                                    descEntity.Data = this._currentObroLixDataEntity.Description;
                                    descEntity.Locale = CultureInfo.CurrentCulture.Name;
                                    bool saveResult = await ObroLixServiceManager.Instance.SaveTableDataAsync<PELTAVIALangDataItemEntity>(descEntity);
                                    if (saveResult)
                                    {
                                    }
                                    else
                                    {
                                    }

                                }

                                // The item entity is saved last, after both localized rows, and
                                // only its result decides the toast.
                                bool saveDataResult = await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(this._currentObroLixDataEntity);
                                if (saveDataResult)
                                {
                                    SystemMessageHelper.ToastMessage("저장되었습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                }
                                else
                                {
                                    SystemMessageHelper.ToastMessage("저장중 문제가 발생했습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                                }
                            }
                            catch (Exception ex)
                            {
                                // Exceptions from either row or from the entity save are logged
                                // here, and no toast is shown.
                                LogHelper.CreateLogWithException("ObroLixManagerViewPanelViewModel", "EditObjetTitleProperty", ex);
                            }

                        }
                    }
                    break;
                case "EditFriends":
                    {
                        // The editor is given the same entity instance. Its changes are read back
                        // from _currentObroLixDataEntity once the modal reports a result.
                        var propertyManager = new ObroLixCollabUserPropertyEditManager(new ObroLixPropertyEditViewModel(this._currentObroLixDataEntity, "EditFriendsMode"));
                        await Shell.Current.Navigation.PushModalAsync(propertyManager, true);
                        CommonReturnResult editResult = await propertyManager.ResultTask;
                        // Only a result with Status "OK" rebuilds the panel. A null result or any
                        // other status leaves CurrentObroLixViewModel as it was.
                        if (editResult is not null && editResult.Status == "OK")
                        {
                            var tempN = this._currentObroLixDataEntity;
                            // A new expanded view model of kind "MyObjet" is built from the entity
                            // the editor changed, instead of updating the old one. Replacing
                            // CurrentObroLixViewModel swaps every binding to the new instance.
                            var temp = new ObroLixViewModel(tempN, isExpanded: true)
                            { Kind = "MyObjet" };
                            ObroLixViewModel newVM = temp;

                            // An item without a cover shows "CO_objet.png" from the same
                            // container. Otherwise its own cover file is fetched.
                            if (string.IsNullOrEmpty(tempN.CoverImage))
                            {
                                newVM.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, "CO_objet.png");
                            }
                            else
                            {
                                newVM.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, tempN.CoverImage);
                            }

                            newVM.ObjetNameText = tempN.ObjetName;
                            newVM.TitleText = tempN.Title;
                            newVM.DescriptionText = tempN.Description;
                            // The date is the registration timestamp formatted by EasyFormat as
                            // local time.
                            newVM.Date = DateTimeFormat.EasyFormat(tempN.RegitserationTimeStamp, DateTimeKind.Local);
                            newVM.ObroLixCode = tempN.ObroLixCode;
                            newVM.ObroLixClassCode = tempN.ObroLixClassCode;
                            newVM.Entity = tempN;

                            this.CurrentObroLixViewModel = newVM;
                            // The friend list is reloaded because this mode edits the item's
                            // friends. The other rebuilding cases skip this step.
                            await LoadChatFriendItems();
                        }
                    }
                    break;
                case "EditAirPosting":
                    {
                        this.IsObroLixMarkerMenuVisible = false;

                        // Air posting opens the same property view model in "AirPostingMode" on
                        // another manager page. After an "OK" result it rebuilds the panel the
                        // same way, without reloading friends.
                        var propertyManager = new ObroLixAirPostingPropertyEditManager(new ObroLixPropertyEditViewModel(this._currentObroLixDataEntity, "AirPostingMode"));
                        await Shell.Current.Navigation.PushModalAsync(propertyManager, true);
                        CommonReturnResult editResult = await propertyManager.ResultTask;
                        if (editResult is not null && editResult.Status == "OK")
                        {
                            var tempN = this._currentObroLixDataEntity;
                            var temp = new ObroLixViewModel(tempN, isExpanded: true)
                            { Kind = "MyObjet" };
                            ObroLixViewModel newVM = temp;

                            if (string.IsNullOrEmpty(tempN.CoverImage))
                            {
                                newVM.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, "CO_objet.png");
                            }
                            else
                            {
                                newVM.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, tempN.CoverImage);
                            }


                            newVM.ObjetNameText = tempN.ObjetName;
                            newVM.TitleText = tempN.Title;
                            newVM.DescriptionText = tempN.Description;
                            newVM.Date = DateTimeFormat.EasyFormat(tempN.RegitserationTimeStamp, DateTimeKind.Local);
                            newVM.ObroLixCode = tempN.ObroLixCode;
                            newVM.ObroLixClassCode = tempN.ObroLixClassCode;
                            newVM.Entity = tempN;

                            this.CurrentObroLixViewModel = newVM;
                        }
                    }
                    break;
                case "RegisterSelviMex":
                    {
                        // Both branches set the flag to true, so the kind selector below runs for
                        // robot items and all other items alike.
                        bool IsSignalRoboObjet = false;
                        if (this._currentObroLixDataEntity.PartitionKey == "PELTAVIASignageRobot")
                        {
                            IsSignalRoboObjet = true;
                        }
                        else
                        {
                            IsSignalRoboObjet = true;
                        }

                        if (IsSignalRoboObjet)
                        {
                            // The kind selector chooses between linking other items
                            // ("SelectObroLix") and linking books ("SelectSelviMex"). A dismissed
                            // or false result ends the command.
                            ObroLixKindSelectorPopup popup = new ObroLixKindSelectorPopup();
                            var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                            // Cancelling the kind selector ends the command before any link is
                            // saved or any event is sent.
                            if (result.WasDismissedByTappingOutsideOfPopup || result.Result == false)
                            {
                                return;
                            }
                            else
                            {

                                // The chosen kind is read from the popup's Command after it
                                // closes. A value other than the two cases leaves the command with
                                // nothing done.
                                switch (popup.Command)
                                {
                                    case "SelectObroLix":
                                        {
                                            // The item selector lists items with the filter "All".
                                            // Its ResultTask gives true when the user confirmed a
                                            // selection.
                                            ObroLixItemSelectorViewModel viewModel = new ObroLixItemSelectorViewModel("All");
                                            ObroLixItemSelector selector = new ObroLixItemSelector(viewModel);
                                            await Shell.Current.Navigation.PushModalAsync(selector);

                                            bool isAdded = await selector.ResultTask;

                                            if (isAdded)
                                            {
                                                // The chosen items are read from the selector page's
                                                // BindingContext, which holds the same view model
                                                // instance created above.
                                                var selectedList = (selector.BindingContext as ObroLixItemSelectorViewModel)?.SelectedList;

                                                foreach (var item in selectedList)
                                                {
                                                    // Each chosen item is fetched again by RowKey. Items
                                                    // no longer found are passed over without a message.
                                                    ObroLixDataEntity targetEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == item.Entity.RowKey);
                                                    if (targetEntity is not null)
                                                    {
                                                        // The link row is partitioned by this item's RowKey.
                                                        // The linked item's RowKey is stored in SelviMexGuid
                                                        // even when Kind is "ObroLix".
                                                        ObroLixItemDataEntity newEntity = new ObroLixItemDataEntity(Guid.NewGuid().ToString().ToUpper(), this._currentObroLixDataEntity.RowKey);
                                                        newEntity.SelviMexGuid = targetEntity.RowKey;
                                                        newEntity.Kind = "ObroLix";
                                                        // A new link is saved with posting method "Always"
                                                        // and status "Active". The posting popup then opens
                                                        // on that saved row, and its result is not read.
                                                        newEntity.PostingMethod = "Always";
                                                        newEntity.ActiveStatus = "Active";

                                                        bool addResult = await ObroLixServiceManager.Instance.SaveObroLixItemDataEntityAsync(newEntity);

                                                        if (addResult)
                                                        {
                                                            ObroLixItemPostingPopup popup1 = new ObroLixItemPostingPopup(new ObroLixItemPostingViewModel(newEntity));
                                                            await Shell.Current.ShowPopupAsync<bool>(popup1);

                                                            // The event item is keyed by this item's RowKey with
                                                            // type "ObroLixEvent". To and ObroLixGuid name this
                                                            // item, From names the current user, and
                                                            // SelviMexGuid names the linked item. For example,
                                                            // linking item "B" to "A" sends To "A" and
                                                            // SelviMexGuid "B".
                                                            var data = DravaRen.Data.DataItemUtility.NewDataItem(this._currentObroLixDataEntity.RowKey, "ObroLixEvent");
                                                            data.Properties.Set("Command", "AddObroLix");
                                                            data.Properties.Set("ToObjetKind", "CObjet");
                                                            data.Properties.Set("To", this._currentObroLixDataEntity.RowKey);
                                                            var user = GlobalParameters.Instance.UserEntity;
                                                            data.Properties.Set("FromObjetKind", "RensaTix");
                                                            data.Properties.Set("From", user.RowKey);
                                                            data.Properties.Set("ObroLixGuid", this._currentObroLixDataEntity.RowKey);
                                                            data.Properties.Set("SelviMexGuid", targetEntity.RowKey);

                                                            // The event is serialized to JSON and sent to the
                                                            // pub/sub group named by this item's RowKey, the
                                                            // same group the chat case connects to.
                                                            RensaTixWebPubSubManager.Instance.SendTo(this._currentObroLixDataEntity.RowKey ?? string.Empty, DravaRen.Helpers.JsonDataController.GetJSONStringFromData(data));
                                                        }

                                                    }

                                                }

                                                // The list is reloaded once, after all chosen items
                                                // are handled, so the new links appear together.
                                                await LoadObroLixItems();
                                            }
                                        }
                                        break;
                                    case "SelectSelviMex":
                                        {
                                            // The book selection is read from the
                                            // SelviMexSelectorViewModel resolved from the service
                                            // container, not from the popup instance created next.
                                            SelviMexSelectorViewModel viewModel = IPlatformApplication.Current.Services.GetService<SelviMexSelectorViewModel>();
                                            SelviMexItemSelector popup1 = new SelviMexItemSelector();
                                            var result2 = await Shell.Current.ShowPopupAsync<bool>(popup1);
                                            if (result2.WasDismissedByTappingOutsideOfPopup || result2.Result == false)
                                            {
                                                return;
                                            }
                                            else
                                            {
                                                try
                                                {
                                                    // The try block covers the whole loop. An exception
                                                    // stops the remaining items and the reload, and is
                                                    // logged below.
                                                    var selectedList = viewModel.SelectedList;

                                                    foreach (var item in selectedList)
                                                    {
                                                        // Books are looked up by RowKey through their own
                                                        // service method. Books that are not found are
                                                        // passed over.
                                                        SelviMexDataEntity targetEntity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(item.Entity.RowKey);
                                                        if (targetEntity is not null)
                                                        {
                                                            ObroLixItemDataEntity newEntity = new ObroLixItemDataEntity(Guid.NewGuid().ToString().ToUpper(), this._currentObroLixDataEntity.RowKey);
                                                            newEntity.SelviMexGuid = targetEntity.RowKey;
                                                            // The link row has the same shape as an item link,
                                                            // but with Kind "SelviMex" and the book's RowKey in
                                                            // SelviMexGuid.
                                                            newEntity.Kind = "SelviMex";
                                                            newEntity.PostingMethod = "Always";
                                                            newEntity.ActiveStatus = "Active";

                                                            bool addResult = await ObroLixServiceManager.Instance.SaveObroLixItemDataEntityAsync(newEntity);
                                                            if (addResult)
                                                            {
                                                                ObroLixItemPostingPopup popup2 = new ObroLixItemPostingPopup(new ObroLixItemPostingViewModel(newEntity));
                                                                await Shell.Current.ShowPopupAsync<bool>(popup2);

                                                                var data = DravaRen.Data.DataItemUtility.NewDataItem(this._currentObroLixDataEntity.RowKey, "ObroLixEvent");
                                                                // The "AddSelviMex" command tells connected clients
                                                                // that a book link was added to this item.
                                                                data.Properties.Set("Command", "AddSelviMex");
                                                                data.Properties.Set("ToObjetKind", "CObjet");
                                                                data.Properties.Set("To", this._currentObroLixDataEntity.RowKey);
                                                                var user = GlobalParameters.Instance.UserEntity;
                                                                data.Properties.Set("FromObjetKind", "RensaTix");
                                                                data.Properties.Set("From", user.RowKey);
                                                                data.Properties.Set("ObroLixGuid", this._currentObroLixDataEntity.RowKey);
                                                                data.Properties.Set("SelviMexGuid", targetEntity.RowKey);

                                                                RensaTixWebPubSubManager.Instance.SendTo(this._currentObroLixDataEntity.RowKey ?? string.Empty, DravaRen.Helpers.JsonDataController.GetJSONStringFromData(data));
                                                            }

                                                        }

                                                    }

                                                    // The list is reloaded after the loop, so every book
                                                    // linked in this pass appears at once.
                                                    await LoadObroLixItems();
                                                }
                                                catch (Exception ex)
                                                {
                                                    LogHelper.CreateLogWithException("ObroLixManagerViewPanelViewModel", "RegisterSelviMex", ex);
                                                }

                                            }
                                        }
                                        break;
                                }
                            }
                        }
                        else
                        {
                            SelviMexSelectorViewModel viewModel = IPlatformApplication.Current.Services.GetService<SelviMexSelectorViewModel>();
                            SelviMexItemSelector popup = new SelviMexItemSelector();
                            var result1 = await Shell.Current.ShowPopupAsync<bool>(popup);
                            if (result1.WasDismissedByTappingOutsideOfPopup || result1.Result == false)
                            {
                                return;
                            }
                            else
                            {
                                try
                                {
                                    var selectedList = viewModel.SelectedList;

                                    foreach (var item in selectedList)
                                    {
                                        SelviMexDataEntity targetEntity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(item.Entity.RowKey);
                                        if (targetEntity is not null)
                                        {
                                            ObroLixItemDataEntity newEntity = new ObroLixItemDataEntity(Guid.NewGuid().ToString().ToUpper(), this._currentObroLixDataEntity.RowKey);
                                            newEntity.SelviMexGuid = targetEntity.RowKey;
                                            newEntity.Kind = "SelviMex";
                                            newEntity.PostingMethod = "Always";
                                            newEntity.ActiveStatus = "Active";

                                            bool addResult = await ObroLixServiceManager.Instance.SaveObroLixItemDataEntityAsync(newEntity);
                                            if (addResult)
                                            {
                                                ObroLixItemPostingPopup popup2 = new ObroLixItemPostingPopup(new ObroLixItemPostingViewModel(newEntity));
                                                await Shell.Current.ShowPopupAsync<bool>(popup2);

                                                var data = DravaRen.Data.DataItemUtility.NewDataItem(this._currentObroLixDataEntity.RowKey, "ObroLixEvent");
                                                data.Properties.Set("Command", "AddSelviMex");
                                                data.Properties.Set("ToObjetKind", "CObjet");
                                                data.Properties.Set("To", this._currentObroLixDataEntity.RowKey);
                                                var user = GlobalParameters.Instance.UserEntity;
                                                data.Properties.Set("FromObjetKind", "RensaTix");
                                                data.Properties.Set("From", user.RowKey);
                                                data.Properties.Set("ObroLixGuid", this._currentObroLixDataEntity.RowKey);
                                                data.Properties.Set("SelviMexGuid", targetEntity.RowKey);

                                                RensaTixWebPubSubManager.Instance.SendTo(this._currentObroLixDataEntity.RowKey ?? string.Empty, DravaRen.Helpers.JsonDataController.GetJSONStringFromData(data));
                                            }

                                        }

                                    }

                                    await LoadObroLixItems();
                                }
                                catch (Exception ex)
                                {
                                    LogHelper.CreateLogWithException("ObroLixManagerViewPanelViewModel", "RegisterSelviMex", ex);
                                }

                            }
                        }
                    }
                    break;
                case "UnRegisterSelviMex":
                    {
                        // The item menu is closed, and the first selected entry in ObroLixItems is
                        // taken as the target. With no selection, the case does nothing.
                        this.IsSelviMexItemMenuVisible = false;
                        var curSelviMex = this.ObroLixItems.Where(x => x.IsSelected).FirstOrDefault();
                        if (curSelviMex is not null)
                        {
                            // The user must confirm in an alert. Cancelling leaves the link row in
                            // place.
                            bool accepted = await Application.Current.MainPage.DisplayAlertAsync("확인", $"선택한 SelviMex을 삭제하시겠습니까?", "삭제", "취소");
                            if (accepted)
                            {
                                try
                                {
                                    bool deleted;
                                    // The link row held by the selected entry is deleted, not the
                                    // linked book or item itself.
                                    deleted = await ObroLixServiceManager.Instance.DeleteObroLixItemDataEntityAsync(curSelviMex.CurrentObroLixItemDataEntity);

                                    if (deleted)
                                    {
                                        // The list is reloaded before the event is sent. The
                                        // "RemoveSelviMex" event carries only ObroLixGuid, with no
                                        // SelviMexGuid.
                                        await this.LoadObroLixItems();
                                        //Send Comm to target ObroLix

                                        var data = DravaRen.Data.DataItemUtility.NewDataItem(this._currentObroLixDataEntity.RowKey, "ObroLixEvent");
                                        data.Properties.Set("Command", "RemoveSelviMex");
                                        data.Properties.Set("ToObjetKind", "CObjet");
                                        data.Properties.Set("To", this._currentObroLixDataEntity.RowKey);
                                        var user = GlobalParameters.Instance.UserEntity;
                                        data.Properties.Set("FromObjetKind", "RensaTix");
                                        data.Properties.Set("From", user.RowKey);
                                        data.Properties.Set("ObroLixGuid", this._currentObroLixDataEntity.RowKey);
                                        RensaTixWebPubSubManager.Instance.SendTo(this._currentObroLixDataEntity.RowKey ?? string.Empty, DravaRen.Helpers.JsonDataController.GetJSONStringFromData(data));

                                    }

                                }
                                catch (Exception ex)
                                {
                                    // A failed delete or send is logged, and no toast is shown.
                                    LogHelper.CreateLogWithException("ObroLixManagerViewPanelViewModel", "UnRegisterSelviMex", ex);
                                }

                            }
                        }
                    }
                    break;
                case "EditSelviMexPostingInfo":
                    {
                        // The menu is closed, and the first selected entry is the one whose
                        // posting is edited.
                        this.IsSelviMexItemMenuVisible = false;
                        var curSelviMex = this.ObroLixItems.Where(x => x.IsSelected).FirstOrDefault();
                        if (curSelviMex is not null)
                        {
                            // The posting popup edits the selected link row. On confirmation,
                            // clients are sent "UpdateSelviMex" with the linked entity's RowKey,
                            // and the list is reloaded afterwards.
                            ObroLixItemPostingPopup popup = new ObroLixItemPostingPopup(new ObroLixItemPostingViewModel(curSelviMex.CurrentObroLixItemDataEntity));
                            var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                            if (result.WasDismissedByTappingOutsideOfPopup || result.Result == false)
                            {

                            }
                            else
                            {
                                var data = DravaRen.Data.DataItemUtility.NewDataItem(this._currentObroLixDataEntity.RowKey, "ObroLixEvent");
                                data.Properties.Set("Command", "UpdateSelviMex");
                                data.Properties.Set("ToObjetKind", "CObjet");
                                data.Properties.Set("To", this._currentObroLixDataEntity.RowKey);
                                var user = GlobalParameters.Instance.UserEntity;
                                data.Properties.Set("FromObjetKind", "RensaTix");
                                data.Properties.Set("From", user.RowKey);
                                data.Properties.Set("ObroLixGuid", this._currentObroLixDataEntity.RowKey);
                                // SelviMexGuid is the linked entity's RowKey taken from the
                                // entry's Entity, not the RowKey of the link row being edited.
                                data.Properties.Set("SelviMexGuid", curSelviMex.Entity.RowKey);

                                RensaTixWebPubSubManager.Instance.SendTo(this._currentObroLixDataEntity.RowKey ?? string.Empty, DravaRen.Helpers.JsonDataController.GetJSONStringFromData(data));

                                await this.LoadObroLixItems();
                            }


                        }
                    }
                    break;
                case "GoMenu":
                    {
                        // This case only switches the resource manager's culture to "en-US" and
                        // does nothing else.
                        this._resourceManager.CurrentCulture = new CultureInfo("en-US");
                    }
                    break;
                case "ExitObroLixContainer":
                    {
                        // Hiding the container also clears FoundObroLixItems, so the next opening
                        // starts with an empty result list.
                        this.IsSelviMexStoryContainerVisible = false;
                        this.FoundObroLixItems.Clear();
                    }
                    break;
                case "ExitPELTAVIAChatPanel":
                    {
                        // The "ExitPage" action is sent with this instance's hash code as the
                        // messenger token. Only recipients registered under that same string
                        // receive it.
                        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "ExitPage", }), this.GetHashCode().ToString() ?? "");
                        // A pending NavigationOption is followed once and then cleared, so a later
                        // exit does not repeat the jump.
                        if (!string.IsNullOrEmpty(this.NavigationOption))
                        {
                            await Shell.Current.GoToAsync(this.NavigationOption, true);
                            this.NavigationOption = String.Empty;
                        }
                    }
                    break;
                case "ExitPage":
                    {
                        // In page mode the panel pops one level. Otherwise it is hosted inside a
                        // collection view, which is asked through the "ObroLixCollectionCommand"
                        // channel to close it and is passed this instance.
                        if (this._isPageMode)
                        {
                            // The relative route ".." pops one level off the Shell navigation
                            // stack. NavigationOption is cleared without being followed.
                            await Shell.Current.GoToAsync($"..", true);
                            this.NavigationOption = String.Empty;
                        }
                        else
                        {
                            // After the collection is messaged, a pending NavigationOption is
                            // followed and cleared, the same way as when leaving the chat panel.
                            WeakReferenceMessenger.Default.Send(new MessageData() { Command = "ExitObroLixPanel", Data = this }, "ObroLixCollectionCommand");
                            if (!string.IsNullOrEmpty(this.NavigationOption))
                            {
                                await Shell.Current.GoToAsync(this.NavigationOption, true);
                                this.NavigationOption = String.Empty;
                            }
                        }
                    }
                    break;
                case "NavigatedTo":
                case "OnAppearing":
                    {
                        // IsBusy stays true during the load. It is cleared after the try block,
                        // and because the catch handles the exception, that also happens after a
                        // failure.
                        this.IsBusy = true;
                        try
                        {
                            // Chat events are set up on every NavigatedTo or OnAppearing, before
                            // the IsLoaded check. Only the data loading below is limited to the
                            // first call.
                            this.InitChatEvent(this._currentObroLixDataEntity);
                            // NavigatedTo, OnAppearing, Opened and Loaded share IsLoaded.
                            // Whichever runs first does the full load. After that, NavigatedTo and
                            // OnAppearing load nothing more, while Opened and Loaded only reload
                            // the item data.
                            if (this.IsLoaded == false)
                            {
                                this.IsLoaded = true;

                                // Base rights come from ownership: the owner may edit and manage
                                // friends, and everyone else may do neither.
                                if (this._currentObroLixDataEntity.PartitionKey == GlobalParameters.Instance.UserEntity.RowKey)
                                {
                                    this.EnableObroLixFriendsEdit = true;
                                    this.CanEdit = true;
                                }
                                else
                                {
                                    this.EnableObroLixFriendsEdit = false;
                                    this.CanEdit = false;
                                }

                                // Yielding and waiting half a second lets the page finish
                                // appearing before the item data and its linked items are loaded,
                                // in that order.
                                await Task.Yield();
                                await Task.Delay(500);
                                await this.LoadObroLixData(this._currentObroLixDataEntity);
                                await this.LoadObroLixItems();

                                // For robot items, these rules replace the CanEdit set above. With
                                // AccessControlOwner "U1", user "U1" gets editing and the robot
                                // settings menu, and user "U2" gets neither. With no owner set,
                                // every user gets both.
                                if (this._currentObroLixDataEntity.PartitionKey == "PELTAVIASignageRobot")
                                {
                                    // check owner
                                    if (!string.IsNullOrEmpty(this._currentObroLixDataEntity.AccessControlOwner))
                                    {
                                        if (this._currentObroLixDataEntity.AccessControlOwner == GlobalParameters.Instance.UserEntity.RowKey)
                                        {
                                            this.IsRobotSettingMenuVisible = true;
                                            this.CanEdit = true;
                                        }
                                        else
                                        {
                                            this.IsRobotSettingMenuVisible = false;
                                            this.CanEdit = false;
                                        }
                                    }
                                    else
                                    {
                                        this.IsRobotSettingMenuVisible = true;
                                        this.CanEdit = true;
                                    }

                                    TaskUtilities.FireAndForgetSafeAsync(Task.Run(async () =>
                                    {
                                    }));
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // The exception message is traced and logged under the name "Opened",
                            // the same name the other lifecycle cases use.
                            Trace.WriteLine($"Opened Exception ={ex.Message}");
                            LogHelper.CreateLogWithException("ObroLixManagerViewPanelViewModel", "Opened", ex);
                        }

                        this.IsBusy = false;
                    }
                    break;
                case "Opened":
                    {
                        this.IsBusy = true;
                        try
                        {
                            // The first-time path of Opened loads the item data but not the linked
                            // items or chat events. Later calls reload only the data after half a
                            // second.
                            if (this.IsLoaded == false)
                            {
                                this.IsLoaded = true;

                                if (this._currentObroLixDataEntity.PartitionKey == GlobalParameters.Instance.UserEntity.RowKey)
                                {
                                    this.EnableObroLixFriendsEdit = true;
                                    this.CanEdit = true;
                                }
                                else
                                {
                                    this.EnableObroLixFriendsEdit = false;
                                    this.CanEdit = false;
                                }

                                await Task.Yield();
                                await Task.Delay(500);
                                await this.LoadObroLixData(this._currentObroLixDataEntity);

                                // The robot owner check overrides CanEdit and the settings menu
                                // exactly as in the NavigatedTo case.
                                if (this._currentObroLixDataEntity.PartitionKey == "PELTAVIASignageRobot")
                                {
                                    // check owner
                                    if (!string.IsNullOrEmpty(this._currentObroLixDataEntity.AccessControlOwner))
                                    {
                                        if (this._currentObroLixDataEntity.AccessControlOwner == GlobalParameters.Instance.UserEntity.RowKey)
                                        {
                                            this.IsRobotSettingMenuVisible = true;
                                            this.CanEdit = true;
                                        }
                                        else
                                        {
                                            this.IsRobotSettingMenuVisible = false;
                                            this.CanEdit = false;
                                        }
                                    }
                                    else
                                    {
                                        this.IsRobotSettingMenuVisible = true;
                                        this.CanEdit = true;
                                    }

                                    TaskUtilities.FireAndForgetSafeAsync(Task.Run(async () =>
                                    {
                                    }));
                                }
                            }
                            else
                            {
                                // Later Opened calls refresh only the item data, so changes made
                                // while the panel was closed become visible.
                                await Task.Delay(500);
                                await this.LoadObroLixData(this._currentObroLixDataEntity);
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine($"Opened Exception ={ex.Message}");
                            LogHelper.CreateLogWithException("ObroLixManagerViewPanelViewModel", "Opened", ex);
                        }

                        Trace.WriteLine($"Opened IsLoaded ={this.IsLoaded}");
                        this.IsBusy = false;
                    }
                    break;
                case "Loaded":
                    {
                        this.IsBusy = true;
                        try
                        {
                            // Loaded does the fullest first-time load: item data, linked items,
                            // and the friend list for owners.
                            if (this.IsLoaded == false)
                            {
                                this.IsLoaded = true;

                                if (this._currentObroLixDataEntity.PartitionKey == GlobalParameters.Instance.UserEntity.RowKey)
                                {
                                    this.EnableObroLixFriendsEdit = true;
                                    this.CanEdit = true;
                                }
                                else
                                {
                                    this.EnableObroLixFriendsEdit = false;
                                    this.CanEdit = false;
                                }

                                await Task.Yield();
                                await Task.Delay(500);
                                await this.LoadObroLixData(this._currentObroLixDataEntity);
                                await this.LoadObroLixItems();

                                // EnableObroLixFriendsEdit is set only by ownership. A robot
                                // editor who does not own the item therefore does not get the
                                // friend list loaded.
                                if (this.EnableObroLixFriendsEdit)
                                {
                                    await this.LoadChatFriendItems();
                                }

                                if (this._currentObroLixDataEntity.PartitionKey == "PELTAVIASignageRobot")
                                {
                                    // check owner
                                    if (!string.IsNullOrEmpty(this._currentObroLixDataEntity.AccessControlOwner))
                                    {
                                        if (this._currentObroLixDataEntity.AccessControlOwner == GlobalParameters.Instance.UserEntity.RowKey)
                                        {
                                            this.IsRobotSettingMenuVisible = true;
                                            this.CanEdit = true;
                                        }
                                        else
                                        {
                                            this.IsRobotSettingMenuVisible = false;
                                            this.CanEdit = false;
                                        }
                                    }
                                    else
                                    {
                                        this.IsRobotSettingMenuVisible = true;
                                        this.CanEdit = true;
                                    }

                                    TaskUtilities.FireAndForgetSafeAsync(Task.Run(async () =>
                                    {
                                    }));
                                }
                            }
                            else
                            {
                                // As with Opened, later Loaded calls reload only the item data
                                // after half a second.
                                await Task.Delay(500);
                                await this.LoadObroLixData(this._currentObroLixDataEntity);
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine($"Opened Exception ={ex.Message}");
                            LogHelper.CreateLogWithException("ObroLixManagerViewPanelViewModel", "Opened", ex);
                        }

                        this.IsBusy = false;
                    }
                    break;
                case "EditSelviMex":
                    {
                        // The target is the first selected entry, and it needs a linked Entity.
                        // Only the user whose RowKey equals that entity's PartitionKey may open it
                        // for editing.
                        var curSelviMex = this.ObroLixItems.Where(x => x.IsSelected).FirstOrDefault();
                        if (curSelviMex is not null && (curSelviMex.Entity is not null))
                        {
                            if (GlobalParameters.Instance.UserEntity.RowKey == curSelviMex.Entity.PartitionKey)
                            {
                                ShellShareData data = new ShellShareData() { Guid = curSelviMex.Entity.RowKey, Kind = "OpenSelviMex", Data = curSelviMex.Entity, Option = "//MainTab/ObroLixCollection" };
                                ShellNavigationQueryParameters navitaionParams = new ShellNavigationQueryParameters() { { "CurrentShellShareData", data } };
                                // The relative route pushes the viewer onto the current stack.
                                // Option tells it which route to return to.
                                await Shell.Current.GoToAsync($"SelviMexViewrManager", true, navitaionParams);

                            }
                            else
                            {
                                SystemMessageHelper.ToastMessage("본인이 등록한 엑시북만 편집할 수 있습니다.", CommunityToolkit.Maui.Core.ToastDuration.Short);
                            }
                        }
                    }
                    break;
                case "SelectObroLixChatPanel":
                    {
                        // The chat manager popup is shown on the application's MainPage rather
                        // than on Shell.Current, and its result is not used.
                        RensaTix.Views.Common.ObroLixChatManager popup = new RensaTix.Views.Common.ObroLixChatManager();
                        var result = await Application.Current.MainPage.ShowPopupAsync<bool>(popup);
                        if (result.WasDismissedByTappingOutsideOfPopup || result.Result == false)
                        {

                        }
                        else
                        {
                
                        }
                    }
                    break;
                case "GoPELTAVIAFuelManager":
                    {
                        // The fuel data and the item passed to the fuel manager come from
                        // GlobalParameters, not from this panel's entity. Without fuel data, the
                        // case does nothing.
                        var fuelDataEntity = GlobalParameters.Instance.ObroLixFuelDataEntity;
                        if (fuelDataEntity is not null)
                        {
                            var viewmodel = new RensaTixFuelManagerViewModel(GlobalParameters.Instance.ObroLixEntity, fuelDataEntity);
                            RensaTixFuelManagerPopup popup = new RensaTixFuelManagerPopup(viewmodel);
                            var result = await Shell.Current.ShowPopupAsync<bool>(popup);
                            if (result.WasDismissedByTappingOutsideOfPopup == false && result.Result == true)
                            {
                                if(fuelDataEntity is not null)
                                {
                                    // The gauge is recalculated only after a confirmed close, as
                                    // level divided by capacity times 100, read from the same fuel
                                    // entity instance the popup was given.
                                    this.PELTAVIAFuelGauge = (fuelDataEntity.CurrentLevel / fuelDataEntity.Capacity) * 100;
                                }
                            }                
                        }
                    }
                    break;
                case "GoObroLixSetting":
                    {
                        // The settings editor opens the property view model with no mode argument.
                        // After an "OK" result it rebuilds the panel as EditAirPosting does,
                        // without reloading friends.
                        ObroLixPropertyEditViewModel viewModel = new ObroLixPropertyEditViewModel(this._currentObroLixDataEntity);
                        var propertyManager = new ObroLixPropertyEditManager(viewModel);
                        await Shell.Current.Navigation.PushModalAsync(propertyManager, true);
                        CommonReturnResult editResult = await propertyManager.ResultTask;
                        if (editResult is not null && editResult.Status == "OK")
                        {
                            var tempN = this._currentObroLixDataEntity;
                            var temp = new ObroLixViewModel(tempN, isExpanded: true)
                            { Kind = "MyObjet" };
                            ObroLixViewModel newVM = temp;

                            if (string.IsNullOrEmpty(tempN.CoverImage))
                            {
                                newVM.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, "CO_objet.png");
                            }
                            else
                            {
                                newVM.CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, tempN.CoverImage);
                            }


                            newVM.ObjetNameText = tempN.ObjetName;
                            newVM.TitleText = tempN.Title;
                            newVM.DescriptionText = tempN.Description;
                            newVM.Date = DateTimeFormat.EasyFormat(tempN.RegitserationTimeStamp, DateTimeKind.Local);
                            newVM.ObroLixCode = tempN.ObroLixCode;
                            newVM.ObroLixClassCode = tempN.ObroLixClassCode;
                            newVM.Entity = tempN;

                            this.CurrentObroLixViewModel = newVM;
                        }
                    }
                    break;
                case "ExitSelviMexContainer":
                    {
                        // Closing the book container only hides it. Unlike ExitObroLixContainer,
                        // it does not clear FoundObroLixItems.
                        this.IsSelviMexStoryContainerVisible = false;
                    }
                    break;
                case "GoChatContainer":
                    {
                        // Going to the chat container does nothing beyond hiding the book
                        // container.
                        this.IsSelviMexStoryContainerVisible = false;
                    }
                    break;
                case "GoSelviMexContainer":
                    {
                        // The container is shown before the items load, and the yield and delay
                        // let it appear first. After loading, this instance is sent on the
                        // "RensaTixItemCommand" channel.
                        this.IsSelviMexStoryContainerVisible = true;
                        // The yield and the half-second delay run after the container becomes
                        // visible and before the items load.
                        await Task.Yield();
                        await Task.Delay(500);
                        await this.LoadObroLixItems();
                        MessageData messageData = new MessageData()
                        {
                            Command = "GoSelviMexContainer",
                            Data = this,
                        };
                        WeakReferenceMessenger.Default.Send(messageData, "RensaTixItemCommand");
                    }
                    break;
                // These parameters are listed so that the switch recognizes them, but they do no
                // work. The lifecycle events among them leave IsLoaded and the loaded data
                // unchanged.
                case "ExitChatContainer":
                case "GoPELTAVIAAgentSetting":
                case "MemberObjetMenu":
                case "ManagedObjetMenu":
                case "ReviewCountCommand":
                case "OnDisappearing":
                case "Closed":
                case "Unloaded":
                    break;
            }
        }
    }
}
