/*
 * Wires up the page's commands and message handlers, and provides helpers that fill the member
 * list and size SelviMex cells. InitPage must run first: it builds the four commands, creates
 * FoundObroLixItems, ObroLixItems and ChatFriendItems, and registers handlers on
 * WeakReferenceMessenger.Default, each of which re-posts its work to the main thread. A tap
 * arrives as a CommandParamData and leads to the selected item. That item either drives Shell
 * navigation, with a ShellShareData under the "CurrentShellShareData" key, or shows a manager
 * panel in RensaTixObjetViewList. The commands and the AddSelviMex handler share
 * _currentObroLixDataEntity as the current objet, while friend-request messages rewrite per-user
 * JSON files and then refresh a Shell title and a badge.
 */
using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using Newtonsoft.Json;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;

namespace RensaTix.ViewModel
{
    public partial class ObroLixManagerViewPanelViewModel : ObservableObject, IDisposable
    {

        /// <summary>
        /// A plain auto-property with no change notification; InitPage assigns its collection, and
        /// later changes reach bound views only through the collection's own events.
        /// </summary>
        public ObservableCollection<ObroLixCoverViewModel> ObroLixItems { get; set; }
        /// <summary>
        /// Filled by LoadChatFriendItems with one view model per member row of the current objet
        /// whose user record could be found.
        /// </summary>
        public ObservableCollection<CollabAXIuserViewModel> ChatFriendItems { get; set; }

