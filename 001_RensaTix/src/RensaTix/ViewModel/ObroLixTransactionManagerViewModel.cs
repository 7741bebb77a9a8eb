/*
 * Drives a page that hands an objet (ObroLixDataEntity) from the signed-in user to one accepted
 * friend, as a donation, sale or rent, through three values of CurrentState:
 * SelectOwnerToTransact, DoTransaction and CompleteTransaction. One of three constructors stores
 * an objet or a SelviMex entity, and InitPage wires NavigateCommand and ContentItemCommand and
 * fills the two option lists. The "Opened" action loads a cover card and the friend list into
 * CollabPELTAVIAUserltems, and ContentItemCommand keeps at most one friend selected. Each "Next"
 * then advances the state. The second one writes a transaction record, moves the objet row to the
 * friend's partition, handles its item and chat rows, and marks the record Transfered. Page
 * actions such as exit, select and completion go to the view through WeakReferenceMessenger, with
 * this instance's hash code as the token.
 */
using CommunityToolkit.Maui.Camera;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using LocalizationResourceManager.Maui;
using Plugin.Maui.Audio;

using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;


using RestSharp;

using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Net;
using System.Runtime.InteropServices.JavaScript;
using System.Text.Json;
using System.Windows.Input;

using ZXing;

using RensaTix.Helpers;
using DravaRen.Helpers;
using CommunityToolkit.Mvvm.Messaging.Messages;
using CommunityToolkit.Maui.ApplicationModel;

using System.Web;
using static System.Net.WebRequestMethods;
using CommunityToolkit.Maui.Core.Extensions;
using Microsoft.Extensions.DependencyInjection;

namespace RensaTix.ViewModel
{
    public partial class ObroLixTransactionManagerViewModel : ObservableObject
    {
        /// <summary>
        /// Resolved from the app's service provider in each constructor before InitPage runs.
        /// </summary>
        private readonly ILocalizationResourceManager _resourceManager;

        /// <summary>
        /// Set true by the EditTimeLineDate action on the dispatcher, and set back to false by
        /// TimelineDateClosedCommand.
        /// </summary>
        [ObservableProperty]
        bool _isTimelineEditorOpended;

        /// <summary>
        /// The Peer* and My* fields are the two sides of the transfer summary. They are filled only
        /// when Next moves from SelectOwnerToTransact to DoTransaction.
        /// </summary>
        [ObservableProperty]
        ImageSource _peerTImage;
        [ObservableProperty]
        string _peerName;
        [ObservableProperty]
        string _peerObroLixCode;

        [ObservableProperty]
        ImageSource _myTImage;
        [ObservableProperty]
        string _myName;
        [ObservableProperty]
        string _myObroLixCode;

        /// <summary>
        /// End date chosen for a rental. DoTransaction converts it to UTC for RentEndDate, but only
        /// when the kind is Rent.
        /// </summary>
        [ObservableProperty]
        DateTime _timelineDate = DateTime.Now;

        /// <summary>
        /// Display copy of TimelineDate in yyyy-MM-dd form. It starts as today and is refreshed
        /// only by TimelineDateChangedCommand.
        /// </summary>
        [ObservableProperty]
        string _timelineDateText = DateTime.Now.ToString("yyyy-MM-dd");

        [ObservableProperty]
        string _transferMode;

        [ObservableProperty]
        string _transferKind;

        /// <summary>
        /// Summary sentence shown to the user. It is set on entering DoTransaction and rewritten on
        /// reaching CompleteTransaction.
        /// </summary>
        [ObservableProperty]
        string _transferContent;

        /// <summary>
        /// Selection from TransactionModeKindList (ObjetOnly, CopyAll, ObjetAll). Its Kind is
        /// stored as the record's Mode and decides how the objet's item rows are handled during the
        /// transfer.
        /// </summary>
        [ObservableProperty]
        GenericComboBoxViewModel _selectedTransactionModeKindItem;

        /// <summary>
        /// Selection from TransactionKindList (Donation, Sale, Rent). Its Kind is stored as the
        /// record's Kind and, through OnSelectedTransactionKindItemChanged, sets the price and date
        /// flags.
        /// </summary>
        [ObservableProperty]
        GenericComboBoxViewModel _selectedTransactionKindItem;

        /// <summary>
        /// Copied into the record's Price only for Sale and Rent. With Donation, a price of 500
        /// leaves Price unset.
        /// </summary>
        [ObservableProperty]
        int _objetPrice;

        [ObservableProperty]
        bool _isContentEditViewEnable;

