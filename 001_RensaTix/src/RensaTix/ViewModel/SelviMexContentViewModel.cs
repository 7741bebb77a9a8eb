/*
 * Holds the state of a book screen. It takes its book entity from Shell query data or a
 * constructor, and swaps the whole view state when a different book (RowKey) arrives: mode flags,
 * access history, messenger channel, loaded items, navigation stack and table of contents. Scroll
 * events decide which item is marked visible or plays video, according to the content's
 * "Document.EditingMode". NavigateCommand moves back and forward through a stack of visited item
 * Guids, or steps a carousel. EditBookComponent serializes the book to JSON for the editor, and
 * AddRensaTixItemData turns chat messages into book blocks by copying their blobs. Dispose
 * unregisters the messenger listeners, disposes the child view models and saves the book's shared
 * data by RowKey.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix.Helpers;
using RensaTix.Views.SelviMex;
using RensaTix.Views.PELTAVIATalk;
using VelleRio.CloudService.Azure.CloudServices;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Maui.Controls;
using System.Windows.Input;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.TreeView;
using Application = Microsoft.Maui.Controls.Application;
using Color = Microsoft.Maui.Graphics.Color;
using IQueryAttributable = Microsoft.Maui.Controls.IQueryAttributable;
using LayoutOptions = Microsoft.Maui.Controls.LayoutOptions;
using Page = Microsoft.Maui.Controls.Page;
using Point = Microsoft.Maui.Graphics.Point;
using Shell = Microsoft.Maui.Controls.Shell;
using Size = Microsoft.Maui.Graphics.Size;
using Syncfusion.Maui.PullToRefresh;

namespace RensaTix.ViewModel;
public partial class SelviMexContentViewModel : ObservableObject, IDisposable
{
    /// <summary>
    /// Set from the "CurrentShellShareData" query entry; its Kind picks open or edit, its Data
    /// carries the entity and its Param carries the link flag.
    /// </summary>
    ShellShareData _shellsharedata;
    private DravaRen.Data.DataItem _currentSelviMexContent;
    /// <summary>
    /// The open book. Its RowKey lets ApplyQueryAttributes skip a repeat open, names the messenger
    /// channels, and keys the save in Dispose; it comes from the entity constructor or
    /// ApplyQueryAttributes.
    /// </summary>
    VelleRio.CloudService.Azure.TableDataEntity.SelviMexDataEntity _currentSelviMexDataEntity;
    
    SelviMexKindEnum _currentSelviMex;
    /// <summary>
    /// True only when the entity's BookType is exactly "ChapterBook"; any other value, null
    /// included, gives false.
    /// </summary>
    [ObservableProperty] bool _isChapterBook;
    [ObservableProperty] int _chapterIndex;
    [ObservableProperty] string _chapterIndexText = string.Empty;
    /// <summary>
    /// Set from the share data's Kind before RegisterRensaTixItemData runs, which adds ".Edit" to
    /// the channel name while it is true.
    /// </summary>
    [ObservableProperty] bool _isEditorMode;
    [ObservableProperty] bool _isPageMode;
    /// <summary>
    /// True when the share data's Param is "Link"; NavigateCommand and EditBookComponent return at
    /// once in this mode.
    /// </summary>
    [ObservableProperty] bool _isLinkMode;
    [ObservableProperty] bool _enableSelviMexChat = true;
    [ObservableProperty] bool _canTitleEditable;
    [ObservableProperty] bool _isContentEditorEnable;
    
    [ObservableProperty] bool _enableSelviMexItemMoveable;
    [ObservableProperty] bool _hasEditingTool;
    [ObservableProperty] bool _hasToCData;
    [ObservableProperty] bool _isBusy;
    
    // This is for ProgressBar 
    [ObservableProperty] int _itemProgIndex;
    [ObservableProperty] int _itemProgMax;
    
    [ObservableProperty] bool _isToCOpen;
    [ObservableProperty] bool _hasToCButton;

    [ObservableProperty] bool _isBookItemEditMenuOpen;
    [ObservableProperty] bool _isAdvancedEditMenuOpen;
    [ObservableProperty] bool _isSelectedItemEditMenuOpen;
    [ObservableProperty] bool _isMainMenuOpen;
    [ObservableProperty] bool _isHomeButtonEnable;
    [ObservableProperty] bool _isGoBackButtonEnable;
    [ObservableProperty] bool _isGoForwardButtonEnable;

    /// <summary>
    /// Not read or written by any method here; it exists only as a bindable property.
    /// </summary>
    [ObservableProperty] bool _reloadIt;
    
    [ObservableProperty] double _collectionViewWidth = double.NaN;
    [ObservableProperty] double _collectionViewHeight = double.NaN;
    
    [ObservableProperty] Color _bookItemSpaceColor = Color.FromArgb("#E0E0E0");
    
    [ObservableProperty] int _bookItemSpacing = 8;
    
    [ObservableProperty] string _editModeIcon = "bookread_b_90.png";
    
    [ObservableProperty] string _editModeText = "보기";
    
    [ObservableProperty] string _titleText = string.Empty;
    
    [ObservableProperty] bool _canEditable = true;
    
    [ObservableProperty] double _contentProgValue;

    /// <summary>
    /// First visible item index from the last Scrolled call, written on the main thread.
    /// </summary>
    int _scrolledPostion = 0;
    /// <summary>
    /// First visible index from ShortStoryScrolled, kept apart from the general scroll position.
    /// </summary>
    int _shortstoryscrolledPostion = 0;
    
    /// <summary>
    /// Center item index recorded by ScrolledEvent; ScrollToCenter scrolls back to the item at this
    /// index.
    /// </summary>
    int _scrolledCenterPosition = 0;
    /// <summary>
    /// Index of the item most recently requested through a "ScrollTo" message, written after each
    /// such send.
    /// </summary>
    int _currentscrolledCenterPosition = 0;
    /// <summary>
    /// Raised just before a "ScrollTo" message is sent. ScrollToCenter clears it again 500 ms after
    /// its own send.
    /// </summary>
    private bool _isSWScrolling = false;
    
    /// <summary>
    /// Source for the token passed to ScrollToCenter; cancelling it stops a pending center scroll
    /// during its first 500 ms wait.
    /// </summary>
    CancellationTokenSource? _cts;
    
    [ObservableProperty] double _androidFlingVelocityScale = 0.8;
    
    [ObservableProperty] double _iosDecelerationRate = 0.9;

    [ObservableProperty] bool _isContentEditViewEnable;
    
    /// <summary>
    /// When set, NavigateCommand uses the history stack and SelectSelviMexContentItem scrolls it;
    /// while null, both skip their view steps.
    /// </summary>
    private SelviMexCollectionView? _collectionView;
    /// <summary>
    /// When set, NavigateCommand steps its Position before it looks at the collection view.
    /// </summary>
    private SelviMexCarouselView? _carouselView;
    
    /// <summary>
    /// History for back/forward, the latest entry on top; see NavigateCommand for its use there.
    /// </summary>
    Stack<SelviMexNavigationData> _navigationContentsList;
    
    /// <summary>
    /// Scroll offsets saved under item Guids, with a pending flag and a target offset for restoring
    /// one of them.
    /// </summary>
    Dictionary<string,double> _scrollTopByGuid;
    bool _restoreScrollPending;
    double _scrollTopToRestore;
    
    /// <summary>
    /// Chat popups tied to the current book; ApplyQueryAttributes disposes their chat view models
    /// when another book opens, and Dispose releases them.
    /// </summary>
    private SelviMexChatManagerPopup? _selviMexChatManagerPopupPopup;
    private SelviMexChatManagerPopup? _selviMexEditChatManagerPopupPopup;

    /// <summary>
    /// Reset to false whenever a new book is applied and in Dispose, marking the content as not yet
    /// loaded.
    /// </summary>
    private bool _isDataLoaded;

    /// <summary>
    /// Starts true; no method here changes it.
    /// </summary>
    private bool _isSelviMexSortStory = true;

    /// <summary>
    /// Returns at once and does the work on the main thread: it flags the page as going back and
    /// broadcasts "GotoInteraction", which this view model's own SystemUIEvents listener turns into
    /// DisableAutoPlayMode. Only after that does it pop the Shell page. Any exception is logged.
    /// </summary>
    public async void BackButtonPressed()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                RensaTixPage.IsGoingBack = true;
                WeakReferenceMessenger.Default.Send(new MessageData() { Command = "GotoInteraction" }, "SystemUIEvents");
                // Awaiting the delay yields the main thread, so the GotoInteraction handlers,
                // which are queued onto it, can stop playback before the page is popped.
                await Task.Delay(100);
                await RensaTixPage.ShellNavigationController.GoBack();
            }
            catch (Exception e)
            {
                RensaTix.Helpers.LogHelper.CreateLogWithException("Error", GetType().Name, e);
            }
        });
    }

    public string Param { get; set; }

    /// <summary>
    /// Only the "CurrentShellShareData" key is used, and the whole switch to the new book runs
    /// later on the main thread. Errors inside that queued work are caught by the inner catch, not
    /// by the outer one.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        try
        {
            if (query != null)
            {
                if (query.ContainsKey("CurrentShellShareData"))
                {
                    _shellsharedata = query["CurrentShellShareData"] as ShellShareData;
        
                    Trace.WriteLine($"CurrentShellShareData {GetType().Name} = {_shellsharedata.Guid} {_shellsharedata.Kind} {_shellsharedata.Data}" );
        
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (_shellsharedata != null)
                        {
                            // Only "EditSelviMex" and "OpenSelviMex" act; any other Kind leaves
                            // the current state untouched.
                            switch (_shellsharedata?.Kind)
                            {
                                case "EditSelviMex":
                                case "OpenSelviMex":
                                {
                                    try
                                    {
                                        var data = _shellsharedata.Data;
                                        if (data is VelleRio.CloudService.Azure.TableDataEntity.SelviMexDataEntity entity)
                                        {
                                            // Opening the book that is already loaded returns
                                            // here, so its items, mode, history and scroll state
                                            // stay as they are. A first open always passes,
                                            // because the null entity yields a null RowKey.
                                            if (_currentSelviMexDataEntity?.RowKey == entity.RowKey)
                                            {
                                                return;
                                            }
                                            
                                            if (entity.BookType == "ChapterBook")
                                            {
                                                IsChapterBook = true;
                                            }
                                            else
                                            {
                                                IsChapterBook = false;
                                            }

                                            // Param is stored before the link check, so it stays
                                            // readable after the book switches.
                                            Param = _shellsharedata.Param;

                                            if (Param == "Link")
                                            {
                                                IsLinkMode = true;
                                            }
                                            else
                                            {
                                                IsLinkMode = false;
                                            }
                                            
                                            // add content to history
                                            var historyRoot = LocalStorageController.Instance.GetHistoryDataItem();
                                            // Access history: an entry already there only gets its
                                            // LastAccessDate refreshed, in round-trip "O" format,
                                            // without moving. A new entry goes to the front.
                                            // Example: with [B, C], opening A gives [A, B, C];
                                            // opening C then keeps [A, B, C] and updates C's date.
                                            var selvimexHistory = LocalStorageController.Instance.GetDataItem(historyRoot, "SelviMexHistoryCollection");
                                            
                                            var foundedHistoryItem = selvimexHistory.Items
                                                .Where(e => e.Guid == entity.RowKey).FirstOrDefault();

                                            if (foundedHistoryItem != null)
                                            {
                                                DataItemHelper.SetString(foundedHistoryItem, "LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                            }
                                            else
                                            {
                                                var historyitem = DataItemHelper.BuildDefaultDataItem(entity.RowKey, "SelviMexHistoryItem");
                                                DataItemHelper.SetString(historyitem, "LastAccessDate", DateTimeOffset.UtcNow.ToString("O"));
                                                if (selvimexHistory.Items.Count > 0)
                                                {
                                                    selvimexHistory.Items.Insert(0, historyitem);
                                                }
                                                else
                                                {
                                                    selvimexHistory.Items.Add(historyitem);
                                                }
                                            }
                                            
                                            // The history is saved on every open of a new book,
                                            // including when only a date changed.
                                            LocalStorageController.Instance.SaveHistoryDataItem();
                                            
                                            // Through the property, so the page's editing bar
                                            // follows the mode.
                                            if (_shellsharedata?.Kind == "EditSelviMex")
                                            {
                                                IsEditorMode = true;
                                            }
                                            else
                                            {
                                                IsEditorMode = false;
                                            }

                                            (_selviMexChatManagerPopupPopup?.BindingContext as RensaTixChatViewModel)?.Dispose();
                                            _selviMexChatManagerPopupPopup = null;
                                            (_selviMexEditChatManagerPopupPopup?.BindingContext as RensaTixChatViewModel)?.Dispose();
                                            _selviMexEditChatManagerPopupPopup = null;
                                            
                                            // The entity has to be assigned before
                                            // RegisterRensaTixItemData, which builds the channel
                                            // name from its RowKey.
                                            _currentSelviMexDataEntity = entity;
                                            RegisterRensaTixItemData();
                                            CurrentSelviMexContent = null;
                                            SavedSelviMexContent = null;
                                            
                                            // Old item view models are disposed before the list is
                                            // cleared. The navigation stack and the table of
                                            // contents are emptied too, so no Guid from the
                                            // previous book can be navigated to.
                                            foreach (var item in SelviMexContentItems)
                                            {
                                                item?.Dispose();
                                            }
                                            SelviMexContentItems.Clear();
                                            _navigationContentsList.Clear();
                                            ToCList?.Clear();
                                            UpdateNavigatorButtons();
                                            // Marks the new book's content as not loaded yet;
                                            // CurrentSelviMexContent was set to null above for the
                                            // same reason.
                                            _isDataLoaded = false;
                                        }
                                    }
                                    catch (Exception exce)
                                    {
                                        Trace.WriteLine("RensaTixMainPage ApplyQueryAttributes Exception = " + exce.Message);
                                    }
                                }
                                    break;
                            }
                        }
                    });
                }
            }
        }
        catch (Exception e)
        {
            Trace.WriteLine("RensaTixMainPage ApplyQueryAttributes Exception = " + e.Message);
        }
    }

    /// <summary>
    /// Read-only view of the open book's entity, used by Dispose to find the RowKey to save.
    /// </summary>
    public VelleRio.CloudService.Azure.TableDataEntity.SelviMexDataEntity? CurrentSelviMexDataEntity
    {
        get { return _currentSelviMexDataEntity; }
    }

    /// <summary>
    /// Unregisters the messenger listeners, releases both chat popups and disposes every child view
    /// model. It then saves the book's shared data by RowKey and disposes the table of contents.
    /// Because the method is async void, control returns to the caller at the save's await, and any
    /// exception is logged instead of being thrown.
    /// </summary>
    public async void Dispose()
    {
        try
        {
            // The hash code string is the token under which "ScrollTo" messages are sent, so tying
            // cleanup to it covers the scroll channel.
            MessengerHelper.CleanTalk(this.GetHashCode().ToString());
            var spinningWheel = this.GetHashCode().ToString();
            WeakReferenceMessenger.Default.UnregisterAll(spinningWheel);
            WeakReferenceMessenger.Default.UnregisterAll(this);
            
            _selviMexChatManagerPopupPopup?.ReleaseManagedResources();
            _selviMexChatManagerPopupPopup = null;
            
            _selviMexEditChatManagerPopupPopup?.ReleaseManagedResources();
            _selviMexEditChatManagerPopupPopup = null;
            
            // ItemCollection holds views; each binding context that is IDisposable is disposed
            // before the list is cleared.
            if (this.ItemCollection != null)
            {
                foreach (var item in ItemCollection)
                {
                    if (item != null && item.BindingContext is  IDisposable disposable)
                    {
                        disposable.Dispose();
                    }
                }
                ItemCollection?.Clear();
            }
            
            // Editor view models are disposed but the list itself is kept.
            if (this.ContentEditItems != null)
            {
                foreach (var item in ContentEditItems)
                {
                    item?.Dispose();
                }
            }
            
            if (SelviMexContentItems != null)
            {
                foreach (var item in SelviMexContentItems)
                {
                    item?.Dispose();
                }
            }
            SelviMexContentItems?.Clear();
            
            CurrentSelviMexContent = null;
            SavedSelviMexContent = null;
            
            if (CurrentSelviMexDataEntity != null)
            {
                await DravaRen.Helpers.LocalStorageController.Instance.SaveSharedSelviMexDataItemToFile(CurrentSelviMexDataEntity.RowKey);
            }

            if (ToCList != null)
            {
                foreach (var item in ToCList)
                {
                    item?.Dispose();
                }

                ToCList?.Clear();
            }

            _isDataLoaded = false;
        }
        catch (Exception exception)
        {
            RensaTix.Helpers.LogHelper.CreateLogWithException("Error", GetType().Name, exception);
        }
    }

    /// <summary>
    /// Stops every playing "Video" or "SocialFeedData" item and remembers its index for
    /// EnableAutoPlayMode. If several were playing, the last one in list order wins. Example: items
    /// 1 and 3 playing gives both stopped and the stored index 3.
    /// </summary>
    public void DisableAutoPlayMode()
    {
        try
        {
            foreach (var viewItemVM in this.SelviMexContentItems)
            {
                switch (viewItemVM.Kind)
                {
                    case "Video":
                        if (viewItemVM.IsVideoPlay)
                        {
                            viewItemVM.IsVideoPlay = false;
                            _lasyAutoPlayVideoIndex = this.SelviMexContentItems.IndexOf(viewItemVM);
                        }
                        break;
                    case "SocialFeedData":
                        if (viewItemVM.IsVideoPlay)
                        {
                            viewItemVM.IsVideoPlay = false;
                            _lasyAutoPlayVideoIndex = this.SelviMexContentItems.IndexOf(viewItemVM);
                        }
                        break;
                }
            }
        }
        catch (Exception e)
        {
            RensaTix.Helpers.LogHelper.CreateLogWithException("Error", GetType().Name, e);
        }
    }

    /// <summary>
    /// -1 means no stopped item has been recorded; the value is not reset after a resume, so a
    /// later resume targets the same index again.
    /// </summary>
    int _lasyAutoPlayVideoIndex = -1;
    
    /// <summary>
    /// Resumes only the item at the stored index, and only when it is a Video or SocialFeedData
    /// item that is not already playing. SetVideoPlayState applies the change. Example: stored
    /// index 3 and item 3 a stopped Video, so only item 3 plays again.
    /// </summary>
    public void EnableAutoPlayMode()
    {
        try
        {
            foreach (var viewItemVM in this.SelviMexContentItems)
            {
                switch (viewItemVM.Kind)
                {
                    case "Video":
                        if (_lasyAutoPlayVideoIndex > -1)
                        {
                            if (this.SelviMexContentItems.IndexOf(viewItemVM) == _lasyAutoPlayVideoIndex)
                            {
                                if (!viewItemVM.IsVideoPlay)
                                {
                                    viewItemVM.IsVideoPlay = true;
                                    viewItemVM.SetVideoPlayState();
                                }
                            }   
                        }

                        break;
                    case "SocialFeedData":
                        if (_lasyAutoPlayVideoIndex > -1)
                        {
                            if (this.SelviMexContentItems.IndexOf(viewItemVM) == _lasyAutoPlayVideoIndex)
                            {
                                if (!viewItemVM.IsVideoPlay)
                                {
                                    viewItemVM.IsVideoPlay = true;
                                    viewItemVM.SetVideoPlayState();
                                }
                            }   
                        }
                        break;
                }
            }
        }
        catch (Exception e)
        {
            RensaTix.Helpers.LogHelper.CreateLogWithException("Error", GetType().Name, e);
        }
    }

    public string CurrentLocale { get; set; }

    /// <summary>
    /// Runs on the main thread and records the first visible index. It then updates items by the
    /// content's editing mode, and a null or unknown mode takes the default branch. Visibility
    /// modes turn IsVisibleOn on only for the center item. Feed and timeline modes play only the
    /// center item outside editor mode.
    /// </summary>
    [RelayCommand]
    async Task Scrolled(ItemsViewScrolledEventArgs e)
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                _scrolledPostion = e.FirstVisibleItemIndex;

                var editingMode = CurrentSelviMexContent?.Properties.Get("Document.EditingMode") as string;

                switch (editingMode)
                {
                    case "Story":
                    case "MDXDoc":
                    default:
                        // Example: with 5 items and CenterItemIndex 2, item 2 gets IsVisibleOn
                        // true and items 0, 1, 3 and 4 get false. A property is written only when
                        // its value changes.
                        int visibleIndex = 0;
                        foreach (SelviMexContentViewItemViewModel viewItemVM in this.SelviMexContentItems)
                        {
                            if (e.CenterItemIndex == visibleIndex)
                            {
                                if (!viewItemVM.IsVisibleOn)
                                {
                                    viewItemVM.IsVisibleOn = true;
                                }
                            }
                            else
                            {
                                if (viewItemVM.IsVisibleOn)
                                {
                                    viewItemVM.IsVisibleOn = false;
                                }
                            }

                            visibleIndex++;
                        }
                        break;
                    case "Social":
                    case "TimeLine":
                    case "MDXTimelineDoc":
                    case "CommMDXTimelineDoc":
                        // In editor mode nothing plays or stops on scroll. Otherwise
                        // SetVideoPlayState is called for every item, not only for the ones whose
                        // flag changed.
                        if (!IsEditorMode)
                        {
                            int cnt = 0;
                            foreach (SelviMexContentViewItemViewModel viewItemVM in this.SelviMexContentItems)
                            {
                                if (e.CenterItemIndex == cnt)
                                {
                                    if (!viewItemVM.IsVideoPlay)
                                    {
                                        viewItemVM.IsVideoPlay = true;
                                    }   
                                }
                                else
                                {
                                    if (viewItemVM.IsVideoPlay)
                                    {
                                        viewItemVM.IsVideoPlay = false;
                                    }
                                }
                                viewItemVM.SetVideoPlayState();
                                cnt++;
                            }
                        }
                        break;
                    // Same visibility rule as the default branch: only the center item is marked
                    // visible.
                    case "ShortStory":
                        int i = 0;
                        foreach(SelviMexContentViewItemViewModel viewItemVM in this.SelviMexContentItems)
                        {
                            if (e.CenterItemIndex == i)
                            {
                                if (!viewItemVM.IsVisibleOn)
                                {
                                    viewItemVM.IsVisibleOn = true;
                                }
                            }
                            else
                            {
                                if (viewItemVM.IsVisibleOn)
                                {
                                    viewItemVM.IsVisibleOn = false;
                                }
                            }

                            i++;
                        }
                        break;
                }
            });
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Waits 500 ms, then asks the view, through the hash-code token, to scroll to the item at the
    /// recorded center index. Cancelling during the wait makes Task.Delay throw, which the catch
    /// swallows, so nothing is sent. With an empty list the Guid sent is null.
    /// </summary>
    private async void ScrollToCenter(CancellationToken token)
    {
        try
        {
            await Task.Delay(500, token);
            if (!token.IsCancellationRequested)
            {
                _isSWScrolling = true;
                WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new(
                    new CommandParamData()
                    {
                        CommandParam = "ScrollTo",
                        CommandParamOption = SelviMexContentItems.Count > 0 ? SelviMexContentItems[_scrolledCenterPosition].Guid : null
                    }), this.GetHashCode().ToString());

                _currentscrolledCenterPosition = _scrolledCenterPosition;
                
                // This second wait takes no token, so once the message is sent the flag is always
                // cleared 500 ms later.
                await Task.Delay(500);
                _isSWScrolling = false;
            }
        }
        catch (Exception e)
        {
        }
    }
    
    /// <summary>
    /// When the view reports no center item (CenterItemIndex -1), it waits one second and then
    /// sends "ScrollTo" for the first visible item, or a null Guid when none is visible. Otherwise
    /// it only records the center index. Example: center -1 and first visible 4 scrolls to item 4's
    /// Guid; center 6 just stores 6.
    /// </summary>
    public async void ScrolledEvent(ItemsViewScrolledEventArgs e, bool isdragging = true)
    {
        try
        {
            if (e.CenterItemIndex == -1)
            {
                await Task.Delay(1000);
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    _isSWScrolling = true;
                    WeakReferenceMessenger.Default.Send<ViewActionMessage, string>(new(
                        new CommandParamData()
                        {
                            CommandParam = "ScrollTo",
                            CommandParamOption = e.FirstVisibleItemIndex > -1 ? SelviMexContentItems[e.FirstVisibleItemIndex].Guid : null
                        }), this.GetHashCode().ToString());

                    _currentscrolledCenterPosition = e.FirstVisibleItemIndex;
                });
            }
            else
            {
                _scrolledCenterPosition = e.CenterItemIndex;
            }
        }
        catch (Exception err)
        {
        }
    }

    /// <summary>
    /// Only records the first visible index, on the main thread.
    /// </summary>
    [RelayCommand]
    void ShortStoryScrolled(ItemsViewScrolledEventArgs e)
    {
        try
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _shortstoryscrolledPostion = e.FirstVisibleItemIndex;
            });
        }
        catch (Exception err)
        {
        }
    }

    /// <summary>
    /// Handles only the first newly selected entry, and closes the table of contents after its item
    /// has been opened; a deselection adds nothing and changes nothing.
    /// </summary>
    [RelayCommand]
    async Task TocSelectionChanged(Syncfusion.Maui.TreeView.ItemSelectionChangedEventArgs e)
    {
        var tocItem = e.AddedItems.FirstOrDefault() as TableofContentItem;
        if (tocItem != null)
        {
            await SelviMexTOCTreeView_ItemTappedAtionAsync(tocItem);
            IsToCOpen = false;
        }
    }
    
    public ObservableCollection<SelviMexContentEditorViewModel> ContentEditItems
    {
        get;
        set;
    }
    
    /// <summary>
    /// Views whose binding contexts Dispose disposes before clearing the list.
    /// </summary>
    public ObservableCollection<ContentView> ItemCollection { get; set; }
    
    void ClearCollectionAndCarouselView()
    {
    }

    void EnsureCarouselView()
    {
    }

    void EnsureCollectionView()
    {
    }
    
    /// <summary>
    /// Returns the first item whose IsItemSelected is true, in list order, or null when none is
    /// selected.
    /// </summary>
    SelviMexContentViewItemViewModel GetCurrentSelectedSelviMexIemViewModel()
    {
        foreach (var viewModel in SelviMexContentItems)
        {
            if (viewModel.IsItemSelected)
            {
                return viewModel;
            }
        }

        return null;
    }
    
    /// <summary>
    /// Waits for the selection to finish, then scrolls the collection view to the item without
    /// animation. An item that is not in the list scrolls to the top. Example: index 7 is made
    /// visible; index -1 scrolls to item 0 at the start.
    /// </summary>
    async void SelectSelviMexContentItem(SelviMexContentViewItemViewModel item)
    {
        await SelectSelviMexItem(item);
        
        var index = SelviMexContentItems.IndexOf(item);
        if (index > -1)
        {
            _collectionView?.ScrollTo(index, null, ScrollToPosition.MakeVisible, false);
        }
        else
        {
            _collectionView?.ScrollTo(0, null, ScrollToPosition.Start, false);
        }
    }

    public Command LoadItemsCommand { get; set; }
    
    public ICommand SelviMexItemCommand { get; set; }
    
    public ICommand NavigateCommand { get; set; }
    
    public ICommand GestureCommand { get; set; }

    /// <summary>
    /// Shell-hosted form: no entity yet, so InitPage registers only the SystemUIEvents listener,
    /// and the book arrives later through ApplyQueryAttributes.
    /// </summary>
    public SelviMexContentViewModel()
    {
        IsPageMode = false;
        ItemCollection = new ObservableCollection<ContentView>();
        ContentEditItems = new ObservableCollection<SelviMexContentEditorViewModel>();
        InitPage();
    }
    
    /// <summary>
    /// Embedded form: the entity is set before InitPage, so InitPage also registers the book's
    /// message listeners.
    /// </summary>
    public SelviMexContentViewModel(VelleRio.CloudService.Azure.TableDataEntity.SelviMexDataEntity entity, bool isEditorMode = false)
    {
        IsPageMode = true;
        // Writing the backing field skips the generated setter, so no change notification fires
        // during construction.
        _isEditorMode = isEditorMode;
        _currentSelviMexDataEntity = entity;
        ItemCollection = new ObservableCollection<ContentView>();
        ContentEditItems = new ObservableCollection<SelviMexContentEditorViewModel>();
        InitPage();
    }

    void InitPage()
    {
        // Back/forward moves between positions. Link mode has no navigation, and a carousel simply
        // steps its Position and returns without touching the history stack.
        NavigateCommand = new Command<string>(async (param) =>
        {
            try
            {
                // 개봉 모드에서는 내비게이션이 없음
                if (this.IsLinkMode)
                {
                    return;
                }

                // A carousel step returns early, skipping the stack and UpdateNavigatorButtons.
                // When the carousel cannot move in the requested direction, control falls through
                // to the collection-view logic.
                if (_carouselView != null)
                {
                    if (_carouselView.CanScrollGoBack)
                    {
                        if (param.Equals("GoBack"))
                        {
                            _carouselView.Position--;
                            return;
                        }   
                    }

                    if (_carouselView.CanScrollGoForward)
                    {
                        if (param.Equals("GoForward"))
                        {
                            _carouselView.Position++;
                            return;
                        }
                    }
                }

                // For the collection view, the stack holds visited item Guids, the latest on
                // top.
                if (_collectionView != null)
                {
                    // The first call seeds the stack with the currently selected item. If no item
                    // is selected, FirstOrDefault yields null, the dereference throws, and the
                    // error is logged.
                    if (_navigationContentsList.Count == 0)
                    {
                        _navigationContentsList.Push(new SelviMexNavigationData()
                        {
                            DateTimeData = DateTimeOffset.UtcNow,
                            Data = _collectionView.ItemsSource.OfType<SelviMexContentViewItemViewModel>()
                                .FirstOrDefault((item) => item.IsItemSelected).
                                RefDataItem.Guid
                        });       
                    }
                    
                    // Looks for a stack entry whose Guid matches the currently selected item; that
                    // decides between moving and pushing.
                    var foundedCurrentNavigationData = _navigationContentsList.
                        Where((item) => item.Data == _collectionView.ItemsSource.OfType<SelviMexContentViewItemViewModel>()
                            .FirstOrDefault((item) => item.IsItemSelected).
                            RefDataItem.Guid).FirstOrDefault();
                    
                    // When the selected item is not yet in the stack, its Guid is pushed instead
                    // of moving.
                    if (foundedCurrentNavigationData != null)
                    {
                        // Going back: the top entry is dropped when more than one entry remains,
                        // and the new top is selected. Example: [A,B,C] with C on top and current
                        // becomes [A,B], and B is selected.
                        if (param.Equals("GoBack"))
                        {
                            if (_navigationContentsList.Count > 1)
                            {
                                _navigationContentsList.Pop();
                            }

                            var item = SelviMexContentItems.FirstOrDefault((viewItemVM) =>
                                viewItemVM.RefDataItem.Guid == _navigationContentsList.Peek().Data);
                            
                            if (item != null)
                            {
                                SelectSelviMexContentItem(item);
                            }
                        }
                        else if (param.Equals("GoForward"))
                        {
                            // the top is selected again
                            var item = _navigationContentsList.Peek();
                            
                            var viewItem = SelviMexContentItems.FirstOrDefault((viewItemVM) => 
                                viewItemVM.RefDataItem.Guid == item.Data);

                            if (viewItem != null)
                            {
                                SelectSelviMexContentItem(viewItem);
                            }
                        }
                    }
                    else
                    {
                        _navigationContentsList.Push(new SelviMexNavigationData()
                        {
                            DateTimeData = DateTimeOffset.UtcNow,
                            Data = _collectionView.ItemsSource.OfType<SelviMexContentViewItemViewModel>()
                                .FirstOrDefault((item) => item.IsItemSelected).
                                RefDataItem.Guid
                        });
                    }
                }
                
                // Reached after the collection-view step or the push, and also when neither view
                // is set; a carousel step never gets here.
                UpdateNavigatorButtons();
            }
            catch (Exception e)
            {
                LogHelper.CreateLogWithException("Error", GetType().Name, e);
            }
        }, 
            (arg) => true);

        // "GoMenu" opens the edit menu only while an item is selected. Any other command clears
        // the previous selection when a different item is passed, so at most the new item stays
        // selected, and goes on to ItemSelected (its tap, comment, reaction and feed cases).
        SelviMexItemCommand = new Command<CommandParamData>(async (param) =>
        {
            try
            {
                if (param.CommandParam == "GoMenu")
                {
                    if (GetCurrentSelectedSelviMexIemViewModel() != null)
                    {
                        ShowSelviMexEditMenu();
                    }

                    return;
                }
                // CopyParam is read as the tapped item; if it is not an item view model, the
                // result is null, which differs from any selected item and clears it.
                var currentSelviMexItem = param.CopyParam as SelviMexContentViewItemViewModel;
                var getCurrentSelectedSelviMexIemViewModel = GetCurrentSelectedSelviMexIemViewModel();
                if (getCurrentSelectedSelviMexIemViewModel != currentSelviMexItem)
                {
                    if (getCurrentSelectedSelviMexIemViewModel != null)
                    {
                        getCurrentSelectedSelviMexIemViewModel.IsItemSelected = false;    
                    }
                }
                // The message fields are repacked into a ShellShareData, with Data passed as
                // SelectedData, for ItemSelected to dispatch.
                await ItemSelected(new ShellShareData { Guid = param.Guid, CommandParam = param.CommandParam, CommandSubParam = param.CommandSubParam, SelectedData = param.Data });
            }
            catch (Exception e)
            {
                
            }
        }, (arg) =>
        {
            bool canExecute = true;
            return canExecute;
        });

        // Only the "TO" gesture does something, opening the table of contents; other strings are
        // ignored.
        GestureCommand = new Command<string>(async (param) =>
        {
            try
            {
                if (param.Equals("TO"))
                {
                    ToCClicked();
                }
            }
            catch (Exception err)
            {
                LogHelper.CreateLogWithException("Error", GetType().Name, err);
            }
        }, (arg) => true);

        // Both constructors create the lists here. Later book switches clear them in place, so
        // bindings keep the same collection instances.
        SelviMexContentItems = new ObservableCollection<SelviMexContentViewItemViewModel>();
        ObroLixItems = new ObservableCollection<SelviMexContentViewItemViewModel>();
        ToCList = new ObservableCollection<TableofContentItem>();
        _navigationContentsList = new Stack<SelviMexNavigationData>();

        // Two SystemUIEvents commands do work: "BackButtonPressed" and "GotoInteraction" both stop
        // auto-play. The other listed commands are accepted and ignored. Handling moves to the
        // main thread before item state is touched.
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, "SystemUIEvents", (r, m) =>
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                switch (m.Command)
                {
                    case "BackButtonPressed":
                        DisableAutoPlayMode();
                        break;
                    case "NavigateKeyPressed":
                        break;
                    case "CreateButtonTapped":
                        break;
                    case "LayoutChanged":
                        break;
                    case "GotoInteraction":
                        DisableAutoPlayMode();
                        break;
                    case "BackInteraction":
                        break;
                }
            });
        });

        // Only the entity constructor reaches this with an entity. It registers the chat-item
        // channel and a listener on "RensaTix" + RowKey + ".Edit" for edit-menu open and close and
        // for added chat items.
        if (_currentSelviMexDataEntity != null)
        {
            RegisterRensaTixItemData();
            WeakReferenceMessenger.Default.Register<MessageData, string>(this, "RensaTix" + _currentSelviMexDataEntity.RowKey + ".Edit", (r, m) =>
            {
                var message = m as MessageData;
                Trace.WriteLine("MessageDataMessage = " + GetType().Name + " = " + message?.Command);

                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        switch (message?.Command)
                        {
                            case "SelviMexEditMenuOpenTapped":
                                ShowSelviMexEditMenu();
                                break;
                            case "SelviMexEditMenuCloseTapped":
                                CloseSelviMexEditMenu();
                                break;
                            // The guard requires the payload to be a chat item view model; any
                            // other payload for this command is ignored.
                            case "AddRensaTixItemData" when message.Data is PELTAVIATalkViewItemViewModel chatData:
                                await AddRensaTixItemData(chatData);
                                break;
                        }
                    }
                    catch (Exception err)
                    {
                        LogHelper.CreateLogWithException("Error", GetType().Name, err);
                    }
                });
            });
        }
    }

    /// <summary>
    /// Sends the book to the editor as one JSON text. Link mode returns first. The rest runs under
    /// DataManagerSemaphore, and the finally block releases it even on the early returns inside.
    /// When content is not loaded yet, it is read from the local JSON file and then from blob
    /// storage; if both give null, nothing is sent.
    /// </summary>
    async Task EditBookComponent(SelviMexContentViewItemViewModel? selected = null)
    {
        if (IsLinkMode)
        {
            // linkMode is read only
            return;
        }   
        await DataManager.DataManagerSemaphore.WaitAsync();
        try
        {
            if (CurrentSelviMexContent == null)
            {
                // The semaphore is already held (taken above, released at the end).
                try
                {
                    var loadedDataItem = await DravaRen.Data.DataItemHelper.FromJSONAsync(_currentSelviMexDataEntity.JSONDataFile);
                    
                    if (loadedDataItem == null)
                    {
                        loadedDataItem = await DataManager.GetDataItemFromBlob(_currentSelviMexDataEntity.JSONDataFile);
                    }
                
                    if (loadedDataItem == null)
                    {
                        // This return still passes through the outer finally, so the semaphore is
                        // released.
                        return;
                    }
                    
                    CurrentSelviMexContent = loadedDataItem;
                }
                catch (Exception err)
                {
                    LogHelper.CreateLogWithException("Error", GetType().Name, err);
                }
            }

            if (CurrentSelviMexContent == null)
            {
                return;
            }   

            // Editing works on a deep copy, so changes made by the editor never touch
            // CurrentSelviMexContent directly.
            var temp = await DravaRen.Helpers.JsonHelper.CloneAsync(CurrentSelviMexContent);
            if (temp == null)
            {
                return;
            }
            // The deep copy goes through a JSON round trip. Header properties are taken from the
            // copy, leaving out SelviMexID, AuthorID, Author and any LocationApiData property.
            var copy = DataItemHelper.FromJsonString(JsonHelper2.ToIndentedJson(temp));
            var headerData = copy.Properties.OfType<DataItemProperty>()
                .Where(x => !System.String.Equals(x.Key, "SelviMexID", StringComparison.OrdinalIgnoreCase) &&
                    !System.String.Equals(x.Key, "AuthorID", StringComparison.OrdinalIgnoreCase) &&
                    !System.String.Equals(x.Key, "Author", StringComparison.OrdinalIgnoreCase) &&
                    x.Kind != "LocationApiData"
                    ).ToList();
                    
            // Each remaining property is turned into its own JSON node, and the nodes are joined
            // as the members that open the file's one object (the payloads below add the braces).
            var headerJsonData = string.Join(",", headerData.ConvertAll(t =>SelviMexContentViewItemViewModel.ExtractJsonNode(t)));
            // Items are serialized from the loaded content; null Items becomes an empty array.
            // Example: two items give "Items": [ item1, item2 ].
            var itemsData = (CurrentSelviMexContent.Items ?? new List<DataItem>())
                .ConvertAll(x => JsonHelper2.ToIndentedJson(x)).ToList();
            var itemsJsonData = $"\"Items\": [ {string.Join(",", itemsData)} ]"; 
            _textFileTransfer = null;

            // With no explicit item and one item selected, the file holds only that item.
            // Otherwise, and whenever an item is passed in, the full list is sent; the passed item
            // is checked only for null.
            if (selected == null)
            {
                var item = this.SelviMexContentItems.FirstOrDefault((SelviMexContentCommonViewModel item) => item.IsItemSelected);
                if (item != null)
                {
                    _textFileTransfer = new TextFileTransfer
                    {
                        FileName = $"{_currentSelviMexDataEntity.SelviMexID}.json",
                        TextStreamData = "{ " + headerJsonData + ", \"Items\": [ " + JsonHelper2.ToIndentedJson(item.RefDataItem) + " ] }"
                    };
                }
                else
                {
                    _textFileTransfer = new TextFileTransfer
                    {
                        FileName = $"{_currentSelviMexDataEntity.SelviMexID}.json",
                        TextStreamData = "{ " + headerJsonData + ", " + itemsJsonData + " }"
                    };
                }   
            }
            else
            {
                _textFileTransfer = new TextFileTransfer
                {
                    FileName = $"{_currentSelviMexDataEntity.SelviMexID}.json",
                    TextStreamData = "{ " + headerJsonData + ", " + itemsJsonData + " }"
                };
            }
            
        
            // The selected item's Guid travels as CopyData, or null when nothing is selected.
            string itemGuid = SelviMexContentItems.FirstOrDefault((SelviMexContentCommonViewModel item) => item.IsItemSelected)?.RefDataItem.Guid;
            var message = new MessageData()
            {
                Command = "EditBook",
                Data = _textFileTransfer,
                CopyData = itemGuid
            };

            // Sent on RowKey + ".Edit", a channel without the "RensaTix" prefix that the listeners
            // here use.
            WeakReferenceMessenger.Default.Send(message, _currentSelviMexDataEntity.RowKey + ".Edit");
        }
        catch (Exception e)
        {
            RensaTix.Helpers.LogHelper.CreateLogWithException("Error", GetType().Name, e);
        }
        finally
        {
            DataManager.DataManagerSemaphore.Release();
        }
    }

    /// <summary>
    /// The channel currently registered for chat items, kept so the next registration can drop it
    /// first.
    /// </summary>
    string _rensaTixItemToken;

    /// <summary>
    /// Listens for the chat items written into the current book ("RensaTix" + its RowKey: a book
    /// chat or an objet chat's "write to story"; in editor mode with ".Edit", the book's editor
    /// chat), in place of the former book's or mode's.
    /// </summary>
    void RegisterRensaTixItemData()
    {
        // Null on the first call, so nothing is unregistered. Example: RowKey "R1" in editor mode
        // gives "RensaTixR1.Edit", and outside it "RensaTixR1".
        if (_rensaTixItemToken != null)
            WeakReferenceMessenger.Default.Unregister<MessageData, string>(this, _rensaTixItemToken);
        _rensaTixItemToken = "RensaTix" + _currentSelviMexDataEntity.RowKey + (IsEditorMode ? ".Edit" : "");
        WeakReferenceMessenger.Default.Register<MessageData, string>(this, _rensaTixItemToken, (r, m) =>
        {
            // Other commands, or payloads that are not chat items, are ignored; the add runs on
            // the main thread.
            if (m.Command == "AddRensaTixItemData" && m.Data is PELTAVIATalkViewItemViewModel chatData)
                MainThread.BeginInvokeOnMainThread(async () => await AddRensaTixItemData(chatData));
        });
    }

    /// <summary>
    /// Adds a chat item to the book as a block: a text as Text, a map or web page with its cover
    /// image, the videos or images of a file message with their files (copied from the chat's data
    /// container into the book's).
    /// </summary>
    internal async Task AddRensaTixItemData(PELTAVIATalkViewItemViewModel chatData)
    {
        Trace.WriteLine($"MessageData = {GetType().Name} = AddRensaTixItemData -{chatData.DataExtKind}");
        // Three kinds do work: "Text", "MapData" or "UrlData", and "FileData" whose DataExtKind is
        // not "File". Every other kind, plain files included, adds nothing and shows no toast.
        switch (chatData.DataKind)
        {
            case "Text":
                // Text blocks carry the chat model name and message text and need no file copy;
                // the success toast always follows.
                await AddSelviMexItemData("Text", chatData.Data?.Properties.Get("ChatModel") as string, chatData.Data?.Properties.Get("ChatMessageText") as string, null, null, chatData.Data);
                SystemMessageHelper.ToastMessage("현재 SelviMex에 저장되었습니다.", CommunityToolkit.Maui.Core.ToastDuration.Long);
                break;
            case "MapData":
            case "UrlData":
                // The cover image is copied from the chat container to the book container under a
                // fresh Guid name that keeps its extension. Example: "cover.png" becomes "<new
                // guid>.png".
                var coverimage = chatData.Data?.Properties.Get("CoverImage") as string;
                var fileName = $"{Guid.NewGuid()}{Path.GetExtension(coverimage)}";
                await ObroLixServiceManager.Instance.CopyBlobAsync(ObroLixServiceManager.RensatixDataContainer, ObroLixServiceManager.SelviMexDataContainer, coverimage, fileName);
                await AddSelviMexItemData(chatData.DataKind == "MapData" ? "MapContainer" : "Webpage", null, null, fileName, null, chatData.Data);
                SystemMessageHelper.ToastMessage("현재 SelviMex에 저장되었습니다.", CommunityToolkit.Maui.Core.ToastDuration.Long);
                break;
            case "FileData" when chatData.DataExtKind != "File":
                // Video messages take their FileDataItem entries and FileData path; every other
                // file message takes ImageDataItem entries and ImageData.
                var video = chatData.DataExtKind == "VideoFile";
                var attachments = new List<CopyBlobData>();
                foreach (var item in chatData.Data.Items.Where(e => e.Name == (video ? "FileDataItem" : "ImageDataItem")))
                {
                    var source = item.Properties.Get(video ? "FileData" : "ImageData") as string;
                    var cover = item.Properties.Get("CoverImageData") as string;
                    // Each file and its cover get fresh upper-case Guid names with their original
                    // extensions, so copies never overwrite each other.
                    var target = $"{Guid.NewGuid().ToString().ToUpper()}{Path.GetExtension(source)}";
                    var covertarget = $"{Guid.NewGuid().ToString().ToUpper()}{Path.GetExtension(cover)}";
                    // The single & evaluates both copies even when the first fails. The pair is
                    // kept only when both succeed; otherwise it is traced and skipped.
                    if (await ObroLixServiceManager.Instance.CopyBlobAsync(ObroLixServiceManager.RensatixDataContainer, ObroLixServiceManager.SelviMexDataContainer, source, target)
                        & await ObroLixServiceManager.Instance.CopyBlobAsync(ObroLixServiceManager.RensatixDataContainer, ObroLixServiceManager.SelviMexDataContainer, cover, covertarget))
                        attachments.Add(new CopyBlobData() { CoverImage = covertarget, Source = target, Size = item.Properties.Get("FileSize") as string });
                    else
                        Trace.WriteLine($"Failed to copy blob file {source} or {cover} to SelviMexDataContainer");
                }
                // The block is added only when at least one pair was copied. Its boolean result
                // picks the success or error toast; with no pairs, nothing is added or shown.
                if (attachments.Count > 0)
                    SystemMessageHelper.ToastMessage(await AddSelviMexItemData(video ? "Video" : "ImageList", null, null, null, attachments, null) ? "현재 SelviMex에 저장되었습니다." : "오류로 인해, 저장되지 않았습니다.", CommunityToolkit.Maui.Core.ToastDuration.Long);
                break;
        }
    }
}
