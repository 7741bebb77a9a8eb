/*
 * Sets up a chat page's view model. InitPage builds the commands the page binds to, creates the
 * item collections, and registers WeakReferenceMessenger handlers for resume, per-instance,
 * item-command, signage-robot, device, realtime-event and share messages, each run on the main
 * thread. An objet panel view model is created on first use and its property changes are copied
 * back here, while NavigateCommand pushes the current header, gauge, flag and selected story cards
 * into it before running one of its cases. Realtime ObroLixEvent messages are filtered by the
 * current chat mode and the target RowKey; they reload the talk list, acknowledge a robot
 * connection or remove a chat item. Shared files are sorted by extension and sent as chat items
 * through SendImageFiles and SendFiles, which save a chat entity, reload the talk list and notify
 * the peer.
 */
using static RensaTix.ViewModel.MyRensaTixObjetManagerViewModel;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Platform;
using VelleRio.CloudService.Azure.TableDataEntity;
using System;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices.JavaScript;
using Syncfusion.Maui.Toolkit.Carousel;
using Microsoft.Maui.Media;
using RensaTix.Controls;
using RensaTix.Views.PELTAVIATalk;
using RensaTix.Helpers.Share;

using LocalizationResourceManager.Maui;

namespace RensaTix.ViewModel
{
    public partial class RensaTixChatViewModel : ObservableObject, IDisposable
    {
        /// <summary>
        /// Null until ObroLixPanelViewModel is first read. It is then built with whatever
        /// _currentObroLixDataEntity holds at that moment; the getter does not pass it a later
        /// entity.
        /// </summary>
        private ObroLixManagerViewPanelViewModel _obroLixPanelViewModel;

        /// <summary>
        /// The objet's panel view model, whose cases the objet panel's buttons run: one for this view model, so what
        /// its cases keep lives across taps (the marker and code sheets' flags, shown through this view model). What
        /// they change in the header, the fuel gauge and the story card's sheet comes back here.
        /// </summary>
        private ObroLixManagerViewPanelViewModel ObroLixPanelViewModel
        {
            get
            {
                // The panel and its PropertyChanged handler are created together, only on this
                // first read, so the handler is attached once per panel.
                if (_obroLixPanelViewModel == null)
                {
                    _obroLixPanelViewModel = new ObroLixManagerViewPanelViewModel(_currentObroLixDataEntity);
                    // The header, gauge and SelviMex flag have storage of their own here and are
                    // copied over. The three menu flags are read straight through from the panel,
                    // so for them only the notification is raised again, which makes bindings on
                    // this view model re-read them. The cases match because they use nameof of
                    // this class's properties, which share names with the panel's.
                    _obroLixPanelViewModel.PropertyChanged += (s, e) =>
                    {
                        switch (e.PropertyName)
                        {
                            case nameof(CurrentObroLixViewModel): CurrentObroLixViewModel = _obroLixPanelViewModel.CurrentObroLixViewModel; break;
                            case nameof(PELTAVIAFuelGauge): PELTAVIAFuelGauge = _obroLixPanelViewModel.PELTAVIAFuelGauge; break;
                            case nameof(IsSelviMexItemMenuVisible): IsSelviMexItemMenuVisible = _obroLixPanelViewModel.IsSelviMexItemMenuVisible; break;
                            case nameof(IsObroLixMarkerMenuVisible): case nameof(IsObroLixCodeMenuVisible): case nameof(IsRobotSettingMenuVisible): OnPropertyChanged(e.PropertyName); break;
                        }
                    };
                }
                return _obroLixPanelViewModel;
            }
        }

        /// <summary>
        /// Reading or writing this creates the panel view model if needed. The setter raises no
        /// notification itself; the panel's PropertyChanged for this name reaches the handler
        /// above, which raises it here.
        /// </summary>
        public bool IsObroLixMarkerMenuVisible { get => ObroLixPanelViewModel.IsObroLixMarkerMenuVisible; set => ObroLixPanelViewModel.IsObroLixMarkerMenuVisible = value; }

        /// <summary>
        /// Works like IsObroLixMarkerMenuVisible: storage and change notification both come from
        /// the panel view model.
        /// </summary>
        public bool IsObroLixCodeMenuVisible { get => ObroLixPanelViewModel.IsObroLixCodeMenuVisible; set => ObroLixPanelViewModel.IsObroLixCodeMenuVisible = value; }

        /// <summary>The panel's 로봇, as the panel view model's load works it out (a signage robot's owner's, or anyone's when it has none).</summary>
        public bool IsRobotSettingMenuVisible => ObroLixPanelViewModel.IsRobotSettingMenuVisible;