        /// <summary>
        /// True for the whole DoTransaction step, from before the first save until after the last
        /// await.
        /// </summary>
        [ObservableProperty]
        bool _isBusy;

        /// <summary>
        /// Recomputed on each LongPressSelect from the selected friend's status; it is false only
        /// for Accepted.
        /// </summary>
        [ObservableProperty]
        bool _canMakeFriend;

        /// <summary>
        /// Turned on whenever LongPressSelect leaves a friend selected.
        /// </summary>
        [ObservableProperty]
        bool _isObroLixUserItemMenuVisible;

        /// <summary>
        /// Derived from the transaction kind: true for Sale and Rent, the two kinds that take a
        /// price.
        /// </summary>
        [ObservableProperty]
        bool _isRentOrSaleMode;

        /// <summary>
        /// True only for Rent, the one kind that uses TimelineDate.
        /// </summary>
        [ObservableProperty]
        bool _isRentMode;

        /// <summary>
        /// Set to "Link" by DoLink, or back to "Copy" by Save, just before the Select message is
        /// sent. A recipient handling that message therefore sees the matching value.
        /// </summary>
        public string CopyMode { get; set; } = "Copy";

        /// <summary>
        /// Filled by LoadRensaTixObjetCollabUser only when the page was built for a SelviMex
        /// entity.
        /// </summary>
        [ObservableProperty]
        SelviMexCoverViewModel _currentSelviMexCoverViewModel;

        /// <summary>
        /// Filled by LoadRensaTixObjetCollabUser only when the page was built for an objet and no
        /// SelviMex entity is set.
        /// </summary>
        [ObservableProperty]
        ObroLixViewModel _currentObroLixCoverViewModel;

        [ObservableProperty]
        bool _canStateChange = true;

        /// <summary>
        /// Step of the transfer flow. The Next and Previous branches of NavigateCommand switch on
        /// it, and any other value makes Next do nothing.
        /// </summary>
        [ObservableProperty]
        string _currentState = "SelectOwnerToTransact";

        /// <summary>
        /// Tells the view which cover card applies: false after loading a SelviMex, true after
        /// loading an objet.
        /// </summary>
        [ObservableProperty]
        bool _isObroLix = true;

        /// <summary>
        /// Both option lists are built once in InitPage, and the first item of each is preselected.
        /// </summary>
        public ObservableCollection<GenericComboBoxViewModel> TransactionModeKindList { get; set; }
        public ObservableCollection<GenericComboBoxViewModel> TransactionKindList { get; set; }
        /// <summary>
        /// Built anew on every read by filtering the live collection. The returned list is a
        /// snapshot and doesn't follow later selection changes.
        /// </summary>
        public List<CollabAXIuserViewModel> SelectedCollabPELTAVIAUserltemsList
        {
            get
            {
                return CollabPELTAVIAUserltems.Where(e => e.IsSelected).ToList();
            }
        }



        /// <summary>
        /// Same filter as SelectedCollabPELTAVIAUserltemsList. With nothing selected, Where and
        /// ToList yield an empty list.
        /// </summary>
        public List<CollabAXIuserViewModel> GetSelectedCollabAXIuserViewModel()
        {
            var eso = CollabPELTAVIAUserltems.Where(e => e.IsSelected).ToList();

            if (eso != null)
            {
                return eso;
            }

            return null;
        }

        /// <summary>
        /// Maps the three transfer-mode keys to display labels. Any other string, including a label
        /// that matches no key, is returned as it came.
        /// </summary>
        private string GetTransactionKindTitle(string kind)
        {
            switch (kind)
            {
                case "ObjetOnly":
                    return "오브제만";
                case "CopyAll":
                    return "모두 스토리 박스 링크 복사";
                case "ObjetAll":
                    return "모두 스토리 박스 내용 복사";
                default:
                    return kind;
            }
        }

        /// <summary>
        /// Maps the Donation, Sale and Rent keys to short labels. Any other string comes back as
        /// passed.
        /// </summary>
        private string GetTransactionModeKindTitle(string kind)
        {
            switch (kind)
            {
                case "Donation":
                    return "증여";
                case "Sale":
                    return "판매";
                case "Rent":
                    return "임대";
                default:
                    return kind;
            }
        }

        /// <summary>
        /// Builds the page with neither entity set. Opened then builds no cover card, and
        /// DoTransaction writes nothing because _entity is null.
        /// </summary>
        public ObroLixTransactionManagerViewModel()
        {
            _resourceManager = IPlatformApplication.Current.Services.GetService<ILocalizationResourceManager>();
            InitPage();
        }

