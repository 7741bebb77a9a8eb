using RensaTix.Helpers;
using RensaTix.Model;
using RensaTix.Services;
using RensaTix.ViewModel;
using RensaTix.Views.PELTAVIATalk;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace RensaTix;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RensaTixObjetMainPage : ContentPage, IQueryAttributable
{
    // These fields are declared once, in RensaTixObjetMainPage.xaml.cs.
//    public bool IsSpeakingViewActive { get; set; } = false;

//    bool _isLoadingContent = false;
//    bool _isScrolling = false;
//    bool _isProgramticScrolll = false;
//    int _centerItemPosition = -1;
//    int _lastItemPosition = -1;
//    CancellationTokenSource? _scrollCts;

    //---------------------------------------------------------------------
    private void OnViewModelMessageReceived(object? sender, MessageData m)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            System.Diagnostics.Trace.WriteLine($@"{this.GetType().Name} = {m.Command}");

            switch (m.Command)
            {
                case "InitPlatform":
                    // Waits before initialising. Init in the view model can show a dialog that
                    // re-triggers rendering and disturbs the layout.
                    await Task.Delay(500); //Viewmodel上のInitでDisplayOrneasに表示はいによりレンダリングが再度走って挙動おかしくなる
                    // Initialisation runs only while the view mode is still None. A repeated
                    // InitPlatform message after setup does not reload data.
                    if (BindingContext is RensaTixChatViewModel && ((RensaTixChatViewModel)BindingContext).CurrentRensaTixChatViewMode == RensaTixChatViewMode.None)
                        await InitViewModel();

                    break;
                case "UpdateSoftKeybordEvent":
                    if (m.Data is KeyboardVisibilityChangedEventArgs evetdata)
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            if (BindingContext is RensaTixChatViewModel)
                                try
                                {
                                    bool isVisible = evetdata.IsVisible;
                                }
                                catch (Exception ex)
                                {
                                    System.Diagnostics.Debug.WriteLine(ex);
                                }
                        });
                    break;
            }
        });
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        // The footer is centred with wider padding and margins above 800 width. At or below 800 it
        // fills the width with 16 margins. The maximum width is 1000 in both cases.
        if ((BindingContext is RensaTixChatViewModel))
        {
            try
            {
                ((RensaTixChatViewModel)BindingContext).ChatFooterPanelXAlign = width > 800 ? LayoutAlignment.Center : LayoutAlignment.Fill;
                ((RensaTixChatViewModel)BindingContext).ChatFooterPaddingHorizontal = width > 800 ? 88 : 16;
                ((RensaTixChatViewModel)BindingContext).ChatFooterMargin = width > 800 ? new Thickness(144, 0, 144, 0) : new Thickness(16, 0, 16, 0);
                ((RensaTixChatViewModel)BindingContext).ChatFooterMaximumWidth = 1000;
            }
            catch (Exception ex)
            {
                System.Diagnostics.Debug.WriteLine(ex);
            }
        }
        // The base call runs after the bound footer values are set, even when the binding context
        // is not the chat view model.
        base.OnSizeAllocated(width, height);
    }

    // InitViewModel is built once, in RensaTixObjetMainPage.xaml.cs.
