using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using RensaTix.ViewModel;
using RensaTix.Views.PELTAVIATalk;
using Syncfusion.Maui.Toolkit.BottomSheet;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The chat view model: its item menu's "go to chat item" asks the view showing the chat (on the view model's own channel) to
/// scroll to each selected message, and closing the send sheet resets the send menu.
/// </summary>
public class AppChatTests
{
    static PELTAVIATalkViewItemViewModel Message(string guid, bool selected)
    {
        var data = new DataItem { Guid = guid, Name = "TalkData" };
        data.Properties.Set("DataKind", "Text");
        data.Properties.Set("TimeStamp", DateTimeOffset.UtcNow.ToString("O"));
        return new PELTAVIATalkViewItemViewModel(data, null!, new UserInfo { Guid = "U1" }, false, selected);
    }

    [Fact]
    public async Task GotoChatItem_AsksTheViewToScrollToTheSelectedMessage()
    {
        var viewmodel = new RensaTixChatViewModel();
        viewmodel.TalkDataItemViewList.Add(Message("M-1", false));
        viewmodel.TalkDataItemViewList.Add(Message("M-2", true));

        var received = new TaskCompletionSource<CommandParamData>();
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(recipient, viewmodel.GetHashCode().ToString(), (r, m) => received.TrySetResult(m.Value));

        viewmodel.RensaTixItemMenuCommand.Execute("GotoChatItem");
        var message = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.Equal("ScrollTo", message.CommandParam);
        Assert.Equal("M-2", message.CommandParamOption);
        WeakReferenceMessenger.Default.UnregisterAll(recipient);
    }

    [Fact]
    public void ClosingTheSendSheet_HidesTheSendMenuAndRestoresItsIcon()
    {
        var viewmodel = new RensaTixChatViewModel { IsTalkSendMenuVisible = true, TalkSendIcon = "close_48.png" };

        viewmodel.SendMoreMenuStateChangedCommand.Execute(new StateChangedEventArgs(BottomSheetState.HalfExpanded, BottomSheetState.Hidden));

        Assert.False(viewmodel.IsTalkSendMenuVisible);
        Assert.Equal("plus_48.png", viewmodel.TalkSendIcon);
    }
}
