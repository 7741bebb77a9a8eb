using CommunityToolkit.Maui.Extensions;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.ObjectModel;
using System.Diagnostics;
using RensaTix.Views.Common;
using RensaTix.Views.PELTAVIATalk;
using MetadataExtractor;
using DravaRen.Data;
using Microsoft.Maui.Graphics;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Syncfusion.Maui.Data;
using Syncfusion.Maui.Toolkit.BottomSheet;
using Syncfusion.Maui.Toolkit.Carousel;
using YoutubeExplode.Videos;


namespace RensaTix.ViewModel;


public partial class RensaTixChatViewModel : ObservableObject, IDisposable
{
    public ObservableCollection<ContentView> RensaTixObjetViewList { get; set; }

    /// <summary>
    /// ApplyQueryAttributes
    /// </summary>
    /// <param name="query"></param>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            
            if (query != null && query.ContainsKey("CurrentShellShareData"))
            {
                // The cast gives null when the value is not a ShellShareData, and the trace on the
                // next line then throws. That exception is caught and logged below.
                _shellsharedata = query["CurrentShellShareData"] as ShellShareData;
      
                Trace.WriteLine(
                    $"CurrentShellShareData {GetType().Name} = {_shellsharedata.Guid} {_shellsharedata.Kind} {_shellsharedata.Param} {_shellsharedata.Data}");

                // An objet given to show is loaded as the page's InitViewModel loads one: the user's own
                // RensaTix objet as the user's chat, any other as that objet's chat.
                if (_shellsharedata.Data is ObroLixDataEntity entity)
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        ShowObroLixManagerView(entity);
                        // The objet whose chat the page shows already (the assistant's, again by 엑시 채팅) keeps it as loaded.
                        if (entity.RowKey == _currentObroLixDataEntity?.RowKey)
                            return;
                        _currentObroLixDataEntity = entity;
                        _currentRensaTixChatViewMode = entity.RowKey == DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity?.RowKey ? RensaTixChatViewMode.MyRensaTixChatViewMode : RensaTixChatViewMode.ObroLixChatViewMode;
                        // UpdateVisible loads it afresh as for another user: its room, membership and talk, none of the last objet's.
                        _loadedUser = null;
                        await LoadObroLixData(entity);
                        UpdateVisible();
                    });
                // A "Command" share (the robot tab's) asks for the action its Param names; it runs once the navigation to
                // the page has ended, since the end of a shell navigation closes a popup shown during it.
                else if (_shellsharedata.Kind == "Command" && Shell.Current is Shell shell)
                {
                    var param = _shellsharedata.Param;
                    EventHandler<ShellNavigatedEventArgs> navigated = null;
                    navigated = async (s, e) =>
                    {
                        shell.Navigated -= navigated;
                        await RunShareCommand(param);
                    };
                    shell.Navigated += navigated;
                }
               
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine("RensaTixMainPage ApplyQueryAttributes Exception = " +
                            ex.Message);
        }
    }

    /// <summary>
    /// The objet's panel (GlobalParameters.GetObroLixManagerView) joins RensaTixObjetViewList, the only one shown there,
    /// and the list is shown.
    /// </summary>
    private void ShowObroLixManagerView(ObroLixDataEntity entity)
    {
        IsRensaTixObjetViewListViewVisible = true;
        var currentview = DravaRen.Helpers.GlobalParameters.Instance.GetObroLixManagerView(entity);
        foreach (var c in RensaTixObjetViewList)
            c.IsVisible = false;
        currentview.IsVisible = true;
        if (!RensaTixObjetViewList.Contains(currentview))
            RensaTixObjetViewList.Add(currentview);
    }

    /// <summary>
    /// A "Command" share's action: "QueryObjetIndex" finds the objet of the code typed on the number keypad (as the objet
    /// tab does) and opens it as a found objet; "RensaTixObjet" shows the user's own RensaTix objet's panel.
    /// </summary>
    private async Task RunShareCommand(string param)
    {
        switch (param)
        {
            case "QueryObjetIndex":
                var keypadViewModel = new NumberInputModeManagerViewModel();
                var result = await Shell.Current.ShowPopupAsync<bool>(new NumberInputModeManager(keypadViewModel));
                if (!result.WasDismissedByTappingOutsideOfPopup && result.Result)
                {
                    string keyPadInputData = keypadViewModel.ObroLixCode;
                    var entity = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(s => s.ObroLixCode == keyPadInputData);
                    if (entity != null)
                        await OpenFoundObroLix(entity.RowKey, entity);
                    else
                        DravaRen.Helpers.SystemMessageHelper.ToastMessage(keyPadInputData + "는 존재하지 않는 오브제 코드입니다.", CommunityToolkit.Maui.Core.ToastDuration.Long, 14);
                }
                break;
            case "RensaTixObjet":
                if (DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity is ObroLixDataEntity own)
                    ShowObroLixManagerView(own);
                break;
        }
    }

    /// <summary>
    /// RensaTix 에게 메시지 보내기 
    /// </summary>
    /// <param name="entity"></param>
    /// <param name="userentity"></param>
    /// <returns></returns>
    private async Task ChatWithRensaTixObjets(ObroLixDataEntity entity, PELTAVIAPlatformUserSignInItemEntity userentity)
    {
        try
        {
           var signedInUser = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
            // 내 목록에서 SS 를 찾아서 있으면 이동 
            var foundchatitem = TalkDataItemViewList.Where(s =>
            {
                try
                {

                    // A view whose Data or Properties are missing, or whose property is not a
                    // string, yields null here and is treated as no match.
                    string? objguid = s.Data?.Properties.Get("ObroLixEntityGuid") as string;
                    return !String.IsNullOrEmpty(objguid) && objguid == entity.RowKey;
                }
                catch
                {
                    // Any failure while reading one view's properties only excludes that view; it
                    // does not abort the search.
                    return false;

                }

            }).LastOrDefault();

            if (foundchatitem != null)
            {
                // 맨 뒤로 보내기 
                var index = TalkDataItemViewList.IndexOf(foundchatitem);
                if (index > -1)
                {
                    // Moving the match to the last position puts the reopened conversation at the
                    // end of the list, where the newest conversations sit. Count - 1 is always a
                    // valid target here because the item was just found, so the list holds at
                    // least one entry.
                    TalkDataItemViewList.Move(index, TalkDataItemViewList.Count - 1);
                }

                // This refreshes the moved view's content in place, keeping its current DataKind,
                // so the view shows the reopened state without being rebuilt.
                foundchatitem.UpdateContent(foundchatitem.DataKind, null);


                //2. Local 에서도 찾아서 맨 뒤로 보내기 
                DataItem container = GetObroLixChatDataItemGroup(signedInUser.RowKey, "RensaTix");
                // The local group is matched by the view's Guid. If no local entry has that Guid,
                // nothing is reordered or saved and no cloud update is made.
                var foundchatitem2 = container.Items.FirstOrDefault(s => s.Guid == foundchatitem.Guid);
                if (foundchatitem2 != null)
                {
                    var index2 = container.Items.IndexOf(foundchatitem2);
                    if (index2 > -1)
                    {
                        // Local storage is saved only when the order actually changes. The
                        // TimeStamp set below is not covered by this save.
                        container.Items.MoveTo(index2, container.Items.Count - 1);
                        DravaRen.Helpers.LocalStorageController.Instance.SaveObroLixDataItem();
                    }
                    foundchatitem2.Properties.Set("TimeStamp", DateTime.UtcNow.ToString("O"));

                    // Cloud 에서 찾아서 대화 데이터 업데이트
                    var objetchatentity = await ObroLixServiceManager.Instance.GetObroLixChatItemDataEntityAsync(foundchatitem2.Guid);

                    // The payload reuses the existing cloud record's RowKey as its Guid, so the
                    // stored JSON keeps the identity of the record it replaces.
                    var item = new DataItem
                    {
                        Guid = objetchatentity.RowKey,
                        Name = "TalkData",
                        Properties = new DravaRen.Data.Properties(),
                        Items = new List<DataItem>()
                    };

                    item.Properties.Set("From", "Objet");
                    item.Properties.Set("To", signedInUser.RowKey);
                    item.Properties.Set("DataKind", "Text");
                    item.Properties.Set("Operation", "ChatWithRensaTix");
                    item.Properties.Set("ObroLixEntityGuid", entity.RowKey);
                    item.Properties.Set("ObroLixCode", entity.ObroLixCode);
                    item.Properties.Set("ObroLixClassCode", entity.ObroLixClassCode);
                    item.Properties.Set("FriendGuid", userentity.RowKey);
                    item.Properties.Set("ChatMessageText", userentity.UserName + "와 연결합니다.");
                    // The timestamp uses the round-trip "O" format in UTC, for example
                    // 2024-01-02T03:04:05.0000000+00:00, so stored values sort and parse
                    // consistently.
                    item.Properties.Set("TimeStamp", DateTimeOffset.UtcNow.ToString("O"));


                    // JsonData is overwritten with this single message; earlier JSON content on
                    // the record is replaced.
                    objetchatentity.JsonData = DravaRen.Helpers.JsonDataController.GetJSONStringFromData(item);
                    // The method returns whether the save succeeds or not, so a failed save is not
                    // reported beyond this point.
                    if(await ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(objetchatentity))
                        return;
                    return;
                }


            }
            else
            {
                // 없으면 DataTable Entity 대화 목록에 추가 

                ObroLixChatItemDataEntity newentity = new ObroLixChatItemDataEntity(Guid.NewGuid().ToString().ToUpper(), _axiobjchatentity.RowKey)
                {
                    FromObjectKind = "Objet",
                    From = "RensaTix",
                    ToObjectKind = "PELTAVIAUser",
                    To = signedInUser.RowKey
                };

                DataItem newitem = new DataItem
                {
                    Guid = newentity.RowKey,
                    Name = "TalkData",
                    Properties = new DravaRen.Data.Properties(),
                    Items = new List<DataItem>()
                };

                newitem.Properties.Set("From", "Objet");
                newitem.Properties.Set("To", signedInUser.RowKey);
                newitem.Properties.Set("DataKind", "Text");
                newitem.Properties.Set("Operation", "ChatWithRensaTix");
                newitem.Properties.Set("ObroLixEntityGuid", entity.RowKey);
                newitem.Properties.Set("ObroLixCode", entity.ObroLixCode);
                newitem.Properties.Set("ObroLixClassCode", entity.ObroLixClassCode);
                newitem.Properties.Set("FriendGuid", userentity.RowKey);
                newitem.Properties.Set("ChatMessageText", userentity.UserName + "와 연결합니다.");
                newitem.Properties.Set("TimeStamp", DateTimeOffset.UtcNow.ToString("O"));

                newentity.JsonData = DravaRen.Helpers.JsonDataController.GetJSONStringFromData(newitem);
                // Only the cloud record is created on this path. Neither the view list nor local
                // storage gets a new entry here.
                await ObroLixServiceManager.Instance.SaveObroLixChatItemDataEntityAsync(newentity);
            }


        }
        catch (Exception objEx)
        {
            // Every failure in this method, including a null user entity or a failed cloud call,
            // is logged and swallowed, so callers never see an exception.
            Trace.WriteLine($"Query = {objEx.Message}. {objEx.StackTrace} {objEx.InnerException?.StackTrace}");
        }

    }

    [RelayCommand]
    private void ChatPanelSizeChanged()
    {
    }

    private async Task AdjustCollectionView()
    {
        
    }

    /// <summary>
    /// CollectionView Scrolled
    /// </summary>
    /// <param name="e"></param>
    /// <returns></returns>
    [RelayCommand]
    private async Task Scrolled(ItemsViewScrolledEventArgs e)
    {
        // This keeps the last visible index so the scroll position can be restored later.
        _savedIndex = e.LastVisibleItemIndex;
        
        // 시간 표시
        MainThread.BeginInvokeOnMainThread(() =>
        {
           
        });
        

    }
    /// <summary>
    /// Send Menu State Changed 
    /// </summary>
    /// <param name="e"></param>
    [RelayCommand]
    private void SendMoreMenuStateChanged(StateChangedEventArgs e)
    {
        switch(e.NewState)
        {
            // Collapsing or hiding the sheet both close the send menu and restore the plus icon.
            // Other states leave both values unchanged.
            case BottomSheetState.Collapsed:
                IsTalkSendMenuVisible = false;
                TalkSendIcon = "plus_48.png";
                return;
            case BottomSheetState.Hidden:

                IsTalkSendMenuVisible = false;
                TalkSendIcon = "plus_48.png";
                return;
        }
    }

    /// <summary>
    /// Chat Item Menu State Changed 
    /// </summary>
    /// <param name="e"></param>
    [RelayCommand]
    private void ChatItemMenuStateChanged(StateChangedEventArgs e)
    {
        switch (e.NewState)
        {
            // This handler applies the same reset to the send menu, not to a separate item-menu
            // flag.
            case BottomSheetState.Collapsed:
                IsTalkSendMenuVisible = false;
                TalkSendIcon = "plus_48.png";
                return;
            case BottomSheetState.Hidden:

                IsTalkSendMenuVisible = false;
                TalkSendIcon = "plus_48.png";
                return;
        }
    }

    [ObservableProperty]
    private CommonChipViewModel _selectedChattingModeViewModel;
    /// <summary>
    /// Page 가 보이는 지 여부 
    /// </summary>
    [ObservableProperty]
    private bool _isPageVisible;

    [ObservableProperty]
    private double _chatBoardHeight;

    [ObservableProperty]
    private bool _isScrollTimeStampVisible;

    [ObservableProperty]
    private string _scrollTimeStampText;

    /// <summary> Badge Indicator 에서 쓰이는 속성
    /// 
    /// </summary> 
    [ObservableProperty] 
    private string _obroLixBadgeIcon;

    [ObservableProperty]
    private string _obroLixChatCount;

    [ObservableProperty]
    private string _currentAddress;

    [ObservableProperty]
    private bool _isScanGPSEnable;

    [ObservableProperty]
    private string _scanGPSIcon;

    [ObservableProperty]
    private string _speakingViewActiveIcon;

    [ObservableProperty]
    private bool _isSpeakingViewActive = false;

    /// <summary>
    /// RRensaTix 페이지에서 보이는 항목
    /// </summary>
    [ObservableProperty]
    private bool _isRensaTixObjetViewListViewVisible;
    /// <summary>
    /// SelviMex Story Container
    /// </summary>
    [ObservableProperty]
    private bool _isSelviMexStoryContainerVisible;

    
    /// <summary>
    /// Chat Container 
    /// </summary>
    [ObservableProperty] 
    private bool _isChatContainerVisible;

    /// <summary>
    /// This starts at 0, which selects the first container index.
    /// </summary>
    [ObservableProperty] 
    private int _chatContainerVisibleIndex = 0;
   
    // Editor 편집 모드 Bool 
    [ObservableProperty]
    private bool _isEditorMode;

    /// <summary>
    /// 작업 중 Indicator View 를 띄워 조작을 차단시킴.  
    /// </summary>
    [ObservableProperty]
    private bool _isBusy;

    /// <summary>
    /// Busy Indicator 에서 보여질 Text 
    /// </summary>
    [ObservableProperty]
    private string _busyIndicatorText;

    [ObservableProperty]
    private bool _gotoBottomButtonEnable = false;

    [ObservableProperty]
    private bool _isGotoBottomButtonVisible;


    /// <summary>
    /// The generated property is named IsTalkSendMenuVisible and is shared by both bottom-sheet
    /// handlers above.
    /// </summary>
    [ObservableProperty]
    private bool _IsTalkSendMenuVisible;
}