//    private async Task InitViewModel()
//    {
//        if (BindingContext is RensaTixChatViewModel viewmodel)
//        {
//            bool rc = await viewmodel.LoadFromLocalData();
//            if (rc == true)
//            {
//                // Set before InitNewTopics so the scroll handler ignores events raised while the
//                // list fills. It is cleared once rendering has had a chance to finish.
//                _isLoadingContent = true;
//                rc = await viewmodel.InitNewTopics();
//                await Task.Delay(100);
//                if (rc == true)
//                {
//                    await Task.Yield(); // UIスレッドに戻って描画完了
//                }
//                _isLoadingContent = false;
//            }
//            if (UserSettingData.GetValue(UserSettingData.cnstskeyappsetuIsShowGraphWelcomePage, false))
//            {
//                // The welcome page is shown only when the setting is on and no process data exists
//                // yet.
//                if (Application.Current is App app && app.ProcessData.Count == 0)
//                {
//                    await Shell.Current.GoToAsync("//RensaTixWelcomeMainPage");
//                }
//            }
//            if (UserSettingData.GetValue(UserSettingData.cnstkeyappsetuDisplayBootStreamingSpeakButton, false))
//                MainThread.BeginInvokeOnMainThread(async () => { await viewmodel.FetchHighestVoiceKinds(); });
//            // The stretch-mode setting applies only when speaking mode is 1. Otherwise
//            // IsSpeakingViewActive keeps its current value.
//            if (viewmodel.Setting.SpeakingMode == 1)
//                viewmodel.IsSpeakingViewActive = UserSettingData.GetValue(UserSettingData.cnstkeyappsetuIsSpeakingStretchMode, false);
//        }
//    }

    //---------------------------------------------------------------------
    // obrolixChatPanel_Scrolled is built once, in RensaTixObjetMainPage.xaml.cs.
//    private void obrolixChatPanel_Scrolled(object? sender, Microsoft.Maui.Controls.ItemsViewScrolledEventArgs e)
//    {
//        // While the initial topic load is running, scroll events are ignored. This keeps the
//        // marker and loader from reacting to layout passes during population.
//        if (_isLoadingContent) return;
//        if (BindingContext is not RensaTixChatViewModel viemodel) return;

//        MainThread.BeginInvokeOnMainThread(async () =>
//        {
//            try
//            {
//                //　右下ボタンの表示切替
//                if (e.LastVisibleItemIndex >= viemodel.TalkDataItemViewList.Count - 4)
//                {
//                    if (viemodel.IsGotoBottomButtonVisible)
//                        viemodel.IsGotoBottomButtonVisible = false;
//                }
//                else
//                {
//                    if (!viemodel.IsGotoBottomButtonVisible)
//                        viemodel.IsGotoBottomButtonVisible = true;
//                }

//                //　上端到達で追加読み込み
//                if (e.VerticalOffset <= 10 && !_isProgramticScrolll)
//                {
//                    await Task.Delay(100);
//                    await viemodel.UpdateCollectionViewItems();
//                    _isLoadingContent = false;
//                }
//            }
//            catch (Exception ex)
//            {
//                RensaTix.Helpers.LogHelper.CreateLogWithException(this.GetType().FullName!, nameof(obrolixChatPanel_Scrolled), ex);
//            }
//            finally
//            {
//                // The flag is cleared on every path, including failures, so a thrown load cannot
//                // leave scroll handling disabled.
//                _isLoadingContent = false;
//            }
//        });
//        MainThread.BeginInvokeOnMainThread(async () =>
//        {
//            try
//            {
//                if (!viemodel.IsPreloading)
//                {
//                    // Each scroll event cancels the previous hide timer and starts a new one. The
//                    // marker is therefore hidden only after 150 ms with no further scroll events.
//                    _scrollCts?.Cancel();
//                    _scrollCts = new();
//                    var token = _scrollCts.Token;

