/*
 * Turns string command parameters from the robot manager page into Shell navigation, popups and
 * chat-room upkeep. Most route cases pack a ShellShareData under the "CurrentShellShareData" query
 * key and call Shell.GoToAsync. Popup cases await a boolean result. ExitChattingRoom leaves or
 * deletes a room in the cloud tables and then closes any open Shell item for it. OnAppearing
 * prunes ChattingItemViewModelList with _listedFor and _leftAtShow before reloading, and LeftRooms
 * collects the RowKeys of rooms the user has left so that pruning can drop them.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using System.Diagnostics;
using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using CommunityToolkit.Maui.Alerts;
using System;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Extensions;
using RensaTix.Views.Common;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using RensaTix.Models;
using System.Threading.Channels;
using Microsoft.Maui.Controls;

namespace RensaTix.ViewModel
{
    public partial class RensaTixRobotManagerViewModel : ObservableObject
    {
        /// <summary>How many rooms <see cref="LeftRooms"/> held when the tab last showed.</summary>
        private int _leftAtShow;

        /// <summary>
        /// Entry point for the page's navigate command. param is matched by exact string, so null
        /// or an unknown value runs no case and only reaches the trace after the switch. Because
        /// the method is async void, the caller cannot await it, and each case's awaits finish
        /// after the command has returned.
        /// </summary>
        async void OnNavigateCommand(string? param)
        {
            switch (param)
            {
                case "NavigatedFrom":
                    break;
                case "NavigatedTo":
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                    });
                    break;
                case "ExitPage":
                    // The message is sent with this instance's hash code as its token, so only
                    // recipients registered under that same token string receive it. The
                    // "ExitPage" parameter travels inside the CommandParamData.
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = param }), this.GetHashCode().ToString());
                    break;
                case "OnAppearing":
                    // Rows listed for another user, and rooms left since the last show (in the chat tab), go at once.
                    DropRoomsListedForAnother(ChattingItemViewModelList, ref _listedFor);
                    // _leftAtShow is both input and output. DropRoomsLeftSince receives the count
                    // stored at the last show and returns a new count, which is kept for the next
                    // OnAppearing.
                    _leftAtShow = DropRoomsLeftSince(ChattingItemViewModelList, _leftAtShow);
                    // Loading is queued on the main thread and skipped while _isLoggedIn is false,
                    // so a signed-out user keeps the list as pruned above.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (_isLoggedIn)
                            LoadChattingItems();
                    });
                    break;
                case "OnDisappearing":
                    break;
                case "ShowObroLixCode":
                    RensaTixRobotPopup rensaTixRobotPopup = new RensaTixRobotPopup();
                    // The popup's boolean result is awaited. Tapping outside the popup or a false
                    // result ends the case.
                    var resultPopup2 = await Shell.Current.ShowPopupAsync<bool>(rensaTixRobotPopup);

                    if (resultPopup2.WasDismissedByTappingOutsideOfPopup)
                        break;

                    if (!resultPopup2.Result)
                        break;

                    break;

                case "OpenRensaTixObjet":
                    {
                        // Guid carries the RowKey of the objet held in GlobalParameters and Data
                        // carries the entity itself, so the target page gets both under the
                        // CurrentShellShareData key.
                        ShellShareData currentshareData = new ShellShareData()
                        {
                            Guid = DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity.RowKey,
                            Kind = "ObroLix",
                            Data = DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity,
                        };

                        ShellNavigationQueryParameters shellNavigationQueryParameters = new ShellNavigationQueryParameters
                        {
                            { "CurrentShellShareData", currentshareData }
                        };

                        // The route is absolute and animated. The share data is passed as a
                        // query-parameter object rather than encoded in the URI string.
                        await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, shellNavigationQueryParameters);
                    }
                    break;

                // Like ExitChattingRoom below, this case hides the item menu and then works on the
                // first row whose IsSelected is set.
                case "EditChattingRoom":
                    IsChattingRoomItemMenuVisible = false;
                    var found = ChattingItemViewModelList.FirstOrDefault(e => e.IsSelected);
                    if (found == null) break;
                    break;
                case "HelpforLeanOLM":
                    // Opens a popup that shows web content under a fixed title and waits until it
                    // closes.
                    WebContentPopup helpPage = new WebContentPopup("챗엑시 오브제란?",
                        "https://service-info.example/chatservice"
                        );
                    var popupresult = await Shell.Current.ShowPopupAsync<bool>(helpPage);

                    if (popupresult.WasDismissedByTappingOutsideOfPopup)
                        break;

                    if (!popupresult.Result)
                        break;

                    break;
                // Steps: find the selected row, ask the user to confirm, and, if the row has a
                // chat entity, drop it locally and record it in LeftRooms. The creator then
                // deletes the whole room and anyone else removes only their own membership.
                // Finally, any open view of the room is closed.
                case "ExitChattingRoom":
                    IsChattingRoomItemMenuVisible = false;
                    var matchItemViewModel = ChattingItemViewModelList.FirstOrDefault(e => e.IsSelected);
                    if (matchItemViewModel == null)
                        break;

                    // DisplayAlertAsync returns true for the first (accept) button. Declining ends
                    // the case before IsBusy is set, so the busy flag is untouched.
                    var answer = await Shell.Current.DisplayAlertAsync("채팅방 나가기", "채팅방에서 나가시겠습니까?", "예", "아니오");
                    if (!answer)
                        break;

                    // IsBusy is set only after confirmation and cleared after the views are closed
                    // at the end of this case.
                    IsBusy = true;
                    var matchItemDataEntity = matchItemViewModel.CurrentObroLixChatDataEntity;
                    if (matchItemDataEntity != null)
                    {
                        // The list entry is removed whenever the room had a chat entity, whatever
                        // the cloud calls return, and before them, so a tab shown meanwhile does not list it.
                        this.ChattingItemViewModelList.Remove(matchItemViewModel);
                        // The RowKey goes into LeftRooms before the first await, so an OnAppearing
                        // that runs while the cloud calls are pending already drops this room
                        // through DropRoomsLeftSince.
                        LeftRooms.Add(matchItemDataEntity.RowKey);
                        var signedInUser = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                        // The creator check compares the chat entity's ObjetCreatorGuid with the
                        // signed-in user's RowKey. A match deletes the room for every member, and
                        // any other user only removes their own membership row.
                        if (matchItemDataEntity.ObjetCreatorGuid == signedInUser.RowKey)
                        {
                            switch (matchItemViewModel.Kind)
                            {
                                case "RensaTix":
                                    {
                                        // The RensaTix room cannot be deleted even by its creator.
                                        // The item was still removed from the local list above,
                                        // because that removal only depends on the chat
                                        // entity being present.
                                        DravaRen.Helpers.SystemMessageHelper.ToastMessage("RensaTix 채팅방은 삭제할 수 없습니다.");
                                    }
                                    break;

                                case "ObroLix":
                                    {
                                        // Deletion order is messages, then members, then the room
                                        // entity last. Messages hold the room RowKey as their
                                        // partition key, memberships as their row key, so these
                                        // queries find every row of this room. If the loop stops
                                        // partway, the room entity still exists and the delete can
                                        // be run again.
                                        var users = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == matchItemDataEntity.RowKey).ToListAsync();
                                        foreach (var user in users) await ObroLixServiceManager.Instance.DeleteTableDataAsync(user);

                                        // This query has no PartitionKey filter, so it matches
                                        // this room's membership row in every user's partition,
                                        // not only the signed-in user's.
                                        var users2 = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == matchItemViewModel.CurrentObroLixChatDataEntity.RowKey).ToListAsync();
                                        foreach (var user in users2) await ObroLixServiceManager.Instance.DeleteTableDataAsync(user);
                                        // The boolean from deleting the room entity gates the
                                        // group message, the local group removal and the toast.
                                        // When it is false, all three are skipped, yet the list
                                        // entry removed above stays removed.
                                        var result = await ObroLixServiceManager.Instance.DeleteTableDataAsync(matchItemViewModel.CurrentObroLixChatDataEntity);
                                        if (result)
                                        {
                                            // For ObroLix rooms the same objet RowKey is passed
                                            // as both arguments to SendChatUserGroupRemove.
                                            await SendChatUserGroupRemove(matchItemViewModel.CurrentObroLixDataEntity.RowKey, matchItemViewModel.CurrentObroLixDataEntity.RowKey);

                                            this.RemoveObroLixChatDataItemGroup(matchItemViewModel.CurrentObroLixDataEntity.RowKey);

                                            DravaRen.Helpers.SystemMessageHelper.ToastMessage($"[{matchItemViewModel.CurrentObroLixDataEntity.Title}] 채팅방이 삭제되었습니다.");
                                        }
                                    }
                                    break;
                                // Same three-step delete as the ObroLix case. Here the group key
                                // is the SelviMex RowKey with an ".Edit" suffix: RowKey "k1" gives
                                // "k1.Edit" for both the group message and the local group
                                // removal.
                                case "SelviMexEdit":
                                    {
                                        var users = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == matchItemDataEntity.RowKey).ToListAsync();
                                        foreach (var user in users) await ObroLixServiceManager.Instance.DeleteTableDataAsync(user);
                                        var users2 = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == matchItemViewModel.CurrentObroLixChatDataEntity.RowKey).ToListAsync();
                                        foreach (var user in users2) await ObroLixServiceManager.Instance.DeleteTableDataAsync(user);
                                        var result = await ObroLixServiceManager.Instance.DeleteTableDataAsync(matchItemViewModel.CurrentObroLixChatDataEntity);
                                        if (result)
                                        {
                                            // The first argument is the plain SelviMex RowKey and
                                            // the second is the suffixed key, so edit rooms use
                                            // two different values where the other kinds repeat
                                            // one.
                                            await SendChatUserGroupRemove(matchItemViewModel.CurrentSelviMexDataEntity.RowKey, $"{matchItemViewModel.CurrentSelviMexDataEntity.RowKey}.Edit");

                                            this.RemoveObroLixChatDataItemGroup($"{matchItemViewModel.CurrentSelviMexDataEntity.RowKey}.Edit");
                                            DravaRen.Helpers.SystemMessageHelper.ToastMessage($"[{matchItemViewModel.CurrentSelviMexDataEntity.TitleText}] 채팅방이 삭제되었습니다.");
                                        }
                                    }
                                    break;
                                // Same three-step delete again. The group key is the SelviMex
                                // RowKey without a suffix, which keeps it apart from the edit room
                                // of the same story.
                                case "SelviMex":
                                    {
                                        var users = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == matchItemDataEntity.RowKey).ToListAsync();
                                        foreach (var user in users) await ObroLixServiceManager.Instance.DeleteTableDataAsync(user);
                                        var users2 = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == matchItemViewModel.CurrentObroLixChatDataEntity.RowKey).ToListAsync();
                                        foreach (var user in users2) await ObroLixServiceManager.Instance.DeleteTableDataAsync(user);
                                        var result = await ObroLixServiceManager.Instance.DeleteTableDataAsync(matchItemViewModel.CurrentObroLixChatDataEntity);
                                        if (result)
                                        {
                                            await SendChatUserGroupRemove(matchItemViewModel.CurrentSelviMexDataEntity.RowKey, matchItemViewModel.CurrentSelviMexDataEntity.RowKey);

                                            // ?? string.Empty passes an empty key to the local
                                            // group removal when the RowKey is null.
                                            this.RemoveObroLixChatDataItemGroup(matchItemViewModel.CurrentSelviMexDataEntity.RowKey??string.Empty);
                                            DravaRen.Helpers.SystemMessageHelper.ToastMessage($"[{matchItemViewModel.CurrentSelviMexDataEntity.TitleText}] 채팅방이 삭제되었습니다.");
                                        }
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // A non-creator only removes their own membership. The lookup takes
                            // PartitionKey as the user's RowKey and RowKey as the room's RowKey.
                            // When no row is found, nothing changes in the cloud and no toast
                            // shows, but the local list entry is already gone.
                            switch (matchItemViewModel.Kind)
                            {
                                // Unlike the creator branch, which only shows a toast for RensaTix
                                // rooms, a non-creator can leave a RensaTix room here.
                                case "RensaTix":
                                    {
                                        var result1 = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatUserDataEntity>(e => e.PartitionKey == DravaRen.Helpers.GlobalParameters.Instance.UserEntity.RowKey && e.RowKey == matchItemViewModel.CurrentObroLixChatDataEntity.RowKey);
                                        if (result1 != null)
                                        {
                                            await ObroLixServiceManager.Instance.DeleteTableDataAsync(result1);
                                            // RensaTix and ObroLix rooms both use the objet RowKey
                                            // as the group key, passed as both arguments.
                                            await SendChatUserGroupRemove(matchItemViewModel.CurrentObroLixDataEntity.RowKey, matchItemViewModel.CurrentObroLixDataEntity.RowKey);

                                            this.RemoveObroLixChatDataItemGroup(matchItemViewModel.CurrentObroLixDataEntity.RowKey??string.Empty);
                                            DravaRen.Helpers.SystemMessageHelper.ToastMessage($"[{matchItemViewModel.CurrentObroLixDataEntity.Title}] 채팅방에서 나왔습니다.");
                                        }
                                    }
                                    break;
                                // Same membership removal as RensaTix, with the group keyed by the
                                // objet RowKey.
                                case "ObroLix":
                                    {
                                        var result1 = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatUserDataEntity>(e => e.PartitionKey == DravaRen.Helpers.GlobalParameters.Instance.UserEntity.RowKey && e.RowKey == matchItemViewModel.CurrentObroLixChatDataEntity.RowKey);
                                        if (result1 != null)
                                        {
                                            await ObroLixServiceManager.Instance.DeleteTableDataAsync(result1);
                                            await SendChatUserGroupRemove(matchItemViewModel.CurrentObroLixDataEntity.RowKey, matchItemViewModel.CurrentObroLixDataEntity.RowKey);

                                            this.RemoveObroLixChatDataItemGroup(matchItemViewModel.CurrentObroLixDataEntity.RowKey??string.Empty);
                                            DravaRen.Helpers.SystemMessageHelper.ToastMessage($"[{matchItemViewModel.CurrentObroLixDataEntity.Title}] 채팅방에서 나왔습니다.");
                                        }
                                    }
                                    break;
                                // Membership removal for an edit room. The group and local key
                                // carry the ".Edit" suffix, matching the creator case for this
                                // kind.
                                case "SelviMexEdit":
                                    {
                                        var result1 = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatUserDataEntity>(e => e.PartitionKey == DravaRen.Helpers.GlobalParameters.Instance.UserEntity.RowKey && e.RowKey == matchItemViewModel.CurrentObroLixChatDataEntity.RowKey);
                                        if (result1 != null)
                                        {
                                            await ObroLixServiceManager.Instance.DeleteTableDataAsync(result1);
                                            await SendChatUserGroupRemove(matchItemViewModel.CurrentSelviMexDataEntity.RowKey, $"{matchItemViewModel.CurrentSelviMexDataEntity.RowKey}.Edit");

                                            this.RemoveObroLixChatDataItemGroup($"{matchItemViewModel.CurrentSelviMexDataEntity.RowKey}.Edit");
                                            DravaRen.Helpers.SystemMessageHelper.ToastMessage($"[{matchItemViewModel.CurrentSelviMexDataEntity.TitleText}] 채팅방에서 나왔습니다.");
                                        }
                                    }
                                    break;
                                // Membership removal for a plain SelviMex room, keyed by the story
                                // RowKey without a suffix.
                                case "SelviMex":
                                    {
                                        var result1 = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatUserDataEntity>(e => e.PartitionKey == DravaRen.Helpers.GlobalParameters.Instance.UserEntity.RowKey && e.RowKey == matchItemViewModel.CurrentObroLixChatDataEntity.RowKey);
                                        if (result1 != null)
                                        {
                                            await ObroLixServiceManager.Instance.DeleteTableDataAsync(result1);
                                            await SendChatUserGroupRemove(matchItemViewModel.CurrentSelviMexDataEntity.RowKey, matchItemViewModel.CurrentSelviMexDataEntity.RowKey);

                                            this.RemoveObroLixChatDataItemGroup(matchItemViewModel.CurrentSelviMexDataEntity.RowKey??string.Empty);
                                            DravaRen.Helpers.SystemMessageHelper.ToastMessage($"[{matchItemViewModel.CurrentSelviMexDataEntity.TitleText}] 채팅방에서 나왔습니다.");
                                        }
                                    }
                                    break;
                            }
                        }

                        // Recorded again after the cloud calls, for a load begun during them (it may have read the membership).
                        LeftRooms.Add(matchItemDataEntity.RowKey);
                    }

                    // After leaving or deleting, any open Shell item showing this room is closed.
                    // The match is on the view model's entity RowKey equal to the room's objet or story RowKey, and
                    // only the first match is removed. RensaTix rooms have no separate view to
                    // close.
                    switch (matchItemViewModel.Kind) 
                    {
                        case "RensaTix":
                            {

                                break;
                            }
                        case "ObroLix":
                            {
                                // This step sits outside the chat-entity check, so it runs even
                                // when the selected row had no chat entity. A Shell item matches
                                // only when both the view type and its ViewModel type fit and the
                                // RowKeys are equal.
                                var viewItemToRemove = Shell.Current.Items.FirstOrDefault(
                                    e => 
                                    e is ObroLixSplitView viewT
                                    && viewT.ViewModel is RensaTixObjetViewModel viewModel
                                    && viewModel.ObroLixEntity.RowKey == matchItemViewModel.CurrentObroLixDataEntity.RowKey
                                    );
                                if (viewItemToRemove != null) Shell.Current.Items.Remove(viewItemToRemove);
                             }
                            break;
                        case "SelviMexEdit":
                            {
                                // Edit rooms match SelviMexEditView. Plain SelviMex rooms below
                                // match SelviMexEditReadView. Both compare the view model's
                                // SelviMexEditEntity RowKey with the row's story RowKey.
                                var viewItemToRemove = Shell.Current.Items.FirstOrDefault(
                                    e =>
                                    e is SelviMexEditView viewT
                                    && viewT.ViewModel is SelviMexEditViewModel viewModel
                                    && viewModel.SelviMexEditEntity.RowKey == matchItemViewModel.CurrentSelviMexDataEntity.RowKey
                                    );
                                if (viewItemToRemove != null) Shell.Current.Items.Remove(viewItemToRemove);
                            }
                            break;
                        case "SelviMex":
                            {
                                var viewItemToRemove = Shell.Current.Items.FirstOrDefault(
                                    e => 
                                    e is SelviMexEditReadView viewT
                                    && viewT.ViewModel is SelviMexEditViewModel viewModel
                                    && viewModel.SelviMexEditEntity.RowKey == matchItemViewModel.CurrentSelviMexDataEntity.RowKey
                                    );
                                if (viewItemToRemove != null) Shell.Current.Items.Remove(viewItemToRemove);
                             }
                            break;
                    }


                    // This is reached only after the user confirmed, because declining or having
                    // no selected row breaks out earlier.
                    this.IsBusy = false;
                    break;

                case "GoPELTAVIAMessageBox":
                    // The unread count and its text are cleared before the route change is
                    // awaited, so the badge resets as soon as the command runs.
                    this.PELTAVIAMessageCount = 0;
                    this.PELTAVIAMessageCountText = null;
                    await Shell.Current.GoToAsync("//PELTAVIAMessage", true);
                    break;
                case "GoMyFriends":
                    {
                        // Each opening builds a new friends-manager view model and awaits the
                        // popup's boolean result. Either early exit simply ends the case.
                        MyRensaTixFriendsManagerPopup myRensaTixFriendsManagerPopup = new MyRensaTixFriendsManagerPopup(new RensaTixObjetFriendsManagerViewModel());
                        var resultPopup1 = await Shell.Current.ShowPopupAsync<bool>(myRensaTixFriendsManagerPopup, new PopupOptions());

                        if (resultPopup1.WasDismissedByTappingOutsideOfPopup)
                            break;

                        if (!resultPopup1.Result)
                            break;
                    }
                    break;
                case "GoUserInfo":
                    {
                        await Shell.Current.GoToAsync("//MyData", true);
                    }
                    break;
                case "GoMenu":
                    RensaTixSettingPage rensaTixSettingPage2 = new RensaTixSettingPage();
                    // The settings page is pushed modally on the Shell's navigation stack instead
                    // of being reached by a route like the other targets.
                    await Shell.Current.Navigation.PushModalAsync(rensaTixSettingPage2);
                    break;
                case "GoPELTAVIAFuelManager":
                    // Fuel management opens only when GlobalParameters holds a fuel entity.
                    // Without one, the case does nothing.
                    var entity = DravaRen.Helpers.GlobalParameters.Instance.ObroLixFuelDataEntity;

                    if (entity != null)
                    {
                        RensaTixFuelManagerViewModel rensaTixFuelManagerViewModel = new RensaTixFuelManagerViewModel(DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity, entity);
                        RensaTixFuelManagerPopup rensaTixFuelManagerPopup = new RensaTixFuelManagerPopup(rensaTixFuelManagerViewModel);
                        var resultPopup3 = await Shell.Current.ShowPopupAsync<bool>(rensaTixFuelManagerPopup);
                        // The gauge is recalculated only when the popup closes with a true result,
                        // not when it is dismissed by tapping outside.
                        if (resultPopup3.WasDismissedByTappingOutsideOfPopup == false
                            && resultPopup3.Result == true)
                        {
                            if (entity != null)
                            {
                                // Converts the fuel level to a percentage, for example
                                // CurrentLevel 30 with Capacity 120 gives 25. Both are
                                // doubles, so a Capacity of 0 gives Infinity or NaN instead of
                                // throwing.
                                this.PeltaViaFuelGauge = entity.CurrentLevel / entity.Capacity * 100;
                            }
                        }
                    }
                    break;
                case "QueryObjetIndex":
                    {
                        // Command-kind share data tells the RensaTix page which action to run.
                        // Param selects it, here the objet index query.
                        ShellShareData currentshareData = new ShellShareData()
                        {
                            Kind = "Command",
                            Param = "QueryObjetIndex",
                        };

                        // Like SelectObroLixChatPanel below, this goes to the //RensaTix route
                        // with Command-kind share data, and the page acts on Param.
                        ShellNavigationQueryParameters shellNavigationQueryParameters = new ShellNavigationQueryParameters
                        {
                            { "CurrentShellShareData", currentshareData }
                        };

                        await Shell.Current.GoToAsync("//RensaTix", true, shellNavigationQueryParameters);
                    }
                    break;
                case "SelectObroLixChatPanel":
                    {
                        // Same route as QueryObjetIndex. The user's own objet goes as Data, so the page's chat
                        // becomes the user's assistant again (after another objet was opened there) and shows its panel.
                        // Tapped while the sign-in still sets up the user's objet, the tap waits for it (not the
                        // objet of a user signed out before, which the sign-in replaces) while the robot tab shows;
                        // if the app leaves it while the tap waits (for the sign-in page), the tap is dropped.
                        static bool HoldsUsersObjet() => DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity != null && DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity.PartitionKey == DravaRen.Helpers.GlobalParameters.Instance.UserEntity?.RowKey;
                        // left starts true when the current route is not the robot tab, and also
                        // when CurrentState is null, because the null result differs from the
                        // route string. HoldsUsersObjet is true only when the objet's PartitionKey
                        // equals the user's RowKey, so a null UserEntity keeps it false.
                        var left = Shell.Current.CurrentState?.Location.OriginalString != "//MainTab/RensaTixRobotManager";
                        // The handler ORs in each later navigation, so once left becomes true it
                        // stays true, even if the app returns to the robot tab before the wait
                        // ends.
                        EventHandler<ShellNavigatedEventArgs> leaving = (s, e) => left |= e.Current.Location.OriginalString != "//MainTab/RensaTixRobotManager";
                        // The handler is attached only for the duration of the wait and detached
                        // straight after it, whichever way the wait ends.
                        Shell.Current.Navigated += leaving;
                        // Polls every 100 ms with no time limit. The loop ends only when the
                        // user's objet is held or a navigation away from the tab is seen.
                        while (!HoldsUsersObjet() && !left)
                            await Task.Delay(100);
                        Shell.Current.Navigated -= leaving;
                        // A navigation away during the wait drops the tap without navigating.
                        if (left)
                            break;
                        // Param "RensaTixObjet" tells the page to switch its chat to the objet in
                        // Data. By this point that objet is the one whose PartitionKey matches the
                        // signed-in user.
                        ShellShareData currentshareData = new ShellShareData()
                        {
                            Kind = "Command",
                            Param = "RensaTixObjet",
                            Data = DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity,
                        };

                        ShellNavigationQueryParameters shellNavigationQueryParameters = new ShellNavigationQueryParameters
                        {
                            { "CurrentShellShareData", currentshareData }
                        };

                        await Shell.Current.GoToAsync("//RensaTix", true, shellNavigationQueryParameters);
                    }
                    break;
            }
            // Runs after the switch for every param, including null and unknown values, unless a
            // case throws first.
            Trace.WriteLine($"NavigateCommand = {param}");
        }
    }
}
