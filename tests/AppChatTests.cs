using System;
using System.Linq;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.PELTAVIATalk;
using Syncfusion.Maui.Toolkit.BottomSheet;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The chat view model: its item menu's "go to chat item" asks the view showing the chat (on the view model's own channel) to
/// scroll to each selected message, and closing the send sheet resets the send menu; a bubble's menu 복사 puts its text on
/// the clipboard; on a receiving phone an image's bubble shows the image before any tap and a day header's long press
/// opens no sheet; a place's viewer's 공유하기 shares its title and address; of two pictures sent together, the one tapped in the
/// viewer's strip is shown.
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

    /// <summary>
    /// A room whose first stored row holds no message: the member entering it from the chat tab is shown the text written after it.
    /// </summary>
    [Fact]
    public async Task ARoomsStoredRowWithNoMessage_LeavesTheTextAfterItShown()
    {
        await using var room = await AppChattingTests.NewRoom();
        var time = DateTimeOffset.UtcNow.AddMinutes(-2);
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(new ObroLixChatItemDataEntity(Guid.NewGuid().ToString().ToUpper(), room.Chat.RowKey) { From = room.Creator.RowKey, RegitserationTimeStamp = time }));
        await AppChattingTests.Write(room, room.Creator, "after the empty row", time.AddSeconds(1));
        AppHost.Run(AppChattingTests.SignedIn("chat-empty-row", room.Member), async shell =>
        {
            var chat = (RensaTixChatViewModel)(await AppChattingTests.EnterFromChatTab(shell, room)).BindingContext;
            await AppHost.Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "after the empty row"));
        });
    }

    /// <summary>
    /// One member sends an image and saves it from the viewer its bubble opens (저장하기), then writes it from there into the objet's book
    /// (나의 엑시북에 쓰기, the book picked, 쓰기: stored in the book); the other member's phone (its own app folder) enters the room: the image's bubble, once
    /// loaded, shows the image before any tap, and a long press on the day header above it opens no item sheet.
    /// </summary>
    [Fact]
    public async Task AReceivedImagesBubble_ShowsTheImageBeforeAnyTap_AndTheDayHeadersLongPressOpensNoSheet()
    {
        await using var room = await AppChattingTests.NewRoom();
        var image = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        File.WriteAllBytes(image, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
        var storage = ObroLixServiceManager.Instance;
        var book = new SelviMexDataEntity(Guid.NewGuid().ToString(), room.Creator.RowKey) { TitleText = "the objet's story", Data = DravaRen.Data.JSONDataController.GetJSONStringFromData(new DataItem { Guid = Guid.NewGuid().ToString(), Name = "TitleSection" }) };
        var link = new ObroLixItemDataEntity(Guid.NewGuid().ToString(), room.Objet.RowKey) { Kind = "SelviMex", SelviMexGuid = book.RowKey, ActiveStatus = "Active" };
        Assert.True(await storage.SaveTableDataAsync(book) && await storage.SaveTableDataAsync(link));
        var stored = false;
        var sender = AppChattingTests.SignedIn("image-sender", room.Creator);
        AppHost.Run(sender, async shell =>
        {
            var page = await AppChattingTests.EnterFromChatTab(shell, room);
            await Task.Delay(2000);
            await AppHost.Tap(page, "SendMoreMenu");
            await AppHost.Tap(page, "SendImages");
            await sender.Dialogs.Answer(image);
            var sent = await AppHost.Until(() => ((RensaTixChatViewModel)page.BindingContext).TalkDataItemViewList.FirstOrDefault(e => e.DataExtKind == "Images"));

            // Its long press's 열기, then the viewer's menu 저장하기: the picture is in the album.
            var before = Directory.Exists(AppHost.Album) ? Directory.GetFiles(AppHost.Album) : [];
            await Task.Delay(1000);
            sent.ChatItemCommand.Execute(sent.LongPressMenuCommandParamData);
            await AppHost.Tap(page, "OpenContent");
            var viewer = await AppHost.Until(() => shell.Navigation.ModalStack.LastOrDefault() as PELTAVIATalkImageContentManager);
            await AppHost.Tap(viewer, "Loaded");
            await AppHost.Until(() => ((PELTAVIATalkImageContentManagerViewModel)viewer.BindingContext).ImageItems.FirstOrDefault());
            await AppHost.Tap(viewer, "GoMenu");
            await AppHost.Tap(viewer, "CopyTo");
            await AppHost.Until(() => Directory.Exists(AppHost.Album) ? Directory.GetFiles(AppHost.Album).Except(before).FirstOrDefault() : null);

            // The menu's 나의 엑시북에 쓰기: the writer, the objet's book picked, 쓰기: the picture is stored in the book.
            await AppHost.Tap(viewer, "GoMenu");
            await AppHost.Tap(viewer, "WriteToSelviMex");
            var writer = await AppHost.Until(() => shell.Navigation.ModalStack.OfType<WriteToSelviMexManager>().FirstOrDefault());
            var cover = await AppHost.Until(() => ((WriteToSelviMexManagerViewModel)writer.BindingContext).Contentltems.FirstOrDefault(e => e.Guid == book.RowKey));
            cover.Command.Execute(cover.CommandParam);
            await AppHost.Tap(writer, "WriteToSelviMex");
            for (var i = 0; i < 100 && !stored; i++, await Task.Delay(100))
                stored = (await storage.GetSelviMexDataItemEntityAsync(book.RowKey)).Any(e => e.Kind == "ImageList");
        });
        await storage.DeleteTableDataAsync(link);
        await storage.DeleteSelviMexAllDataItemEntityAsync(book);
        Assert.True(stored);
        AppHost.Run(AppChattingTests.SignedIn("image-reader", room.Member), async shell =>
        {
            var page = await AppChattingTests.EnterFromChatTab(shell, room);
            var chat = (RensaTixChatViewModel)page.BindingContext;
            var list = page.FindByName<CollectionView>("obrolixChatPanel");
            View Bubble(string kind)
            {
                var item = chat.TalkDataItemViewList.First(e => e.DataKind == kind);
                var view = (View)((DataTemplateSelector)list.ItemTemplate).SelectTemplate(item, list).CreateContent();
                view.BindingContext = item;
                return view;
            }
            static IEnumerable<Microsoft.Maui.Controls.Behavior> Behaviors(View view) => view.GetVisualTreeDescendants().OfType<VisualElement>().SelectMany(e => e.Behaviors);
            await AppHost.Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.DataExtKind == "Images"));

            var bubble = Bubble("FileData");
            Behaviors(bubble).OfType<EventToCommandBehavior>().Single(b => b.EventName == "Loaded").Command.Execute(null);
            await AppHost.Until(() => bubble.GetVisualTreeDescendants().OfType<Image>().FirstOrDefault(e => e.Source is FileImageSource f && File.Exists(f.File)));

            var press = Behaviors(Bubble("TimeStamp")).OfType<TouchBehavior>().Single();
            press.LongPressCommand.Execute(press.LongPressCommandParameter);
            Assert.False(chat.IsRensaTixItemMenuVisible);
        });
    }

    /// <summary>
    /// A place's bubble opened with 열기 shows the map viewer; its menu's 공유하기 shares the place's title and address and closes the menu.
    /// </summary>
    [Fact]
    public void APlacesViewerMenuShare_SharesItsTitleAndAddress()
    {
        var (stdout, shared) = (Console.Out, new StringWriter());
        Console.SetOut(TextWriter.Synchronized(shared));
        try
        {
            AppHost.Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-map-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                var chat = new RensaTixChatViewModel();
                var place = Message("M-1", true);
                place.Data.Properties.Set("DataKind", "MapData");
                place.Data.Properties.Set("MapTitle", "city hall");
                place.Data.Properties.Set("MapAddress", "1 Main St");
                chat.TalkDataItemViewList.Add(place);
                chat.RensaTixItemMenuCommand.Execute("OpenContent");
                var viewer = await AppHost.Until(() => shell.Navigation.ModalStack.LastOrDefault() as PELTAVIATalkMapContentManager);
                await AppHost.Tap(viewer, "GoMenu");
                await AppHost.Tap(viewer, "Share");
                await AppHost.Until(() => shared.ToString().Contains("[host] share \"city hall\": text \"1 Main St\"") ? "" : null);
                Assert.False(((PELTAVIATalkMapContentManagerViewModel)viewer.BindingContext).IsMainMenuVisible);
            });
        }
        finally { Console.SetOut(stdout); }
    }

    /// <summary>
    /// Two pictures sent together, opened with the bubble's 열기: tapping the second in the viewer's strip shows the second picture.
    /// </summary>
    [Fact]
    public async Task TwoPicturesSent_TheSecondTappedInTheViewersStrip_IsShown()
    {
        await using var room = await AppChattingTests.NewRoom();
        var png = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg==");
        var images = new[] { 1, 2 }.Select(_ => Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png")).ToArray();
        foreach (var image in images)
            File.WriteAllBytes(image, png);
        var sender = AppChattingTests.SignedIn("images-strip", room.Creator);
        AppHost.Run(sender, async shell =>
        {
            var page = await AppChattingTests.EnterFromChatTab(shell, room);
            await Task.Delay(2000);
            await AppHost.Tap(page, "SendMoreMenu");
            await AppHost.Tap(page, "SendImages");
            await sender.Dialogs.Answer(string.Join("|", images));
            var sent = await AppHost.Until(() => ((RensaTixChatViewModel)page.BindingContext).TalkDataItemViewList.FirstOrDefault(e => e.DataExtKind == "Images"));
            await Task.Delay(1000);
            sent.ChatItemCommand.Execute(sent.LongPressMenuCommandParamData);
            await AppHost.Tap(page, "OpenContent");
            var viewer = await AppHost.Until(() => shell.Navigation.ModalStack.LastOrDefault() as PELTAVIATalkImageContentManager);
            var viewmodel = (PELTAVIATalkImageContentManagerViewModel)viewer.BindingContext;
            await AppHost.Tap(viewer, "Loaded");
            var second = await AppHost.Until(() => viewmodel.ImageItems.Skip(1).FirstOrDefault());

            var strip = viewer.GetVisualTreeDescendants().OfType<CollectionView>().Single();
            var thumb = (View)strip.ItemTemplate.CreateContent();
            thumb.BindingContext = second;
            var touch = thumb.Behaviors.OfType<TouchBehavior>().Single();
            touch.Command.Execute(touch.CommandParameter);
            Assert.Equal(second.FilePath, (viewmodel.CoverImage as FileImageSource)?.File);
        });
    }
}