        /// <summary>
        /// Builds the commands and empty collections and registers every messenger handler with
        /// this instance as recipient. WeakReferenceMessenger throws if the same recipient
        /// registers again for the same message type and token, so this must run once per instance.
        /// Because recipients are held weakly, the handlers stop firing once the view model is
        /// collected.
        /// </summary>
        private void InitPage()
        {
            // Pull-to-refresh: IsRefreshing brackets the load, and the 500 ms wait before
            // LoadObroLixItems keeps a bound indicator up for at least that long.
            LoadItemsCommand = new Command(async () =>
            {
                IsRefreshing = true;
                await Task.Delay(500);
                await LoadObroLixItems();
                IsRefreshing = false;
            });

            // Routes by the string parameter. Names in the list below are panel cases, any other
            // non-null name goes to ProcessRensaTixNavigateCommand, and null does nothing. The
            // can-execute predicate always returns true, here and for the commands below.
            NavigateCommand = new Command<string>(async (param) =>
            {
                // The objet panel's buttons run the panel view model's cases, given the header, the gauge, the story
                // card sheet's flag and the card selected in the story list the panel shows (ObroLixItems); the list
                // reloads once a story was registered or unregistered.
                if (param is "OpenChatContainer" or "OpenSocialStoryContainer" or "LikeCommand" or "ShowObroLixCodeBadge" or "GoObjetMarkerMenu"
                    or "EditObjetName" or "EditObjetTitleProperty" or "EditFriends" or "RegisterSelviMex" or "EditObroLixManager" or "GoPELTAVIAFuelManager"
                    or "GoObroLixSetting" or "MakeAIRLink" or "OrderObroLixMarker" or "SaveObroLixPhoto" or "EditCoverImage" or "EditAirPosting"
                    or "EditSelviMex" or "EditSelviMexPostingInfo" or "UnRegisterSelviMex")
                {
                    // Reading the property creates the panel if this is the first panel case run.
                    var panel = ObroLixPanelViewModel;
                    panel.CurrentObroLixViewModel = CurrentObroLixViewModel;
                    panel.PELTAVIAFuelGauge = PELTAVIAFuelGauge;
                    panel.IsSelviMexItemMenuVisible = IsSelviMexItemMenuVisible;
                    // Each selected SelviMexCoverViewModelExt is rebuilt as a new
                    // ObroLixCoverViewModel carrying its Entity and current item entity, marked
                    // selected. The panel therefore gets a fresh collection; for example, with
                    // three items of which only the second is selected, it receives a one-item
                    // list, and changes it makes to that list do not touch ObroLixItems.
                    panel.ObroLixItems = new(ObroLixItems.Where(s => s.IsSelected).Select(s => new ObroLixCoverViewModel(s.Entity) { Entity = s.Entity, CurrentObroLixItemDataEntity = s.CurrentObroLixEntity, IsSelected = true }));
                    // Whatever the case changes in the header, gauge or flag comes back through
                    // the PropertyChanged handler attached when the panel was created.
                    await panel.ExecuteCommand(param);
                    // Only these two cases change which stories are registered, so only they
                    // reload the list.
                    if (param is "RegisterSelviMex" or "UnRegisterSelviMex")
                    {
                        await LoadObroLixItems();
                    }
                }
                else if (param != null)
                {
                    await ProcessRensaTixNavigateCommand(param);
                }
            }, (arg) =>
            {
                return true;
            });

            // A null parameter is dropped before ProcessRensaTixItemMenuCommand; every other
            // string is passed through unchanged.
            RensaTixItemMenuCommand = new Command<string>(async (param) =>
            {
                if (param != null)
                {
                    await ProcessRensaTixItemMenuCommand(param);
                }
            }, (arg) =>
            {
                return true;
            });

            // Takes any object, such as a bound item; null is dropped before
            // ProcessRensaTixItemCommand.
            RensaTixItemCommand = new Command<object>(async (param) =>
            {
                if (param != null)
                {
                    await ProcessRensaTixItemCommand(param);
                }
            }, (arg) =>
            {
                return true;
            });

            // Same pattern for SelviMex items: null is ignored, and any other object goes to
            // ProcessSelviMexItemCommand.
            SelviMexItemCommand = new Command<object>(async (param) =>
            {
                if (param != null)
                {
                    await ProcessSelviMexItemCommand(param);
                }
            }, (arg) =>
            {
                return true;
            });

            // Unlike the commands above, param reaches ProcessObroLixCommand even when it is
            // null.
            ObroLixCommand = new AsyncRelayCommand<CommandParamData>(async (param) =>
            {
                await ProcessObroLixCommand(param);
            }, (arg) =>
            {
                return true;
            });

            // Every call of InitPage replaces these with new empty collections. ObroLixItems must
            // exist before a panel case runs through NavigateCommand, because that command
            // enumerates it to find the selected cards.
            ObroLixItems = new ObservableCollection<SelviMexCoverViewModelExt>();
            FoundObroLixItems = new ObservableCollection<ObroLixPostingSearchViewModel>();
            // The talk list uses MvvmHelpers' range collection. The realtime handler below removes
            // entries from it by Guid.
            TalkDataItemViewList = new MvvmHelpers.ObservableRangeCollection<PELTAVIATalkViewItemViewModel>();
            ChatFriendItems = new ObservableCollection<CollabAXIuserViewModel>();
            // Target Global
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", async (r, m) =>
           {
               MainThread.BeginInvokeOnMainThread(async () =>
               {
                   if (m.Command == "Resume")
                   {
                       // SelviMex and objet modes refresh visibility. The user's own mode instead
                       // makes sure the realtime group for the signed-in user is connected. A mode
                       // with no case does neither, but still reaches the talk reload after the
                       // switch.
                       switch (_currentRensaTixChatViewMode)
                       {
                           case RensaTixChatViewMode.SelviMexChatViewMode:
                               UpdateVisible();
                               break;

                           case RensaTixChatViewMode.MyRensaTixChatViewMode:
                               {
                                   // With no signed-in user entity the reconnect is skipped, while
                                   // the talk data below is still reloaded.
                                   VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity userentity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                                   if (userentity != null)
                                   {
                                       // The group is keyed by the user's RowKey. Connect runs
                                       // only when IsGroupConnected reports that group as not
                                       // connected.
                                       if (!VelleRio.CloudService.Azure.CloudServices.RensaTixWebPubSubManager.Instance.IsGroupConnected(userentity.RowKey))
                                       {
                                           VelleRio.CloudService.Azure.CloudServices.RensaTixWebPubSubManager.Instance.Connect(userentity.RowKey);
                                       }
                                   }
                               }
                               break;

                           case RensaTixChatViewMode.ObroLixChatViewMode:
                               UpdateVisible();
                               break;
                       }
                       // Runs after the switch for every Resume, whatever the mode.
                       await LoadPELTAVIATalkData();
                   }                  
               });
           }
           );
            // This channel's token is "RensaTix" followed by this instance's hash code, so a sender
            // must know the instance's hash to address it. It is distinct from the plain hash-code
            // channel registered next.
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "RensaTix" + GetHashCode().ToString(), async (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // A viewer of one of this chat's items (its MessageID) asks for the item menu's 쓰기 on that item.
                    System.Diagnostics.Trace.WriteLine("MessageData = " + GetType().Name + " GetHashCode = " + GetHashCode());
                    // Nothing happens for any other command, or when CommandParam matches no talk
                    // item. The command name itself is what ProcessRensaTixItemMenuCommand
                    // receives.
                    if (m.Command == "WriteToSelviMex" && GetSelectedTalkViewItem(m.CommandParam) != null) await ProcessRensaTixItemMenuCommand(m.Command);
                });
            }

                     );
            // Target
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, GetHashCode().ToString(), async (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    System.Diagnostics.Trace.WriteLine("MessageData = " + GetType().Name + " = " + m.Command);
                    if (m.Command == "AddSelviMex")
                    {
                        System.Diagnostics.Trace.WriteLine("SelviMex Guid = " + m.CommandParam);
                        // Waits 500 ms, then looks the SelviMex up by RowKey. A null result ends
                        // the handler without saving anything.
                        await Task.Delay(500);
                        SelviMexDataEntity selvimexentity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(m.CommandParam);
                        if (selvimexentity != null)
                        {
                            // Requires _currentObroLixDataEntity and its RowKey to be set. The
                            // null-forgiving operators suppress the compiler check, so a null here
                            // throws at run time. The new item key is an upper-case GUID, and the
                            // object's RowKey is its partition.
                            VelleRio.CloudService.Azure.TableDataEntity.ObroLixItemDataEntity axiobjitementity = new ObroLixItemDataEntity(Guid.NewGuid().ToString().ToUpper(), _currentObroLixDataEntity!.RowKey!)
                            {
                                SelviMexGuid = selvimexentity!.RowKey,
                                Kind = "SelviMex",
                                PostingMethod = "Always",
                                ActiveStatus = "Active"
                            };
                            // The event below is sent and the list reloaded only when the save
                            // reports success; on false nothing else happens.
                            if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveObroLixItemDataEntityAsync(axiobjitementity))
                            {
                                // The event item's Guid is the objet's RowKey and its name is
                                // "ObroLixEvent", the name the RensaTixMessage handler below
                                // dispatches on. That handler has no case for "AddSelviMex".
                                DravaRen.Data.DataItem dataitemobj = DravaRen.Data.DataItemUtility.NewDataItem(_currentObroLixDataEntity.RowKey!, "ObroLixEvent");
                                dataitemobj.Properties.Set<string>("Command", "AddSelviMex");
                                dataitemobj.Properties.Set<string>("ToObjetKind", "CObjet");
                                dataitemobj.Properties.Set<string>("To", _currentObroLixDataEntity.RowKey!);
                                VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity userentity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                                dataitemobj.Properties.Set<string>("FromObjetKind", "RensaTix");
                                // UserEntity may be null here; "From" is then left null, as the
                                // save has already completed.
                                dataitemobj.Properties.Set<string>("From", userentity?.RowKey);
                                dataitemobj.Properties.Set<string>("ObroLixGuid", _currentObroLixDataEntity.RowKey);
                                dataitemobj.Properties.Set<string>("SelviMexGuid", selvimexentity.RowKey);
                                // Serialised to JSON and sent to the group named by the objet's
                                // RowKey; the story list is then reloaded so the new item appears.
                                VelleRio.CloudService.Azure.CloudServices.RensaTixWebPubSubManager.Instance.SendTo(_currentObroLixDataEntity.RowKey ?? "", DravaRen.Helpers.JsonDataController.GetJSONStringFromData(dataitemobj));
                                await LoadObroLixItems();
                            }
                        }
                    }

                });
            }

                     );
            // Item-command messages: one case hides the objet view list, and one handles a removed
            // objet.
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "RensaTixItemCommand", async (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    switch (m.Command)
                    {
                        case "ExitPELTAVIAChatPanel":

                            IsRensaTixObjetViewListViewVisible = false;
                            break;                  
                        // The case matches only when Data is an ObroLixDataEntity. Any other
                        // payload with this command falls through the switch untouched.
                        case "RemoveObroLix" when m.Data is ObroLixDataEntity removed:
                            // Drops the objet from the global list of active panels by its RowKey.
                            DravaRen.Helpers.GlobalParameters.Instance.GetActiveObroLixManagerViewlList().Remove(removed.RowKey);
                            // ToList takes a snapshot first; removing from the collection while
                            // the query over it is still being enumerated would throw.
                            var removedViews = RensaTixObjetViewList.OfType<ObroLixManagerViewPanel>().Where(v => v.GetObroLixDataEntity()?.RowKey == removed.RowKey).ToList();
                            foreach (var view in removedViews)
                                RensaTixObjetViewList.Remove(view);
                            // The page that showed the removed objet (its panel listed here) shows the user's own RensaTix objet, loaded as one navigated to.
                            if (removedViews.Count > 0 && removed.RowKey == _currentObroLixDataEntity?.RowKey && DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity is ObroLixDataEntity own)
                                ApplyQueryAttributes(new Dictionary<string, object> { { "CurrentShellShareData", new ShellShareData { Guid = own.RowKey, Kind = "ObroLix", Data = own } } });
                            break;
                    }
                });
            }

                      );

            // PELTAVIASignageRobot
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "PELTAVIASignageRobot", async (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    System.Diagnostics.Trace.WriteLine(GetType().Name + " = " + m.Command);
                    if (m.Command == "SelectCobjet")
                    {
                        // Only a data payload of type ObroLixDataEntity is handled. It opens the
                        // panel and navigates to the object collection, passing the object in the
                        // navigation query.
                        ObroLixDataEntity cobjetentity = m.Data as ObroLixDataEntity;
                        if (cobjetentity != null)
                        {
                            // The view list is made visible before navigation starts, so it is
                            // already set when the target page loads.
                            IsRensaTixObjetViewListViewVisible = true;
                            ShellShareData sharedata = new ShellShareData()
                            {
                                Guid = cobjetentity!.RowKey,
                                Kind = "ObroLix",
                                Data = cobjetentity
                            };
                            ShellNavigationQueryParameters query = new ShellNavigationQueryParameters
                            {
                                { "CurrentShellShareData", sharedata }
                            };
                            // Absolute route with animation on; the target page reads the objet
                            // from the "CurrentShellShareData" key.
                            await Shell.Current.GoToAsync($"//MainTab/ObroLixCollection", true, query); // Pass it here
                        }
                    }                  
                });
            }

                       );
            // Device messages: only a data item named "PELTAVIACuratorResponse" is inspected; a
            // null item or other name passes through.
            WeakReferenceMessenger.Default.Register<DeviceMessage>(this, (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    DravaRen.Data.DataItem data = m.Value;
                    Trace.WriteLine("Name = " + data?.Name);
                    if (data?.Name == "PELTAVIACuratorResponse")
                    {
                        string response = DravaRen.Data.DataItemUtility.GetDataItemStringValue(data, "Response");
                        // The "Staus" key is read first, and "Status" is read only when that value
                        // is null or empty.
                        string status = DravaRen.Data.DataItemUtility.GetDataItemStringValue(data, "Staus");
                        if(string.IsNullOrEmpty(status))
                        {
                            status = DravaRen.Data.DataItemUtility.GetDataItemStringValue(data, "Status");
                        }
                    }
                });
            }
            );


            // Realtime messages. The outer try logs anything thrown outside the ObroLixEvent
            // block; the inner try does the same for event handling.
            WeakReferenceMessenger.Default.Register<RensaTixMessage>(this, (r, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        DravaRen.Data.DataItem data = m.Value;
                        switch (data?.Name)
                        {
                            case "ObroLixEvent":
                                {
                                    try
                                    {
                                        // Every value is read up front. To is what each mode
                                        // compares with the RowKey of the entity it shows.
                                        string? command = DravaRen.Data.DataItemHelper.GetString(data, "Command");
                                        string? commandparam = DravaRen.Data.DataItemHelper.GetString(data, "CommandParam");
                                        string? commandoption = DravaRen.Data.DataItemHelper.GetString(data, "CommandOption");
                                        string? To = DravaRen.Data.DataItemHelper.GetString(data, "To");
                                        string? From = DravaRen.Data.DataItemHelper.GetString(data, "From");
                                        // Events are ignored unless a chat page (the chat manager
                                        // page or the RensaTix page) is the current Shell page. That
                                        // keeps background instances from reloading or playing sounds.
                                        if((Shell.Current.CurrentPage is ObroLixChatManagerPage || Shell.Current.CurrentPage is RensaTixObjetMainPage)!=true)
                                        {
                                            return;
                                        }
                                        // Each mode checks To against the entity it displays:
                                        // SelviMex mode uses the SelviMex entity, the other two
                                        // use the objet entity. A mode without a case ignores the
                                        // event.
                                        switch (_currentRensaTixChatViewMode)
                                        {
                                            case RensaTixChatViewMode.SelviMexChatViewMode:
                                                switch (command)
                                                {
                                                    // Both send commands reload and play the tick. The
                                                    // return here and the break in RensaTixSend end the
                                                    // same way, since nothing runs after these switches.
                                                    case "ObroLixSend":
                                                        // If _currentSelviMexDataEntity is null, the
                                                        // exception is caught by the inner catch and logged.
                                                        if (_currentSelviMexDataEntity.RowKey == To)
                                                        {
                                                            await LoadPELTAVIATalkData();
                                                            DravaRen.Helpers.AudioHelper.Instance.PlayAudio("tick.wav");
                                                            return;
                                                        }
                                                        break;

                                                    case "RensaTixSend":
                                                        if (_currentSelviMexDataEntity.RowKey == To)
                                                        {
                                                            await LoadPELTAVIATalkData();
                                                            DravaRen.Helpers.AudioHelper.Instance.PlayAudio("tick.wav");
                                                        }
                                                        break;

                                                    case "RemoveRensaTixItem":
                                                        {
                                                            DravaRen.Data.DataItem foundentity = GetTargetObroLixChatDataItemGroup();
                                                            // GetTargetObroLixChatDataItemGroup's result is
                                                            // used without a null check; any exception thrown
                                                            // here is caught and logged by the surrounding try.
                                                            DravaRen.Data.DataItem founddi = foundentity.Items.Where(s => s.Guid == data.Guid).FirstOrDefault();
                                                            // The item whose Guid equals the event's Guid is
                                                            // removed from the stored group and from the visible
                                                            // list, and only then is local storage saved. If no
                                                            // match is found, nothing is saved.
                                                            if (founddi != null)
                                                            {
                                                                foundentity.Items.Remove(founddi);
                                                                PELTAVIATalkViewItemViewModel? viewmodel = TalkDataItemViewList.Where(s => s.Guid == founddi.Guid).FirstOrDefault();
                                                                if (viewmodel != null)
                                                                {
                                                                    _ = TalkDataItemViewList.Remove(viewmodel);
                                                                }
                                                                DravaRen.Helpers.LocalStorageController.Instance.SaveObroLixDataItem();
                                                            }
                                                        }
                                                        break;
                                                }
                                                break;

                                            case RensaTixChatViewMode.ObroLixChatViewMode:
                                                switch (command)
                                                {
                                                    case "PELTAVIARobotControl":
                                                        // Only events addressed to this objet are handled.
                                                        // CommandParam "ConnectionAckComplete", the value
                                                        // this handler itself sends back, is skipped by this
                                                        // test.
                                                        if (_currentObroLixDataEntity.RowKey == To && commandparam != "ConnectionAckComplete")
                                                        {
                                                            switch (commandparam)
                                                            {
                                                                case "ConnectionAck":
                                                                    {
                                                                        if (CurrentObroLixViewModel != null)
                                                                        {
                                                                            // Shows the connected icon, then runs
                                                                            // PELTAVIARobotConnectionCheck; both need a current
                                                                            // header view model.
                                                                            CurrentObroLixViewModel.IconPELTAVIARobotConnect = "robotcon_r_100.png";
                                                                            PELTAVIARobotConnectionCheck();
                                                                        }
                                                                        // The reply is built and sent on a thread-pool task
                                                                        // that is not awaited, so the handler does not wait
                                                                        // for it. Any exception inside it does not reach the
                                                                        // catch blocks here.
                                                                        RensaTix.Helpers.TaskUtilities.FireAndForgetSafeAsync(Task.Run(async () =>
                                                                        {
                                                                            DravaRen.Data.DataItem dataitem = DravaRen.Data.DataItemUtility.NewDataItem(Guid.NewGuid().ToString().ToUpper(), "ObroLixEvent");
                                                                            dataitem.Properties.Set<string>("Command", "PELTAVIARobotControl");
                                                                            dataitem.Properties.Set<string>("CommandParam", "ConnectionAckComplete");
                                                                            dataitem.Properties.Set<string>("ToObjetKind", "CObjet");
                                                                            dataitem.Properties.Set<string>("To", _currentObroLixDataEntity.RowKey!);
                                                                            VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity userentity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                                                                            dataitem.Properties.Set<string>("FromObjetKind", "RensaTix");
                                                                            // userentity is used without a null check inside the
                                                                            // task.
                                                                            dataitem.Properties.Set<string>("From", userentity.RowKey);
                                                                            // Locale is null when there is no resource manager;
                                                                            // otherwise it is the current culture name.
                                                                            dataitem.Properties.Set<string>("Locale", _resourceManager?.CurrentCulture.Name);
                                                                            VelleRio.CloudService.Azure.CloudServices.RensaTixWebPubSubManager.Instance.SendTo(_currentObroLixDataEntity.RowKey ?? "", DravaRen.Helpers.JsonDataController.GetJSONStringFromData(dataitem));
                                                                        }), null);
                                                                        break;
                                                                    }
                                                                case "RemoveLIcense":
                                                                    {
                                                                        break;
                                                                    }                                                                                                                                
                                                            }

                                                        }
                                                        break;


                                                    case "ObroLixSend":
                                                        if (_currentObroLixDataEntity.RowKey == To)
                                                        {
                                                            await LoadPELTAVIATalkData();
                                                            DravaRen.Helpers.AudioHelper.Instance.PlayAudio("tick.wav");
                                                            return;
                                                        }
                                                        break;

                                                    case "RensaTixSend":
                                                        if (_currentObroLixDataEntity.RowKey == To)
                                                        {
                                                            await LoadPELTAVIATalkData();
                                                            DravaRen.Helpers.AudioHelper.Instance.PlayAudio("tick.wav");
                                                        }
                                                        break;

                                                    // Same removal as in SelviMex mode, against the same
                                                    // stored group and talk list.
                                                    case "RemoveRensaTixItem":
                                                        {
                                                            DravaRen.Data.DataItem foundentity = GetTargetObroLixChatDataItemGroup();
                                                            DravaRen.Data.DataItem founddi = foundentity.Items.Where(s => s.Guid == data.Guid).FirstOrDefault();
                                                            if (founddi != null)
                                                            {
                                                                foundentity.Items.Remove(founddi);
                                                                PELTAVIATalkViewItemViewModel? viewmodel = TalkDataItemViewList.Where(s => s.Guid == founddi.Guid).FirstOrDefault();
                                                                if (viewmodel != null)
                                                                {
                                                                    _ = TalkDataItemViewList.Remove(viewmodel);
                                                                }
                                                                DravaRen.Helpers.LocalStorageController.Instance.SaveObroLixDataItem();
                                                            }
                                                        }
                                                        break;
                                                }
                                                break;

                                            // The user's own mode compares To with the objet
                                            // entity's RowKey and handles the same three commands
                                            // as the other modes.
                                            case RensaTixChatViewMode.MyRensaTixChatViewMode:
                                                Trace.WriteLine("To = " + To + " MyRensaTixChatViewMode _currentObroLixDataEntity.RowKey = " + _currentObroLixDataEntity.RowKey);
                                                switch (command)
                                                {
                                                    case "ObroLixSend":
                                                        if (_currentObroLixDataEntity.RowKey == To)
                                                        {
                                                            await LoadPELTAVIATalkData();
                                                            DravaRen.Helpers.AudioHelper.Instance.PlayAudio("tick.wav");
                                                            return;
                                                        }
                                                        break;

                                                    case "RensaTixSend":
                                                        if (_currentObroLixDataEntity.RowKey == To)
                                                        {
                                                            await LoadPELTAVIATalkData();
                                                            DravaRen.Helpers.AudioHelper.Instance.PlayAudio("tick.wav");
                                                        }
                                                        break;

                                                    case "RemoveRensaTixItem":
                                                        {
                                                            DravaRen.Data.DataItem foundentity = GetTargetObroLixChatDataItemGroup();
                                                            DravaRen.Data.DataItem founddi = foundentity.Items.Where(s => s.Guid == data.Guid).FirstOrDefault();
                                                            if (founddi != null)
                                                            {
                                                                foundentity.Items.Remove(founddi);
                                                                PELTAVIATalkViewItemViewModel? viewmodel = TalkDataItemViewList.Where(s => s.Guid == founddi.Guid).FirstOrDefault();
                                                                if (viewmodel != null)
                                                                {
                                                                    _ = TalkDataItemViewList.Remove(viewmodel);
                                                                }
                                                                DravaRen.Helpers.LocalStorageController.Instance.SaveObroLixDataItem();
                                                            }
                                                        }
                                                        break;
                                                }
                                                break;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        RensaTix.Helpers.LogHelper.CreateLogWithException("Error", GetType().Name + " ProcessRensaTixMessage", ex);
                                    }
                                }
                                break;

                            case "PELTAVIACuratorResponse":
                                {
                                    string response = DravaRen.Data.DataItemUtility.GetDataItemStringValue(data, "Response");
                                    string status = DravaRen.Data.DataItemUtility.GetDataItemStringValue(data, "Staus");
                                    if (string.IsNullOrEmpty(status))
                                    {
                                        status = DravaRen.Data.DataItemUtility.GetDataItemStringValue(data, "Status");
                                    }
                                }
                                break;
                        }


                    }
                    catch (Exception ex)
                    {
                        RensaTix.Helpers.LogHelper.CreateLogWithException("Error", GetType().Name + " ProcessRensaTixMessage", ex);
                    }
                });
            }

            );

            // Share Files
            WeakReferenceMessenger.Default.Register<ShareReceivedMessage>(this, (_, m) =>
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Shared content is accepted only in the user's own chat mode; in other modes
                    // it is dropped.
                    if (_currentRensaTixChatViewMode != RensaTixChatViewMode.MyRensaTixChatViewMode)
                    {
                        return;
                    }
                    List<string> imagefiles = [];
                    List<string> videofiles = [];
                    List<string> textfiles = [];
                    // Paths that no longer exist are skipped without notice.
                    foreach (string file in m.Value.Files)
                    {
                        if (File.Exists(file))
                        {
                            // The extension is lower-cased, so "photo.JPG" counts as an image. A
                            // file with no extension yields an empty string and lands in the text
                            // list.
                            switch (Path.GetExtension(file).ToString().ToLower())
                            {
                                case ".bmp":
                                case ".png":
                                case ".jpg":
                                case ".gif":
                                case ".jpeg":
                                    imagefiles.Add(file);
                                    break;

                                case ".mp4":
                                case ".mov":
                                    videofiles.Add(file);
                                    break;

                                // Any existing file that is not a recognised image or video
                                // extension falls into the text list, sent as files.
                                default:
                                    textfiles.Add(file);
                                    break;
                            }
                        }
                    }
                    if (imagefiles.Count > 0)
                    {
                        // All images go out together as one chat item.
                        await SendImageFiles(imagefiles);
                    }
                    // Video は 一つだけ送る
                    if (videofiles.Count > 0)
                    {
                        // Each video is passed in its own one-element list. SendFiles also makes
                        // one chat item per file, so each video becomes its own item.
                        foreach (string file in videofiles)
                        {
                            await SendFiles([file]);
                        }
                    }
                    if (textfiles.Count > 0)
                    {
                        // Other files are passed together, but SendFiles still saves a separate
                        // chat item for each. They go after images and videos, and any shared text
                        // is sent last.
                        await SendFiles(textfiles);
                    }
                    if (!string.IsNullOrEmpty(m.Value.Text))
                    {
                        await SendText(m.Value.Text);
                    }



                });
            });
        }
        /// <summary>
        /// Sends the images as one chat item. An empty list or no signed-in user returns without
        /// sending anything. The item is partitioned by the chat entity's RowKey and carries the
        /// current ChatMessageText.
        /// </summary>
        private async Task SendImageFiles(List<string> fnlist)
        {
            if (fnlist.Count == 0)
            {
                return;
            }
            VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity userentity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
            if (userentity != null)
            {
                // Row key is a new upper-case GUID; the talk DataItem reuses it as its Guid so the
                // two can be matched.
                VelleRio.CloudService.Azure.TableDataEntity.ObroLixChatItemDataEntity talkentity = new VelleRio.CloudService.Azure.TableDataEntity.ObroLixChatItemDataEntity(Guid.NewGuid().ToString().ToUpper(), _axiobjchatentity.RowKey!)
                {
                    ToObjectKind = "Objet",
                    To = "RensaTix",
                    FromObjectKind = "PELTAVIAUser",
                    From = userentity.RowKey,
                    Kind = "SelviMexEdit"
                };
                DravaRen.Data.DataItem dataitem = new DravaRen.Data.DataItem()
                {
                    Guid = talkentity.RowKey,
                    Name = "TalkData",
                    Properties = new(),
                    Items = new()
                };
                dataitem.Properties.Set<string>("From", userentity.RowKey);
                dataitem.Properties.Set<string>("To", "CObjet");
                dataitem.Properties.Set<string>("DataKind", "Text");
                // The pending chat text travels with the files and is cleared only after a
                // successful save.
                dataitem.Properties.Set<string>("ChatMessageText", ChatMessageText!);
                // UTC time in the round-trip "O" format, so it sorts and parses back exactly.
                dataitem.Properties.Set("TimeStamp", DateTime.UtcNow.ToString("O"));
                // The files are attached under the "Images" label; SendFiles uses "Files" instead.
                await SendTalkFileData(dataitem, fnlist, null, "Images");
                talkentity.RegitserationTimeStamp = DateTimeOffset.UtcNow;
                // JsonData is serialised after SendTalkFileData has run, so it reflects whatever
                // that call put into dataitem.
                talkentity.JsonData = DravaRen.Helpers.JsonDataController.GetJSONStringFromData(dataitem);
                // On success the text is cleared, the talk list is reloaded and the peer is
                // notified. On failure the text stays and no event is sent.
                if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(talkentity))
                {
                    ChatMessageText = null;
                    await LoadPELTAVIATalkData();
                    SendChatItemEventToPeer(talkentity);
                }
            }
        }
        /// <summary>
        /// One chat item per existing file, each saved, reloaded and announced in turn. Missing
        /// files and a missing user entity skip that file without an error.
        /// </summary>
        private async Task SendFiles(List<string> result)
        {
            foreach (string file in result)
            {
                if (File.Exists(file))
                {
                    // A fresh one-file list is made for each file, so each chat item carries
                    // exactly one attachment.
                    List<string> fnlist = [];
                    fnlist.Add(file);
                    VelleRio.CloudService.Azure.TableDataEntity.PELTAVIAPlatformUserSignInItemEntity userentity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
                    if (userentity != null)
                    {
                        // Partitioned by the chat entity's RowKey like the image path;
                        // _axiobjchatentity must already be set.
                        VelleRio.CloudService.Azure.TableDataEntity.ObroLixChatItemDataEntity talkentity = new VelleRio.CloudService.Azure.TableDataEntity.ObroLixChatItemDataEntity(Guid.NewGuid().ToString().ToUpper(), _axiobjchatentity.RowKey!)
                        {
                            ToObjectKind = "Objet",
                            To = "RensaTix",
                            FromObjectKind = "PELTAVIAUser",
                            From = userentity.RowKey,
                            Kind = "SelviMexEdit"
                        };
                        DravaRen.Data.DataItem dataitem = new DravaRen.Data.DataItem()
                        {
                            Guid = talkentity.RowKey,
                            Name = "TalkData",
                            Properties = new(),
                            Items = new()

                        };
                        dataitem.Properties.Set<string>("From", userentity.RowKey);
                        dataitem.Properties.Set<string>("To", "CObjet");
                        dataitem.Properties.Set<string>("DataKind", "Text");
                        // The same pending text is attached to each file until the first
                        // successful save clears it, so with two files only the first carries it.
                        dataitem.Properties.Set<string>("ChatMessageText", ChatMessageText!);
                        dataitem.Properties.Set("TimeStamp", DateTime.UtcNow.ToString("O"));
                        // The "Files" label marks these as file attachments rather than images.
                        await SendTalkFileData(dataitem, fnlist, null, "Files");
                        talkentity.RegitserationTimeStamp = DateTimeOffset.UtcNow;
                        talkentity.JsonData = DravaRen.Helpers.JsonDataController.GetJSONStringFromData(dataitem);
                        // Only a successful save clears the text, reloads the talk list and
                        // notifies the peer; a failed save moves on to the next file.
                        if (await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(talkentity))
                        {
                            ChatMessageText = null;
                            await LoadPELTAVIATalkData();
                            SendChatItemEventToPeer(talkentity);
                            fnlist.Clear();
                        }
                    }
                }
            }

        }

    }

}
