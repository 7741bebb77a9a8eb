using System.Diagnostics;
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;

using Syncfusion.Maui.Buttons;
#if IOS || MACCATALYST
using UIKit;
#endif

namespace RensaTix;

public partial class RensaTixObjetMainPage : ContentPage, IQueryAttributable
{
    ShellShareData _shellsharedata;
    VelleRio.CloudService.Azure.TableDataEntity.ObroLixDataEntity _obrolixentity;
    VelleRio.CloudService.Azure.TableDataEntity.ObroLixFuelDataEntity _axifuelentity;
    bool _isScrolling = false;
    CancellationTokenSource? _scrollCts;
    bool _isLoadingContent = false;
    bool _isProgramticScrolll = false;
    string _loadedUser;

    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            var viewModel = this.BindingContext as RensaTixChatViewModel;
            if (viewModel != null)
            {
                viewModel.ApplyQueryAttributes(query);
            }
        }
        catch (Exception ex)
        {
            System.Diagnostics.Trace.WriteLine("RensaTixMainPage ApplyQueryAttributes Exception = " + ex.Message);
        }
    }

    int _lastItemPosition = -1;
    int _centerItemPosition = -1;
    int _savedIndex = -1;
    int _restoredIndex = -1;

    public RensaTixObjetMainPage()
    {
        InitializeComponent();

        this.BindingContext = new RensaTixChatViewModel();

        WeakReferenceMessenger.Default.Register<MessageData, string>(this, "GlobalMessage", OnGlobalMessageAction);

        this.Loaded += RensaTixObjetMainPage_Loaded;
        this.Unloaded += RensaTixObjetMainPage_Unloaded;

        // Editor 테두리 설정
        Microsoft.Maui.Handlers.EditorHandler.Mapper.AppendToMapping("NoUnderline", (handler, view) =>
        {
            try
            {
#if IOS || MACCATALYST
                // ✅ iOS/Mac: UITextView의 Layer 설정
                var textView = handler.PlatformView as UIKit.UITextView;
                if (textView != null)
                {
                    // 1. 언더라인만 제거 (테두리는 유지)
                    textView.Layer.BorderColor = UIColor.LightGray.CGColor; // 또는 원하는 색상
                    textView.Layer.BorderWidth = 0; // 테두리 없음
                    textView.Layer.CornerRadius = 8; // 모서리 둥글게
                    textView.ClipsToBounds = true;
                }
#endif
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", $"RensaTixObjetMainPage EditorHandler.Mapper.AppendToMapping", ex);
                // 오류 발생 시 무시
            }
        });

        this.Appearing += RensaTixObjetMainPage_Appearing;
    }

    private void RensaTixObjetMainPage_Appearing(object? sender, EventArgs e)
    {
        this.Dispatcher.Dispatch(() =>
        {
            var viewModel = this.BindingContext as RensaTixChatViewModel;
        });
    }

    public bool IsSpeakingViewActive { get; set; } = false;
    public bool ItemProgEnable { get; set; } = false;

    internal async Task LoadMyRensaTixConfig()
    {
        try
        {
            var signedInUser = DravaRen.Helpers.GlobalParameters.Instance.UserEntity;
            if (signedInUser != null)
            {
                if (_obrolixentity == null || _obrolixentity.PartitionKey != signedInUser.RowKey)
                {
                    var result = await PELTAVIAAgent.PELTAVIAData.PELTAVIAAgentManager.GetInitLoginResult(signedInUser.RowKey, "PELTAVIAPlatformUser", "ko-KR");

                    _obrolixentity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.ObroLixDataEntity>(e => e.PartitionKey == signedInUser.RowKey && e.Kind == "RensaTix");
                    if (_obrolixentity == null)
                    {
                        _obrolixentity = new VelleRio.CloudService.Azure.TableDataEntity.ObroLixDataEntity(Guid.NewGuid().ToString().ToUpper(), signedInUser.RowKey)
                        {
                            Kind = "RensaTix",
                            ObroLixClassCode = signedInUser.ObroLixClassCode,
                            ObroLixCode = signedInUser.ObroLixCode,
                            Title = signedInUser.UserName + "님의 RensaTix",
                            Description = signedInUser.UserName + "님의 RensaTix입니다.",
                            AccessControl = "Private",
                            AccessControlOwner = signedInUser.RowKey,
                        };

                        await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(_obrolixentity);
                    }

                    DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity = _obrolixentity;

                    VelleRio.CloudService.Azure.CloudServices.RensaTixWebPubSubManager.Instance.Connect(signedInUser.RowKey);

                    var userBooks = VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataAsync<VelleRio.CloudService.Azure.TableDataEntity.SelviMexDataEntity>(e => e.PartitionKey == signedInUser.RowKey && (e.BookMode == "MyHomePageBook" || e.BookMode == "MyStoryBook" || e.BookMode == "MyMemoBook"));
                    List<VelleRio.CloudService.Azure.TableDataEntity.SelviMexDataEntity> selvimexlist = new List<VelleRio.CloudService.Azure.TableDataEntity.SelviMexDataEntity>();
                    await foreach (var item in userBooks)
                    {
                        selvimexlist.Add(item);
                    }

                    if (selvimexlist.FirstOrDefault(e => e.BookMode == "MyHomePageBook") == null)
                    {
                        var selviMexEntity = await DravaRen.Helpers.SelviMexHelper.Instance.CreateDefaultSelviMexAsync(signedInUser, "MyHomePageBook");
                        var obrolixEntity = DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity;
                        if (obrolixEntity != null)
                        {
                            var existingItemEntity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.GetTableDataItemAsync<VelleRio.CloudService.Azure.TableDataEntity.ObroLixItemDataEntity>(e => e.SelviMexGuid == selviMexEntity.RowKey);
                            if (existingItemEntity == null)
                            {
                                var itementity = new VelleRio.CloudService.Azure.TableDataEntity.ObroLixItemDataEntity(Guid.NewGuid().ToString().ToUpper(), obrolixEntity.RowKey)
                                {
                                    SelviMexGuid = selviMexEntity.RowKey,
                                    Kind = "SelviMex",
                                    PostingMethod = "Always",
                                    ActiveStatus = "Active"
                                };

                                await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager.Instance.SaveObroLixItemDataEntityAsync(itementity);
                            }
                        }
                    }

                    if (selvimexlist.FirstOrDefault(e => e.BookMode == "MyStoryBook") == null)
                    {
                        await DravaRen.Helpers.SelviMexHelper.Instance.CreateDefaultSelviMexAsync(signedInUser, "MyStoryBook");
                    }

                    if (selvimexlist.FirstOrDefault(e => e.BookMode == "MyMemoBook") == null)
                    {
                        await DravaRen.Helpers.SelviMexHelper.Instance.CreateDefaultSelviMexAsync(signedInUser, "MyMemoBook");
                    }
                }

                // ObroLixFuelDataEntity 조회 또는 생성
                _axifuelentity = await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager
                    .Instance.GetObroLixFuelDataEntityAsync(_obrolixentity.RowKey);

                if (_axifuelentity == null)
                {
                    _axifuelentity = new VelleRio.CloudService.Azure.TableDataEntity.ObroLixFuelDataEntity(signedInUser.RowKey, _obrolixentity.RowKey)
                    {
                        Kind = "RensaTix",
                        Status = "Active",
                        Capacity = 1000.0,      // 기본값: 1000 ChatCapacity
                        CurrentLevel = 1000.0   // 기본값: 1000 ChatCapacity
                    };

                    await VelleRio.CloudService.Azure.CloudServices.ObroLixServiceManager
                        .Instance.SaveObroLixFuelDataEntityAsync(_axifuelentity);
                }

                if(_axifuelentity != null)
                {
                    DravaRen.Helpers.GlobalParameters.Instance.ObroLixFuelDataEntity = _axifuelentity;
                }
            }
        }
        catch (Exception ex)
        {
            RensaTix.Helpers.LogHelper.CreateLogWithException("Error", $"RensaTix LoadRensaTixConfig", ex);
            await Shell.Current.DisplayAlertAsync("Error", $"LoadRensaTixConfig Failed: " + ex.Message, "OK");
        }
    }

    public async Task InitViewModel()
    {
        if (DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity != null)
        {
            _loadedUser = DravaRen.Helpers.GlobalParameters.Instance.UserEntity?.RowKey;
            BindingContext = new RensaTixChatViewModel(DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity, true);

            WeakReferenceMessenger.Default.Unregister<ViewActionMessage, string>(this, (this.BindingContext.GetHashCode()).ToString() ?? "");
            WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, (this.BindingContext.GetHashCode()).ToString() ?? "", OnViewAction);
        }
    }

    public bool BackButtonPressed()
    {
        if (this.BindingContext is RensaTixChatViewModel viewModel)
        {
            viewModel.BackButtonPressed();
            return true;
        }
        return true;
    }

    private void RensaTixObjetMainPage_Unloaded(object? sender, EventArgs e)
    {
    }

    private void RensaTixObjetMainPage_Loaded(object? sender, EventArgs e)
    {
        // ✅ DispatchAsync 사용 (새 시그니처)
        this.Dispatcher.DispatchAsync(() =>
        {
        });
    }

    public double ConvertPixelsToPoints(int pixels)
    {
        var r = DeviceDisplay.Current.MainDisplayInfo;
        double scale = r.Density; // 예: 2.0, 3.0
        return pixels / scale;
    }

    private async void OnGlobalMessageAction(object recipient, MessageData m)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                if (m == null)
                {
                    return;
                }

                switch (m.Command)
                {
                    case "PageJumpHome":
                        {
                            if (DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity != null)
                            {
                                this.BindingContext = new RensaTixChatViewModel(DravaRen.Helpers.GlobalParameters.Instance.ObroLixEntity, true);

                                WeakReferenceMessenger.Default.Unregister<ViewActionMessage, string>(this, (this.BindingContext.GetHashCode()).ToString() ?? "");
                                WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, (this.BindingContext.GetHashCode()).ToString() ?? "", OnViewAction);
                            }
                        }
                        break;
                    case "PageJumpBack":
                        {
                            if (Shell.Current is AppShell shell)
                            {
                                shell.ExitPage();
                            }
                        }
                        break;
                    case "PageJumpBackPreserveState":
                        {
                            if (this.BindingContext is RensaTixChatViewModel viewModel)
                            {
                                viewModel._formerPageJumpRequested = true;
                            }

                            if (Shell.Current is AppShell shell)
                            {
                                shell.ExitPage();
                            }
                        }
                        break;
                    case "StartNewChat":
                        {
                            break;
                        }
                    case "StartingSpeaking":
                        {
                            var viewmodel = this.BindingContext as RensaTixChatViewModel;
                            if (viewmodel != null)
                            {
                                viewmodel.RensaTixCommand.Execute("StartingSpeaking");
                            }
                        }
                        break;
                    case "StopSpeaking":
                        break;
                    case "StopingTalking":
                        {
                        }
                        break;
                    case "CancelTalking":
                        {
                        }
                        break;
                    case "PageJumpMyPage":
                        {
                        }
                        break;
                    case "PageJumpObjet":
                        {
                        }
                        break;
                    case "PageJumpTalk":
                        {
                        }
                        break;
                    case "PageJumpQuickTalk":
                        {
                        }
                        break;
                    case "SlideTo":
                        {
                        }
                        break;
                    case "Share":
                        {
                        }
                        break;
                    case "ShowAlert":
                        {
                            await Shell.Current.DisplayAlert(m.CommandParam, m.CommandOption, "Ok");
                        }
                        break;
                    case "ShowConfirmToast":
                        {
                            await Shell.Current.DisplayAlert(m.CommandParam, m.CommandOption, "Cancel", "Ok");
                        }
                        break;
                    default:
                        // The other commands on this channel ("InitPlatform" ...) go to the page's view-model message handler.
                        OnViewModelMessageReceived(recipient, m);
                        break;

                }
            }
            catch (Exception ex)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", $"RensaTixObjetMainPage OnGlobalMessageAction", ex);
                System.Diagnostics.Trace.WriteLine($"RensaTixMainPage OnGlobalMessageAction Exception={ex.Message}");
            }
        });
    }

    private async void OnViewAction(object? recipient, ViewActionMessage message)
    {
        var msg = message.Value;

        switch (msg.CommandParam)
        {
            case "ClearInputMode":
                {
                    if (editMessage.IsFocused) // ← 키보드 열림 판정 기준
                        editMessage.Unfocus();
                }
                break;

            case "ScrollTo":
                {
                    if (this.BindingContext is RensaTixChatViewModel viewModel)
                    {
                        var idOption = msg.CommandParamOption;
                        if (string.IsNullOrEmpty(idOption))
                        {
                            break;
                        }

                        // 찾기 기준 키 선택
                        var item = viewModel.TalkDataItemViewList.FirstOrDefault(x => x.Source == idOption);

                        if (item == null)
                            break;

                        int targetIndex = viewModel.TalkDataItemViewList.IndexOf(item);
                        _lastItemPosition = targetIndex;

                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            try
                            {
                                _isProgramticScrolll = true;

                                await viewModel.TalkDataItemViewList[targetIndex].ExpandAKContentsViewItemsIfRequired(true);

                                CalculateScrollOffsetForIndex(targetIndex);

                                await Task.Delay(500);
                                obrolixChatPanel.ScrollTo(targetIndex, position: ScrollToPosition.Center, animate: false);
                            }
                            catch (Exception ex)
                            {
                                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", $"RensaTixObjetMainPage OnViewAction ScrollTo", ex);
                                Trace.WriteLine($"[ScrollTo_Exception] {ex.Message}");
                            }
                            finally
                            {
                                msg.CommandParam = string.Empty;
                                msg.CommandParamOption = string.Empty;
                            }

                        });
                    }

                }
                break;
            case "ScrollToEnd":
                {
                    if (this.BindingContext is RensaTixChatViewModel viewmodel)
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            await viewmodel.LoadChatDataItems(true);
                            // A chat with no text has nothing to scroll to.
                            if (viewmodel.TalkDataItemViewList.Count == 0)
                                return;

                            _isProgramticScrolll = true;
                            var savedindex = viewmodel.TalkDataItemViewList.Count - 1;
                            await viewmodel.TalkDataItemViewList[savedindex].ExpandAKContentsViewItemsIfRequired(true);

                            CalculateScrollOffsetForIndex(savedindex);

                            await Task.Delay(500);

                            obrolixChatPanel.ScrollTo(savedindex, position: ScrollToPosition.Start, animate: false);
                        });
                    }
                }
                break;
            case "ExpandAll":
                break;
            case "Save":
                break;
            case "ExitPage":
                break;
        }
    }

    private void Grid_SizeChanged(object sender, EventArgs e)
    {
    }

    private void obrolixChatPanel_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        // 이전 위치 저장 (이전 _lastItemPosition)
        _lastItemPosition = e.LastVisibleItemIndex;

        if (this.BindingContext is RensaTixChatViewModel viemodel)
        {
            _savedIndex = e.LastVisibleItemIndex; 

            if(!_isLoadingContent && !viemodel.IsPreloading)
            {
                _isLoadingContent = true;
                this.Dispatcher.Dispatch(async () =>
                {
                    try { await viemodel.ExecuteLoadMoreChat(_savedIndex); }
                    finally { _isLoadingContent = false; }
                });
            }

            _isProgramticScrolll = false;

            this.Dispatcher.Dispatch(async () =>
            {
                // ✅ 1) 스크롤 종료 감지
                _isScrolling = true;

                _scrollCts?.Cancel();
                _scrollCts = new CancellationTokenSource();
                var token = _scrollCts.Token;

                try
                {
                    await Task.Delay(160, token); // 스크롤 멈춤 판정
                    if (token.IsCancellationRequested) 
                        return;

                    _isScrolling = false;

                    for(int i = 0; i < viemodel.TalkDataItemViewList.Count; i++)
                    {
                        viemodel.TalkDataItemViewList[i].Source = i.ToString();
                    }

                    // ✅ 2) 중앙 위치 계산
                    var panelHeight = obrolixChatPanel.Height;
                    var firstItem = e.FirstVisibleItemIndex;
                    var lastItem = e.LastVisibleItemIndex;
                    var visibleItemCount = lastItem - firstItem + 1;

                    int centerIndex = (firstItem + lastItem) / 2;
                    _centerItemPosition = centerIndex;

                    string valStr = (centerIndex - 1).ToString();

                    // ✅ 3) ViewModel의 modelIndexString과 PELTAVIATalkGuid 업데이트
                    if (centerIndex >= 0 && centerIndex < viemodel.TalkDataItemViewList.Count)
                    {
                        var centerItemViewModel = viemodel.TalkDataItemViewList[centerIndex];
                        viemodel.modelIndexString = valStr;
                        viemodel.PELTAVIATalkGuid = centerItemViewModel.PELTAVIATalkGuid;
                    }
                }
                catch (TaskCanceledException) 
                {
                }
                catch (Exception ex)
                {
                    Trace.WriteLine($"Scroll end detecting error: {ex.Message}");
                    _isScrolling = false;
                }
            });
        }
    }

    private void rensaTixObjetMainPage_BindingContextChanged(object sender, EventArgs e)
    {
        if (this.BindingContext is RensaTixChatViewModel viewModel)
        {
            // ✅ 스크롤 위치 저장 시스템 초기화
            viewModel.CurrentChatCollectionView = obrolixChatPanel;
        }
    }

    protected override void OnAppearing()
    {
        base.OnAppearing();

        if (this.BindingContext is RensaTixChatViewModel viewModel)
        {
            // Events are dropped while the page is away, so its talk is loaded again as it comes back into view.
            viewModel.Reload();
            viewModel.IsPageVisible = true;
        }
    }

    protected override void OnDisappearing()
    {
        base.OnDisappearing();

        if (this.BindingContext is RensaTixChatViewModel viewModel)
        {
            viewModel.IsPageVisible = false;
        }
    }

    private void ChatItem_SizeChanged(object? sender, EventArgs e)
    {
        var currentItem = sender as VisualElement;
        if (currentItem != null)
        {
            var w = currentItem.Width;
            var h = currentItem.Height;
        }
    }

    private void containerGrid_SizeChanged(object sender, EventArgs e)
    {
        if(this.BindingContext is RensaTixChatViewModel viewModel)
        {
        }
    }

    private void obrolixChatPanel_ScrollToRequested(object sender, Microsoft.Maui.Controls.ScrollToRequestEventArgs e)
    {
         _isProgramticScrolll = true;
    }

    private void editMessage_Focused(object sender, Microsoft.Maui.Controls.FocusEventArgs e)
    {
    }

    private void editMessage_Unfocused(object sender, Microsoft.Maui.Controls.FocusEventArgs e)
    {
    }

    void sendMenu_StateChanged(object? sender, Syncfusion.Maui.Toolkit.BottomSheet.StateChangedEventArgs e) => (BindingContext as RensaTixChatViewModel)?.SendMoreMenuStateChangedCommand.Execute(e);

    void itemMenu_StateChanged(object? sender, Syncfusion.Maui.Toolkit.BottomSheet.StateChangedEventArgs e) => (BindingContext as RensaTixChatViewModel)?.ChatItemMenuStateChangedCommand.Execute(e);

    private void mainViewPanel_SizeChanged(object sender, EventArgs e)
    {
        if (this.BindingContext is RensaTixChatViewModel viewModel)
        {
            viewModel.ChatBoardHeight = mainViewPanel.Height;
        }
        
    }
}
