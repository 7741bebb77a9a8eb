/*
 * Builds a pickable list of ObroLix items for the signed-in user and tracks which one is selected.
 * Contentltems is the master list: LoadObroLixList fills it from the cloud service with the user's
 * own items and, when the kind is "All", with friends' items and collection items.
 * FilteredContentltems is rebuilt from it by a case-insensitive title search. The view drives the
 * page through NavigateCommand strings, each item card drives selection through
 * ObroLixItemCommand, and results go out as ViewActionMessage through WeakReferenceMessenger.
 * IsBusy is shared state: it blocks overlapping loads and skips search filtering while a load is
 * running.
 */
using Azure.Core;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Newtonsoft.Json;
using Syncfusion.Maui.DataSource.Extensions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AppUtilityHelper = DravaRen.Helpers.AppUtilityHelper;

namespace RensaTix.ViewModel;

#region ObroLixItemSelectorViewModel Class
/// <summary>
/// PELTAVIAObject Management page CommandControl MainView ViewModel Event Class
/// </summary>
public partial class ObroLixItemSelectorViewModel : ObservableObject
{

    #region ObroLixItemSelectorViewModel Initiate LoadItemCommand event
    /// <summary>
    /// ObroLix Item SelectorViewModel Initiate loading Command
    /// </summary>
    /// <param name="kind"></param>
    public ObroLixItemSelectorViewModel(string kind = "All")
    {
        // _kind is read only inside LoadObroLixList, so setting it here takes effect on the first
        // load, which starts from a page event after construction. Its field initializer has
        // already set "All" before this line runs.
        _kind = kind;
        // InitPage must run in every constructor, because it creates both collections and every
        // command; nothing else assigns them.
        InitPage();
    }



    #endregion


    #region ObroLixItemSelectorViewModel Class Event
    /// <summary>
    /// Event Handles that is Interface Binding
    /// </summary>
    /// <param name="message"></param>
    /// <param name="excludelist"></param>
    public ObroLixItemSelectorViewModel(string message, List<string> excludelist = null, string kind = "All")
    {
        // With this constructor _kind keeps its initializer value "All", so later loads take the
        // full branch that includes friends' and collection items.
        InitPage();
    }
    #endregion


    private List<string> _excludelist;


    /// <summary>
    /// The toolkit generates an IsRefreshing property with change notification from this field.
    /// LoadItemsCommand sets it around a load so the pull-to-refresh spinner shows.
    /// </summary>
    [ObservableProperty] bool _isRefreshing;
    /// <summary>
    /// The generated SerachText property carries the search box text. ApplyFilter reads this
    /// backing field directly, so the value used is whatever the binding last wrote.
    /// </summary>
    [ObservableProperty] string _serachText = string.Empty;

    /// <summary>
    /// IsBusy is true while LoadObroLixList runs. A second load returns at once, and TextChanged or
    /// DoSerach skip filtering until it is cleared at the end of the load.
    /// </summary>
    [ObservableProperty] bool _isBusy;
    [ObservableProperty] bool _isMultipleSelectMode;
    /// <summary>
    /// The icon starts as the single-select image, matching IsMultipleSelectMode starting false.
    /// The "IsMultiSelectionEnable" command keeps the two in step.
    /// </summary>
    [ObservableProperty] string _selectionIcon = "checksingle_100.png";
    
    
    /// <summary>
    /// 체크된 아이템 반환
    /// </summary>
    public List<ObroLixViewModel> SelectedList
    {
        // Reads the full Contentltems list, not the filtered one, so a selected item hidden by the
        // current search is still returned.
        get
        {
            // Contentltems가 null이면 null 반환
            var items = Contentltems;
            if (items == null)
                return null;

            // The query is deferred, and ToList below takes a snapshot. Later selection changes do
            // not alter a list that has already been returned.
            IEnumerable<ObroLixViewModel> collection = from s in items
                                                        where s.IsSelected
                                                        select s;
            // collection이 null이면 null 반환
            if (collection == null) return null;
            return collection.ToList();
        }
    }
    /// <summary>
    /// "MyObjet" loads only the user's own items. "All" also loads accepted friends' items and
    /// collection items, and any other value loads only own items. The sweep that removes entries
    /// marked "NotFound" happens only inside the "All" case.
    /// </summary>
    string _kind = "All";
    string _message = "SelectDocument";
    #region Instance field declarations
   

