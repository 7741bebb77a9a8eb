/*
 * Routes view-model messages onto the main thread, keeps the chat footer layout matched to the
 * page width, and scrolls the chat collection either to a given item or to its last item. Each
 * handler acts only when BindingContext is a RensaTixChatViewModel and otherwise does nothing. The
 * scroll handlers respect the view model's IsLockUpdateTopicList flag. They also share page state:
 * _loadedUser gates re-initialisation, and _lastItemPosition records the last index scrolled to.
 */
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
    //---------------------------------------------------------------------
    private void OnViewModelMessageReceived(object? sender, MessageData m)
    {
        // The whole switch runs on the main thread because its branches read BindingContext and
        // touch page controls.
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            // Traces every received command, including ones the switch does not handle.
            System.Diagnostics.Trace.WriteLine($@"{this.GetType().Name} = {m.Command}");

            switch (m.Command)
            {
                case "InitPlatform":
                    await Task.Delay(500); //Viewmodel上のInitでDisplayOrneasに表示はいによりレンダリングが再度走って挙動おかしくなる
                    // Initialisation runs while the view mode is still None, or when another user has
                    // signed in than it ran for (the page lives with the shell). A repeated InitPlatform
                    // message after setup for the same user does not reload data.
                    if (BindingContext is RensaTixChatViewModel && (((RensaTixChatViewModel)BindingContext).CurrentRensaTixChatViewMode == RensaTixChatViewMode.None
                        || _loadedUser != DravaRen.Helpers.GlobalParameters.Instance.UserEntity?.RowKey))
                        await InitViewModel();

                    break;
                case "UpdateSoftKeybordEvent":
                    // Only messages whose Data is KeyboardVisibilityChangedEventArgs go further,
                    // and any other payload is silently ignored.
                    if (m.Data is KeyboardVisibilityChangedEventArgs keyboardEvent)
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            if (BindingContext is RensaTixChatViewModel)
                                try
                                {
                                    bool isVisible = keyboardEvent.IsVisible;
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

    /// <summary>
    /// The width threshold is strictly greater than 800. For example, width 1024 gives Center
    /// alignment, padding 88 and margins of 144 on each side. Width 800 gives Fill, padding 16 and
    /// margins of 16. The maximum width is 1000 in both cases.
    /// </summary>
    protected override void OnSizeAllocated(double width, double height)
    {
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
        // The base layout pass runs after the view-model properties are set, whether or not they
        // were set.
        base.OnSizeAllocated(width, height);
    }

    //---------------------------------------------------------------------
    private void HandlingDataUpdateCompleted(CommandParamData msg)
    {
        // Nothing scrolls while topic-list updates are locked or when CommandParamOption carries
        // no Guid.
        if (BindingContext is RensaTixChatViewModel viewmodel &&
            viewmodel.IsLockUpdateTopicList == false &&
            !string.IsNullOrWhiteSpace(msg.CommandParamOption))
        {
            // Only the first item whose Guid matches is used. If nothing matches, no scroll
            // happens.
            var item = viewmodel.TalkDataItemViewList.FirstOrDefault(x => x.Guid == msg.CommandParamOption);
            if (item != null)
            {
                // The short delays before and after the scroll give the collection time to build
                // the item and measure its real size.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // まずはオフスクリーンで登録させてデータ構築して実サイズを決めさせるようにする
                    await Task.Delay(100);
                    await Task.Yield();
                    // Scrolling is animated only when CommandSubParam is exactly "Animated". Null
                    // or any other value jumps straight to the item.
                    obrolixChatPanel.ScrollTo(item, null, ScrollToPosition.Start, msg.CommandSubParam == "Animated" ? true : false);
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
                // On an empty list, LastOrDefault yields null and IndexOf returns -1. That -1 is
                // still stored in _lastItemPosition, and no scroll is attempted.
                int index = viewmodel.TalkDataItemViewList.IndexOf(item);
                _lastItemPosition = index;
                if (index > -1)
                {
                    // This scrolls by item index with group index -1, so the item is aligned to
                    // the start of the view.
                    obrolixChatPanel.ScrollTo(index, -1, ScrollToPosition.Start, msg.CommandSubParam == "Animated" ? true : false);

                }
                await Task.Delay(100);
                await Task.Yield();
            });
        }
    }

}
