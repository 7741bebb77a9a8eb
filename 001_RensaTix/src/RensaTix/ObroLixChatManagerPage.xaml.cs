/*
 * Hosts a chat screen whose view model is built from an objet entity or a story-book entity, and
 * turns that view model's messages into scrolling and navigation on the collection view. On load
 * the page registers with the messenger under a token made from the view model's hash code, and it
 * unregisters on unload. Scroll events toggle the go-to-bottom button and, near the top, ask the
 * view model for more items. Scroll-to-end requests save the last index in _lastItemPosition,
 * which a later size change reuses to scroll back. The keyboard handler is attached on appearing
 * and removed on disappearing, and the Shell query supplies the route the page exits to.
 */
using RensaTix.Helpers;
using RensaTix.Services;
using RensaTix.ViewModel;
using RensaTix.Views.PELTAVIATalk;
using VelleRio.CloudService.Azure.TableDataEntity;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Primitives;
using CommunityToolkit.Mvvm.Messaging;
using LocalizationResourceManager.Maui;
using Plugin.Maui.Audio;
using System.Diagnostics;

namespace RensaTix;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ObroLixChatManagerPage : ContentPage, IQueryAttributable
{
    bool _isScrolling;
    /// <summary>
    /// Reset to false once a top-of-list load ends, whether the load succeeded or threw.
    /// </summary>
    bool _isLoadingContent;

    /// <summary>
    /// Last center index seen by the timestamp handler, so the bubble text changes only when the
    /// centered item changes.
    /// </summary>
    int _centerItemPosition = 0;
    /// <summary>
    /// Index of the last item at the latest scroll-to-end, or -1 when the list was empty, in which
    /// case the size-change handler skips scrolling.
    /// </summary>
    int _lastItemPosition = 0;
    /// <summary>
    /// Replaced on each scroll event, so only the newest event's 150 ms timer can hide the
    /// timestamp bubble.
    /// </summary>
    CancellationTokenSource? _scrollCts;

    bool _shouldScrollToBottom;
    /// <summary>
    /// Read by the scroll handler so that reaching the top loads more content only when this flag
    /// is false.
    /// </summary>
    volatile bool _isProgramticScrolll;
    /// <summary>
    /// Builds the UI only: no view model is set and no Loaded or Unloaded handlers are attached, so
    /// messenger actions never reach this instance.
    /// </summary>
    public ObroLixChatManagerPage()
    {
        InitializeComponent();

        
    }

    /// <summary>
    /// The chat page of an objet (its objet chat, not the user's own RensaTix chat).
    /// </summary>
    public ObroLixChatManagerPage(ObroLixDataEntity entity)
    {
        InitializeComponent();
        // false selects the non-editor mode for an objet chat.
        BindingContext = new RensaTixChatViewModel(entity, false);
        // Registration waits for Loaded because its token comes from BindingContext, and Unloaded
        // drops it so the page stops receiving once it leaves the screen.
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    /// <summary>
    /// The chat page of a story book; isEditorMode is true for the book's editor chat.
    /// </summary>
    public ObroLixChatManagerPage(SelviMexDataEntity entity, bool isEditorMode)
    {
        InitializeComponent();
        BindingContext = new RensaTixChatViewModel(entity, isEditorMode);
        Loaded += OnLoaded;
        Unloaded += OnUnloaded;
    }

    /// <summary>
    /// The view model's view actions (on its hash): the scroll requests and "ExitPage", which goes
    /// back to the route the page was opened from (the query's Option), or else one page back.
    /// </summary>
    void OnLoaded(object? sender, EventArgs e)
    {
        // Clears any earlier registration first, because Register throws if this recipient is
        // already registered for the same message type and token, and Loaded can fire more than
        // once.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // The token is the view model's hash code as a string, so the view model must send under
        // that same string for its actions to arrive here.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(this, BindingContext.GetHashCode().ToString(), (r, m) =>
        {
            if (m.Value.CommandParam == "ExitPage")
            {
                // With Option holding a route string, GoToAsync navigates there with animation on
                // the main thread; with no share data or a non-string Option, AppShell.ExitPage
                // goes back one page.
                if (_shellsharedata?.Option is string route)
                    MainThread.BeginInvokeOnMainThread(async () => await Shell.Current.GoToAsync(route, true));
                else
                    (Shell.Current as AppShell)?.ExitPage();
                return;
            }
            OnCommandExcuteHendler(this, m.Value);
        });
    }