    #region Command Objects


    /// <summary>
    /// ObroLixItemCommand is assigned before any load can run, and that matters because every new
    /// item view model gets it as its Command. The command lambdas reference Contentltems, but they
    /// only run after this method has created it.
    /// </summary>
    private void InitPage()
    {
        
   
        // The view sends a string naming the event. Strings that match no case do nothing.
        NavigateCommand = new Command<string>(
            async (string param) =>
            {
                // Navigate method

                Trace.WriteLine($"NavigateCommand = {param}");
                switch (param)
                {
                    // Appearing or opening first clears every selection, then reloads after a
                    // short pause. The scroll at the end of the load therefore only finds an item
                    // selected during or after that load.
                    case "OnAppearing":
                    case "Opened":
                        foreach (var item in Contentltems)
                        {
                            item.IsSelected = false;
                        }
                        


                        // This pause adds to the 100 ms pause inside LoadObroLixList, so a reload
                        // starts about 600 ms after the page event.
                        await Task.Delay(500);
                        await LoadObroLixList();


                        break;
                    case "OnDisappearing":
                        break;

                    // Keystrokes arriving while a load runs are not filtered here. The load
                    // re-applies the filter with the current search text when it finishes, so none
                    // are lost.
                    case "TextChanged":
                        if (_isBusy == false)
                        {
                            // 검색 필터 적용
                            ApplyFilter();
                        }
                        break;
                    // An explicit search runs the same filter as typing does, under the same busy
                    // rule.
                    case "DoSerach":
                        if (_isBusy == false)
                        {
                            // 검색 필터 적용
                            ApplyFilter();
                        }
                        break;

                    // Flips between two fixed states. Single mode goes with "checksingle_100.png",
                    // and multiple mode goes with "checkall_100.png".
                    case "IsMultiSelectionEnable":
                        if (IsMultipleSelectMode)
                        {
                            IsMultipleSelectMode = false;
                            SelectionIcon = "checksingle_100.png";
                        }
                        else
                        {
                            IsMultipleSelectMode = true;
                            SelectionIcon = "checkall_100.png";
                        }


                        break;

                    case "ExitPage":
                        // The token is this instance's hash code as a string, so only a recipient
                        // registered with that same token receives the exit request.
                        WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "ExitPage" }), GetHashCode().ToString() ?? "");

                        break;
                    case "SelectionComplete":
                        // "Save" is sent only when at least one item in Contentltems is selected.
                        // With nothing selected, completion sends nothing and the page stays open.
                        var obroLixSelected = Contentltems?.Where(x => x.IsSelected)?.FirstOrDefault();

                        if(obroLixSelected != null)
                        {
                            // The message carries no item, so the receiver is expected to read the
                            // choice back, for example through SelectedList.
                            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData() { CommandParam = "Save" }), GetHashCode().ToString() ?? "");
                        }


                        break;
                    



                }   // Navigate method
            },
            (string arg) => true);


        // Item cards pass a CommandParamData holding an action name and the item's Guid. The work
        // is posted to the main thread because it changes properties of items that are bound on
        // screen.
        ObroLixItemCommand = new Command<object>(
                  async (object param) =>
                  {

                      MainThread.BeginInvokeOnMainThread(async () =>
                      {
                          // Any parameter that is not a CommandParamData is ignored, and then not
                          // even the Update loop runs.
                          if (param is CommandParamData)
                          {
                              var model = param as CommandParamData;

                              switch (model.CommandParam)
                              {
                                  // Both the long-press and tap cases enforce single selection.
                                  // With items A, B and C and a Guid of B, B becomes selected and
                                  // A and C are cleared, whatever IsMultipleSelectMode says.
                                  case "LongPressSelect":
                                      foreach (var item in Contentltems)
                                      {
                                          if (item.Guid == model.Guid)
                                          {
                                              item.IsSelected = true;
                                          }
                                          else
                                              item.IsSelected = false;
                                      }
                                      break;
                                  case "Select":
                                      foreach (var item in Contentltems)
                                      {
                                          if (item.Guid == model.Guid)
                                          {
                                              
                                              item.IsSelected = true;
                                          }
                                          else
                                              item.IsSelected = false;
                                      }

                                      // This lookup is used only to trace the tapped item. If the
                                      // Guid matches nothing, the trace prints an empty value.
                                      var viewmodel = Contentltems.Where(s => s.Guid == model.Guid).FirstOrDefault();
                                      Trace.WriteLine("data =" + viewmodel?.Guid + " CommandParam = " + model.CommandParam);
                                      break;
                              }
                              // IsSelected raises no change of its own: the cards' check marks are told here.
                              foreach (var item in Contentltems)
                                  item.Update();
                          }
                      });

                  },
                  (object arg) => true);


        // Both collections are created once and kept. ApplyFilter clears and refills
        // FilteredContentltems in place, so views bound to these instances follow along through
        // collection notifications.
        Contentltems = new ObservableCollection<ObroLixViewModel>();
        FilteredContentltems= new ObservableCollection<ObroLixViewModel>();
        // 컬렉션 변경에 대비해 CollectionChanged 구독
        Contentltems.CollectionChanged += Contentltems_CollectionChanged;


        // A pull-to-refresh behaves like a page reload but does not clear selections. IsRefreshing
        // is reset when LoadObroLixList returns, including when it returns early because another
        // load is running.
        LoadItemsCommand = new AsyncRelayCommand(async () =>
        {
            // Set IsRefreshing to true to start the pull-to-refresh animation
            IsRefreshing = true;

            await Task.Delay(500);
            await LoadObroLixList();

            // Set IsRefreshing to false to stop the pull-to-refresh animation
            IsRefreshing = false;
        });



    }
    #endregion

    #region  ObservableCollection CollectionChanged Event
    /// <summary>
    /// Reapplies the search filter when the collection changes
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Contentltems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // 컬렉션이 바뀌면 검색 결과도 갱신
        ApplyFilter();
    }
    #endregion
    #region Serachng filter
    /// <summary>
    /// ObroLix 목록에 대해 검색 필터 적용
    /// 원본 Contentltems에서 TitleText(대소문자 무시)으로 필터링하여
    /// FilteredContentltems에 결과를 재구성합니다.
    /// </summary>
    private void ApplyFilter()
    {
        // A null search text counts as empty, and surrounding spaces are ignored. For example, "
        // rob " searches for "rob".
        var query = (_serachText ?? string.Empty).Trim();
        var compare = StringComparison.OrdinalIgnoreCase;

        // An empty query copies every item. Otherwise an item is kept when its TitleText contains
        // the query in any letter case, so "rob" matches "Signage Robot". Items whose title is
        // null or empty never match a non-empty query.
        var filtered = string.IsNullOrEmpty(query)
            ? Contentltems.ToList()
            : Contentltems.Where(x => !string.IsNullOrEmpty(x.TitleText) &&
                                     x.TitleText.IndexOf(query, compare) >= 0).ToList();

        // The filtered list is rebuilt in the same order as Contentltems, and each Add raises its
        // own collection change on FilteredContentltems.
        FilteredContentltems.Clear();
        foreach (var item in filtered)
            FilteredContentltems.Add(item);

    }
    #endregion

    #region ContentItem property  & GetContentViewModel method
    /// <summary>
    /// Content
    /// </summary>
    public ObservableCollection<ObroLixViewModel> Contentltems { get; set; }
    public ObservableCollection<ObroLixViewModel> FilteredContentltems { get; set; }
    
    /// <summary>
    /// Guid로 Contentltems에서 ViewModel 찾기
    /// </summary>
    /// <param name="guid"></param>
    /// <returns></returns>
    ObroLixViewModel GetContentViewModel(string guid)
    {

        // This is a linear scan that returns the first item whose Guid matches exactly. It returns
        // null when none matches.
        foreach (ObroLixViewModel viewmodel in Contentltems)
        {
            if (viewmodel.Guid == guid)
                return viewmodel;
        }
        return null;
    }
    #endregion

    #region Load PELTAVIAObject List method 
    /// <summary>
    /// 
    /// ObroLix List를 가져와서 ContentItems에 추가 Load PELTAVIAObject List
    /// 
    /// </summary>
    /// <returns></returns>
    async Task LoadObroLixList()
    {
        // A reload that finds a load already running returns here without waiting or queueing, and
        // it does this before the handler is detached. Every later path reaches the code that
        // re-attaches it.
        await Task.Delay(100);
        if (IsBusy == true)
        {
            return;
        }
        IsBusy = true;

        // 로딩 중에는 구독 해제
        Contentltems.CollectionChanged -= Contentltems_CollectionChanged;


        // GlobalParameters에서 사용자 정보 가져오기
        var userentity = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
        // With no signed-in user, nothing is fetched. The handler is still re-attached and the
        // filter re-applied.
        if (userentity != null)
        {

            var list = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetObroLixDataEntityByOwnerGuidAsync(userentity.RowKey);
            // Newest registrations are handled first, so new items are appended newest first after
            // whatever is already in the list.
            list = list.OrderByDescending(s => s.RegitserationTimeStamp).ToList();

            // This starts a mark-and-sweep. Every existing item is marked "NotFound", and each
            // item seen again in any source is marked "Found". If the list holds A and B and the
            // server returns only A, then B stays "NotFound" and is removed by the sweep in the
            // "All" case.
            Contentltems.ForEach(s => s.Option = "NotFound");

            foreach (var item in list)
            {
                // A server record whose RowKey is already in the list updates that item instead of
                // adding a duplicate. The continue below skips creating a new one.
                var itemss = Contentltems.Where(s => s.Guid == item.RowKey);
                if (itemss.Any())
                {
                    itemss.ForEach(s => s.Option = "Found");
                    // Only an item whose stored entity Timestamp differs from the server's is
                    // refreshed, so unchanged records cost no image fetch.
                    var founditems = itemss.Where(s => s.Entity.Timestamp != item.Timestamp);


                    if (founditems != null && founditems.Any())
                    {
                        foreach (var entityitem in founditems)
                        {

                            var founditem = entityitem;


                            // Format the timestamp
                            founditem.Entity = item;
                            // An entity with no cover image gets the default image file from the
                            // same ObroLix container. Otherwise its own cover image file is
                            // fetched.
                            founditem.CoverImage = string.IsNullOrEmpty(item.CoverImage)
                                ? await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(
                                    VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.ObroLixDataContainer,
                                    "CO_objet.jpg")
                                : await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(
                                    VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.ObroLixDataContainer,
                                    item.CoverImage);
                            founditem.TitleText = item.Title;
                            founditem.ObjetNameText = item.ObjetName;
                            founditem.DescriptionText = item.Description;
                            founditem.Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(item.RegitserationTimeStamp);
                            founditem.ObroLixCode = item.ObroLixCode;
                            founditem.ObroLixClassCode = item.ObroLixClassCode;

                            // Update tells the card to redraw, since the assignments above are
                            // made on an item that is already displayed.
                            founditem.Update();
                        }
                    }
                    continue;
                }

                // Default badge
                string badgeicon = "obrolixbadge.png";

                // Set badge based on certification
                if (item.CertificationKey == "Certificated")
                    badgeicon = "obrolixbadge.png";

                // PartitionKey 검사 및 라이센스 상태 확인
                if (item.PartitionKey == "PELTAVIASignageRobot" &&
                    item.LicenseStatus == "Assigned")
                {
                    // 라이센스 설정
                    badgeicon = "licensed.png";
                }


                // Format the timestamp
                var workitem = new ObroLixViewModel(item, true)
                {
                    Kind = "MyObjet",
                    Guid = item.RowKey,
                    Command = this.ObroLixItemCommand,
                    TitleText = item.Title,
                    DescriptionText = item.Description,
                    ObjetNameText = item.ObjetName,
                    Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(item.RegitserationTimeStamp),
                    ObroLixCode = item.ObroLixCode,
                    ObroLixClassCode = item.ObroLixClassCode,
                    ObroLixBadgeIcon = badgeicon,
                    Entity = item,
                    Option = "Found",
                    AccessControlText = AppUtilityHelper.GetObroLixAccessControl(item)
                };

                // Because the CollectionChanged handler is detached, adding here does not
                // re-filter. New own items take Kind "MyObjet", and their badge is "licensed.png"
                // only when both the signage-robot partition and "Assigned" license match. In
                // every other case it is "obrolixbadge.png".
                Contentltems.Add(workitem);

            }


            // The friends and collection sources below are loaded only for "All".
            switch (_kind)
            {
                case "MyObjet":
                    break;

                case "All":
                    //
                    // Friends Objet
                    //
                    var friendsobjetlist = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetPELTAVIARensaTixObjetFriendDataEntityAsync(userentity.RowKey);
                    // For each friend record, the matching object is fetched separately, so one
                    // service call runs per friend.
                    if (friendsobjetlist != null)
                    {
                        foreach (var item in friendsobjetlist)
                        {
                            // The friend's object is the record whose PartitionKey equals the
                            // friend record's RowKey and whose Kind is "RensaTix". Friends
                            // with no such record are skipped.
                            var entity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.ObroLixDataEntity>(e => e.PartitionKey == item.RowKey && e.Kind == "RensaTix");
                            if (entity != null)
                            {


                                // As with own items, an object already listed is marked "Found"
                                // and refreshed in place instead of being added again.
                                var founditems = Contentltems.Where(s => s.Guid == entity.RowKey);
                                if (founditems.Any())
                                {
                                    founditems.ForEach(s => s.Option = "Found");
                                    var aaa = founditems.Where(s => s.Entity.Timestamp != item.Timestamp);

                                    if (aaa != null && aaa.Any())
                                    {
                                        foreach (var entityitem in aaa)
                                        {

                                            var founditem = entityitem;


                                            // Format the timestamp
                                            founditem.Entity = entity;
                                            founditem.CoverImage = string.IsNullOrEmpty(entity.CoverImage)
                                                ? await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(
                                                    VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.ObroLixDataContainer,
                                                    "CO_objet.png")
                                                : await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(
                                                    VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.ObroLixDataContainer,
                                                    entity.CoverImage);
                                            founditem.TitleText = entity.Title;
                                            founditem.ObjetNameText = entity.ObjetName;
                                            founditem.DescriptionText = entity.Description;
                                            founditem.Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(entity.RegitserationTimeStamp);
                                            founditem.ObroLixCode = entity.ObroLixCode;
                                            founditem.ObroLixClassCode = entity.ObroLixClassCode;
                                            // The friend record is kept on the item so the status
                                            // text below can be derived from it.
                                            founditem.ObroLixFriendEntity = item;

                                            // ACL 'RD' Text 값 저장
                                            founditem.AccessControlText = DravaRen.Helpers.AppUtilityHelper.GetObroLixAccessControl(entity);
                                            // An unknown status falls into the same branch as
                                            // "Pending". "Blocked" gives "친구차단" and "Accepted"
                                            // gives "친구".
                                            switch (founditem.ObroLixFriendEntity.Status)
                                            {
                                                case "Pending":
                                                default:
                                                    founditem.StatusText = "친구요청";
                                                    break;
                                                case "Blocked":
                                                    founditem.StatusText = "친구차단";
                                                    break;
                                                case "Accepted":
                                                    founditem.StatusText = "친구";
                                                    break;
                                            }


                                            founditem.Update();

                                        }
                                    }
                                    continue;
                                }
                                // Default badge
                                string badgeicon = "friendsobjet.png";

                                // Set badge based on certification
                                if (entity.CertificationKey == "Certificated")
                                    badgeicon = "obrolixbadge.png";

                                // PartitionKey 검사 및 라이센스 상태 확인
                                if (entity.PartitionKey == "PELTAVIASignageRobot" &&
                                    entity.LicenseStatus == "Assigned")
                                {
                                    badgeicon = "licensed.png";
                                }

                                var workitem = new ObroLixViewModel(entity, true)
                                {
                                    Kind = "FriendsObjet",
                                    Guid = entity.RowKey,
                                    Command = this.ObroLixItemCommand,
                                    TitleText = entity.Title,
                                    DescriptionText = entity.Description,
                                    ObjetNameText = entity.ObjetName,
                                    Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(entity.RegitserationTimeStamp),
                                    ObroLixCode = entity.ObroLixCode,
                                    ObroLixClassCode = entity.ObroLixClassCode,
                                    ObroLixBadgeIcon = badgeicon,
                                    Entity = entity,
                                    Option = "Found",
                                    AccessControlText = DravaRen.Helpers.AppUtilityHelper.GetObroLixAccessControl(entity),
                                    ObroLixFriendEntity = item
                                };
                                // The continue statements inside this switch move on to the next
                                // friend. A new object is added only when the friend status is
                                // "Accepted", while Pending, Blocked and unknown statuses are
                                // never added. Objects already listed are refreshed whatever their
                                // status.
                                switch (workitem.ObroLixFriendEntity.Status)
                                {
                                    case "Pending":
                                    default:
                                        workitem.StatusText = "친구요청";
                                        continue;
                                    case "Blocked":
                                        workitem.StatusText = "친구차단";
                                        continue;
                                    case "Accepted":
                                        workitem.StatusText = "친구";
                                        break;
                                }

                                Contentltems.Add(workitem);
                            }
                        }
                    }




                    //
                    // My CollectionObjet
                    //
                    var mycollectionobjetlist = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetObroLixMyCollectionDataEntityByOwnerGuidAsync(userentity.RowKey);
                    // Collection entries are processed newest first, like own items.
                    mycollectionobjetlist = mycollectionobjetlist.OrderByDescending(s => s.RegitserationTimeStamp).ToList();

                    // If an exception is thrown anywhere in this block, the rest of the collection
                    // loop and the "NotFound" sweep are skipped. The load still goes on to
                    // re-attach the handler and clear IsBusy.
                    try
                    {
                        foreach (var item in mycollectionobjetlist)
                        {
                            // Collection entries of kind "SelviMex" are skipped entirely.
                            if (item.Kind != "SelviMex")
                            {
                                // 전체 검색
                                var axobjetentity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetObroLixDataEntityAsync(item.ItemGuid);

                                if (axobjetentity != null)
                                {
                                    
                                    
                                    // An already-listed record is refreshed only when its stored
                                    // Timestamp differs from the fetched one, and it is not added
                                    // twice.
                                    var founditems = Contentltems.Where(s => s.Guid == axobjetentity.RowKey);

                                    if (founditems.Any())
                                    {
                                        founditems.ForEach(s => s.Option = "Found");
                                        var msodrg = founditems.Where(s => s.Entity.Timestamp != axobjetentity.Timestamp);
                                        if (msodrg != null && msodrg.Any())
                                        {
                                            foreach (var entityitem in msodrg) 
                                            {

                                                var founditem = entityitem;

                                                founditem.Entity= axobjetentity;
                                                founditem.CoverImage = string.IsNullOrEmpty(axobjetentity.CoverImage)
                                                    ? await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(
                                                        VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.ObroLixDataContainer,
                                                        "CO_objet.jpg")
                                                    : await DravaRen.Helpers.SCUtility.Instance.GetImageFileAsync(
                                                        VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.ObroLixDataContainer,
                                                        axobjetentity.CoverImage);

                                                founditem.TitleText = axobjetentity.Title;
                                                founditem.ObjetNameText = axobjetentity.ObjetName;
                                                founditem.DescriptionText = axobjetentity.Description;
                                                founditem.Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(axobjetentity.RegitserationTimeStamp);
                                                founditem.ObroLixCode = axobjetentity.ObroLixCode;
                                                founditem.ObroLixClassCode = axobjetentity.ObroLixClassCode;


                                                founditem.Update();

                                            }

                                        }
                                        continue;
                                    }

                                    // Default badge
                                    string badgeicon = "licensed.png";


                                    // Set badge based on certification
                                    if (axobjetentity.CertificationKey == "Certificated")
                                        badgeicon = "obrolixbadge.png";

                                    // PartitionKey 검사 및 라이센스 상태 확인
                                    if (axobjetentity.PartitionKey == "PELTAVIASignageRobot" &&
                                        axobjetentity.LicenseStatus == "Assigned")
                                    {
                                        badgeicon = "licensed.png";
                                    }



                                    // Format the timestamp
                                    var workitem = new ObroLixViewModel(axobjetentity, true)
                                    {
                                        Kind = "LinkedObjet",
                                        Guid = axobjetentity.RowKey,
                                        Command = this.ObroLixItemCommand,
                                        TitleText = axobjetentity.Title,
                                        DescriptionText = axobjetentity.Description,
                                        ObjetNameText = axobjetentity.ObjetName,
                                        Date = DravaRen.Helpers.DateTimeFormat.EasyFormat(axobjetentity.RegitserationTimeStamp),
                                        ObroLixCode = axobjetentity.ObroLixCode,
                                        ObroLixClassCode = axobjetentity.ObroLixClassCode,
                                        ObroLixBadgeIcon = badgeicon,
                                        Entity = axobjetentity,
                                        TagData = item.RowKey,
                                        Option = "Found"
                                    };
                                    Contentltems.Add(workitem);
                                }
                            }

                        }

                        // ToList takes a snapshot first, because removing from Contentltems while
                        // enumerating a deferred query over it would throw.
                        var notfound = Contentltems.Where(s => s.Option == "NotFound").ToList();
                        if (notfound.Any())
                        {
                            foreach (var item in notfound)
                            {
                                Contentltems.Remove(item);
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                    }




                    break;
            }

        }










        // The filter runs once here over the finished list, using the current search text, so
        // searches typed during the load take effect now.
        Contentltems.CollectionChanged += Contentltems_CollectionChanged;
        // 검색 결과(FilteredContentltems)는 원본(Contentltems) 기준으로 재계산
        ApplyFilter();


        // Only the first selected item in the filtered results is used. A selected item hidden by
        // the search gives no scroll.
        var mathfoundviewmodel = FilteredContentltems.Where(e => e.IsSelected)?.FirstOrDefault();

        if(mathfoundviewmodel != null)
        {
            // Unlike "ExitPage" and "Save", this message is sent without a token, so it goes to
            // recipients registered on the default channel.
            WeakReferenceMessenger.Default.Send(new ViewActionMessage(new CommandParamData { CommandParam = "ScrollTo", Guid = mathfoundviewmodel.Guid }));
        }

        // Clearing IsBusy lets later reloads and typed searches run again.
        IsBusy = false;
    }
    #endregion














    /// <summary>
    /// The RelayCommand attribute generates ObroLixGroupSelectionChangedCommand, which receives the
    /// chip group's selection event and switches on the StyleId of the newly added chip.
    /// </summary>
    [RelayCommand]
    private async Task ObroLixGroupSelectionChanged(Syncfusion.Maui.Core.Chips.SelectionChangedEventArgs e)
    {
        try
        {
            // If the added item is not an SfChip, the cast gives null, and the exception from
            // reading StyleId is caught below.
            switch ((e.AddedItem as Syncfusion.Maui.Core.SfChip).StyleId)
            {
                case "allObjetChip":
                    break;

                case "myObjetChip":
                    break;

                case "friendsObjetChip":
                    break;

                  
            }
        }
        catch (Exception ex)
        {
        }
    }
    /// <summary>
    /// LoadItemsCommand, ObroLixItemCommand and NavigateCommand are plain properties with no change
    /// notification. They are assigned in InitPage during construction, before any binding reads
    /// them.
    /// </summary>
    public ICommand LoadItemsCommand { get; set; }
    public ICommand PageCommand { get; set; }
    /// <summary>
    /// Every item view model created by a load holds this same command instance, so all card taps
    /// are routed into this view model.
    /// </summary>
    public ICommand ObroLixItemCommand { get; set; }
    public ICommand NavigateCommand { get; set; }
    #endregion
}
#endregion
