/*
 * Manages the list of collaborators for one SelviMex book and adds or removes them.
 * NavigateCommand handles page actions. "Opened" loads the book's SelviMexUserDataEntity rows and
 * matches each one to a platform user row. "AddMyFriends" and "DeletePELTAVIAUser" save or delete
 * rows and keep CollabPELTAVIAUserltems in step with them. "Save" and "ExitPage" are passed on to
 * the view as messages. ContentItemCommand is handed to every list item and keeps at most one of
 * them selected, and GetSelectedCollabAXIuserViewModel and the delete action read that selection.
 */
using RensaTix.Helpers;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using DravaRen.Helpers;
using RensaTix.Views.Common;

// The signed-in user's identity is the platform user row GlobalParameters keeps.
using UserIdentity = VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity;
namespace RensaTix.ViewModel;

public class SelviMexCollabUsersManagerViewModel : ObservableObject 
{
    /// <summary>
    /// The book whose RowKey is the partition key of its collaborator rows, both when they are
    /// queried and when they are created.
    /// </summary>
    SelviMexDataEntity? _bookentity;
    /// <summary>
    /// Returns the first item whose IsSelected is true, or null when nothing is selected; the
    /// Select action keeps at most one item selected.
    /// </summary>
    public CollabAXIuserViewModel? GetSelectedCollabAXIuserViewModel()
    {
        CollabAXIuserViewModel? findone = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected == true);
        if (findone != null)
        {
            return findone;
        }
        return null;
    }
    /// <summary>
    /// InitPage builds both commands and the collection, so the instance must not be used before
    /// this constructor returns.
    /// </summary>
    public SelviMexCollabUsersManagerViewModel(SelviMexDataEntity bookentity)
    {
        _bookentity = bookentity;
        InitPage();
    }
    public ICommand NavigateCommand { get; set; }
    public ICommand ContentItemCommand { get; set; }
    void InitPage()
    {
        NavigateCommand = new Command<string>(async param =>
        {
            switch (param)
            {
                // Rebuilds the list from storage each time the page opens, so items added or
                // removed elsewhere show up after a reload.
                case "Opened":
                    ///페이지로드시 시작하는 코드...
                    CollabPELTAVIAUserltems.Clear();

                    ObroLixServiceManager service = ObroLixServiceManager.Instance;
                    // Loads every collaborator row stored under this book's RowKey.
                    var results = await service.GetTableDataAsync<SelviMexUserDataEntity>(e => e.PartitionKey == _bookentity.RowKey).ToListAsync();

                    foreach (SelviMexUserDataEntity item in results)
                    {
                        Trace.WriteLine("RowKey = " + item.RowKey);
                        // Only these columns are requested from the user table, so other
                        // properties of the returned entity may be left unfilled.
                        string[] selectproperties = { "RowKey", nameof(item.PartitionKey), nameof(CollabAXIuserViewModel.UserName), nameof(CollabAXIuserViewModel.UserPhotoThumbnail), "UserID" };
                        // The collaborator row's RowKey is used as the platform user's RowKey. A
                        // row with no matching user is skipped and does not appear in the list.
                        PELTAVIAPlatformUserSignInItemEntity? userentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == item.RowKey, selectproperties);
                        if (userentity != null)
                        {
                            CollabAXIuserViewModel newcollabuser = new CollabAXIuserViewModel(item);
                            newcollabuser.Command = ContentItemCommand;
                            newcollabuser.UserName = userentity.UserName;
                            ImageSource usersnaplicons = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(userentity.RowKey);
                            newcollabuser.UserImage = usersnaplicons;
                            newcollabuser.Date = DateTimeFormat.EasyFormat(item.RegisterationDate, DateTimeKind.Utc);
                            newcollabuser.Guid = item.RowKey;
                            newcollabuser.CurrentSelviMexUserDataEntity = item;
                            newcollabuser.UserEntity = userentity;
                            CollabPELTAVIAUserltems.Add(newcollabuser);
                        }
                    }
                    break;
                // Shows the friend picker popup and adds each picked user as an Editor on this
                // book.
                case "AddMyFriends":

                    RensaTixObjetFriendsManagerViewModel vm = new RensaTixObjetFriendsManagerViewModel();

                    RensaTixObjetFriendsManager popup = new RensaTixObjetFriendsManager(vm);

                    IPopupResult<bool> result = await Application.Current.MainPage.ShowPopupAsync<bool>(popup) ;

                    // Tapping outside the popup or closing it with false ends the action with no
                    // change.
                    if (result.WasDismissedByTappingOutsideOfPopup || result.Result == false)
                        return;

                    List<CollabAXIuserViewModel>? selectedusers = vm.SelectedCollabPELTAVIAUserltemsList;
                    if (selectedusers != null) //for collaboration
                    {
                        if(selectedusers.Count > 0)
                        {
                            UserIdentity user = GlobalParameters.Instance.UserEntity;
                            foreach (CollabAXIuserViewModel item in selectedusers)
                            {
                                // A duplicate is found by comparing each item's stored row key
                                // with the picked user's Guid. A user already on the list only
                                // gets a toast and is not saved again.
                                CollabAXIuserViewModel? collabuser = CollabPELTAVIAUserltems.FirstOrDefault(s => s.CurrentSelviMexUserDataEntity?.RowKey == item.Guid);
                                if (collabuser != null)
                                {
                                    //이미 추가됨
                                    SystemMessageHelper.ToastMessage(item.UserName + "님은 이미 추가된 사용자입니다.", ToastDuration.Short, 14);
                                    continue;
                                }

                                // The new row is built from the user's Guid and the book's RowKey,
                                // and it grants the "Editor" role with "SelviMexEdit" rights.
                                SelviMexUserDataEntity entity = new SelviMexUserDataEntity(item.Guid, _bookentity.RowKey)
                                {
                                    UserKind = "PELTAVIAPlatformUser",
                                    Status = "Active",
                                    Role = "Editor",
                                    RootAuthroity = "SelviMexEdit"
                                };
                                // The list item is built only after the save succeeds, so a failed
                                // save leaves the list as it was.
                                bool success = await ObroLixServiceManager.Instance.SaveSelviMexUserDataEntityAsync(entity);
                                if(success)
                                {
                                    Trace.WriteLine("AddPELTAVIAUser : " + item.UserName + " - " + item.UserName);
                                    string[] selectproperties = { "RowKey", nameof(item.PartitionKey), nameof(CollabAXIuserViewModel.UserName), nameof(CollabAXIuserViewModel.UserPhotoThumbnail), "UserID" };
                                    //협업에 사용자 추가
                                    PELTAVIAPlatformUserSignInItemEntity? collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == entity.RowKey, selectproperties);
                                    if (collabUserEntity != null)
                                    {
                                        CollabAXIuserViewModel newcollabuser = new CollabAXIuserViewModel(entity);
                                        newcollabuser.Guid = entity.RowKey;
                                        newcollabuser.Command = ContentItemCommand;
                                        newcollabuser.UserName = collabUserEntity.UserName;
                                        ImageSource usersnaplicons = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity.RowKey);
                                        newcollabuser.UserImage = usersnaplicons;
                                        newcollabuser.Date = DateTimeFormat.EasyFormat(entity.RegisterationDate, DateTimeKind.Utc);
                                        newcollabuser.CurrentSelviMexUserDataEntity = entity;
                                        CollabPELTAVIAUserltems.Add(newcollabuser);

                                        //메시지보내기
                                        _ = Task.Run(async () =>
                                        {
                                            await PELTAVIAMessagingHelper.Instance.SendSimpleMessageAsync("UserMessage", "Received",
                                                "PELTAVIAPlatformUser", collabUserEntity.RowKey,
                                                collabUserEntity.UserName + "님을 엑시북 협업자로 추가하였습니다.",
                                                "엑시북 '" + _bookentity.TitleText + "'에 협업자로 추가되었습니다. 엑시북 편집 권한이 부여되었습니다.", "Text",
                                                "SelviMex", _bookentity.RowKey);
                                        });
                                    }
                                }
                            }
                        }
                    }


                    break;
                // Deletes the currently selected collaborator after the user confirms, and removes
                // the item from the list only when the storage delete succeeds.
                case "DeletePELTAVIAUser":
                    //선택한 SelviMexuser Entity 삭제하기...
                    CollabAXIuserViewModel? findselecteduser = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected == true);

                    // When nothing is selected, the action does nothing and shows no prompt.
                    if (findselecteduser != null)
                    {
                        bool answer = await Shell.Current.DisplayAlertAsync("알림", findselecteduser.UserName + " 사용자를 삭제하시겠습니까?", "예", "아니오");
                        if (answer == true)
                        {
                            // Items built in this page always have CurrentSelviMexUserDataEntity
                            // set, which is what the null-forgiving operator relies on.
                            bool success = await ObroLixServiceManager.Instance.DeleteSelviMexUserDataEntityAsync(findselecteduser.CurrentSelviMexUserDataEntity!);
                            if (success)
                            {
                                CollabPELTAVIAUserltems.Remove(findselecteduser);
                                Trace.WriteLine("DeletePELTAVIAUser : " + findselecteduser.UserName + " - " + findselecteduser.UserName);
                            }
                        }
                    }

                    break;
                // The view model does not save anything itself here; the message is sent under
                // this instance's hash-code token, so only a receiver registered with that same
                // token string gets it.
                case "Save":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "Save" }), this.GetHashCode().ToString());
                    break;

                // Closing the page is also left to the view, through the same token as "Save".
                case "ExitPage":
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "ExitPage" }), this.GetHashCode().ToString());
                    break;
                default:
                    break;
            }
        }, arg => true) ;
        // Each list item carries this command and sends its own Guid in CommandParamData when it
        // is tapped.
        ContentItemCommand = new Command<CommandParamData>(async param =>
        {
            switch (param.CommandParam)
            {
                // Sets IsSelected on the item whose Guid matches and clears it on every other
                // item. For example, tapping B when A is selected leaves only B selected. If no
                // Guid matches, every item ends up deselected.
                case "Select":
                    foreach (CollabAXIuserViewModel item in CollabPELTAVIAUserltems)
                    {
                        Trace.WriteLine("CollabAXIuserViewModel Try Selected : " + item.Guid + " => " + param.Guid);
                        if (item.Guid == param.Guid)
                        {
                            item.IsSelected = true;
                        }
                        else
                        {
                            item.IsSelected = false;
                        }
                    }
                    // This second lookup only writes the chosen Guid to the trace.
                    CollabAXIuserViewModel? collabuser = CollabPELTAVIAUserltems.FirstOrDefault(e => e.Guid == param.Guid);
                    if(collabuser != null)
                    {
                        Trace.WriteLine("CollabAXIuserViewModel Selected : " + collabuser.Guid);
                    }
                        

                    break;
            }

        }, arg =>
        {
            return true;
        });

        // The collection is created after both commands, which is safe because their handlers read
        // the property only when they run.
        CollabPELTAVIAUserltems = new ObservableCollection<CollabAXIuserViewModel>();
    }
    public ObservableCollection<CollabAXIuserViewModel> CollabPELTAVIAUserltems { get; set; }



}
