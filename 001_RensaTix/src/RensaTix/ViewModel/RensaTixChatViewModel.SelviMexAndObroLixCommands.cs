/*
 * Handles the chat view model's commands for two lists, the SelviMex items and the found ObroLix
 * items, and turns taps into Shell navigation or into changes to the in-page panel list. Each
 * command arrives as a CommandParamData: its CommandParam string picks the action and its Guid
 * picks the item. Selecting a SelviMex item from either list opens SelviMexViewrManager with a
 * ShellShareData passed under "CurrentShellShareData". Found ObroLix items go through
 * OpenFoundObroLix. For a non-public robot device, it checks ownership or a per-user record and
 * then places the device's manager panel in RensaTixObjetViewList. Other objets are sent to the
 * collection tab.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls.Shapes;
using VelleRio.CloudService.Azure;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using DravaRen.Helpers;
using RensaTix.Helpers;
using RensaTix.Views.SelviMex;
using RensaTix.Views.PELTAVIATalk;
using Microsoft.Maui.Controls;
using RensaTix.Views.PELTAVIARobot;

namespace RensaTix.ViewModel
{
    public partial class RensaTixChatViewModel : ObservableObject, IDisposable
    {


        /// <summary>
        /// Takes an untyped command parameter and does nothing unless it is a CommandParamData
        /// whose Guid resolves to a SelviMex item through GetSelectedSelviMexItem.
        /// </summary>
        async Task ProcessSelviMexItemCommand(object param)
        {
            if (param == null)
                return;
            if (param is not CommandParamData)
                return;
            var a = param as CommandParamData;
            Trace.WriteLine($"SelviMexItemCommand data ={a.CommandParam}");
            // A null result means no item with this Guid was found, and the command is dropped
            // before any case runs.
            var data = GetSelectedSelviMexItem(a.Guid);
            if (data == null)
                return;
            Trace.WriteLine($"data ={a.CommandParam}, {data.SelviMexGuid}");
            // Only "Select" and "MoreMenuSelect" have an effect here; "Share", "LongPressSelect"
            // and unknown commands just end the method.
            switch (a.CommandParam)
            {
                case "Share":
                    if (data == null)
                        return;
                    break;
                case "LongPressSelect":
                    if (data == null)
                        return;

                    break;
                case "Select":
                    // Navigation needs the stored entity, because both the event and the
                    // ShellShareData use its RowKey.
                    if (data.Entity == null)
                        return;
                    // A read event is sent before navigating, with the item's key, the current
                    // object's key and the user's key; the null-conditional operators pass null
                    // when there is no current object or user.
                    PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait(
                        "SelviMexReadEvent",
                        data.Entity.RowKey, _currentObroLixDataEntity?.RowKey,
                        GlobalParameters.Instance.UserEntity?.RowKey);

                    // Kind "OpenSelviMex" and the chat tab route in Option travel with the entity
                    // to the viewer page.
                    var dataToPass = new ShellShareData
                    {
                        Guid = data.Entity.RowKey,
                        Kind = "OpenSelviMex",
                        Data = data.Entity,
                        Option = "//MainTab/ChattingManager"
                    };

                    // The receiving page reads the ShellShareData under the
                    // "CurrentShellShareData" key, so the key must match on both sides.
                    var parameters = new ShellNavigationQueryParameters { { "CurrentShellShareData", dataToPass } };

                    // A relative route, so the viewer is pushed on top of the current page with
                    // animation instead of switching tabs.
                    await Shell.Current.GoToAsync("SelviMexViewrManager", true, parameters);

                    break;
                case "MoreMenuSelect":
                    {
                        if (data != null)
                        {
                            // Only raises the flag that shows the item menu; which item it acts on
                            // is not passed here.
                            IsSelviMexItemMenuVisible = true;
                        }
                    }

                    break;
                default:
                    break;
            }



        }




        /// <summary>
        /// Handles taps on the found-object list. The tapped item becomes the only selected one, so
        /// selection is exclusive across FoundObroLixItems even for "Share" and "LongPressSelect",
        /// which otherwise do nothing.
        /// </summary>
        private async Task ProcessObroLixCommand(CommandParamData param)
        {
            var a = param;
            foreach (var s in FoundObroLixItems)
            {
                if (s.Guid == a.Guid)
                {
                    s.IsSelected = true;
                }
                else
                {
                    s.IsSelected = false;
                }
            }
            // Null when no item in FoundObroLixItems has the command's Guid, because the loop
            // above then cleared every selection.
            var currentItem = FoundObroLixItems.Where(s => s.IsSelected == true).FirstOrDefault();
            switch (a.CommandParam)
            {
                case "Share":
                    break;
                case "LongPressSelect":

                    break;
                case "Select":

                    // A "Select" for a Guid that is not in the list stops here, after all
                    // selections have been cleared.
                    if (currentItem == null)
                    {
                        return;
                    }
                    // The item's Kind string picks the route: "SelviMex" opens the same viewer as
                    // the chat list, and "ObroLix" goes through OpenFoundObroLix. Any other kind
                    // does nothing.
                    switch (currentItem.Kind)
                    {
                        case "SelviMex":
                            var dataToPass = new ShellShareData
                            {
                                Guid = currentItem.Entity.RowKey,
                                Kind = "OpenSelviMex",
                                Data = currentItem.Entity,
                                Option = "//MainTab/ChattingManager"
                            };

                            var parameters = new ShellNavigationQueryParameters { { "CurrentShellShareData", dataToPass } };

                            await Shell.Current.GoToAsync("SelviMexViewrManager", true, parameters);
                            break;
                        case "ObroLix":
                            // The entity's RowKey is passed separately from
                            // CurrentObroLixDataEntity, because OpenFoundObroLix uses it as the
                            // object key in the per-user permission lookup.
                            var rowkey = currentItem.Entity.RowKey;
                            await OpenFoundObroLix(rowkey, currentItem.CurrentObroLixDataEntity);
                            break;
                        default:
                            break;
                    }
                    break;
                // "MenuPressed", "Share" and "LongPressSelect" change only the selection made
                // above.
                case "MenuPressed":

                    break;
                default:
                    break;
            }



        }

        /// <summary>
        /// Opens a found objet (a tapped found item, or one the number keypad found by its code): a device robot's
        /// panel joins RensaTixObjetViewList (an unregistered one first offering registration), any other objet opens
        /// in the objet collection tab. rowkey is the key of the user-permission lookup.
        /// </summary>
        private async Task OpenFoundObroLix(string rowkey, ObroLixDataEntity obrolix)
        {
            // A missing entity ends the call with no navigation and no panel change.
            if (obrolix == null)
                return;

            Trace.WriteLine($"obrolixentity ={obrolix.PartitionKey}, {obrolix.Title}, {obrolix.Description} {obrolix.Kind} guid = {rowkey}");
            // PartitionKey "CObjectDevice" marks device objets. A device that is not a
            // "PELTAVIARobot", or whose AccessControl is "Public", gets no action in this method.
            if (obrolix.PartitionKey == "CObjectDevice")
            {
                if (obrolix.ObjetKind == "PELTAVIARobot" && obrolix.AccessControl != "Public")
                {
                    var userEntity = GlobalParameters.Instance.UserEntity;

                    // An empty owner means the robot is unregistered, so the robot manager popup
                    // is shown first.
                    if (string.IsNullOrEmpty(obrolix.AccessControlOwner))
                    {
                        var manager = new PELTAVIARobotManager(obrolix);
                        // ShowPopupAsync<bool> waits until the popup closes. A tap outside the
                        // popup counts as a dismissal and leaves Result unused.
                        var result = await Application.Current.MainPage.ShowPopupAsync<bool>(manager);
                        if (!result.WasDismissedByTappingOutsideOfPopup)
                        {
                            if (result.Result == true)
                            {
                                // Ownership is read again after the popup returns, so the panel
                                // opens only if the owner now equals the current user's RowKey.
                                if (obrolix.AccessControlOwner == userEntity.RowKey)
                                {
                                    // The list view is made visible before the panel is added or
                                    // re-shown, so the panel appears straight away.
                                    IsRensaTixObjetViewListViewVisible = true;
                                    var currentview = GlobalParameters.Instance.GetObroLixManagerView(obrolix);

                                    // Each device has one panel, taken from
                                    // GetObroLixManagerView. If that panel is already
                                    // in the list, it is shown again rather than added
                                    // twice. Either way, every other manager panel is
                                    // hidden first, so at most one is visible.
                                    if (RensaTixObjetViewList.Contains(currentview))
                                    {
                                        foreach (var c in RensaTixObjetViewList)
                                        {
                                            if (c is ObroLixManagerViewPanel)
                                                (c as ObroLixManagerViewPanel).IsVisible = false;
                                        }
                                        currentview.IsVisible = true;
                                    }
                                    else
                                    {
                                        foreach (var c in RensaTixObjetViewList)
                                        {
                                            if (c is ObroLixManagerViewPanel)
                                                (c as ObroLixManagerViewPanel).IsVisible = false;
                                        }

                                        RensaTixObjetViewList.Add(currentview);
                                    }


                                }
                            }
                        }
                    }
                    else
                    {
                        // If a different owner is set, the user may still get in
                        // through a per-object "ObroLixUser" record keyed by
                        // object row key and user row key.
                        if (obrolix.AccessControlOwner == userEntity.RowKey)
                        {

                            // Same panel handling as the registration path: the list is shown,
                            // other manager panels are hidden, and this device's panel is re-shown
                            // or added.
                            IsRensaTixObjetViewListViewVisible = true;
                            var currentview = GlobalParameters.Instance.GetObroLixManagerView(obrolix);
                            if (RensaTixObjetViewList.Contains(currentview))
                            {
                                foreach (var c in RensaTixObjetViewList)
                                {
                                    if (c is ObroLixManagerViewPanel)
                                        (c as ObroLixManagerViewPanel).IsVisible = false;
                                }
                                currentview.IsVisible = true;
                            }
                            else
                            {
                                foreach (var c in RensaTixObjetViewList)
                                {
                                    if (c is ObroLixManagerViewPanel)
                                        (c as ObroLixManagerViewPanel).IsVisible = false;
                                }
                                RensaTixObjetViewList.Add(currentview);
                            }
                        }
                        else
                        {
                            // current obrolix에 있는 권한이 있는지 체크
                            var obroLixUserEntity = await ObroLixServiceManager.Instance.GetObroLixUserDataEntityAsync(rowkey, userEntity.RowKey, "ObroLixUser");
                            // As in the owner branches, the list is shown with the
                            // robot's panel in it.
                            if (obroLixUserEntity != null)
                            {
                                IsRensaTixObjetViewListViewVisible = true;
                                var currentview = GlobalParameters.Instance.GetObroLixManagerView(obrolix);
                                if (RensaTixObjetViewList.Contains(currentview))
                                {
                                    foreach (var c in RensaTixObjetViewList)
                                    {
                                        if (c is ObroLixManagerViewPanel)
                                            (c as ObroLixManagerViewPanel).IsVisible = false;
                                    }
                                    currentview.IsVisible = true;
                                }
                                else
                                {
                                    foreach (var c in RensaTixObjetViewList)
                                    {
                                        if (c is ObroLixManagerViewPanel)
                                            (c as ObroLixManagerViewPanel).IsVisible = false;
                                    }
                                    RensaTixObjetViewList.Add(currentview);
                                }

                            }
                            else
                            {
                                // With no permission record, the user gets an alert and neither
                                // the list nor any panel changes.
                                await Application.Current.MainPage.DisplayAlertAsync("사용자 정보 ",
                                "소유자가 접근을 허용하지 않았습니다.", "확인");
                            }

                        }
                    }
                }
            }
            else
            {
                // Option "//RensaTix" is passed as the route the collection page
                // uses to come back.
                var objetDataToPass = new ShellShareData
                {
                    Guid = obrolix.RowKey,
                    Kind = "ObroLix",
                    Data = obrolix,
                    Option = "//RensaTix"
                };

                // Under the same "CurrentShellShareData" key as the SelviMex navigation, so the
                // collection page reads it the same way.
                var objetParameters = new ShellNavigationQueryParameters { { "CurrentShellShareData", objetDataToPass } };

                // The absolute "//" route switches to the ObroLixCollection tab instead of pushing
                // a page onto the chat's navigation stack.
                await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, objetParameters);


            }
        }
    }
}