    void OnUnloaded(object? sender, EventArgs e) => WeakReferenceMessenger.Default.UnregisterAll(this);

    /// <summary>
    /// Forwards the bottom sheet's new state to the view model command, or does nothing if the
    /// context is not a chat view model.
    /// </summary>
    void sendMenu_StateChanged(object? sender, Syncfusion.Maui.Toolkit.BottomSheet.StateChangedEventArgs e) => (BindingContext as RensaTixChatViewModel)?.SendMoreMenuStateChangedCommand.Execute(e);

    void itemMenu_StateChanged(object? sender, Syncfusion.Maui.Toolkit.BottomSheet.StateChangedEventArgs e) => (BindingContext as RensaTixChatViewModel)?.ChatItemMenuStateChangedCommand.Execute(e);

    async void obrolixChatPanel_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        // Requires BindingContext to be a RensaTixChatViewModel; this cast throws otherwise, and
        // it sits outside the try below.
        RensaTixChatViewModel viemodel = (RensaTixChatViewModel)BindingContext;

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                // While the view model preloads, neither the button nor loading is touched.
                if (viemodel.IsPreloading is false)
                {
                    //IsLastItemVisible = new CollectionView在呈現PageEx的時候, IsLastItemVisible有時候會因為不知名原因成為真, 導致差錯遭遇
                    if (e.LastVisibleItemIndex >= viemodel.TalkDataItemViewList.Count - 4)
                    {
                        // Being within four of the end counts as at the bottom: with 50 items, a
                        // last visible index of 46 or more hides the button and 45 or less shows
                        // it. Each branch writes only when the value actually changes.
                        if (viemodel.IsGotoBottomButtonVisible is true)
                        {
                            viemodel.IsGotoBottomButtonVisible = false;
                        }
                    }
                    else
                    {
                        if (viemodel.IsGotoBottomButtonVisible is false)
                        {
                            viemodel.IsGotoBottomButtonVisible = true;
                        }
                    }

                    // Within 10 units of the top, when the flag is not set, the handler waits 100
                    // ms and then asks the view model to update its items.
                    if (e.VerticalOffset <= 10 && _isProgramticScrolll is false)
                    {
                        await Task.Delay(100);
                        await viemodel.UpdateCollectionViewItems();
                        _isLoadingContent = false;
                    }
                }
            }
            catch (Exception exx)
            {
                LogHelper.CreateLogWithException(this.GetType().FullName, nameof(obrolixChatPanel_Scrolled), exx);
                _isLoadingContent = false;
            }
        });
    }
    /// <summary>
    /// Shows a floating timestamp for the centered item while scrolling, and hides it 150 ms after
    /// the last scroll event.
    /// </summary>
    async void obrolixChatPanel_Scrolled_OLD_UseThis(object sender, ItemsViewScrolledEventArgs e)
    {
        RensaTixChatViewModel viemodel = (RensaTixChatViewModel)BindingContext;

        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                if (viemodel.IsPreloading is false)
                {
                    // Cancelling the previous event's token ends that event's pending delay with
                    // TaskCanceledException, which the inner catch swallows.
                    _scrollCts?.Cancel();
                    _scrollCts = new CancellationTokenSource();
                    var token = _scrollCts.Token;

                    /*防止描畫位置同時立值*/
                    if (_centerItemPosition != e.CenterItemIndex)
                    {
                        _centerItemPosition = e.CenterItemIndex;

                        if (_centerItemPosition > -1 &&
                            _centerItemPosition < viemodel.TalkDataItemViewList.Count)
                        {
                            // The first event only shows the bubble and sets its text; later
                            // events also move it.
                            if (viemodel.IsScrollTimeStampVisible is false)
                            {
                                viemodel.IsScrollTimeStampVisible = true;
                                viemodel.ScrollTimeStampText = viemodel.TalkDataItemViewList[_centerItemPosition]?.EventTimeStamp;
                            }
                            else
                            {
                                viemodel.ScrollTimeStampText = viemodel.TalkDataItemViewList[_centerItemPosition]?.EventTimeStamp;

                                if (viemodel.TalkDataItemViewList.Count > 0)
                                {
                                    // Places the bubble in proportion to the last visible index,
                                    // clamped to between 32 and Height minus 32. Example: Height
                                    // 600, 100 items and last visible index 50 give an offset of
                                    // 300.
                                    var newTranslationY = obrolixChatPanel.Height * (e.LastVisibleItemIndex / (double)viemodel.TalkDataItemViewList.Count);

                                    if (newTranslationY < 32)
                                    {
                                        timestampBorder.TranslationY = 32;
                                    }
                                    else if (newTranslationY > obrolixChatPanel.Height - 32)
                                    {
                                        timestampBorder.TranslationY = obrolixChatPanel.Height - 32;
                                    }
                                    else
                                    {
                                        timestampBorder.TranslationY = newTranslationY;
                                    }
                                }
                            }
                        }


                    }

                    // If no newer event cancels the token within 150 ms, scrolling is treated as
                    // stopped and the bubble is hidden.
                    Dispatcher.Dispatch(async () =>
                    {
                        try
                        {
                            await Task.Delay(150, token);

                            if (!token.IsCancellationRequested)
                            {
                                _isScrolling = false;

                                // 停止滾動後觸發一次的操作
                                if (viemodel.IsScrollTimeStampVisible is true)
                                {
                                    viemodel.IsScrollTimeStampVisible = false;
                                }
                            }
                        }
                        catch (TaskCanceledException)
                        {
                            // 如果滾動取消，則不執行任何操作
                        }
                    });
                }
            }
            catch (Exception exx)
            {
                LogHelper.CreateLogWithException(this.GetType().FullName, nameof(obrolixChatPanel_Scrolled), exx);
            }
        });
    }


    /// <summary>
    /// Attaches the handler each time the page appears; OnDisappearing removes the same handler, so
    /// repeated visits do not stack handlers.
    /// </summary>
    protected override async void OnAppearing()
    {
        base.OnAppearing();

        try
        {
            var keyboardService = SystemKeyboardVisibilityServiceFactory.Instance;
            keyboardService.KeyboardVisibilityChanged += SoftKeybordService_KeyboardVisibilityChanged;
        }
        catch (Exception exx)
        {
            LogHelper.CreateLogWithException(this.GetType().FullName, nameof(SoftKeybordService_KeyboardVisibilityChanged), exx);
        }

    }
    protected override void OnDisappearing()
    {
        try
        {

            var keyboardService = SystemKeyboardVisibilityServiceFactory.Instance;
            keyboardService.KeyboardVisibilityChanged -= SoftKeybordService_KeyboardVisibilityChanged;

        }
        catch (Exception exx)
        {
            LogHelper.CreateLogWithException(this.GetType().FullName, nameof(SoftKeybordService_KeyboardVisibilityChanged), exx);
        }
        finally
        {
            // Placed in finally so the base call runs even if removing the handler throws.
            base.OnDisappearing();
        }
    }

    /// <summary>
    /// Handles scroll commands; a CommandSubParam of "Animated" scrolls with animation, and any
    /// other value scrolls at once.
    /// </summary>
    void OnCommandExcuteHendler(object sender, object message)
    {
        if (message is CommandParamData msg)
        {
            Trace.WriteLine($"{this.GetType().Name} = " + msg.CommandParam);

            switch (msg.CommandParam)
            {
                case nameof(MessageHelper.ScollToBottomCommand):
                case "ScrollToEnd": // the chat view model's GotoBottom
                {
                    var viewmodel = BindingContext as RensaTixChatViewModel;

                    if (viewmodel is not null)
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            // Waits 100 ms and yields before reading the list, so the index is
                            // taken after items added just before the message.
                            await Task.Delay(100);
                            await Task.Yield();

                            var lastItem = viewmodel.TalkDataItemViewList.LastOrDefault();
                            // Gives the first position of the last item, or -1 for an empty list
                            // because LastOrDefault returns null; the value is saved for the
                            // size-change handler.
                            var index = viewmodel.TalkDataItemViewList.IndexOf(lastItem);
                            _lastItemPosition = index;

                            if (index > -1)
                            {
                                // Puts the start of the last item at the top of the view; a group
                                // index of -1 means the list is not grouped.
                                obrolixChatPanel.ScrollTo(index, -1, ScrollToPosition.Start, msg.CommandSubParam == "Animated" ? true : false);
                            }

                            await Task.Delay(100);
                            await Task.Yield();
                        });
                    }
                }
                break;
                case nameof(MessageHelper.ScollToEndCommand):
                    {
                        // Finds the item whose Guid matches CommandParamOption; if none matches,
                        // nothing scrolls.
                        if (obrolixChatPanel.ItemsSource.OfType<PELTAVIATalkViewItemViewModel>()?.FirstOrDefault(x => x.Guid == msg.CommandParamOption) is PELTAVIATalkViewItemViewModel item)
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await Task.Delay(100);
                                await Task.Yield();

                                obrolixChatPanel.ScrollTo(item, null, ScrollToPosition.Start, msg.CommandSubParam == "Animated" ? true : false);

                                await Task.Delay(100);
                                await Task.Yield();
                            });
                        }
                    }
                    break;
            }
        }

    }

    /// <summary>
    /// Runs on the main thread: it resets the input height when the keyboard closes, and for
    /// InitPlatform it waits 500 ms and then checks the view mode, where each listed mode takes no
    /// action.
    /// </summary>
    void OnMessageExcuteHendler(object sender, object message)
    {
        if (message is MessageData m)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                Trace.WriteLine($"{this.GetType().Name} = " + m.Command);

                switch (m.Command)
                {
                    case "UpdateSoftKeybordEvent":
                        {
                            var evetdata = m.Data as KeyboardVisibilityChangedEventArgs;

                            if (evetdata is not null)
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    if (BindingContext is RensaTixChatViewModel viemodel)
                                    {
                                        if (evetdata.IsVisible is false)
                                        {
                                            // Only a closing keyboard is handled here; when the
                                            // keyboard opens, the input height stays as it is.
                                            viemodel.ChatSendInputModeHeight = 0;
                                        }
                                    }
                                });
                            }
                        }
                        break;
                    case "InitPlatform":
                        {
                            await Task.Delay(500);

                            if (BindingContext is RensaTixChatViewModel viemodel)
                            {
                                switch (viemodel.CurrentRensaTixChatViewMode)
                                {
                                    case RensaTixChatViewMode.SelviMexChatViewMode:
                                    case RensaTixChatViewMode.ObroLixChatViewMode:
                                    case RensaTixChatViewMode.MyRensaTixChatViewMode:
                                        //nop
                                        break;
                                }
                            }
                        }
                        break;
                }
            });
        }
    }

    /// <summary>
    /// After a resize, scrolls back to the index saved by the last scroll-to-end, with its end
    /// aligned to the view.
    /// </summary>
    void obrolixChatPanel_SizeChanged(object? sender, EventArgs e)
    {
        // Marshalled to the UI thread, so ScrollTo here is called on the UI thread.
        MainThread.BeginInvokeOnMainThread(() =>
        {
            //滾動的目標物件須滿足 > 3個以上始呼叫滾動功能
            if (obrolixChatPanel.ItemsSource.OfType<PELTAVIATalkViewItemViewModel>().Count() > 3)
            {
                if (_lastItemPosition > -1)
                {
                    obrolixChatPanel.ScrollTo(_lastItemPosition, -1, ScrollToPosition.End, true);
                }
            }
        });

    }
    async void SoftKeybordService_KeyboardVisibilityChanged(object? sender, KeyboardVisibilityChangedEventArgs e)
    {
    }
    void SoftKeybordServiceSoftKeybordServiceKeyboardVisibilityChanged(object? sender, KeyboardVisibilityChangedEventArgs e)
    {
        // Sets the input height to 0 when the keyboard hides; the mode check takes no action for
        // any of the three modes.
        if (BindingContext is RensaTixChatViewModel viemodel)
        {
            if (viemodel.CurrentRensaTixChatViewMode is RensaTixChatViewMode.SelviMexChatViewMode
            || viemodel.CurrentRensaTixChatViewMode is RensaTixChatViewMode.ObroLixChatViewMode
            || viemodel.CurrentRensaTixChatViewMode is RensaTixChatViewMode.MyRensaTixChatViewMode)
            {
                //nop
            }

            if (e.IsVisible is false)
            {
                viemodel.ChatSendInputModeHeight = 0;
            }
        }
    }

    /// <summary>
    /// Set from the Shell query; when its Option is a string, that is the route ExitPage navigates
    /// to.
    /// </summary>
    ShellShareData? _shellsharedata;

    /// <summary>
    /// The page stays the chat it was built as (its objet's room, even for the user's own objet): the query gives the
    /// route "ExitPage" goes back to, and the chat is loaded again as the page shows.
    /// </summary>
    public void ApplyQueryAttributes(IDictionary<string, object> query)
    {
        // Only a query carrying CurrentShellShareData stores share data and reloads. A value of
        // another type stores null, so ExitPage then falls back to going back one page.
        if (query.TryGetValue("CurrentShellShareData", out var value))
        {
            _shellsharedata = value as ShellShareData;
            (BindingContext as RensaTixChatViewModel)?.Reload();
        }
    }
}
