using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using Microsoft.Maui.Storage;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.PELTAVIATalk;
using RensaTix.Views.UserManagement;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The chat as the app runs it (the host stand-in, the storage emulator, the in-process Web PubSub hub), in an objet's
/// room that its creator and a member belong to: entering it from the chat tab or the objet's panel, a text another
/// member sends showing in the entered room, the room page's back button, and leaving the room from the chat tab.
/// </summary>
public class AppChattingTests
{
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    /// <summary>At its disposal the room's users are deleted and the signed-in user restored.</summary>
    internal sealed record Room(PELTAVIAPlatformUserSignInItemEntity Creator, PELTAVIAPlatformUserSignInItemEntity Member, ObroLixDataEntity Objet, ObroLixChatDataEntity Chat) : IAsyncDisposable
    {
        readonly PELTAVIAPlatformUserSignInItemEntity _signedIn = GlobalParameters.Instance.UserEntity;

        public async ValueTask DisposeAsync()
        {
            GlobalParameters.Instance.UserEntity = _signedIn;
            foreach (var user in new[] { Creator, Member })
                await ObroLixServiceManager.Instance.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        }
    }

    /// <summary>An objet's room with its creator and one member (membership rows: PartitionKey user, RowKey room).</summary>
    internal static async Task<Room> NewRoom()
    {
        var storage = ObroLixServiceManager.Instance;
        var creator = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "creator", ObroLixCode = "CHAT-" + NewGuid() };
        var member = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "member", ObroLixCode = "CHAT-" + NewGuid() };
        var objet = new ObroLixDataEntity(NewGuid(), creator.RowKey) { Kind = "TObjet", Title = "chatting room" };
        var chat = new ObroLixChatDataEntity(NewGuid(), objet.RowKey) { ObjetKind = "ObroLix", ObjetCreatorGuid = creator.RowKey };
        foreach (var entity in new Azure.Data.Tables.ITableEntity[] { creator, member, objet, chat })
            Assert.True(await storage.SaveTableDataAsync((dynamic)entity));
        foreach (var user in new[] { creator, member })
            Assert.True(await storage.SaveTableDataAsync(new ObroLixChatUserDataEntity(user.RowKey, chat.RowKey) { UserKind = "PELTAVIAUser", RegisterationDate = DateTimeOffset.UtcNow.AddMinutes(-5) }));
        return new Room(creator, member, objet, chat);
    }

    /// <summary>The page the shell shows.</summary>
    internal static Page Shown(Shell shell) => ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();

    internal static Task Location(Shell shell, string route) => Until(() => shell.CurrentState?.Location.OriginalString == route ? "" : null);

    /// <summary>A host whose saved sign-in is the user's: the start signs in silently.</summary>
    internal static HostPlatform SignedIn(string name, PELTAVIAPlatformUserSignInItemEntity user)
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), $"rensatix-{name}-" + Guid.NewGuid().ToString("N")));
        host.InstallServices();
        Preferences.Default.Set("IsSilentSignIn", "True");
        Preferences.Default.Set("LastSignInObroLixCode", user.ObroLixCode);
        return host;
    }

    /// <summary>The chat tab's page, once it lists the room.</summary>
    internal static async Task<Page> ChatTab(Shell shell, Room room)
    {
        var tab = shell.Items.OfType<TabBar>().SelectMany(t => t.Items).Single(s => s.CurrentItem.Route == "ChattingManager");
        var page = ((IShellContentController)tab.CurrentItem).GetOrCreateContent();
        await Until(() => ((ChattingManagerViewModel)page.BindingContext).ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey));
        return page;
    }

    /// <summary>Enters the room by tapping its row in the chat tab; the room page, once it has joined the room's group.</summary>
    internal static async Task<Page> EnterFromChatTab(Shell shell, Room room)
    {
        var row = ((ChattingManagerViewModel)(await ChatTab(shell, room)).BindingContext).ChattingItemViewModelList.First(e => e.CommandParam == room.Chat.RowKey);
        row.Command.Execute(row.CommandParam);
        await Location(shell, "//Chat." + room.Objet.RowKey);
        var page = Shown(shell);
        await Until(() => ((RensaTixChatViewModel)page.BindingContext).IsBusy || !RensaTixWebPubSubManager.Instance.IsGroupConnected(room.Objet.RowKey) ? null : "");
        return page;
    }

    /// <summary>The user's text in the room, as their phone stores it.</summary>
    internal static async Task Write(Room room, PELTAVIAPlatformUserSignInItemEntity from, string text, DateTimeOffset time)
    {
        var talk = new DravaRen.Data.DataItem { Guid = NewGuid(), Name = "TalkData", Properties = new DravaRen.Data.Properties(), Items = [] };
        talk.Properties.Set("From", from.RowKey);
        talk.Properties.Set("ChatMessageText", text);
        talk.Properties.Set("TimeStamp", time.ToString("O"));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(new ObroLixChatItemDataEntity(talk.Guid, room.Chat.RowKey) { From = from.RowKey, RegitserationTimeStamp = time, JsonData = JsonDataController.GetJSONStringFromData(talk) }));
    }

    [Fact]
    public async Task ATextAndALinkSentInARoom_ShowInTheRoomAnotherMemberEnteredFromTheChatTab()
    {
        await using var room = await NewRoom();
        string shown = null, link = null;
        Run(SignedIn("chatting", room.Member), async shell =>
        {
            var readerChat = (RensaTixChatViewModel)(await EnterFromChatTab(shell, room)).BindingContext;
            await Task.Delay(2000);

            // The other member's chat view model of the same room sends a text.
            GlobalParameters.Instance.UserEntity = room.Creator;
            var senderChat = new RensaTixChatViewModel(room.Objet, false);
            await Until(() => senderChat.TitleText == null || senderChat.IsBusy ? null : "");
            await Task.Delay(2000);
            // A text with a link, then a plain text, each shown before the next is sent.
            senderChat.ChatMessageText = "see https://example.com/page";
            senderChat.NavigateCommand.Execute("SendMessage");
            await Until(() => readerChat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "see https://example.com/page"));
            await Until(() => senderChat.IsBusy ? null : "");
            // A link whose path holds a pair of parentheses is taken whole.
            senderChat.ChatMessageText = "see https://en.wikipedia.org/wiki/Mercury_(planet) too";
            senderChat.NavigateCommand.Execute("SendMessage");
            link = (await Until(() => readerChat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "see https://en.wikipedia.org/wiki/Mercury_(planet) too"))).Url;
            await Until(() => senderChat.IsBusy ? null : "");
            senderChat.ChatMessageText = "hello, reader";
            senderChat.NavigateCommand.Execute("SendMessage");

            var item = await Until(() => readerChat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "hello, reader"));
            shown = item.Data.GetString("From");
            senderChat.Dispose();
        });
        Assert.Equal(room.Creator.RowKey, shown);
        Assert.Equal("https://en.wikipedia.org/wiki/Mercury_(planet)", link);
        var stored = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == room.Chat.RowKey).ToListAsync();
        Assert.Contains(stored, e => e.From == room.Creator.RowKey && e.JsonData.Contains("hello, reader"));
    }

    /// <summary>
    /// A text typed before the picture goes with it, and the editor is then empty: the text is stored once. Two files
    /// picked together: both show in the sender's and the reader's lists, each bubble with its name.
    /// </summary>
    [Fact]
    public async Task AnImageAndTwoFilesSentFromTheRoomPagesSendMenu_ShowInTheRoomAnotherMemberEntered()
    {
        await using var room = await NewRoom();
        var image = Path.Combine(Path.GetTempPath(), NewGuid() + ".png");
        var file = Path.Combine(Path.GetTempPath(), NewGuid() + ".txt");
        var second = Path.Combine(Path.GetTempPath(), NewGuid() + ".txt");
        File.WriteAllBytes(image, [0x89, 0x50, 0x4E, 0x47]);
        File.WriteAllText(file, "a file");
        File.WriteAllText(second, "another file");
        var host = SignedIn("chat-files", room.Member);
        Run(host, async shell =>
        {
            var readerChat = (RensaTixChatViewModel)(await EnterFromChatTab(shell, room)).BindingContext;
            await Task.Delay(2000);

            // The creator's room page (in the same process) sends from its send menu.
            GlobalParameters.Instance.UserEntity = room.Creator;
            var page = new ObroLixChatManagerPage(room.Objet);
            var senderChat = (RensaTixChatViewModel)page.BindingContext;
            await Until(() => senderChat.TitleText == null || senderChat.IsBusy ? null : "");
            await Task.Delay(2000);
            var editor = page.FindByName<Editor>("editMessage");
            editor.Text = "a caption";
            await Tap(page, "SendMoreMenu");
            await Tap(page, "SendImages");
            Assert.Equal("pick", (await host.Dialogs.Answer(image)).Kind);
            await Until(() => readerChat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("DataExtKind") == "Images"));
            Assert.True(string.IsNullOrEmpty(editor.Text));

            await Tap(page, "SendMoreMenu");
            await Tap(page, "SendFiles");
            Assert.Equal("pick", (await host.Dialogs.Answer(file + "|" + second)).Kind);
            var list = page.FindByName<CollectionView>("obrolixChatPanel");
            foreach (var name in new[] { file, second }.Select(Path.GetFileName))
                foreach (var chat in new[] { senderChat, readerChat })
                {
                    var bubble = await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.FileName == name));
                    var view = (View)((DataTemplateSelector)list.ItemTemplate).SelectTemplate(bubble, list).CreateContent();
                    view.BindingContext = bubble;
                    Assert.Contains(view.GetVisualTreeDescendants().OfType<Label>(), e => e.Text == name);
                }
            senderChat.Dispose();
        });
        var stored = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == room.Chat.RowKey).ToListAsync();
        Assert.Single(stored, e => e.JsonData.Contains("a caption"));
    }

    [Fact]
    public async Task ARoomJoinedAfterTheRobotTabListed_IsEnteredByItsRowInTheChatTab()
    {
        await using var room = await NewRoom();
        await using var joined = await NewRoom();
        Run(SignedIn("chat-first", room.Member), async shell =>
        {
            // The robot tab has listed the user's rooms; then the user joins another one.
            var robot = (RensaTixRobotManagerViewModel)(await Until(() => shell.CurrentPage as RensaTixRobotManager)).BindingContext;
            await Until(() => robot.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey));
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(new ObroLixChatUserDataEntity(room.Member.RowKey, joined.Chat.RowKey) { UserKind = "PELTAVIAUser", RegisterationDate = DateTimeOffset.UtcNow }));

            await Tap(await ChatTab(shell, room), "OnAppearing");

            await EnterFromChatTab(shell, joined);
        });
    }

    /// <summary>
    /// The owner of the user's own objet enters its room by the chat tab's row and, again, by the robot tab's row, the
    /// chat tab's row and the objet panel's 채팅: each time the room shows the text the member wrote while it was away, once.
    /// </summary>
    [Fact]
    public async Task ARoomEnteredAgain_ShowsTheTextWrittenWhileItWasAway()
    {
        await using var room = await NewRoom();
        room.Objet.Kind = "RensaTix";
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(room.Objet));
        Run(SignedIn("enter-again", room.Creator), async shell =>
        {
            var robot = (RensaTixRobotManagerViewModel)(await Until(() => shell.CurrentPage as RensaTixRobotManager)).BindingContext;
            await Until(() => GlobalParameters.Instance.ObroLixEntity?.RowKey == room.Objet.RowKey ? "" : null);
            var page = await EnterFromChatTab(shell, room);
            var chat = (RensaTixChatViewModel)page.BindingContext;
            foreach (var text in new[] { "robot tab", "chat tab", "panel" })
            {
                await Tap(page, "ExitPage");
                await Location(shell, "//MainTab/ChattingManager");
                await Write(room, room.Member, text, DateTimeOffset.UtcNow);
                if (text == "robot tab")
                {
                    var row = await Until(() => robot.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey));
                    row.Command.Execute(row.CommandParam);
                }
                else if (text == "panel")
                    await Tap(GlobalParameters.Instance.GetObroLixManagerView(room.Objet), "OpenChatContainer");
                else
                    await EnterFromChatTab(shell, room);
                await Location(shell, "//Chat." + room.Objet.RowKey);
                Assert.Same(page, Shown(shell));
                await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == text));
            }
            await Task.Delay(2000);
            Assert.Single(chat.TalkDataItemViewList, e => e.Data?.GetString("ChatMessageText") == "robot tab");
        });
    }

    /// <summary>A member writes in the room and leaves it: the room's row in the chat tab counts no unread text.</summary>
    [Fact]
    public async Task AMembersOwnText_IsNotCountedUnreadOnTheRoomsRow()
    {
        await using var room = await NewRoom();
        Run(SignedIn("own-unread", room.Member), async shell =>
        {
            var page = await EnterFromChatTab(shell, room);
            var chat = (RensaTixChatViewModel)page.BindingContext;
            await Task.Delay(2000);
            chat.ChatMessageText = "my own text";
            await Tap(page, "SendMessage");
            await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "my own text"));

            await Tap(page, "ExitPage");

            var tab = (ChattingManagerViewModel)(await ChatTab(shell, room)).BindingContext;
            var row = await Until(() => tab.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey && e.LastMessageText == "my own text"));
            Assert.False(row.HasUnreadMessages);
        });
    }

    /// <summary>
    /// A member enters a room with no text yet and reads there the text another member sends, then leaves it: the room's
    /// row in the chat tab counts it read.
    /// </summary>
    [Fact]
    public async Task ATextReadInARoomEmptyOnEntry_IsNotCountedUnreadOnTheRoomsRow()
    {
        await using var room = await NewRoom();
        Run(SignedIn("read-unread", room.Member), async shell =>
        {
            var page = await EnterFromChatTab(shell, room);
            var chat = (RensaTixChatViewModel)page.BindingContext;
            await Task.Delay(2000);
            // The creator's chat view model of the same room sends a text.
            GlobalParameters.Instance.UserEntity = room.Creator;
            var senderChat = new RensaTixChatViewModel(room.Objet, false);
            await Until(() => senderChat.TitleText == null || senderChat.IsBusy ? null : "");
            await Task.Delay(2000);
            senderChat.ChatMessageText = "read in the room";
            senderChat.NavigateCommand.Execute("SendMessage");
            var text = await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "read in the room"));
            await Until(() => senderChat.IsBusy ? null : "");
            senderChat.Dispose();
            GlobalParameters.Instance.UserEntity = room.Member;
            // The member reads it until the room has had the time to record it read (15 s at most), then leaves.
            for (var i = 0; i < 300 && (await ObroLixServiceManager.Instance.GetObroLixChatUserDataEntityAsync(room.Chat.RowKey, room.Member.RowKey, "PELTAVIAUser"))?.LastAccessGuid != text.Guid; i++)
                await Task.Delay(50);

            await Tap(page, "ExitPage");

            var tab = (ChattingManagerViewModel)(await ChatTab(shell, room)).BindingContext;
            var row = await Until(() => tab.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey && e.LastMessageText == "read in the room"));
            Assert.Equal(0, row.UnreadCount);
        });
    }

    /// <summary>On a fresh phone the room's rows, robot tab and chat tab, show at once the text written since the member joined, unread.</summary>
    [Fact]
    public async Task OnAFreshPhone_TheRoomsRowsShowTheTextWrittenSinceJoiningAsUnread()
    {
        await using var room = await NewRoom();
        await Write(room, room.Creator, "since you joined", DateTimeOffset.UtcNow);
        Run(SignedIn("fresh-phone", room.Member), async shell =>
        {
            var robot = (RensaTixRobotManagerViewModel)(await Until(() => shell.CurrentPage as RensaTixRobotManager)).BindingContext;
            await Until(() => robot.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey && e is { UnreadCount: 1, LastMessageText: "since you joined" }));
            var page = await ChatTab(shell, room);
            await Tap(page, "OnAppearing");
            await Until(() => ((ChattingManagerViewModel)page.BindingContext).ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey && e is { UnreadCount: 1, LastMessageText: "since you joined" }));
        });
    }

    /// <summary>
    /// A second user opens a robot's panel; at her next start, the robot's room row, tapped the moment her robot tab lists
    /// it (while the load still looks up her other room), opens the robot's room, with no route alert.
    /// </summary>
    [Fact]
    public async Task ARobotsRoomRow_TappedTheMomentTheRobotTabListsIt_OpensTheRoom()
    {
        await using var room = await NewRoom();
        var storage = ObroLixServiceManager.Instance;
        var robot = new ObroLixDataEntity(NewGuid(), "CObjectDevice") { ObjetKind = "PELTAVIARobot", AccessControl = "Private", AccessControlOwner = room.Creator.RowKey, Title = "robot" };
        Assert.True(await storage.SaveTableDataAsync(robot));
        ObroLixChatDataEntity made = null;
        Run(SignedIn("robot-panel", room.Member), async shell =>
        {
            await ChatTab(shell, room);
            GlobalParameters.Instance.GetObroLixManagerView(robot);
            while ((made = await storage.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == robot.RowKey)) == null
                || await storage.GetObroLixChatUserDataEntityAsync(made.RowKey, room.Member.RowKey, "PELTAVIAUser") == null)
                await Task.Delay(50);
        });
        var host = SignedIn("robot-row", room.Member);
        Run(host, async shell =>
        {
            var tab = (RensaTixRobotManagerViewModel)(await Until(() => shell.CurrentPage as RensaTixRobotManager)).BindingContext;
            // Her tap, as a UI event, runs at the UI thread's first turn after the row is shown.
            tab.ChattingItemViewModelList.CollectionChanged += (s, e) =>
            {
                if (e.NewItems?.OfType<ChattingItemViewModel>().FirstOrDefault(r => r.CommandParam == made.RowKey) is { } row)
                    host.Dispatcher.Dispatch(() => row.Command.Execute(row.CommandParam));
            };
            var opened = Location(shell, "//Chat." + robot.RowKey);
            var alert = host.Dialogs.Answer("OK");
            if (await Task.WhenAny(opened, alert) == alert)
                Assert.Fail((await alert).ToString());
        });
        await storage.DeleteTableDataAsync(robot);
    }

    [Fact]
    public async Task TheObjetPanelsChatButton_OpensTheObjetsRoom()
    {
        await using var room = await NewRoom();
        Run(SignedIn("panel-chat", room.Member), async shell =>
        {
            await ChatTab(shell, room);
            var panel = GlobalParameters.Instance.GetObroLixManagerView(room.Objet);

            await Tap(panel, "OpenChatContainer");

            await Location(shell, "//Chat." + room.Objet.RowKey);
            var chat = Assert.IsType<RensaTixChatViewModel>(Shown(shell).BindingContext);
            Assert.Equal(room.Objet.RowKey, chat.CurrentObroLixDataEntity.RowKey);
        });
    }

    [Fact]
    public async Task TheRoomPagesBackButton_ReturnsToTheChatTab()
    {
        await using var room = await NewRoom();
        Run(SignedIn("chat-back", room.Member), async shell =>
        {
            var page = await EnterFromChatTab(shell, room);

            await Tap(page, "ExitPage");

            await Location(shell, "//MainTab/ChattingManager");
        });
    }

    /// <summary>
    /// The chat tab's bar: 내 정보 shows My page, 내 오브제 the objet tab with the user's objet selected, 엑시 채팅 the
    /// RensaTix page, ≡ the settings page and 코드 the code popup.
    /// </summary>
    [Fact]
    public async Task TheChatTabsBar_OpensMyPageTheUsersObjetTheRensaTixPageSettingsAndTheCodePopup()
    {
        await using var room = await NewRoom();
        Run(SignedIn("chat-bar", room.Member), async shell =>
        {
            var tab = await ChatTab(shell, room);
            var own = await Until(() => GlobalParameters.Instance.ObroLixEntity);
            foreach (var (parameter, route) in new[] { ("GoUserInfo", "//MyData"), ("OpenRensaTixObjet", "//MainTab/ObroLixCollection"), ("SelectObroLixChatPanel", "//RensaTix") })
            {
                await shell.GoToAsync("//MainTab/ChattingManager");
                await Tap(tab, parameter);
                await Location(shell, route);
                if (parameter == "OpenRensaTixObjet")
                    await Until(() => ((ObroLixMainPageViewModel)Shown(shell).BindingContext).MyObjetItems.FirstOrDefault(i => i.Guid == own.RowKey && i.IsSelected));
            }

            await shell.GoToAsync("//MainTab/ChattingManager");
            await Tap(tab, "GoMenu");
            await Until(() => shell.Navigation.ModalStack.LastOrDefault() as RensaTixSettingPage);
            await Tap(tab, "ShowObroLixCode");
            await Popup<RensaTixRobotPopup>(shell);
        });
    }

    /// <summary>
    /// Holds the work the UI thread is running (the thread runs the rest of its queue meanwhile) until
    /// <paramref name="released"/>, 15 s at most.
    /// </summary>
    static void Hold(HostPlatform host, Func<bool> released)
    {
        using var done = new CancellationTokenSource(TimeSpan.FromSeconds(15));
        host.Dispatcher.Dispatch(async () => { await Until(() => released() ? "" : null); done.Cancel(); });
        host.Dispatcher.Run(done.Token);
    }

    /// <summary>
    /// In the tab (chat or robot), the user long-presses the room's row and leaves it from the room menu, confirming (once
    /// <paramref name="asked"/>, run while the dialog shows, is done); the other tab (<paramref name="other"/>, at its route),
    /// if given, is shown right after the 예, as the leave begins: whether it listed the room as it showed, once the leave
    /// has ended (the room's route gone).
    /// </summary>
    static async Task<bool?> ExitRoom(HostPlatform host, Page tab, Room room, Func<Task> asked = null, Page other = null, string route = null)
    {
        var list = (IList<ChattingItemViewModel>)((dynamic)tab.BindingContext).ChattingItemViewModelList;
        var row = (View)tab.GetVisualTreeDescendants().OfType<CollectionView>().Single(c => c.ItemsSource == list).ItemTemplate.CreateContent();
        row.BindingContext = await Until(() => list.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey));
        var press = row.Behaviors.OfType<CommunityToolkit.Maui.Behaviors.TouchBehavior>().Single();
        press.LongPressCommand.Execute(press.LongPressCommandParameter);

        await Tap(tab, "ExitChattingRoom");
        await (asked?.Invoke() ?? Task.CompletedTask);
        bool? listed = null;
        if (other != null)
        {
            other.Appearing += (s, e) => listed ??= ((IList<ChattingItemViewModel>)((dynamic)other.BindingContext).ChattingItemViewModelList).Any(r => r.CommandParam == room.Chat.RowKey);
            // The other tab is tapped as the leave begins (the tab, not loading, busy): its show goes next on the UI thread.
            await Until(() => ((dynamic)tab.BindingContext).IsBusy ? null : "");
            var begun = false;
            ((System.ComponentModel.INotifyPropertyChanged)tab.BindingContext).PropertyChanged += (s, e) =>
            {
                if (!begun && e.PropertyName == "IsBusy" && ((dynamic)tab.BindingContext).IsBusy && (begun = true))
                    host.Dispatcher.Dispatch(() => _ = Shell.Current.GoToAsync(route));
            };
        }
        Assert.Equal("채팅방 나가기", (await host.Dialogs.Answer("예")).Title);
        await Until(() => list.Any(e => e.CommandParam == room.Chat.RowKey) ? null : "");
        await Until(() => listed == null && other != null || Shell.Current.Items.Any(e => e.Route == "Chat." + room.Chat.PartitionKey) ? null : "");
        return listed;
    }

    /// <summary>
    /// Leaves the room, listed in the robot tab too, from the chat tab (or while a reload of the robot tab that has read the
    /// memberships still runs, until the robot tab has shown again); the room's route then opens no page, the robot tab
    /// shown again no longer lists it nor opens it by its row's tap, and the chat tab shown again no longer lists it,
    /// nor makes its route or the user's membership again.
    /// </summary>
    static void LeaveRoom(HostPlatform host, Room room, bool whileReloading = false) => Run(host, async shell =>
    {
        var robotPage = await Until(() => shell.CurrentPage as RensaTixRobotManager);
        var robotTab = (RensaTixRobotManagerViewModel)robotPage.BindingContext;
        var robotRow = await Until(() => robotTab.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey));
        var tab = await ChatTab(shell, room);
        var list = ((ChattingManagerViewModel)tab.BindingContext).ChattingItemViewModelList;
        await Until(() => shell.Items.FirstOrDefault(e => e.Route == "Chat." + room.Objet.RowKey));
        await shell.GoToAsync("//MainTab/ChattingManager");
        // While reloading: as 예 is asked, a text comes into the room and the robot tab reloads. When the reload, past
        // its read of the memberships, shows the text on the room's row, the UI thread runs the rest of its queue (the
        // 예, the leave, the robot tab's show and the row's tap) before the reload goes on.
        var (text, held, shown) = (NewGuid(), !whileReloading, false);
        robotRow.PropertyChanged += (s, e) =>
        {
            if (held || robotRow.LastMessageText != text)
                return;
            held = true;
            Hold(host, () => shown);
        };
        // The robot tab shown right after the 예 no longer lists the room.
        Assert.False(await ExitRoom(host, tab, room, !whileReloading ? null : async () =>
        {
            await Write(room, room.Creator, text, DateTimeOffset.UtcNow);
            for (var i = 0; !held && i < 100; i++, await Task.Delay(100))
                await Tap(robotPage, "OnAppearing");
            Assert.True(held);
        }, robotPage, "//MainTab/RensaTixRobotManager"));
        await Assert.ThrowsAnyAsync<Exception>(() => shell.GoToAsync("//Chat." + room.Objet.RowKey));
        await shell.GoToAsync("//MainTab/RensaTixRobotManager");
        Assert.DoesNotContain(robotTab.ChattingItemViewModelList, e => e.CommandParam == room.Chat.RowKey);
        robotRow.Command.Execute(robotRow.CommandParam);
        await Assert.ThrowsAnyAsync<Exception>(() => shell.GoToAsync("//Chat." + room.Objet.RowKey));
        Assert.Equal("//MainTab/RensaTixRobotManager", shell.CurrentState.Location.OriginalString);
        shown = true;
        await Until(() => robotTab.ChattingItemViewModelList.Any(e => e.CommandParam == room.Chat.RowKey) ? null : "");
        await shell.GoToAsync("//MainTab/ChattingManager");
        await Task.Delay(1000);
        Assert.DoesNotContain(list, e => e.CommandParam == room.Chat.RowKey);
        await Assert.ThrowsAnyAsync<Exception>(() => shell.GoToAsync("//Chat." + room.Objet.RowKey));
        Assert.Null(await ObroLixServiceManager.Instance.GetObroLixChatUserDataEntityAsync(room.Chat.RowKey, GlobalParameters.Instance.UserEntity.RowKey, "PELTAVIAUser"));
    });

    /// <summary>
    /// The creator removes one room from the chat tab; the owner of a registered robot removes from the robot tab the
    /// room its chat made: each with its memberships.
    /// </summary>
    [Fact]
    public async Task AMemberLeavesARoom_AndItsCreatorRemovesIt()
    {
        await using var room = await NewRoom();
        var storage = ObroLixServiceManager.Instance;
        LeaveRoom(SignedIn("leave-member", room.Member), room, whileReloading: true);
        var left = await storage.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == room.Chat.RowKey).ToListAsync();
        Assert.Equal(room.Creator.RowKey, Assert.Single(left).PartitionKey);

        // The creator, owning a registered robot, opens its chat: its first load makes the room and the owner's membership.
        var robot = new ObroLixDataEntity(NewGuid(), "CObjectDevice") { ObjetKind = "PELTAVIARobot", AccessControl = "Private", AccessControlOwner = room.Creator.RowKey, Title = "robot" };
        Assert.True(await storage.SaveTableDataAsync(robot));
        ObroLixChatDataEntity made = null;
        Run(SignedIn("open-robot", room.Creator), async shell =>
        {
            await ChatTab(shell, room);
            await Tap(GlobalParameters.Instance.GetObroLixManagerView(robot), "OpenChatContainer");
            while ((made = await storage.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == robot.RowKey)) == null
                || await storage.GetObroLixChatUserDataEntityAsync(made.RowKey, room.Creator.RowKey, "PELTAVIAUser") == null)
                await Task.Delay(50);
        });
        var robotRoom = room with { Objet = robot, Chat = made };

        LeaveRoom(SignedIn("leave-creator", room.Creator), room);
        // The creator removes the robot's room from the robot tab; the chat tab, shown right after the 예 and its row tapped
        // at once, neither lists nor opens it. The chat tab was shown before (a message come meanwhile) and that show's load,
        // as it counts the message, is held until the tap.
        var host = SignedIn("remove-robot", room.Creator);
        var message = new PELTAVIAMessageDataItemEntity(NewGuid(), "UserMessage") { Receiver = room.Creator.RowKey, Status = "Received" };
        Run(host, async shell =>
        {
            var tab = await ChatTab(shell, robotRoom);
            var chatTab = (ChattingManagerViewModel)tab.BindingContext;
            var row = chatTab.ChattingItemViewModelList.First(e => e.CommandParam == robotRoom.Chat.RowKey);
            var (held, tapped) = (false, false);
            chatTab.PropertyChanged += (s, e) =>
            {
                if (held || e.PropertyName != nameof(chatTab.PELTAVIAMessageCount))
                    return;
                held = true;
                Hold(host, () => tapped);
            };
            Assert.True(await storage.SaveTableDataAsync(message));
            // Shown from work of its own: a count read at once holds that work, not this script.
            for (var i = 0; !held && i < 100; i++, await Task.Delay(100))
                shell.Dispatcher.Dispatch(() => _ = Tap(tab, "OnAppearing"));
            Assert.True(held);
            Assert.False(await ExitRoom(host, await Until(() => shell.CurrentPage as RensaTixRobotManager), robotRoom, null, tab, "//MainTab/ChattingManager"));
            row.Command.Execute(row.CommandParam);
            await Assert.ThrowsAnyAsync<Exception>(() => shell.GoToAsync("//Chat." + robot.RowKey));
            Assert.Equal("//MainTab/ChattingManager", shell.CurrentState.Location.OriginalString);
            tapped = true;
        });
        await storage.DeleteTableDataAsync(robot);
        await storage.DeleteTableDataAsync(message);
        foreach (var removed in new[] { room, robotRoom })
        {
            Assert.Empty(await storage.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == removed.Chat.RowKey).ToListAsync());
            Assert.Null(await storage.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.RowKey == removed.Chat.RowKey));
        }
    }

    /// <summary>
    /// A story editor's room: the member's robot tab lists it, its row opens it, and leaving it there removes its route;
    /// its creator then removes it from the chat tab, and its route opens no page.
    /// </summary>
    [Fact]
    public async Task AStoryEditorsRoom_LeftByAMemberFromTheRobotTab_AndRemovedByItsCreatorFromTheChatTab()
    {
        await using var room = await NewRoom();
        var storage = ObroLixServiceManager.Instance;
        var story = new SelviMexDataEntity(NewGuid(), room.Creator.RowKey) { TitleText = "edited story" };
        var chat = new ObroLixChatDataEntity(NewGuid(), story.RowKey + ".Edit") { ObjetKind = "SelviMexEdit", ObjetCreatorGuid = room.Creator.RowKey };
        Assert.True(await storage.SaveTableDataAsync(story) && await storage.SaveTableDataAsync(chat));
        foreach (var user in new[] { room.Creator, room.Member })
            Assert.True(await storage.SaveTableDataAsync(new ObroLixChatUserDataEntity(user.RowKey, chat.RowKey) { UserKind = "PELTAVIAUser" }));
        var editRoom = room with { Chat = chat };
        var host = SignedIn("robot-edit-room", room.Member);
        Run(host, async shell =>
        {
            var tab = await Until(() => shell.CurrentPage as RensaTixRobotManager);
            await ChatTab(shell, editRoom);
            var row = await Until(() => ((RensaTixRobotManagerViewModel)tab.BindingContext).ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == chat.RowKey));
            row.Command.Execute(row.CommandParam);
            await Location(shell, $"//Chat.{story.RowKey}.Edit");
            await shell.GoToAsync("//MainTab/RensaTixRobotManager");
            await ExitRoom(host, tab, editRoom);
            await Assert.ThrowsAnyAsync<Exception>(() => shell.GoToAsync($"//Chat.{story.RowKey}.Edit"));
        });
        Assert.Null(await storage.GetObroLixChatUserDataEntityAsync(chat.RowKey, room.Member.RowKey, "PELTAVIAUser"));

        host = SignedIn("remove-edit-room", room.Creator);
        Run(host, async shell =>
        {
            var tab = await ChatTab(shell, editRoom);
            await Until(() => shell.Items.FirstOrDefault(e => e.Route == $"Chat.{story.RowKey}.Edit"));
            await ExitRoom(host, tab, editRoom);
            await Assert.ThrowsAnyAsync<Exception>(() => shell.GoToAsync($"//Chat.{story.RowKey}.Edit"));
        });
    }

    /// <summary>
    /// A visitor opens the chat of the owner's own (RensaTix) objet, which has no room yet, and writes; the owner's robot
    /// tab then lists the room, whose row enters it, and the owner reads the text in it. The visitor leaving it from the
    /// chat tab removes only the visitor's membership.
    /// </summary>
    [Fact]
    public async Task AVisitorWhoOpenedAnObjetsChatFirst_LeavesIt_AndTheOwnersRoomStays()
    {
        await using var room = await NewRoom();
        var storage = ObroLixServiceManager.Instance;
        var objet = new ObroLixDataEntity(NewGuid(), room.Creator.RowKey) { Kind = "RensaTix", Title = "no room yet" };
        Assert.True(await storage.SaveTableDataAsync(objet));
        Run(SignedIn("visitor-first", room.Member), async shell =>
        {
            await ChatTab(shell, room);
            await Tap(GlobalParameters.Instance.GetObroLixManagerView(objet), "OpenChatContainer");
            await Location(shell, "//Chat." + objet.RowKey);
            var page = Shown(shell);
            var chat = (RensaTixChatViewModel)page.BindingContext;
            await Until(() => chat.IsBusy || !RensaTixWebPubSubManager.Instance.IsGroupConnected(objet.RowKey) ? null : "");
            await Task.Delay(2000);
            chat.ChatMessageText = "visitor's text";
            await Tap(page, "SendMessage");
            await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "visitor's text"));
        });
        var visited = room with { Objet = objet, Chat = await storage.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == objet.RowKey) };
        // The owner, at their own start, enters the room by its row in the robot tab and reads the visitor's text in it.
        Run(SignedIn("owner-reads", room.Creator), async shell =>
        {
            var tab = (RensaTixRobotManagerViewModel)(await Until(() => shell.CurrentPage as RensaTixRobotManager)).BindingContext;
            await Until(() => GlobalParameters.Instance.ObroLixEntity?.RowKey == objet.RowKey ? "" : null);
            var row = await Until(() => tab.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == visited.Chat.RowKey));
            await Until(() => shell.Items.FirstOrDefault(e => e.Route == "Chat." + objet.RowKey));
            row.Command.Execute(row.CommandParam);
            await Location(shell, "//Chat." + objet.RowKey);
            var chat = (RensaTixChatViewModel)Shown(shell).BindingContext;
            await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "visitor's text"));
        });
        Assert.True(await storage.SaveTableDataAsync(new ObroLixChatItemDataEntity(NewGuid(), visited.Chat.RowKey) { From = room.Creator.RowKey }));

        LeaveRoom(SignedIn("visitor-leaves", room.Member), visited);

        Assert.NotNull(await storage.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.RowKey == visited.Chat.RowKey));
        var members = await storage.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == visited.Chat.RowKey).ToListAsync();
        Assert.Equal(room.Creator.RowKey, Assert.Single(members).PartitionKey);
        Assert.Contains(await storage.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == visited.Chat.RowKey).ToListAsync(), e => e.From == room.Creator.RowKey);
    }

    /// <summary>
    /// Written from its bubble's menu, a text goes into the objet's story, never opened, stored there; an image then
    /// goes into the story, now open, and shows there as a block; a text written after the story's page closed is stored once.
    /// </summary>
    [Fact]
    public async Task ABubblesWriteMenu_WritesTheTextAndTheImageIntoTheObjetsStory()
    {
        await using var room = await NewRoom();
        var storage = ObroLixServiceManager.Instance;
        var content = new DravaRen.Data.DataItem { Guid = NewGuid(), Name = "TitleSection" };
        content.Properties.Set("Document.EditingMode", "Story");
        var book = new SelviMexDataEntity(NewGuid(), room.Member.RowKey) { TitleText = "the objet's story", Data = DravaRen.Data.JSONDataController.GetJSONStringFromData(content) };
        var link = new ObroLixItemDataEntity(NewGuid(), room.Objet.RowKey) { Kind = "SelviMex", SelviMexGuid = book.RowKey, ActiveStatus = "Active" };
        Assert.True(await storage.SaveTableDataAsync(book));
        Assert.True(await storage.SaveTableDataAsync(link));
        var image = Path.Combine(Path.GetTempPath(), NewGuid() + ".png");
        File.WriteAllBytes(image, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNk+M9QDwADhgGAWjR9awAAAABJRU5ErkJggg=="));
        var host = SignedIn("chat-story", room.Member);
        var stored = false;
        var once = 0;
        Run(host, async shell =>
        {
            var page = await EnterFromChatTab(shell, room);
            var chat = (RensaTixChatViewModel)page.BindingContext;
            await Task.Delay(2000);
            chat.ChatMessageText = "into the story";
            await Tap(page, "SendMessage");
            await WriteIntoTheStory(await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "into the story")));
            for (var i = 0; i < 100 && !stored; i++, await Task.Delay(100))
                stored = (await storage.GetSelviMexDataItemEntityAsync(book.RowKey)).Any(e => e.Kind == "Text" && (e.Data + e.DataMore).Contains("into the story"));

            // The story opened (its page, by the story list's route), then the room again.
            await shell.GoToAsync("//MainTab/ChattingManager");
            await shell.GoToAsync("SelviMexViewrManager", true, new ShellNavigationQueryParameters { { "CurrentShellShareData", new ShellShareData { Guid = book.RowKey, Kind = "OpenSelviMex", Data = book } } });
            var story = (SelviMexContentViewModel)shell.CurrentPage.BindingContext;
            await Task.Delay(2000);
            await shell.GoToAsync("//Chat." + room.Objet.RowKey);
            await Tap(page, "SendMoreMenu");
            await Tap(page, "SendImages");
            await host.Dialogs.Answer(image);
            await WriteIntoTheStory(await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.DataExtKind == "Images")));
            await Until(() => story.SelviMexContentItems.FirstOrDefault(e => e.Data?.Properties.Get("Block.BlockKind") as string == "ImageList"));

            // The story closed (its page popped, its view model still listening), a text written again is stored once.
            await shell.GoToAsync("//MainTab/ChattingManager");
            await shell.GoToAsync("..");
            await shell.GoToAsync("//Chat." + room.Objet.RowKey);
            chat.ChatMessageText = "once";
            await Tap(page, "SendMessage");
            await WriteIntoTheStory(await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "once")));
            await Task.Delay(3000);
            once = (await storage.GetSelviMexDataItemEntityAsync(book.RowKey)).Count(e => e.Kind == "Text" && (e.Data + e.DataMore).Contains("once"));

            // The bubble's long press (its touch behaviour's command), then the menu's "write" into the book.
            async Task WriteIntoTheStory(PELTAVIATalkViewItemViewModel bubble)
            {
                bubble.ChatItemCommand.Execute(bubble.LongPressMenuCommandParamData);
                await Tap(page, "WriteToSelviMex");
                var writer = await Until(() => shell.Navigation.ModalStack.OfType<WriteToSelviMexManager>().FirstOrDefault());
                var books = (WriteToSelviMexManagerViewModel)writer.BindingContext;
                var cover = await Until(() => books.Contentltems.FirstOrDefault(e => e.Guid == book.RowKey));
                cover.Command.Execute(cover.CommandParam);
                await Tap(writer, "WriteToSelviMex");
                await Until(() => shell.Navigation.ModalStack.OfType<WriteToSelviMexManager>().Any() ? null : "");
            }
        });
        await storage.DeleteTableDataAsync(link);
        await storage.DeleteSelviMexAllDataItemEntityAsync(book);
        Assert.True(stored);
        Assert.Equal(1, once);
    }

    /// <summary>
    /// On one phone the room's creator, who is also in another room, enters the room, signs out and writes two more
    /// texts; the member signs in: the robot tab lists only the member's room, the robot and chat tabs name its creator,
    /// the chat tab's row counts the three texts unread, and the room, entered again, shows the texts sent after the
    /// member joined in written order, not the one sent before.
    /// </summary>
    [Fact]
    public async Task AfterTheCreatorSignsOut_TheMembersTabsAndRoomShowOnlyTheMembersRoomsAndTexts()
    {
        await using var room = await NewRoom();
        await using var other = await NewRoom();
        var storage = ObroLixServiceManager.Instance;
        var users = new[] { room.Creator, room.Member };
        foreach (var user in users)
        {
            (user.UserID, user.Password, user.UserStatus) = (NewGuid() + "@example.com", AppMyPageTests.Hash("secret1"), "Active");
            Assert.True(await storage.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        }
        Assert.True(await storage.SaveTableDataAsync(new ObroLixChatUserDataEntity(room.Creator.RowKey, other.Chat.RowKey) { UserKind = "PELTAVIAUser", RegisterationDate = DateTimeOffset.UtcNow.AddMinutes(-5) }));
        Assert.True(await storage.SaveTableDataAsync(new ObroLixChatUserDataEntity(room.Member.RowKey, room.Chat.RowKey) { UserKind = "PELTAVIAUser", RegisterationDate = DateTimeOffset.UtcNow.AddMinutes(-1) }));
        foreach (var (text, minutes) in new[] { ("before b joined", -2), ("after b joined", 0) })
            await Write(room, room.Creator, text, DateTimeOffset.UtcNow.AddMinutes(minutes));
        var set = new int[2];
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<MessageData, string>(recipient, "GlobalMessage", (r, m) =>
        {
            if (m.Command == "InitPlatform" && Array.FindIndex(users, u => u.RowKey == GlobalParameters.Instance.UserEntity?.RowKey) is var i and >= 0)
                Interlocked.Increment(ref set[i]);
        });
        var host = SignedIn("sign-out-rooms", room.Creator);
        try
        {
            Run(host, async shell =>
            {
                var robot = (RensaTixRobotManagerViewModel)(await Until(() => shell.CurrentPage as RensaTixRobotManager)).BindingContext;
                await Until(() => set[0] > 0 ? robot.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == other.Chat.RowKey) : null);
                var chat = (RensaTixChatViewModel)(await EnterFromChatTab(shell, room)).BindingContext;
                var seen = await Until(() => chat.TalkDataItemViewList.Count(e => e.Data?.GetString("ChatMessageText") is "before b joined" or "after b joined") == 2 ? chat.TalkDataItemViewList.ToList() : null);

                await shell.GoToAsync("//MyData");
                await Tap(await Until(() => shell.CurrentPage as MyPage), "LogOut");
                await host.Dialogs.Answer("예");
                foreach (var text in new[] { "away one", "away two" })
                    await Write(room, room.Creator, text, DateTimeOffset.UtcNow);
                var signIn = await Until(() => shell.CurrentState?.Location.OriginalString == "//RensaTixSignInManager" ? Shown(shell) as RensaTixSignInManager : null);
                var form = (RensaTixSignInManagerViewModel)signIn.BindingContext;
                (form.UserID, form.Password) = (room.Member.UserID, "secret1");
                await Tap(signIn, "SignIn");
                await Until(() => set[1] > 0 ? "" : null);

                await Until(() => robot.ChattingItemViewModelList.Any(e => e.CommandParam == other.Chat.RowKey) ? null
                    : robot.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey && e.UserName == "creator"));
                var tab = (ChattingManagerViewModel)(await ChatTab(shell, room)).BindingContext;
                await Until(() => tab.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey && e.UserName == "creator" && e.UnreadCount == 3));
                chat = (RensaTixChatViewModel)(await EnterFromChatTab(shell, room)).BindingContext;
                await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "after b joined" && !seen.Contains(e)));
                Assert.Equal(["after b joined", "away one", "away two"], chat.TalkDataItemViewList.Select(e => e.Data?.GetString("ChatMessageText")).OfType<string>());
            });
        }
        finally
        {
            WeakReferenceMessenger.Default.UnregisterAll(recipient);
        }
    }
}
