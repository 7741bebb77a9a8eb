using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using RensaTix.ViewModel;
using RensaTix.Views.PELTAVIATalk;
using Syncfusion.Maui.Toolkit.BottomSheet;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The chat view model: its item menu's "go to chat item" asks the view showing the chat (on the view model's own channel) to
/// scroll to each selected message, and closing the send sheet resets the send menu; a bubble's menu 복사 puts its text on
/// the clipboard.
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

    [Fact]
    public async Task ABubblesMenuCopy_PutsItsTextOnTheClipboard()
    {
        await using var room = await AppChattingTests.NewRoom();
        AppHost.Run(AppChattingTests.SignedIn("chat-copy", room.Member), async shell =>
        {
            var page = await AppChattingTests.EnterFromChatTab(shell, room);
            var chat = (RensaTixChatViewModel)page.BindingContext;
            await Task.Delay(2000);
            chat.ChatMessageText = "copy me";
            await AppHost.Tap(page, "SendMessage");
            var bubble = await AppHost.Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.ChatMessageText == "copy me"));
            bubble.ChatItemCommand.Execute(bubble.LongPressMenuCommandParamData);
            await AppHost.Tap(page, "CopyToClipboard");
            await AppHost.Until(() => Clipboard.Default.HasText ? "" : null);
            Assert.Equal("copy me", await Clipboard.Default.GetTextAsync());
        });
    }
}