        /// <summary>
        /// Page for transferring an objet. This is the only constructor that sets _entity, which
        /// DoTransaction needs before it writes anything.
        /// </summary>
        public ObroLixTransactionManagerViewModel(ObroLixDataEntity entity)
        {
            _entity = entity;
            _resourceManager = IPlatformApplication.Current.Services.GetService<ILocalizationResourceManager>();
            InitPage();
        }

        /// <summary>
        /// Page for a SelviMex entity. Opened shows its cover, and because _entity stays null,
        /// DoTransaction only toggles IsBusy.
        /// </summary>
        public ObroLixTransactionManagerViewModel(SelviMexDataEntity entity)
        {
            _selvimexentity = entity;
            _resourceManager = IPlatformApplication.Current.Services.GetService<ILocalizationResourceManager>();
            InitPage();
        }

        /// <summary>
        /// Takes a string naming a page action; InitPage defines what each value does.
        /// </summary>
        public ICommand NavigateCommand { get; set; }
        public ICommand ContentItemCommand { get; set; }

        /// <summary>
        /// Called by every constructor. It creates both commands and the empty friend collection,
        /// then builds the two option lists and preselects Donation and ObjetOnly.
        /// </summary>
        private void InitPage()
        {
            // Each param value is one page action. Unknown values do nothing except reach the
            // trace at the end.
            NavigateCommand = new Command<string>(async (param) =>
            {
                switch (param)
                {
                    case "Opened":
                        // Loads the cover card and the friend list, and runs again each time the
                        // view sends Opened.
                        await LoadRensaTixObjetCollabUser();
                        break;
                    case "Closed":
                        break;
                    case "EditTimeLineDate":
                        // Dispatched through the shell's dispatcher so the property change reaches
                        // the bound editor on the UI thread.
                        Shell.Current.Dispatcher.Dispatch(async () =>
                        {
                            IsTimelineEditorOpended = true;
                        });
                        break;
                    case "Next":
                        // The first Next fills the summary, the second performs the transfer, and
                        // the third asks the view to finish.
                        switch (CurrentState)
                        {
                            case "SelectOwnerToTransact":
                                // With no friend selected, Next leaves the state unchanged. With
                                // one selected, the state goes to DoTransaction (the next Next
                                // transfers) and the summary fields for both sides are filled.
                                var collabaxi = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected);
                                if (collabaxi != null)
                                {
                                    Trace.WriteLine("CollabAXIuserViewModel Selected : " + collabaxi.Guid);
                                    CurrentState = "DoTransaction";
                                    // The sentence is built from the Title strings of both
                                    // selections, not from their Kind keys.
                                    TransferContent = GetTransactionKindTitle(SelectedTransactionKindItem.Title) + " 방식으로 " + GetTransactionKindTitle(SelectedTransactionModeKindItem.Title) + " 방법으로 오브제를 아래 친구에게 전송합니다.";

                                    PeerName = collabaxi.UserName;
                                    PeerTImage = collabaxi.UserImage;
                                    PeerObroLixCode = collabaxi.ObroLixCode;

                                    // The signed-in user's name and thumbnail fill the sender
                                    // side. The sender's code comes from the objet, so it is null
                                    // when the page has no objet.
                                    MyName = GlobalParameters.Instance.UserEntity?.UserName;
                                    MyTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(GlobalParameters.Instance.UserEntity?.RowKey);
                                    MyObroLixCode = _entity?.ObroLixCode;
                                }
                                break;
                            case "DoTransaction":
                                Trace.WriteLine("CollabAXIuserViewModel Selected : " + SelectedTransactionKindItem.Kind + " " + ObjetPrice + " " + TimelineDate.ToLongDateString());
                                IsBusy = true;

                                // Without an objet, or without a selected friend, nothing is
                                // saved. The state stays on DoTransaction and IsBusy is simply
                                // reset.
                                if (_entity != null)
                                {
                                    collabaxi = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected);
                                    if (collabaxi != null)
                                    {
                                        // The record starts as ReadyTransfered, owned by the
                                        // signed-in user and addressed to the friend. It is
                                        // created from a fresh upper-case GUID and the objet's
                                        // RowKey. It is saved now, and again with status
                                        // Transfered if the move succeeds.
                                        ObroLixTransactionDataEntity entity = new ObroLixTransactionDataEntity(Guid.NewGuid().ToString().ToUpper(), _entity.RowKey)
                                        {
                                            Kind = SelectedTransactionKindItem.Kind,
                                            Status = "ReadyTransfered",

                                            RegisterationDate = DateTime.UtcNow,

                                            OwnerKind = "PELTAVIAUser",
                                            OwnerGuid = GlobalParameters.Instance.UserEntity.RowKey,

                                            TransferedOwnerKind = "PELTAVIAUser",
                                            TransferedOwnerGuid = collabaxi.UserEntity.RowKey,

                                            Mode = SelectedTransactionModeKindItem.Kind,
                                        };

                                        // Price and rent period depend on the transaction kind.
                                        // Sale with ObjetPrice 500 stores Price 500. Rent stores
                                        // the price too, plus a start of now in UTC and the chosen
                                        // TimelineDate as the end. Donation adds nothing.
                                        switch (SelectedTransactionKindItem.Kind)
                                        {
                                            case "Sale":
                                                entity.Price = ObjetPrice;
                                                break;
                                            case "Rent":
                                                {
                                                    entity.Price = ObjetPrice;
                                                    entity.RentStartDate = DateTime.UtcNow;
                                                    entity.RentEndDate = new DateTimeOffset(TimelineDate.ToUniversalTime());
                                                    break;
                                                }
                                            case "Donation":
                                                break;
                                            default:
                                                break;
                                        }

                                        // The record is written before the objet moves. If this
                                        // save fails, no objet row is touched.
                                        bool result = await ObroLixServiceManager.Instance.SaveTableDataAsync(entity);
                                        if (result)
                                        {
                                            var oldPartitionKey = _entity.PartitionKey;
                                            // Saving _entity with the friend's RowKey as
                                            // PartitionKey writes a second row for the same objet
                                            // in the friend's partition. The delete below then
                                            // removes the owner's row; together the two steps move
                                            // ownership.
                                            _entity.PartitionKey = collabaxi.UserEntity.RowKey;

                                            result = await ObroLixServiceManager.Instance.SaveTableDataAsync(_entity);
                                            // The old PartitionKey is restored before the delete
                                            // so the delete targets the original owner's row and
                                            // not the copy just written. It also leaves _entity
                                            // holding its original key whether the save worked or not.
                                            _entity.PartitionKey = oldPartitionKey;
                                            if (result)
                                            {
                                                // If this delete fails, the objet stays in both
                                                // partitions, and the item cleanup, chat cleanup and
                                                // Transfered update are all skipped.
                                                result = await ObroLixServiceManager.Instance.DeleteTableDataAsync(_entity);
                                                if (result != false)
                                                {
                                                    // The objet's item rows are partitioned by the
                                                    // objet's RowKey, so this fetches every story box
                                                    // entry attached to it.
                                                    var partitionitemsEntity = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixItemDataEntity>(e => e.PartitionKey == _entity.RowKey).ToListAsync();

                                                    // Branches on the mode, not the transaction kind.
                                                    // ObjetOnly drops every item row. CopyAll drops only
                                                    // SelviMex items whose referenced SelviMex belongs
                                                    // to the signed-in user. ObjetAll copies each such
                                                    // SelviMex to the friend and points the item at the
                                                    // copy. In CopyAll and ObjetAll, items of other
                                                    // kinds are left alone.
                                                    switch (SelectedTransactionModeKindItem.Kind)
                                                    {
                                                        case "ObjetOnly":
                                                            var result1 = await ObroLixServiceManager.Instance.DeleteTableDataBatchAsync(partitionitemsEntity);
                                                            if (result1)
                                                            {
                                                            }
                                                            break;
                                                        case "CopyAll":
                                                            foreach (var item in partitionitemsEntity)
                                                            {
                                                                if (item.Kind == "SelviMex")
                                                                {
                                                                    Trace.WriteLine($"SelviMex = {item.Kind} {item.SelviMexGuid}");
                                                                    // Items whose SelviMex can't be found are left as
                                                                    // they are.
                                                                    var reffentity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(item.SelviMexGuid);
                                                                    if (reffentity != null)
                                                                    {
                                                                        var confidential = reffentity.AccessLevel == "PrivateAuth" ? true : false;
                                                                        // A SelviMex counts as the signed-in user's when its
                                                                        // PartitionKey equals the user's RowKey. Items
                                                                        // referring to someone else's SelviMex stay
                                                                        // attached.
                                                                        if (GlobalParameters.Instance.UserEntity?.RowKey == reffentity.PartitionKey)
                                                                        {
                                                                            var result2 = await ObroLixServiceManager.Instance.DeleteTableDataAsync(item);
                                                                            if (result2)
                                                                            {
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                        case "ObjetAll":
                                                            foreach (var item in partitionitemsEntity)
                                                            {
                                                                if (item.Kind == "SelviMex")
                                                                {
                                                                    Trace.WriteLine($"SelviMex = {item.Kind} {item.SelviMexGuid}");
                                                                    var reffentity = await ObroLixServiceManager.Instance.GetSelviMexDataEntityByRowKeyAsync(item.SelviMexGuid);
                                                                    if (reffentity != null)
                                                                    {
                                                                        var confidential = reffentity.AccessLevel == "PrivateAuth" ? true : false;
                                                                        if (GlobalParameters.Instance.UserEntity?.RowKey == reffentity.PartitionKey && collabaxi.UserEntity != null)
                                                                        {
                                                                            // Each owned SelviMex is duplicated for the friend.
                                                                            // If the copy comes back null, the item keeps
                                                                            // pointing at the original.
                                                                            var reffentity2 = await SelviMexHelper.Instance.CopySelviMexAsync(reffentity, collabaxi.UserEntity);
                                                                            if (reffentity2 != null)
                                                                            {
                                                                                // The item row keeps its keys. Only its SelviMexGuid
                                                                                // is switched to the copy's RowKey before the row is
                                                                                // saved back.
                                                                                item.SelviMexGuid = reffentity2.RowKey;

                                                                                var result2 = await ObroLixServiceManager.Instance.SaveTableDataAsync(item);
                                                                                if (result2)
                                                                                {
                                                                                }
                                                                            }
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                            break;
                                                    }

                                                    // Chat user rows carry the chat row's RowKey as
                                                    // their RowKey (each partitioned by its user), and
                                                    // chat item rows are partitioned by it, so the chat
                                                    // row for this objet is read first.
                                                    var rensatixentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == _entity.RowKey);

                                                    // With no chat row for the objet, chat cleanup is
                                                    // skipped and result still holds the delete's
                                                    // outcome.
                                                    if (rensatixentity != null)
                                                    {
                                                        var rensatixuserdataentity = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == rensatixentity.RowKey).ToListAsync();
                                                        // Each batch delete overwrites result, and the
                                                        // Transfered save below overwrites it again. That
                                                        // save therefore decides the outcome the final check
                                                        // reads.
                                                        result = await ObroLixServiceManager.Instance.DeleteTableDataBatchAsync(rensatixuserdataentity);

                                                        var rensatixitementity = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == rensatixentity.RowKey).ToListAsync();
                                                        result = await ObroLixServiceManager.Instance.DeleteTableDataBatchAsync(rensatixitementity);
                                                        if (result)
                                                        {
                                                        }
                                                    }

                                                    // This is reached only once the objet row was
                                                    // saved under the friend and the owner's row
                                                    // deleted, whatever the cleanup calls returned.
                                                    // The same entity is then saved again with status
                                                    // "Transfered".
                                                    entity.Status = "Transfered";

                                                    // Saves the same record object again, with only
                                                    // Status changed since its first save.
                                                    result = await ObroLixServiceManager.Instance.SaveTableDataAsync(entity);
                                                    if (result)
                                                    {
                                                    }
                                                }
                                            }
                                        }

                                        // The page moves to CompleteTransaction only when every
                                        // save and the delete above worked. Otherwise it stays on
                                        // DoTransaction, and the record keeps "ReadyTransfered".
                                        if (result)
                                        {
                                            // The summary is rewritten for the finished transfer,
                                            // and the next Next sends CompleteObroLixTransfer to
                                            // the view.
                                            CurrentState = "CompleteTransaction";
                                            TransferContent = GetTransactionKindTitle(SelectedTransactionKindItem.Title) + " 방식으로 " + GetTransactionKindTitle(SelectedTransactionModeKindItem.Title) + " 방법으로 오브제를 아래 친구에게 전송하였습니다.";
                                        }
                                    }
                                }
                                IsBusy = false;
                                break;
                            case "CompleteTransaction":
                                // The token is this instance's hash code as a string, so only a
                                // recipient registered under that same string receives the
                                // message. The state stays CompleteTransaction.
                                WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "CompleteObroLixTransfer" }), this.GetHashCode().ToString() ?? "");
                                break;
                            default:
                                break;
                        }
                        break;
                    case "Previous":
                        // Steps back from DoTransaction to friend selection; Previous in any other
                        // state does nothing. The selection and summary fields are kept, and the
                        // next Next rebuilds them from the current choice.
                        if (CurrentState == "DoTransaction")
                        {
                            CurrentState = "SelectOwnerToTransact";
                            var collabaxi = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected);
                            if (collabaxi != null)
                            {
                                Trace.WriteLine("CollabAXIuserViewModel Selected : " + CurrentState + " " + ObjetPrice + " " + TimelineDate.ToLongDateString());
                            }
                        }
                        break;
                    case "DoLink":
                        CopyMode = "Link";

                        // Asks the view to run its select action once CopyMode reads Link.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "Select" }), this.GetHashCode().ToString() ?? "");
                        break;
                    case "Save":
                        CopyMode = "Copy";

                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "Select" }), this.GetHashCode().ToString() ?? "");
                        break;
                    case "ExitPage":
                        // ExitPage reaches the view through the same token-scoped message as the
                        // other page actions.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "ExitPage" }), this.GetHashCode().ToString() ?? "");
                        break;
                    default:
                        break;
                }
                // Runs after every action, unknown ones included.
                Trace.WriteLine(string.Format("NavigateCommand = {0}", param));
            }, (arg) =>
            {
                // Every parameter, ExitSelviMex included, reports executable, so the command never
                // disables itself.
                switch (arg)
                {
                    case "ExitSelviMex":
                        return true;
                    default:
                        return true;
                }
            });

            // Item-level actions come from each friend row, whose Command is set to this command
            // when the list loads. param.Guid names the row that was pressed.
            ContentItemCommand = new Command<CommandParamData>(async (param) =>
            {
                switch (param.CommandParam)
                {
                    case "LongPressSelect":
                        // The pressed row is toggled and every other row is cleared, so at most
                        // one friend stays selected. Pressing the selected row again leaves none
                        // selected.
                        foreach (var item in CollabPELTAVIAUserltems)
                        {
                            if (item.Guid == param.Guid)
                            {
                                if (!item.IsSelected)
                                    item.IsSelected = true;
                                else
                                    item.IsSelected = false;
                            }
                            else
                            {
                                item.IsSelected = false;
                            }
                        }
                        {
                            var collabaxi = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected);
                            if (collabaxi != null)
                            {
                                // For rows as loaded by LoadRensaTixObjetCollabUser, the status is
                                // Accepted, so CanMakeFriend becomes false. The other branches
                                // apply only when the row's friend entity carries a different
                                // status.
                                switch (collabaxi.CurrentPELTAVIARensaTixObjetFriendDataEntity?.Status)
                                {
                                    case "Pending":
                                        CanMakeFriend = true;
                                        break;
                                    case "Blocked":
                                        CanMakeFriend = true;
                                        break;
                                    case "Accepted":
                                        CanMakeFriend = false;
                                        break;
                                    default:
                                        CanMakeFriend = true;
                                        break;
                                }
                                // When the press cleared the selection, neither this flag nor
                                // CanMakeFriend changes.
                                IsObroLixUserItemMenuVisible = true;
                                Trace.WriteLine("CollabAXIuserViewModel Selected : " + collabaxi.Guid);
                            }
                        }
                        break;
                    case "Select":
                        // Unlike LongPressSelect, this never toggles off. The tapped row ends
                        // selected, every other row is cleared, and no menu flag changes.
                        foreach (var item in CollabPELTAVIAUserltems)
                        {
                            if (item.Guid == param.Guid)
                            {
                                item.IsSelected = true;
                            }
                            else
                            {
                                item.IsSelected = false;
                            }
                        }
                        {
                            var collabaxi1 = CollabPELTAVIAUserltems.FirstOrDefault(e => e.IsSelected);
                            if (collabaxi1 != null)
                            {
                                Trace.WriteLine("CollabAXIuserViewModel Selected : " + collabaxi1.Guid);
                            }
                        }
                        break;
                    case "MoreMenuSelect":
                        // Recognised but does nothing; any other CommandParam value is ignored as
                        // well.
                        break;
                }
            }, (arg) => { return true; });

            // Starts empty here and is filled only by LoadRensaTixObjetCollabUser.
            CollabPELTAVIAUserltems = new ObservableCollection<CollabAXIuserViewModel>();

            var transactionKindList = new ObservableCollection<GenericComboBoxViewModel>();
            transactionKindList.Add(new GenericComboBoxViewModel() { Kind = "Donation", Title = "증여하기", Description = "친구에게 오브제를 증여합니다.", Icon = "donation_b_100.png" });
            transactionKindList.Add(new GenericComboBoxViewModel() { Kind = "Sale", Title = "판매하기", Description = "친구에게 오브제를 일정 비용으로 판매합니다.", Icon = "sale_b_100.png" });
            transactionKindList.Add(new GenericComboBoxViewModel() { Kind = "Rent", Title = "임대하기", Description = "친구에게 오브제를 일정 기간 동안 빌려줍니다.", Icon = "rent_b_100.png" });
            TransactionKindList = transactionKindList;
            // Selecting the first item, Donation, fires OnSelectedTransactionKindItemChanged,
            // which starts both price and date flags at false.
            SelectedTransactionKindItem = TransactionKindList.FirstOrDefault();

            var transactionModeKindList = new ObservableCollection<GenericComboBoxViewModel>();

            transactionModeKindList.Add(new GenericComboBoxViewModel() { Kind = "ObjetOnly", Title = "오브제만 전송", Description = "스토리 박스 및 채팅을 제외하고 오브제만 전송", Icon = null });
            transactionModeKindList.Add(new GenericComboBoxViewModel() { Kind = "CopyAll", Title = "오브제와 스토리박스 모두 전송", Description = "채팅을 제외하고 오브제와 스토리박스 모두 전송.", Icon = null });
            transactionModeKindList.Add(new GenericComboBoxViewModel() { Kind = "ObjetAll", Title = "전체 전송", Description = "오브제의 모든 내용을 전송합니다. #예민한 개인정보도 모두 전송됩니다.", Icon = null });

            TransactionModeKindList = transactionModeKindList;
            // ObjetOnly becomes the default mode. On transfer, it deletes all of the objet's item
            // rows.
            SelectedTransactionModeKindItem = TransactionModeKindList.FirstOrDefault();
        }

        /// <summary>
        /// Friends offered as receivers. Only friend rows with Accepted status are added to it.
        /// </summary>
        public ObservableCollection<CollabAXIuserViewModel> CollabPELTAVIAUserltems { get; set; }

        /// <summary>
        /// Set only by the objet constructor; every write in the transfer step depends on it.
        /// </summary>
        private readonly VelleRio.CloudService.Azure.TableDataEntity.ObroLixDataEntity _entity;
        /// <summary>
        /// Set only by the SelviMex constructor. When present, it takes priority over _entity for
        /// the cover card.
        /// </summary>
        private readonly VelleRio.CloudService.Azure.TableDataEntity.SelviMexDataEntity _selvimexentity;

        /// <summary>
        /// Exposed as TimelineDateChangedCommand. It copies TimelineDate into TimelineDateText and
        /// drops the time, keeping only year, month and day.
        /// </summary>
        [RelayCommand]
        async Task TimelineDateChanged()
        {
            TimelineDateText = TimelineDate.ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Exposed as TimelineDateClosedCommand; it closes the editor that EditTimeLineDate opened.
        /// </summary>
        [RelayCommand]
        async Task TimelineDateClosed()
        {
            IsTimelineEditorOpended = false;
        }

        /// <summary>
        /// Generated partial hook that runs after SelectedTransactionKindItem changes. A null
        /// selection leaves the flags as they were. Rent sets both flags true, Sale sets only
        /// IsRentOrSaleMode, and Donation or an unknown kind sets neither.
        /// </summary>
        partial void OnSelectedTransactionKindItemChanged(GenericComboBoxViewModel value)
        {
            if (value != null)
            {
                Trace.WriteLine("SelectedTransactionKindItem = " + SelectedTransactionKindItem.Kind);
                switch (SelectedTransactionKindItem.Kind)
                {
                    case "Donation":
                        IsRentOrSaleMode = false;
                        IsRentMode = false;
                        break;
                    case "Sale":
                        IsRentOrSaleMode = true;
                        IsRentMode = false;
                        break;
                    case "Rent":
                        IsRentOrSaleMode = true;
                        IsRentMode = true;
                        break;
                    default:
                        IsRentOrSaleMode = false;
                        IsRentMode = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Does nothing without a signed-in user. It first builds the cover card for the SelviMex
        /// or, failing that, the objet. It then reads the user's friend rows and turns each
        /// Accepted one into a selectable item. Any exception is traced and swallowed, and items
        /// already added stay in the collection.
        /// </summary>
        private async Task LoadRensaTixObjetCollabUser()
        {
            try
            {
                var signedInUser = GlobalParameters.Instance.UserEntity;
                if (signedInUser != null)
                {
                    if (_selvimexentity != null)
                    {
                        IsObroLix = false;

                        //파트너 프로파일 아이템 참조
                        var collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == _selvimexentity.PartitionKey || e.UserID == _selvimexentity.PartitionKey, ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"]);

                        // Both images are awaited inside the initializer, so the card is assigned
                        // only after both have loaded.
                        CurrentSelviMexCoverViewModel = new SelviMexCoverViewModel(_selvimexentity)
                        {
                            SelviMexClass = "SelviMex",

                            Guid = _selvimexentity.RowKey,

                            AccessControlText = AppUtilityHelper.GetObroLixAccessControl(_selvimexentity),

                            SelviMexGuid = _selvimexentity.MicroDocumentGuid,
                            TitleText = _selvimexentity.TitleText,
                            AbstractText = _selvimexentity.AbstractText,
                            TimeStamp = DateTimeFormat.SimpleEasyFormat(_selvimexentity.DocumentCreationTimeStamp, DateTimeKind.Local),


                            MicroCode = _selvimexentity.Ukey,
                            ObroLixCode = _selvimexentity.ObroLixCode,
                            ObroLixClassCode = _selvimexentity.ObroLixClassCode,

                            SelviMexKind = _selvimexentity.MDXKind,

                            CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, _selvimexentity.CoverImage, "coverimage", "ObroLixCoverImage", false),
                            UserTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity?.RowKey),
                            User = collabUserEntity?.UserName,

                            Entity = _selvimexentity,
                            Option = "Found"
                        };
                    }
                    else if (_entity != null)
                    {
                        IsObroLix = true;
                        //파트너 프로파일 아이템 참조
                        var collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == _entity.PartitionKey, ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID"]);

                        CurrentObroLixCoverViewModel = new ObroLixViewModel()
                        {
                            CoverImage = await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, _entity.CoverImage, "coverimage", "ObroLixCoverImage", false),

                            ObjetOwnerTImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity?.RowKey),
                            ObjetOwner = collabUserEntity?.UserName,

                            ObjetNameText = _entity.ObjetName,
                            Date = DateTimeFormat.EasyFormat(_entity.RegitserationTimeStamp, DateTimeKind.Local),
                            ObroLixCode = _entity.ObroLixCode,
                            ObroLixClassCode = _entity.ObroLixClassCode,

                            TitleText = _entity.Title,
                            DescriptionText = _entity.Description,

                            AccessControlText = AppUtilityHelper.GetObroLixAccessControl(_entity),
                            AccessControlIcon = AppUtilityHelper.GetObroLixAccessControlIcon(_entity),

                            Entity = _entity
                        };
                    }

                    // Friend rows live in the signed-in user's partition. Each row's RowKey is the
                    // friend's user RowKey, which the next lookup uses.
                    var assets = await ObroLixServiceManager.Instance.GetTableDataAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == signedInUser.RowKey).ToListAsync();
                    foreach (var item in assets)
                    {
                        // A friend with no matching user row is skipped entirely.
                        var collabUserEntity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == item.RowKey, ["RowKey", "PartitionKey", "UserName", "UserPhotoThumbnail", "UserID", "ObroLixCode"]);

                        //상대방 상태 확인.
                        if (collabUserEntity != null)
                        {
                            //상대방 봇(수호천사) 상태 확인.
                            var statusentity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixAgentRobotDataEntity>(e => e.OwnerGuid == collabUserEntity.RowKey && e.Kind == "RensaTixRobot");
                            if (statusentity != null)
                            {
                                Trace.WriteLine("CollabAXIuserViewModel Found Status : " + statusentity.RowKey + " => " + statusentity.Status);
                            }

                            // Each row's Command is this page's ContentItemCommand. Its Guid is
                            // the friend's RowKey, which lets presses find the row again.
                            var item1 = new CollabAXIuserViewModel(item)
                            {
                                Command = ContentItemCommand,

                                UserName = collabUserEntity.UserName,
                                UserImage = await SCUtility.Instance.GetUserTImageSourceByGuidAsync(collabUserEntity.RowKey),

                                Date = DateTimeFormat.EasyFormat(item.RegisterationTimeStamp, DateTimeKind.Local),
                                Guid = item.RowKey,

                                CurrentPELTAVIARensaTixObjetFriendDataEntity = item,
                                UserEntity = collabUserEntity,

                                IsAlive = statusentity != null && statusentity.Status == "Active" ? true : false,
                                ObroLixCode = collabUserEntity.ObroLixCode
                            };
                            // Every row gets a status text, but only Accepted rows are added.
                            // Pending, Blocked and other rows are built and then dropped.
                            switch (item.Status)
                            {
                                case "Pending":
                                    item1.StatusText = "친구요청";
                                    break;
                                case "Blocked":
                                    item1.StatusText = "친구차단";
                                    break;
                                case "Accepted":
                                    item1.StatusText = "친구";
                                    CollabPELTAVIAUserltems.Add(item1);
                                    break;
                                default:
                                    item1.StatusText = "친구요청";
                                    break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine(ex.Message + ex.InnerException?.Message + " " + ex.StackTrace);
            }
        }
    }
}