//                    // The date text and position are only recomputed when the centre item changes.
//                    // Events that keep the same centre item skip this work.
//                    if (_centerItemPosition != e.CenterItemIndex)
//                    {
//                        // 中央に来ているものの表示処理
//                        _centerItemPosition = e.CenterItemIndex;
//                        // The centre index can be -1 or beyond the list after items are removed,
//                        // so it is range-checked before indexing.
//                        if ((_centerItemPosition) > -1 && (_centerItemPosition) < viemodel.TalkDataItemViewList.Count)
//                        {
//                            // The first event after the marker is hidden only shows it and sets
//                            // the text. The position update happens on later events.
//                            if (!viemodel.IsScrollTimeStampVisible)
//                            {
//                                viemodel.IsScrollTimeStampVisible = true;
//                                viemodel.ScrollTimeStampText = viemodel.TalkDataItemViewList[(_centerItemPosition)]?.Date;
//                            }
//                            else
//                            {
//                                viemodel.ScrollTimeStampText = viemodel.TalkDataItemViewList[(_centerItemPosition)]?.Date;
//                                if (viemodel.TalkDataItemViewList.Count > 0)
//                                {
//                                    // Places the date marker by how far down the list the last
//                                    // visible item is. Example: panel height 600, last visible
//                                    // index 30 of 60 items gives 300. The result is clamped to 32
//                                    // from the top and 32 from the bottom so the marker stays
//                                    // inside the panel.
//                                    double moveY = obrolixChatPanel.Height * ((double)e.LastVisibleItemIndex / viemodel.TalkDataItemViewList.Count);
//                                    if (moveY < 32)
//                                    {
//                                        timestampBorder.TranslationY = 32;
//                                    }
//                                    else if (moveY > (obrolixChatPanel.Height - 32))
//                                    {
//                                        timestampBorder.TranslationY = obrolixChatPanel.Height - 32;
//                                    }
//                                    else
//                                    {
//                                        timestampBorder.TranslationY = moveY;
//                                    }
//                                }
//                            }
//                        }
//                    }

//                    Dispatcher.Dispatch(async () =>
//                    {
//                        try
//                        {
//                            // A newer scroll cancels the token, which makes this delay throw
//                            // TaskCanceledException. That exception is swallowed below, so a
//                            // cancelled timer never hides the marker.
//                            await Task.Delay(150, token);
//                            if (!token.IsCancellationRequested)
//                            {
//                                _isScrolling = false;
//                                if (viemodel.IsScrollTimeStampVisible)
//                                    viemodel.IsScrollTimeStampVisible = false;
//                            }
//                        }
//                        catch (TaskCanceledException)
//                        {
//                        }
//                    });
//                }
//            }
//            catch (Exception ex)
//            {
//                RensaTix.Helpers.LogHelper.CreateLogWithException(this.GetType().FullName!, nameof(obrolixChatPanel_Scrolled), ex);
//            }
//        });
//    }

    //---------------------------------------------------------------------
    private void HandlingDataUpdateCompleted(CommandParamData msg)
    {
        if (BindingContext is RensaTixChatViewModel viewmodel &&
            viewmodel.IsLockUpdateTopicList == false &&
            !string.IsNullOrWhiteSpace(msg.CommandParamOption))
        {
            // The update message carries the item's Guid. When no item matches, or the list is
            // locked, no scroll happens.
            var item = viewmodel.TalkDataItemViewList.FirstOrDefault(x => x.Guid == msg.CommandParamOption);
            if (item != null)
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // まずはオフスクリーンで登録させてデータ構築して実サイズを決めさせるようにする
                    await Task.Delay(100);
                    await Task.Yield();
                    (obrolixChatPanel as CollectionView).ScrollTo(item, null, ScrollToPosition.Start, msg.CommandSubParam == "Animated" ? true : false);
                    await Task.Delay(100);
                    await Task.Yield();
                });
            }
        }
    }

    //---------------------------------------------------------------------
    private void CollectionScrollBottomed(CommandParamData msg)
    {
        if (BindingContext is RensaTixChatViewModel viewmodel &&
            viewmodel.IsLockUpdateTopicList == false)
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Task.Delay(100);
                await Task.Yield();
                // まずはオフスクリーンで登録させてデータ構築して実サイズを決めさせるようにする
                var item = viewmodel.TalkDataItemViewList.LastOrDefault();
                // The delay before this lookup lets newly added items be in the list. On an empty
                // list the index is -1 and no scroll is made.
                int index = viewmodel.TalkDataItemViewList.IndexOf(item);
                // The position is stored even when it is -1.
                _lastItemPosition = index;
                if (index > -1)
                {
                    (obrolixChatPanel as CollectionView).ScrollTo(index, -1, ScrollToPosition.Start, msg.CommandSubParam == "Animated" ? true : false);

                }
                await Task.Delay(100);
                await Task.Yield();
            });
        }
    }

}
