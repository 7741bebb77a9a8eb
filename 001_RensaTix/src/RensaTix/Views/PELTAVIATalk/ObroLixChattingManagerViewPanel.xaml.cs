/*
 * A chat panel that listens on WeakReferenceMessenger while it is loaded and scrolls its chat list
 * in response to view-action messages. View-action messages use the binding context's hash code as
 * their token, and global messages use the "GlobalMessage" token. The scroll commands find the
 * target index in the view model's TalkDataItemViewList, store it in _lastItemPosition, and scroll
 * obrolixChatPanel there on the main thread. User scrolling also updates that index, and a grid
 * size change scrolls back to it, so the same item stays at the bottom when the layout resizes.
 * Registration is cleared on unload and rebuilt on each load.
 */
using RensaTix.Services;
using RensaTix.ViewModel;
using CommunityToolkit.Mvvm.Messaging;
using VelleRio.CloudService.Azure.TableDataEntity;
using Syncfusion.Maui.Toolkit.PullToRefresh;
using System;
using System.Diagnostics;
using System.Linq;

namespace RensaTix.Views.PELTAVIATalk;

public partial class ObroLixChattingManagerViewPanel : ContentView
{
    /// <summary>
    /// Forwards to the view model only when the binding context is a RensaTixChatViewModel;
    /// otherwise nothing happens.
    /// </summary>
    public void UpdateVisible()
    {
        if(this.BindingContext is RensaTixChatViewModel viewModel)
        {
            viewModel.UpdateVisible();
        }
    }
    /// <summary>
    /// Returns null when the binding context is not a RensaTixChatViewModel.
    /// </summary>
    public ObroLixDataEntity GetObroLixDataEntity()
    {
        if(this.BindingContext is RensaTixChatViewModel viewModel)
        {
            return viewModel.CurrentObroLixDataEntity;
        }
        return null;
    }

    /// <summary>
    /// A value of -1 means no position is known yet, and Grid_SizeChanged does nothing while it
    /// stays -1.
    /// </summary>
    int _lastItemPosition = -1;
    public ObroLixChattingManagerViewPanel(RensaTixChatViewModel viewModel)
    {
        InitializeComponent();
        BindingContext = viewModel;

        this.Loaded += ObroLixManagerViewPanel_Loaded;
        this.Unloaded += ObroLixManagerViewPanel_Unloaded;
    }

    private void ObroLixManagerViewPanel_Unloaded(object sender, EventArgs e)
    {
        // Once detached, the panel stops receiving any messages until it loads again.
        WeakReferenceMessenger.Default.UnregisterAll(this);

    }

    private void ObroLixManagerViewPanel_Loaded(object sender, EventArgs e)
    {
        // Clearing first lets a repeated Loaded re-register without a duplicate registration for
        // the same message type and token, which WeakReferenceMessenger rejects.
        WeakReferenceMessenger.Default.UnregisterAll(this);
        // Only senders that use this exact hash-code string as the token reach OnViewAction, so
        // the token changes if the binding context is replaced.
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(
            recipient: this,
            token: this.BindingContext.GetHashCode().ToString()!,
            handler: OnViewAction);

        WeakReferenceMessenger.Default.Register<MessageData, string>(
            recipient: this,
            token: "GlobalMessage",
            handler: OnGlobalMessageAction);

    }

    private async void OnGlobalMessageAction(object recipient, MessageData m)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            Trace.WriteLine($"{this.GetType().Name} = {m.Command}");
            // Only the "UpdateSoftKeybordEvent" command is handled, and every other global command
            // is only traced.
            if (m.Command == "UpdateSoftKeybordEvent")
            {
                if (m.Data is KeyboardVisibilityChangedEventArgs evetdata)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (this.BindingContext is not RensaTixChatViewModel viewModel) return;

                        // Only a keyboard-hidden event acts, by collapsing the input-mode height
                        // to 0, and a shown event leaves the height unchanged.
                        if (evetdata.IsVisible == false)
                        {
                            viewModel.ChatSendInputModeHeight = 0;
                        }

                    });
                }
            }

        });
    }

    private async void OnViewAction(object recipient, ViewActionMessage message)
    {
        var msg = message.Value;

        Trace.WriteLine($"{this.GetType().Name} - OnViewAction CommandParam={msg.CommandParam}, CommandSubParam={msg.CommandSubParam}, CommandParamOption={msg.CommandParamOption}");
        switch (msg.CommandParam)
        {
            case "ClearInputMode":
                {
                    // Unfocus is called only when the editor currently holds focus.
                    if (editMessage.IsFocused)
                    {
                        this.editMessage.Unfocus();
                    }
                }
                break;
            case "ScrollTo":
                {
                    if (this.BindingContext is not RensaTixChatViewModel viewModel) return;
                    // CommandParamOption carries the Guid of the target item, and an empty value
                    // or no match returns without changing _lastItemPosition.
                    if (string.IsNullOrEmpty(msg.CommandParamOption)) return;

                    PELTAVIATalkViewItemViewModel? item = viewModel.TalkDataItemViewList.FirstOrDefault(x => x.Guid == msg.CommandParamOption);
                    if (item == null) return;
                    int index = viewModel.TalkDataItemViewList.IndexOf(item);
                    _lastItemPosition = index;

                    Trace.WriteLine($"{this.GetType().Name} - ScrollTo CommandParam={item.Guid}");
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        // A CommandSubParam of exactly "Animated" animates the scroll, and any
                        // other value scrolls instantly.
                        obrolixChatPanel.ScrollTo(item, null, ScrollToPosition.End, msg.CommandSubParam == "Animated" ? true : false);
                    });
                }
                break;
            case "ScrollToEnd":
                {
                    if (this.BindingContext is not RensaTixChatViewModel viewModel) return;
                    if (viewModel.TalkDataItemViewList.Count == 0) return;

                    Trace.WriteLine($"{this.GetType().Name} {this.BindingContext.GetHashCode().ToString()} - ScrollToEnd CommandParam={viewModel.TalkDataItemViewList.LastOrDefault()?.Guid}");
                    // With 5 items, lastindex is 4, which is scrolled to the end position with
                    // group index -1 because the list is not grouped.
                    int lastindex = viewModel.TalkDataItemViewList.IndexOf(viewModel.TalkDataItemViewList.LastOrDefault());
                    _lastItemPosition = lastindex;

                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        obrolixChatPanel.ScrollTo(lastindex, -1, ScrollToPosition.End, msg.CommandSubParam == "Animated" ? true : false);
                    });
                }
                break;
            // ExpandAll, Save and ExitPage are accepted here but change nothing in this panel.
            case "ExpandAll":
                break;
            case "Save":
                break;
            case "ExitPage":
                break;
            default:
                break;
        }
    }

    private void Grid_SizeChanged(object sender, EventArgs e)
    {
        MainThread.BeginInvokeOnMainThread(() =>
        {
            // A resize scrolls back to the remembered index with animation.
            if (_lastItemPosition > -1)
            {
                obrolixChatPanel.ScrollTo(_lastItemPosition, -1, ScrollToPosition.End, true);
            }
        });
    }

    private void obrolixChatPanel_Scrolled(object sender, ItemsViewScrolledEventArgs e)
    {
        // This keeps the index in step with manual scrolling, so a later resize restores the last
        // visible item rather than the last item chosen by a command.
        _lastItemPosition = e.LastVisibleItemIndex;
    }
}