        /// <summary>
        /// Must run before any command or collection below is used, since it creates all of them.
        /// Registering the handlers here means each one lives as long as the messenger's weak
        /// reference to this view model.
        /// </summary>
        private void InitPage()
        {
            // The outer lambda only queues work on the main thread and returns at once.
            // IsRefreshing is cleared only after LoadObroLixItems completes, so a bound refresh
            // state stays on for the whole load.
            LoadItemsCommand = new Command(async () =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await LoadObroLixItems();
                    IsRefreshing = false;
                });
            });

            // Hands the string parameter to ExecuteCommand; the can-execute predicate always
            // returns true, so the command is never disabled.
            NavigateCommand = new Command<string>(async (param) =>
            {
                await ExecuteCommand(param);
            }, (arg) => true);


            // Ignores any parameter that is not a CommandParamData. The item is looked up by its
            // Guid through GetSelectedObroLixItem, and an unknown Guid ends the command before any
            // branch runs.
            SelviMexItemCommand = new Command<object>(async (param) =>
            {
                if (param is CommandParamData commandParamData)
                {
                    Trace.WriteLine("SelviMexItemCommand data =" + commandParamData.CommandParam);
                    var selecteditem = GetSelectedObroLixItem(commandParamData.Guid);
                    if (selecteditem == null) return;

                    Trace.WriteLine("data =" + commandParamData.CommandParam + ", " + selecteditem.SelviMexGuid);
                    // "Share" does nothing. "LongPressSelect" and "MoreMenuSelect" both just open
                    // the item menu. Only "Select" navigates, and which route it takes depends on
                    // the item's ObroLixKind.
                    switch (commandParamData.CommandParam)
                    {
                        case "Share":
                            if (selecteditem == null) break;

                            break;

                        case "LongPressSelect":
                            if (selecteditem == null) break;

                            IsSelviMexItemMenuVisible = true;

                            break;

                        case "Select":
                            switch (selecteditem.ObroLixKind)
                            {
                                case "ObroLix":
                                    // An ObroLix item without a loaded objet entity cannot be
                                    // opened, so the handler returns early.
                                    if (selecteditem.CurrentObroLixDataEntity == null) return;

                                    // Data carries the item's own objet entity, while Param
                                    // carries the RowKey of the objet this page is showing, or an
                                    // empty string when that key is null.
                                    var currentdata = new ShellShareData
                                    {
                                        Guid = selecteditem.CurrentObroLixDataEntity.RowKey,
                                        Kind = "ObroLix",
                                        Data = selecteditem.CurrentObroLixDataEntity,
                                        Param = _currentObroLixDataEntity.RowKey ?? ""
                                    };

                                    var navigationParameter = new ShellNavigationQueryParameters
                                        {
                                            { "CurrentShellShareData", currentdata },
                                        };

                                    // An absolute route, so the ObroLixCollection page under
                                    // MainTab receives the share data whatever page is on top.
                                    await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, navigationParameter);

                                    break;

                                case "SelviMex":
                                    if (selecteditem.Entity == null) return;

                                    // Sends the read event without awaiting it, so navigation is
                                    // not held up by the call. The objet and user keys use
                                    // null-conditional access and may be passed as null.
                                    Helpers.PELTAVIAPlatformWebApiHelper.SendObroLixObservationEventWitoutAwait("SelviMexReadEvent", selecteditem.Entity.RowKey, _currentObroLixDataEntity?.RowKey, GlobalParameters.Instance.UserEntity?.RowKey);

                                    // Reading history lives in local storage, keyed by the book's
                                    // RowKey in the "SelviMexHistoryCollection" item.
                                    var local_historydataitem = LocalStorageController.Instance.GetHistoryDataItem();
                                    var historycollection = LocalStorageController.Instance.GetDataItem(local_historydataitem, "SelviMexHistoryCollection");

                                    // A book already in the history only gets its LastAccessDate
                                    // refreshed and keeps its place in the list. A new book gets a
                                    // fresh history item inserted at index 0, so the newest unseen
                                    // book comes first.
                                    var historyitem = historycollection.Items.Where(e => e.Guid == selecteditem.Entity.RowKey).FirstOrDefault();
                                    if (historyitem != null)
                                    {
                                        // Uses UTC in round-trip "O" format, which keeps the
                                        // offset and full precision when read back as text.
                                        historyitem.SetString("LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));

                                    }
                                    else
                                    {
                                        var newitem = DataItemHelper.BuildDefaultDataItem(selecteditem.Entity.RowKey, "SelviMexHistoryItem");
                                        newitem.SetString("LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                        if (historycollection.Items.Count > 0)
                                            historycollection.Items.Insert(0, newitem);
                                        else
                                            historycollection.Items.Add(newitem);
                                    }

                                    // Saved after either branch, so both an updated timestamp and
                                    // a newly added entry are written back.
                                    LocalStorageController.Instance.SaveHistoryDataItem();

                                    // When the Shell lookup finds no match, a ShellContent is
                                    // added whose template builds a SelviMexContentManager, with
                                    // the book's RowKey as its route.
                                    if (Shell.Current.Items.FirstOrDefault(s => s.Route == "IMPL_" + selecteditem.Entity?.RowKey) == null)
                                    {
                                        ShellContent shellContentp = new ShellContent
                                        {
                                            ContentTemplate = new DataTemplate(() => new Views.SelviMex.SelviMexContentManager()),
                                            Route = selecteditem.Entity?.RowKey,
                                        };

                                        Shell.Current.Items.Add(shellContentp);

                                        // The 500 ms pause happens only when a Shell item was just
                                        // added, so opening a book whose item already exists skips
                                        // the wait.
                                        await Task.Delay(500);
                                    }

                                    // Option holds the collection route, and Param is "Link"; the
                                    // viewer receives both through "CurrentShellShareData"
                                    // together with the book entity.
                                    var selviMexData = new ShellShareData
                                    {
                                        Guid = selecteditem.Entity?.RowKey,
                                        Kind = "OpenSelviMex",
                                        Param = "Link",
                                        Data = selecteditem.Entity,
                                        Option = "//MainTab/ObroLixCollection"
                                    };

                                    var NaviagatonParameter = new ShellNavigationQueryParameters
                                        {
                                            { "CurrentShellShareData", selviMexData },
                                        };

                                    // A relative route, so the viewer is pushed on top of the
                                    // current page rather than replacing the tab.
                                    await Shell.Current.GoToAsync("SelviMexViewrManager", true, NaviagatonParameter);

                                    break;
                            }
                            break;

                        case "MoreMenuSelect":
                            if (selecteditem != null)
                            {
                                IsSelviMexItemMenuVisible = true;
                            }
                            break;
                    }
                }
            }, (arg) => true);

            // Runs only for search results in FoundObroLixItems. It first marks the tapped result
            // as the single selection and then acts on the command name.
            ObroLixCommand = new AsyncRelayCommand<CommandParamData>(async (param) =>
            {
                var v = param as CommandParamData;

                // Every result is visited, so the selection ends up matching the tapped Guid. For
                // Guids A, B, C and a tap on B, only B ends with IsSelected true. An unknown Guid
                // clears every selection, and selecteditem is then null.
                foreach (var item in FoundObroLixItems)
                {
                    if (item.Guid == v.Guid)
                        item.IsSelected = true;
                    else
                        item.IsSelected = false;
                }

                var selecteditem = FoundObroLixItems.Where(s => s.IsSelected).FirstOrDefault();

                // "Share", "LongPressSelect" and "MenuPressed" only change the selection; "Select"
                // opens the chosen result according to its Kind.
                switch (v.CommandParam)
                {
                    case "Share":
                        break;

                    case "LongPressSelect":
                    case "MenuPressed":
                        break;

                    case "Select":
                        if (selecteditem != null)
                        {
                            switch (selecteditem.Kind)
                            {
                                case "ObroLix":
                                    // The RowKey of the result's Entity, used below as the objet
                                    // key when checking membership for a non-owner.
                                    var guid = selecteditem.Entity.RowKey;

                                    var obrolixentity = selecteditem.CurrentObroLixDataEntity;
                                    if (obrolixentity == null) return;

                                    System.Diagnostics.Trace.WriteLine($"obrolixentity ={obrolixentity.PartitionKey}, {obrolixentity.Title}, {obrolixentity.Description} {obrolixentity.Kind} guid = {guid}");

                                    // Any "CObjectDevice" objet leaves through the break below the
                                    // device block and never reaches the collection navigation. A
                                    // public robot, a denied user or a dismissed popup leaves the
                                    // view list unchanged.
                                    if (obrolixentity.PartitionKey == "CObjectDevice")     // 로봇인 경우
                                    {
                                        if (obrolixentity.ObjetKind == "PELTAVIARobot")
                                        {
                                            if (obrolixentity.AccessControl != "Public")       // 공개가 아닌경우 
                                            {
                                                PELTAVIAPlatformUserSignInItemEntity userEntity1 = GlobalParameters.Instance.UserEntity;

                                                // With access control set but no owner recorded, the
                                                // robot manager popup is shown so an owner can be
                                                // set. Its panel is shown only if the popup returns
                                                // true and the owner then matches the current user.
                                                if (string.IsNullOrEmpty(obrolixentity.AccessControlOwner))        //  소유권 설정이 되어 있지만 소유자가 없는 경우
                                                {
                                                    Views.PELTAVIARobot.PELTAVIARobotManager CSelviMexContentManager = new Views.PELTAVIARobot.PELTAVIARobotManager(obrolixentity);

                                                    var result = await Application.Current.MainPage.ShowPopupAsync<bool>(CSelviMexContentManager, null, System.Threading.CancellationToken.None);
                                                    // A dismissal by tapping outside the popup is
                                                    // treated like a cancel, even though the popup was
                                                    // closed.
                                                    if (!result.WasDismissedByTappingOutsideOfPopup)
                                                    {
                                                        if (result.Result)      // 소유권 설정이기 때문에 차단목록에 포함이 되면 안됨 
                                                        {
                                                            // This check reads AccessControlOwner again after
                                                            // the popup has closed, and it passes only when the
                                                            // value now equals the current user's RowKey.
                                                            if (obrolixentity.AccessControlOwner == userEntity1.RowKey)     // 현재 사용자가 소유자인 경우만 
                                                            {

                                                                // Contains compares this panel against the list, so
                                                                // an existing panel is reused only when
                                                                // GetObroLixManagerView returns the same instance.
                                                                // Either way every ObroLixManagerViewPanel in the
                                                                // list is hidden first, so at most the chosen panel
                                                                // is made visible here.
                                                                Views.PELTAVIATalk.ObroLixManagerViewPanel obroLixManagerViewPanel = GlobalParameters.Instance.GetObroLixManagerView(obrolixentity);
                                                                if (RensaTixObjetViewList.Contains(obroLixManagerViewPanel))
                                                                {
                                                                    foreach (ContentView contentView in RensaTixObjetViewList)
                                                                    {
                                                                        if (contentView is Views.PELTAVIATalk.ObroLixManagerViewPanel)
                                                                        {
                                                                            (contentView as Views.PELTAVIATalk.ObroLixManagerViewPanel).IsVisible = false;
                                                                        }
                                                                    }
                                                                    obroLixManagerViewPanel.IsVisible = true;
                                                                }
                                                                else
                                                                {
                                                                    foreach (ContentView contentView in RensaTixObjetViewList)
                                                                    {
                                                                        if (contentView is Views.PELTAVIATalk.ObroLixManagerViewPanel)
                                                                        {
                                                                            (contentView as Views.PELTAVIATalk.ObroLixManagerViewPanel).IsVisible = false;
                                                                        }
                                                                    }
                                                                    // A panel added for the first time has its IsVisible
                                                                    // left as it was; only the panels already in the
                                                                    // list were hidden.
                                                                    RensaTixObjetViewList.Add(obroLixManagerViewPanel);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                                else
                                                {
                                                    // When the owner is the current user, the panel is
                                                    // shown straight away with no popup and no
                                                    // membership lookup.
                                                    if (obrolixentity.AccessControlOwner == userEntity1.RowKey)     // 현재 사용자가 소유자인 경우  표시 
                                                    {
                                                        Views.PELTAVIATalk.ObroLixManagerViewPanel obroLixManagerViewPanel = GlobalParameters.Instance.GetObroLixManagerView(obrolixentity);
                                                        if (RensaTixObjetViewList.Contains(obroLixManagerViewPanel))
                                                        {
                                                            foreach (ContentView contentView in RensaTixObjetViewList)
                                                            {
                                                                if (contentView is Views.PELTAVIATalk.ObroLixManagerViewPanel)
                                                                {
                                                                    (contentView as Views.PELTAVIATalk.ObroLixManagerViewPanel).IsVisible = false;
                                                                }
                                                            }
                                                            obroLixManagerViewPanel.IsVisible = true;
                                                        }
                                                        else
                                                        {
                                                            foreach (ContentView contentView in RensaTixObjetViewList)
                                                            {
                                                                if (contentView is Views.PELTAVIATalk.ObroLixManagerViewPanel)
                                                                {
                                                                    (contentView as Views.PELTAVIATalk.ObroLixManagerViewPanel).IsVisible = false;
                                                                }
                                                            }
                                                            RensaTixObjetViewList.Add(obroLixManagerViewPanel);
                                                        }

                                                        // This break leaves the switch on Kind, as do the
                                                        // one in the membership branch and the one after the
                                                        // device block.
                                                        break;
                                                    }
                                                    else
                                                    {
                                                        // For a non-owner, access depends on a membership
                                                        // row keyed by objet Guid and user RowKey with kind
                                                        // "ObroLixUser"; a null result means no access.
                                                        ObroLixUserDataEntity obrolixUserDataEntity = await ObroLixServiceManager.Instance.GetObroLixUserDataEntityAsync(guid, userEntity1.RowKey, "ObroLixUser");
                                                        // The same show-or-add sequence as the owner branch,
                                                        // now granted through a membership row rather than
                                                        // ownership.
                                                        if (obrolixUserDataEntity != null)
                                                        {
                                                            Views.PELTAVIATalk.ObroLixManagerViewPanel obroLixManagerViewPanel = GlobalParameters.Instance.GetObroLixManagerView(obrolixentity);
                                                            if (RensaTixObjetViewList.Contains(obroLixManagerViewPanel))
                                                            {
                                                                foreach (ContentView contentView in RensaTixObjetViewList)
                                                                {
                                                                    if (contentView is Views.PELTAVIATalk.ObroLixManagerViewPanel)
                                                                    {
                                                                        (contentView as Views.PELTAVIATalk.ObroLixManagerViewPanel).IsVisible = false;
                                                                    }
                                                                }
                                                                obroLixManagerViewPanel.IsVisible = true;
                                                            }
                                                            else
                                                            {
                                                                foreach (ContentView contentView in RensaTixObjetViewList)
                                                                {
                                                                    if (contentView is Views.PELTAVIATalk.ObroLixManagerViewPanel)
                                                                    {
                                                                        (contentView as Views.PELTAVIATalk.ObroLixManagerViewPanel).IsVisible = false;
                                                                    }
                                                                }
                                                                RensaTixObjetViewList.Add(obroLixManagerViewPanel);
                                                            }

                                                            break;
                                                        }
                                                        else
                                                        {
                                                            // Shown when no membership row exists; the alert
                                                            // tells the user the owner has not allowed access,
                                                            // and nothing else changes.
                                                            await Application.Current.MainPage.DisplayAlertAsync("사용자 정보 ", "소유자가 접근을 허용하지 않았습니다.", "확인");
                                                        }
                                                    }
                                                }
                                            }
                                        }

                                        break;
                                    }

                                    // Only objets that are not devices get here. Unlike the
                                    // SelviMexItemCommand path, no Param is set, so the collection
                                    // page receives only the objet entity and its key.
                                    ShellShareData selectedshareData = new ShellShareData { Guid = obrolixentity.RowKey, Kind = "ObroLix", Data = obrolixentity };

                                    var naviagatonParameter = new ShellNavigationQueryParameters
                                        {
                                            { "CurrentShellShareData", selectedshareData },
                                        };

                                    await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, naviagatonParameter);

                                    break;


                                case "SelviMex":
                                    // Opens the viewer directly. Unlike SelviMexItemCommand, this
                                    // path writes no reading history, sends no read event and adds
                                    // no ShellContent before navigating.
                                    ShellShareData selvimexData = new ShellShareData { Guid = selecteditem.Entity.RowKey, Kind = "OpenSelviMex", Data = selecteditem.Entity, Option = "//MainTab/ObroLixCollection" };

                                    var naviagatonParameter2 = new ShellNavigationQueryParameters
                                        {
                                            { "CurrentShellShareData", selvimexData },
                                        };

                                    await Shell.Current.GoToAsync("SelviMexViewrManager", true, naviagatonParameter2);

                                    break;

                            }
                        }
                        break;
                }
            }, (arg) =>
            {
                return true;
            });


            // The collections are created after the commands, which read FoundObroLixItems only
            // when they run, not when they are built.
            FoundObroLixItems = new ObservableCollection<ObroLixPostingSearchViewModel>();
            ObroLixItems = new ObservableCollection<ObroLixCoverViewModel>();
            ChatFriendItems = new ObservableCollection<CollabAXIuserViewModel>();

            // Any "GlobalMessage" with the command "Resume" reruns UpdateVisible; every other
            // command on this token is ignored.
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (m.Command == "Resume")
                    {
                        UpdateVisible();
                    }
                });
            });

            // The token is this instance's hash code as text, so only a sender holding that exact
            // string reaches this handler.
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, this.GetHashCode().ToString(), (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    Trace.WriteLine("MessageData = " + this.GetType().Name + " = " + m.Command);

                    if (m.Command == "AddSelviMex")
                    {
                        Trace.WriteLine("SelviMex Guid = " + m.CommandParam);

                        // Waits 500 ms, then fetches the SelviMex entity by the RowKey carried in
                        // CommandParam. A null result ends the handler without saving anything.
                        await Task.Delay(500);
                        var selviMexDataEntity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(m.CommandParam);
                        if (selviMexDataEntity != null)
                        {
                            // Each added book becomes a new item row under the current objet's
                            // partition. Its RowKey is a new upper-case GUID, so adding the same
                            // book twice stores two rows.
                            var dataEntity = new ObroLixItemDataEntity($"{Guid.NewGuid().ToString().ToUpper()}", _currentObroLixDataEntity.RowKey)
                            {
                                SelviMexGuid = selviMexDataEntity.RowKey,
                                Kind = "SelviMex",
                                PostingMethod = "Always",   // 항상 
                                ActiveStatus = "Active",   // 활성
                            };

                            var dataResult = await ObroLixServiceManager.Instance.SaveObroLixItemDataEntityAsync(dataEntity);
                            // The event is sent and the list reloaded only after a successful
                            // save; a failed save changes nothing on screen.
                            if (dataResult)
                            {
                                // The event names the current objet as recipient and the signed-in
                                // user as sender, and carries both the objet and book keys so
                                // receivers can tell which book was added.
                                var item = DataItemUtility.NewDataItem(_currentObroLixDataEntity.RowKey, "ObroLixEvent");

                                item.Properties.Set("Command", "AddSelviMex");

                                item.Properties.Set("ToObjetKind", "CObjet");
                                item.Properties.Set("To", _currentObroLixDataEntity.RowKey);

                                var userEntity = GlobalParameters.Instance.UserEntity;
                                item.Properties.Set("FromObjetKind", "RensaTix");
                                item.Properties.Set("From", userEntity.RowKey);

                                item.Properties.Set("ObroLixGuid", _currentObroLixDataEntity.RowKey);
                                item.Properties.Set("SelviMexGuid", selviMexDataEntity.RowKey);

                                // The JSON is sent to the current objet's RowKey, falling back to
                                // an empty string when the key is null; the list is reloaded after
                                // the send.
                                RensaTixWebPubSubManager.Instance.SendTo(_currentObroLixDataEntity.RowKey ?? "", JsonDataController.GetJSONStringFromData(item));

                                await LoadObroLixItems();
                            }

                        }
                    }


                });
            });

            // Handles "SelectCobjet" on the "PELTAVIASignageRobot" token. It navigates only when
            // Data is an ObroLixDataEntity, and other payloads are ignored.
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "PELTAVIASignageRobot", (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    System.Diagnostics.Trace.WriteLine(this.GetType().Name + " = " + m.Command);

                    if (m.Command == "SelectCobjet")
                    {
                        if (m.Data is ObroLixDataEntity selectedObroLixDataEntity)
                        {
                            ShellShareData selectedshareData = new ShellShareData { Guid = selectedObroLixDataEntity.RowKey, Kind = "ObroLix", Data = selectedObroLixDataEntity };

                            var naviagatonParameter = new ShellNavigationQueryParameters
                            {
                                { "CurrentShellShareData", selectedshareData },
                            };

                            await Shell.Current.GoToAsync("//MainTab/ObroLixCollection", true, naviagatonParameter);
                        }
                    }
                });
            });

            // Device messages are only traced by name here; a payload that is not a DataItem
            // traces a null name.
            WeakReferenceMessenger.Default.Register<DeviceMessage>(this, (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    var message = m.Value as DataItem;
                    Trace.WriteLine("Name = " + message?.Name);
                });
            });


            // Only "TalkMessage" messages are handled. "StatusChanged" updates an unread count,
            // and "FriendRequest" rewrites a stored access status.
            WeakReferenceMessenger.Default.Register<RensaTixMessage>(this, (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (m.MessageType == "TalkMessage")
                    {
                        if (m.Message == "StatusChanged")
                        {
                            if (m.TagData is ChatFriendListItemViewModel item)
                            {
                                Trace.WriteLine("RensaTixMessage StatusChanged");

                                // The update applies only when the tagged chat item belongs to the
                                // message's sender.
                                if (item.RowKey == m.From)
                                {
                                    ObroLixChatStatusEntity obroLixChatStatusEntity = JsonDataController.GetJSONDataFromString<ObroLixChatStatusEntity>(m.Data);
                                    if (obroLixChatStatusEntity != null)
                                    {
                                        // The unread count is UpdateCount minus the read count in
                                        // the status JSON; with UpdateCount 12 and a reported
                                        // ReadCount of 9, the item shows 3. A status that fails to
                                        // parse leaves the count unchanged.
                                        item.ReadCount = item.UpdateCount - obroLixChatStatusEntity.ReadCount;
                                    }
                                }
                            }
                        }
                        else if (m.Message == "FriendRequest")
                        {
                            if (m.TagData is ChatFriendListItemViewModel fromGroupItem)
                            {
                                // Every request kind follows the same steps. It loads the
                                // sender-user's "ChatFriendItems_" JSON, finds the entry matching
                                // the group's RowKey, sets its AccessStatus and saves the list.
                                // Then it refreshes the title of the second Shell item and fires
                                // the badge command.
                                if (m.From == fromGroupItem.RowKey)
                                {
                                    if (m.Data == "RequestAccept")
                                    {
                                        if (m.FromUser != null)
                                        {
                                            // When FromUser is null, or no entry matches, the file
                                            // is not touched, but the title refresh and the badge
                                            // command still run.
                                            var chatFriendItems = JsonDataController.LoadDataEntityToJsonFile<ObroLixUserDataEntity>("ChatFriendItems_" + m.FromUser);
                                            var item = chatFriendItems.Where(e => e.RowKey == fromGroupItem.RowKey).FirstOrDefault();
                                            if (item != null)
                                            {
                                                item.AccessStatus = "Active";   // 접근 상태 
                                                JsonDataController.SaveChatItemsJsonData("ChatFriendItems_" + m.FromUser, chatFriendItems);
                                            }
                                        }

                                        ((Milestone)(Shell.Current.Items[1])).Title = ((Milestone)(Shell.Current.Items[1])).PopupView.UpdateTitle_Count();

                                        // The badge argument wraps the sender and recipient keys
                                        // in angle brackets, for example "<a><b>" for From a and
                                        // To b.
                                        GlobalParameters.Instance.BadgeCommand.Execute($"<{m.From}><{m.To}>");
                                    }
                                    else if (m.Data == "RequestReject")
                                    {
                                        if (m.FromUser != null)
                                        {
                                            var chatFriendItems = JsonDataController.LoadDataEntityToJsonFile<ObroLixUserDataEntity>("ChatFriendItems_" + m.FromUser);
                                            var item = chatFriendItems.Where(e => e.RowKey == fromGroupItem.RowKey).FirstOrDefault();
                                            if (item != null)
                                            {
                                                // A rejection stores "Rejected"; like an acceptance,
                                                // it also refreshes the title and badge.
                                                item.AccessStatus = "Rejected";   // 접근 상태 
                                                JsonDataController.SaveChatItemsJsonData("ChatFriendItems_" + m.FromUser, chatFriendItems);
                                            }
                                        }

                                        ((Milestone)(Shell.Current.Items[1])).Title = ((Milestone)(Shell.Current.Items[1])).PopupView.UpdateTitle_Count();

                                        GlobalParameters.Instance.BadgeCommand.Execute($"<{m.From}><{m.To}>");
                                    }
                                    else if (m.Data == "RequestBlock")
                                    {
                                        if (m.FromUser != null)
                                        {
                                            var chatFriendItems = JsonDataController.LoadDataEntityToJsonFile<ObroLixUserDataEntity>("ChatFriendItems_" + m.FromUser);
                                            var item = chatFriendItems.Where(e => e.RowKey == fromGroupItem.RowKey).FirstOrDefault();
                                            if (item != null)
                                            {
                                                // A block stores "Blocked" for the entry.
                                                item.AccessStatus = "Blocked";   // 접근 상태 
                                                JsonDataController.SaveChatItemsJsonData("ChatFriendItems_" + m.FromUser, chatFriendItems);
                                            }
                                        }

                                        ((Milestone)(Shell.Current.Items[1])).Title = ((Milestone)(Shell.Current.Items[1])).PopupView.UpdateTitle_Count();

                                        GlobalParameters.Instance.BadgeCommand.Execute($"<{m.From}><{m.To}>");
                                    }
                                    else if (m.Data == "RequestForce")
                                    {
                                        if (m.FromUser != null)
                                        {
                                            var chatFriendItems = JsonDataController.LoadDataEntityToJsonFile<ObroLixUserDataEntity>("ChatFriendItems_" + m.FromUser);
                                            var item = chatFriendItems.Where(e => e.RowKey == fromGroupItem.RowKey).FirstOrDefault();
                                            if (item != null)
                                            {
                                                // "RequestForce" stores the status "Expel".
                                                item.AccessStatus = "Expel";   // 접근 상태 
                                                JsonDataController.SaveChatItemsJsonData("ChatFriendItems_" + m.FromUser, chatFriendItems);
                                            }
                                        }

                                        ((Milestone)(Shell.Current.Items[1])).Title = ((Milestone)(Shell.Current.Items[1])).PopupView.UpdateTitle_Count();

                                        GlobalParameters.Instance.BadgeCommand.Execute($"<{m.From}><{m.To}>");
                                    }

                                    else if (m.Data == "RequestInvite")
                                    {
                                        if (m.FromUser != null)
                                        {
                                            var chatFriendItems = JsonDataController.LoadDataEntityToJsonFile<ObroLixUserDataEntity>("ChatFriendItems_" + m.FromUser);
                                            var item = chatFriendItems.Where(e => e.RowKey == fromGroupItem.RowKey).FirstOrDefault();
                                            if (item != null)
                                            {
                                                // An invitation stores "Active", the same status as
                                                // an acceptance.
                                                item.AccessStatus = "Active";   // 접근 상태 
                                                JsonDataController.SaveChatItemsJsonData("ChatFriendItems_" + m.FromUser, chatFriendItems);
                                            }
                                        }

                                        ((Milestone)(Shell.Current.Items[1])).Title = ((Milestone)(Shell.Current.Items[1])).PopupView.UpdateTitle_Count();

                                        // Unlike the other branches, the badge key is built from
                                        // the group's RowKey and the sender, not from the sender
                                        // and the recipient.
                                        GlobalParameters.Instance.BadgeCommand.Execute($"<{fromGroupItem.RowKey}><{m.From}>");
                                    }
                                }
                            }
                        }
                    }
                });
            });
        }

        /// <summary>
        /// Rebuilds ChatFriendItems from the member rows of the current objet. The list is cleared
        /// first, so an error part way through leaves only the members added so far.
        /// </summary>
        private async Task LoadChatFriendItems()
        {

            var userEntity = GlobalParameters.Instance.UserEntity;

            ChatFriendItems.Clear();

            // Member rows are stored under the current objet's RowKey as their PartitionKey, and
            // each row's RowKey is the user's key.
            List<ObroLixUserDataEntity> userDataEntities = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixUserDataEntity>(e => e.PartitionKey == _currentObroLixDataEntity.RowKey).ToListAsync();
            foreach (var item in userDataEntities)
            {
                // Each member costs one user lookup and one thumbnail fetch, awaited in turn, so
                // items appear one at a time. Only the listed columns are requested, and members
                // without a user record are skipped.
                var userInfoEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == item.RowKey, new string[] { "RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID" });
                if (userInfoEntity != null)
                {
                    CollabAXIuserViewModel CollabAXIuserViewModel = new CollabAXIuserViewModel(item.RowKey)
                    {
                        Guid = userInfoEntity?.RowKey,
                        UserName = userInfoEntity?.UserName,
                        UserImage = await DravaRen.Helpers.SCUtility.Instance.GetUserTImageSourceByGuidAsync(userInfoEntity?.RowKey)
                    };

                    ChatFriendItems.Add(CollabAXIuserViewModel);
                }
            }

        }

        /// <summary>
        /// Splits the collection width into four columns on tablets and two on every other idiom,
        /// then takes 4 off for spacing. A 400-wide phone gives 196. A failure in the calculation
        /// returns NaN.
        /// </summary>
        private double GetSelviMexItemWidth()
        {
            try
            {
                var width = CollectionViewWidth / 2;
                if (DeviceInfo.Idiom == DeviceIdiom.Tablet)
                {
                    width = CollectionViewWidth / 4;
                }
                else if (DeviceInfo.Idiom == DeviceIdiom.Phone)
                {
                    width = CollectionViewWidth / 2;
                }

                return width - 4d;
            }
            catch (Exception) { }

            return double.NaN;
        }

        /// <summary>
        /// The height adds 44 to the item width for the image, then 80 and 4 more. A phone width of
        /// 196 gives 196 + 44 + 80 + 4 = 324. A NaN width passes through as NaN.
        /// </summary>
        private double GetSelviMexItemHeight()
        {
            try
            {
                var ItemWidth = GetSelviMexItemWidth();
                var ImageHeight = ItemWidth + 44;
                return ImageHeight + 80 + 4;
            }
            catch (Exception) { }

            return double.NaN;
        }

    }
}
