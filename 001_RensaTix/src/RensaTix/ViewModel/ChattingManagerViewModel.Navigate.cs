/*
 * Dispatches the chat manager's navigation command by a string parameter. Most cases move the
 * Shell to an absolute route, show a popup or push a modal page, and pass a ShellShareData object
 * under the query key "CurrentShellShareData" where the target route needs context. The appearing
 * cases prune the room list through static helpers on RensaTixRobotManagerViewModel, using its
 * shared LeftRooms record and this class's _listedFor and _leftAtShow fields, and then start a
 * reload. Leaving a room first removes it from the list. If the signed-in user created the room,
 * it is then deleted from the table service; otherwise only that user's membership row is deleted.
 * The room's Shell item is then dropped and the preloaded data is saved.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Alerts;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using FFImageLoading;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Newtonsoft.Json;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using RestSharp;
using Syncfusion.Maui.Toolkit.Carousel;
using Syncfusion.Maui.Toolkit.PopupLayout;
using RensaTix.Helpers;
using RensaTix.Models;
using RensaTix.Views;
using RensaTix.Views.Common;
using DravaRen.Helpers;

namespace RensaTix.ViewModel
{
    public partial class ChattingManagerViewModel : ObservableObject
    {
        /// <summary>
        /// The RelayCommand generator exposes this as NavigateCommand, which awaits the returned
        /// task. Each case finishes its awaited work before the trace line at the end runs.
        /// </summary>
        [RelayCommand]
        private async Task Navigate(string param)
        {
            // Matching is exact and case-sensitive. A null or unknown parameter matches no case
            // and only reaches the trace line at the end.
            switch (param)
            {
                case "GoPELTAVIAMessageBox":
                    // The unread count and its text are cleared before the navigation starts, so
                    // the badge is already empty even if GoToAsync throws.
                    PELTAVIAMessageCount = 0;
                    PELTAVIAMessageCountText = null;
                    // The leading "//" makes this an absolute Shell route, which switches to that
                    // item rather than pushing a page onto the current stack.
                    await Shell.Current.GoToAsync("//PELTAVIAMessage");
                    break;
                case "GoUserInfo":
                    await Shell.Current.GoToAsync("//MyData");
                    break;
                case "ShowObroLixCode":
                    {
                        var ChattingRoomCode = new RensaTixRobotPopup();
                        // The popup's bool result is awaited but not read. The case only waits for
                        // the popup to close before the break.
                        await Shell.Current.ShowPopupAsync<bool>(ChattingRoomCode);
                    }

                    break;
                case "OpenRensaTixObjet":
                    {
                        // The objet entity goes in as Data, and its RowKey goes in as Guid. The
                        // object travels under the query key CurrentShellShareData, the same key
                        // the QueryObjetIndex and SelectObroLixChatPanel cases use.
                        var shell = new ShellShareData()
                        {
                            Guid = GlobalParameters.Instance.ObroLixEntity.RowKey,
                            Kind = "ObroLix",
                            Data = GlobalParameters.Instance.ObroLixEntity,
                        };

                        var shellState = new Microsoft.Maui.Controls.ShellNavigationQueryParameters();
                        shellState.Add("CurrentShellShareData", shell);

                        // The true argument animates the move to the ObroLixCollection item under
                        // MainTab, and the query parameters carry the share object.
                        await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, shellState);
                    }
                    break;
                // Both events share one body. Either a page appearing or a Shell navigation
                // arriving prunes the list and starts a reload.
                case "OnAppearing":
                case "NavigatedTo":
                    // Rows listed for another user, and rooms left since the last show (in the robot tab), go at once.
                    RensaTixRobotManagerViewModel.DropRoomsListedForAnother(ChattingItemViewModelList, ref _listedFor);
                    // The helper updates _listedFor through ref, but it replaces _leftAtShow
                    // through its return value. Both fields carry state from this show to the next
                    // one.
                    _leftAtShow = RensaTixRobotManagerViewModel.DropRoomsLeftSince(ChattingItemViewModelList, _leftAtShow);
                    // The load is handed on, not awaited (as the robot tab's show): a show while it runs is not skipped.
                    LoadChattingItems();
                    break;
                case "ExitChattingRoom":
                    // The item menu is hidden at once, whether or not a room is selected and
                    // whether or not the user confirms.
                    IsChattingRoomItemMenuVisible = false;
                    // Only the first selected item is acted on. With none selected, the case ends
                    // without any prompt.
                    var found = ChattingItemViewModelList.FirstOrDefault(e => e.IsSelected);

                    if (found != null)
                    {
                        // The alert returns true only for the "예" button. Any other answer leaves
                        // the list, the remote data and IsBusy untouched.
                        if (await Shell.Current.DisplayAlertAsync("채팅방 나가기", "채팅방에서 나가시겠습니까?", "예", "아니오"))
                        {
                            // IsBusy is set only after confirmation. It is cleared after the
                            // try/catch, so it is reset even when a remote call throws, because
                            // the catch does not rethrow.
                            IsBusy = true;

                            try
                            {
                                // With no room entity, there is no local removal, no LeftRooms
                                // record and no remote call. Only the Shell item removal and
                                // SavePreLoadingData below still run.
                                var entity = found.CurrentObroLixChatDataEntity;

                                if (entity != null)
                                {
                                    // The item leaves the visible list whenever the room entity
                                    // was present, whichever branch runs and whether or not the
                                    // remote deletes succeed, and before them, so a tab shown
                                    // meanwhile does not list it.
                                    ChattingItemViewModelList.Remove(found);
                                    // The room key goes into the static LeftRooms shared with
                                    // RensaTixRobotManagerViewModel before any remote call, so it
                                    // is recorded even if a later call throws.
                                    RensaTixRobotManagerViewModel.LeftRooms.Add(entity.RowKey);
                                    // The signed-in user is read once here. Its RowKey decides
                                    // which branch runs and later forms the PartitionKey of this
                                    // user's own membership row.
                                    var signedInUser = GlobalParameters.Instance.UserEntity;

                                    // A user whose RowKey matches the room's ObjetCreatorGuid
                                    // deletes the whole room for everyone. Any other user only
                                    // removes their own membership.
                                    if (entity.ObjetCreatorGuid == signedInUser.RowKey)
                                    {
                                        // A Kind that matches none of these cases makes no remote
                                        // call, although the item has already left the local list.
                                        switch (found.Kind)
                                        {
                                            case "SelviMexEdit":
                                            {
                                                // The query takes every message row whose
                                                // PartitionKey is the room's RowKey. The rows are
                                                // deleted one at a time, and each delete is awaited
                                                // before the next.
                                                var items = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == entity.RowKey).ToListAsync();
                                                foreach (var chatItem in items)
                                                {
                                                    await ObroLixServiceManager.Instance.DeleteTableDataAsync<ObroLixChatItemDataEntity>(chatItem);
                                                }

                                                // Membership rows are matched only by RowKey equal
                                                // to the room key, across every partition, so every
                                                // member's row is removed, not just the creator's.
                                                var chatUserList = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == found.CurrentObroLixChatDataEntity.RowKey).ToListAsync();

                                                foreach (var chatUserData in chatUserList)
                                                {
                                                    await ObroLixServiceManager.Instance.DeleteTableDataAsync<ObroLixChatUserDataEntity>(chatUserData);
                                                }

                                                // The group notice, the local group removal and the
                                                // toast follow only when deleting the room entity
                                                // reports success. The message and membership
                                                // deletes above are not checked.
                                                if (await ObroLixServiceManager.Instance.DeleteTableDataAsync<ObroLixChatDataEntity>(found.CurrentObroLixChatDataEntity))
                                                {
                                                    // Edit rooms pass the story key with ".Edit" as the
                                                    // second argument and as the local group name, while
                                                    // the first argument stays the bare story key.
                                                    await SendChatUserGroupRemove(found.CurrentSelviMexDataEntity.RowKey, found.CurrentSelviMexDataEntity.RowKey + ".Edit");
                                                    RemoveObroLixChatDataItemGroup(found.CurrentSelviMexDataEntity.RowKey + ".Edit");

                                                    // The toast shows the story's TitleText in brackets
                                                    // for the long toast duration. The third argument,
                                                    // 14, is passed as it stands.
                                                    SystemMessageHelper.ToastMessage("[" + found.CurrentSelviMexDataEntity.TitleText + "] 채팅방이 삭제되었습니다.", ToastDuration.Long, 14);
                                                }
                                            }

                                                break;
                                            case "SelviMex":
                                            {
                                                // This is the same three-step delete as for an edit
                                                // room, but the group name here is the bare story
                                                // key with no suffix.
                                                var items = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == entity.RowKey).ToListAsync();
                                                foreach (var chatItem in items)
                                                {
                                                    await ObroLixServiceManager.Instance.DeleteTableDataAsync<ObroLixChatItemDataEntity>(chatItem);
                                                }

                                                var chatUserList = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == found.CurrentObroLixChatDataEntity.RowKey).ToListAsync();

                                                foreach (var chatUserData in chatUserList)
                                                {
                                                    await ObroLixServiceManager.Instance.DeleteTableDataAsync<ObroLixChatUserDataEntity>(chatUserData);
                                                }

                                                if (await ObroLixServiceManager.Instance.DeleteTableDataAsync<ObroLixChatDataEntity>(found.CurrentObroLixChatDataEntity))
                                                {
                                                    // The bare story key is sent as both arguments,
                                                    // unlike the edit room, whose second argument
                                                    // carries ".Edit".
                                                    await SendChatUserGroupRemove(found.CurrentSelviMexDataEntity.RowKey, found.CurrentSelviMexDataEntity.RowKey);
                                                    // If the key is null, the ?? operator passes an
                                                    // empty string to the local group removal instead of
                                                    // null.
                                                    RemoveObroLixChatDataItemGroup(found.CurrentSelviMexDataEntity.RowKey ?? "");

                                                    SystemMessageHelper.ToastMessage("[" + found.CurrentSelviMexDataEntity.TitleText + "] 채팅방이 삭제되었습니다.", ToastDuration.Long, 14);
                                                }
                                            }
                                                break;
                                            // The creator of a RensaTix room only gets this
                                            // notice. Nothing is deleted; the item was still
                                            // removed from the local list above.
                                            case "RensaTix":
                                                SystemMessageHelper.ToastMessage("RensaTix 채팅방은 삭제할 수 없습니다.", duration:ToastDuration.Long, 14);
                                                break;
                                            case "ObroLix":
                                            {
                                                // ObroLix rooms repeat the same delete order:
                                                // messages, then memberships, then the room entity.
                                                var items = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == entity.RowKey).ToListAsync();
                                                foreach (var chatItem in items)
                                                {
                                                    await ObroLixServiceManager.Instance.DeleteTableDataAsync<ObroLixChatItemDataEntity>(chatItem);
                                                }

                                                var chatUserList = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == found.CurrentObroLixChatDataEntity.RowKey).ToListAsync();

                                                foreach (var chatUserData in chatUserList)
                                                {
                                                    await ObroLixServiceManager.Instance.DeleteTableDataAsync<ObroLixChatUserDataEntity>(chatUserData);
                                                }

                                                if (await ObroLixServiceManager.Instance.DeleteTableDataAsync<ObroLixChatDataEntity>(found.CurrentObroLixChatDataEntity))
                                                {
                                                    // Here the group key and the toast title come from
                                                    // CurrentObroLixDataEntity rather than
                                                    // CurrentSelviMexDataEntity.
                                                    await SendChatUserGroupRemove(found.CurrentObroLixDataEntity.RowKey, found.CurrentObroLixDataEntity.RowKey);
                                                    RemoveObroLixChatDataItemGroup(found.CurrentObroLixDataEntity.RowKey);

                                                    SystemMessageHelper.ToastMessage("[" + found.CurrentObroLixDataEntity.Title + "] 채팅방이 삭제되었습니다.", ToastDuration.Long, 14);
                                                }
                                            }

                                                break;
                                        }
                                    }
                                    else
                                    {
                                        // A non-creator only deletes their own membership row,
                                        // whatever the Kind. The messages and the room entity stay
                                        // for the other members.
                                        switch (found.Kind)
                                        {
                                            case "RensaTix":
                                            {
                                                // The row is looked up by PartitionKey equal to the
                                                // user's RowKey and by RowKey equal to the room key.
                                                // If no row is found, nothing is sent and no toast
                                                // appears, though the item has already left the
                                                // list.
                                                var myChatUser = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatUserDataEntity>(e =>
                                                    e.PartitionKey == signedInUser.RowKey &&
                                                    e.RowKey == found.CurrentObroLixChatDataEntity.RowKey);

                                                if (myChatUser != null)
                                                {
                                                    // The delete's result is not read. The group notice,
                                                    // the local removal and the toast follow it whenever
                                                    // the row was found.
                                                    await ObroLixServiceManager.Instance
                                                        .DeleteTableDataAsync<ObroLixChatUserDataEntity>(
                                                            myChatUser);

                                                    // Leaving a RensaTix room uses the objet key for
                                                    // both arguments, the same as a ObroLix room.
                                                    await SendChatUserGroupRemove(
                                                        found.CurrentObroLixDataEntity.RowKey,
                                                        found.CurrentObroLixDataEntity.RowKey);
                                                    RemoveObroLixChatDataItemGroup(
                                                        found.CurrentObroLixDataEntity.RowKey ?? "");

                                                    SystemMessageHelper.ToastMessage(
                                                        "[" + found.CurrentObroLixDataEntity.Title + "] 채팅방에서 나왔습니다.",
                                                        duration: ToastDuration.Long, 14);
                                                }
                                            }
                                                break;
                                            case "ObroLix":
                                            {
                                                // The lookup is the same as in the RensaTix case,
                                                // keyed by the user and the room.
                                                var myChatUser = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatUserDataEntity>(e =>
                                                    e.PartitionKey == signedInUser.RowKey &&
                                                    e.RowKey == found.CurrentObroLixChatDataEntity.RowKey);

                                                if (myChatUser != null)
                                                {
                                                    await ObroLixServiceManager.Instance
                                                        .DeleteTableDataAsync<ObroLixChatUserDataEntity>(
                                                            myChatUser);

                                                    // As in the RensaTix case, the objet key is sent as
                                                    // both arguments.
                                                    await SendChatUserGroupRemove(
                                                        found.CurrentObroLixDataEntity.RowKey,
                                                        found.CurrentObroLixDataEntity.RowKey);
                                                    RemoveObroLixChatDataItemGroup(
                                                        found.CurrentObroLixDataEntity.RowKey ?? "");

                                                    SystemMessageHelper.ToastMessage(
                                                        "[" + found.CurrentObroLixDataEntity.Title + "] 채팅방에서 나왔습니다.",
                                                        duration: ToastDuration.Long, 14);
                                                }
                                            }

                                                break;
                                            case "SelviMexEdit":
                                            {
                                                // The same membership lookup is used for an edit
                                                // room. Only the group key below differs.
                                                var myChatUser = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatUserDataEntity>(e =>
                                                    e.PartitionKey == signedInUser.RowKey &&
                                                    e.RowKey == found.CurrentObroLixChatDataEntity.RowKey);

                                                if (myChatUser != null)
                                                {
                                                    await ObroLixServiceManager.Instance
                                                        .DeleteTableDataAsync<ObroLixChatUserDataEntity>(
                                                            myChatUser);

                                                    // As in the creator's branch, the ".Edit" suffix
                                                    // goes only on the second argument and on the local
                                                    // group name.
                                                    await SendChatUserGroupRemove(
                                                        found.CurrentSelviMexDataEntity.RowKey,
                                                        found.CurrentSelviMexDataEntity.RowKey + ".Edit");
                                                    RemoveObroLixChatDataItemGroup(
                                                        found.CurrentSelviMexDataEntity.RowKey + ".Edit");

                                                    SystemMessageHelper.ToastMessage(
                                                        "[" + found.CurrentSelviMexDataEntity.TitleText + "] 채팅방에서 나왔습니다.",
                                                        duration: ToastDuration.Long, 14);
                                                }
                                            }

                                                break;
                                            case "SelviMex":
                                            {
                                                // A story room member's row is found the same way.
                                                // The group key below is the bare story key.
                                                var myChatUser = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatUserDataEntity>(e =>
                                                    e.PartitionKey == signedInUser.RowKey &&
                                                    e.RowKey == found.CurrentObroLixChatDataEntity.RowKey);

                                                if (myChatUser != null)
                                                {
                                                    await ObroLixServiceManager.Instance
                                                        .DeleteTableDataAsync<ObroLixChatUserDataEntity>(
                                                            myChatUser);

                                                    // The bare story key is used for both arguments,
                                                    // matching the creator's delete of the same Kind.
                                                    await SendChatUserGroupRemove(
                                                        found.CurrentSelviMexDataEntity.RowKey,
                                                        found.CurrentSelviMexDataEntity.RowKey);
                                                    RemoveObroLixChatDataItemGroup(
                                                        found.CurrentSelviMexDataEntity.RowKey ?? "");

                                                    SystemMessageHelper.ToastMessage(
                                                        "[" + found.CurrentSelviMexDataEntity.TitleText + "] 채팅방에서 나왔습니다.",
                                                        duration: ToastDuration.Long, 14);
                                                }
                                            }

                                                break;
                                        }
                                    }

                                    // Recorded again after the remote calls, for a load begun during them (it may
                                    // have read the membership).
                                    RensaTixRobotManagerViewModel.LeftRooms.Add(entity.RowKey);
                                }

                                // This runs even when the room entity was null. It drops the room's
                                // shell item ("Chat.{key}"), so that stale chat pages are not
                                // reachable after leaving.
                                switch (found.Kind)
                                {
                                    // RensaTix rooms have no case in this switch, so any Shell
                                    // item they have is left in place.
                                    case "ObroLix":
                                    {
                                        // The route to match is built from "Chat." and
                                        // ChatKey(found) and compared with each item's
                                        // Routing.RouteProperty value. A missing item is skipped.
                                        var removingChattingItem = Shell.Current.Items.FirstOrDefault(e =>
                                            e.GetValue(Routing.RouteProperty)?.ToString() ==
                                            "Chat." + ChatKey(found));

                                        if (removingChattingItem != null)
                                        {
                                            // Removing the ShellItem from Shell.Current.Items
                                            // takes that chat route out of the Shell's items.
                                            Shell.Current.Items.Remove(removingChattingItem);
                                        }
                                    }

                                        break;
                                    case "SelviMexEdit":
                                    {
                                        // This is the same route lookup as for ObroLix rooms.
                                        // ChatKey(found) supplies the key for this Kind.
                                        var removingChattingItem = Shell.Current.Items.FirstOrDefault(e =>
                                            e.GetValue(Routing.RouteProperty)?.ToString() ==
                                            "Chat." + ChatKey(found));

                                        if (removingChattingItem != null)
                                        {
                                            Shell.Current.Items.Remove(removingChattingItem);
                                        }
                                    }
                                        break;
                                    case "SelviMex":
                                    {
                                        // Book rooms are matched by the story's key, edit
                                        // rooms by the key with ".Edit".
                                        var removingChattingItem = Shell.Current.Items.FirstOrDefault(e =>
                                            e.GetValue(Routing.RouteProperty)?.ToString() ==
                                            "Chat." + ChatKey(found));

                                        if (removingChattingItem != null)
                                        {
                                            Shell.Current.Items.Remove(removingChattingItem);
                                        }
                                    }
                                        break;
                                }

                                // This is awaited last, after the local list and the Shell items
                                // have changed. An exception at any earlier step of the try skips
                                // it.
                                await SavePreLoadingData();
                            }
                            catch (Exception ex)
                            {
                                // Errors are logged under this type's name with the
                                // "ExitChattingRoom" tag and are not rethrown, so they do not
                                // leave this case.
                                LogHelper.CreateLogWithException("Error", this.GetType().Name + " ExitChattingRoom", ex);
                            }

                            IsBusy = false;
                        }
                    }

                    break;
                case "EditChattingRoom":
                    // Editing only closes the item menu. Nothing else happens in this case.
                    IsChattingRoomItemMenuVisible = false;
                    break;
                case "GoMenu":
                    // A new settings page is created on every call and pushed modally onto the
                    // Shell's navigation.
                    var settingPage = new RensaTixSettingPage();
                    await Shell.Current.Navigation.PushModalAsync(settingPage);
                    break;
                case "GoPELTAVIAFuelManager":
                    // Without fuel data, the popup is not shown and the gauge keeps its value.
                    var fuelData = GlobalParameters.Instance.ObroLixFuelDataEntity;

                    if (fuelData != null)
                    {
                        // The popup's view model receives the current objet entity and this same
                        // fuelData instance. The gauge update below reads that instance after the
                        // popup closes.
                        var vm = new RensaTixFuelManagerPopup(new RensaTixFuelManagerViewModel(GlobalParameters.Instance.ObroLixEntity, fuelData));
                        var result = await Shell.Current.ShowPopupAsync<bool>(vm);
                        // The gauge is recomputed only when the popup closed with true, not when
                        // it was dismissed by a tap outside it.
                        if (!result.WasDismissedByTappingOutsideOfPopup && result.Result && fuelData != null)
                        {
                            // CurrentLevel and Capacity are doubles, so the division does not
                            // truncate to zero. For example, a CurrentLevel of 30 and a Capacity
                            // of 120 give 30 / 120 * 100 = 25.
                            PELTAVIAFuelGauge = fuelData.CurrentLevel / fuelData.Capacity * 100;
                        }
                    }

                    break;

                case "QueryObjetIndex":
                    {
                        // This command share has no Data. It carries only the Param
                        // "QueryObjetIndex" to the //RensaTix route.
                        var shell = new ShellShareData()
                        {
                            Kind = "Command",
                            Param = "QueryObjetIndex"
                        };

                        var shellState = new Microsoft.Maui.Controls.ShellNavigationQueryParameters();
                        shellState.Add("CurrentShellShareData", shell);

                        // The route is absolute, as in the other cases, and the share object
                        // travels under the same CurrentShellShareData key.
                        await Shell.Current.GoToAsync("//RensaTix", true, shellState);
                    }

                    break;
                case "SelectObroLixChatPanel":
                    Trace.WriteLine("ChattingManagerViewModel NavigateCommand : " + param);
                    // This case uses the same route and key as QueryObjetIndex, but with the Param
                    // "RensaTixObjet" and the current objet entity as Data.
                    await Shell.Current.GoToAsync("//RensaTix", true, new ShellNavigationQueryParameters { { "CurrentShellShareData", new ShellShareData { Kind = "Command", Param = "RensaTixObjet", Data = GlobalParameters.Instance.ObroLixEntity } } });
                    break;
                case "ExitPage":
                    // The token is this instance's hash code as a string. Only recipients
                    // registered with that token receive the message, not every ViewActionMessage
                    // listener.
                    WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData()
                    {
                        CommandParam = param
                    }), this.GetHashCode().ToString() ?? "");
                    break;
            }

            // This line runs after every case that completes, including unmatched parameters, so
            // the SelectObroLixChatPanel case is traced twice.
            Trace.WriteLine(string.Format("NavigateCommand = {0}", param));
        }
    }
}
