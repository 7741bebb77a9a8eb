using System.Diagnostics;
using DravaRen.Data;
using DravaRen.Helpers;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.ObroLix;
using RensaTix.Views.PELTAVIARobot;
using RensaTix.Views.PELTAVIATalk;
using RensaTix.Views.SelviMex;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The RensaTix page (route RensaTix, RensaTixObjetMainPage over RensaTixChatViewModel) in the running app: the objet
/// panels it lists (RensaTixObjetViewList) and what they open, the robot tab's keypad and chat buttons that go there,
/// the assistant's header and an answer's menu.
/// </summary>
public class AppRensaTixPageTests
{
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();
    static ObroLixServiceManager Store => ObroLixServiceManager.Instance;

    /// <summary>The RensaTix page once the shell shows it.</summary>
    static Task<RensaTixObjetMainPage> RensaTixPage(Shell shell) => Until(() => shell.CurrentPage as RensaTixObjetMainPage);

    /// <summary>The objet's panel once the page shows it (the only panel shown).</summary>
    static Task<ObroLixManagerViewPanel> Panel(Page page, string objet) => Until(() =>
    {
        var shown = page.GetVisualTreeDescendants().OfType<ObroLixManagerViewPanel>().Where(Shown).ToList();
        return shown.Count == 1 && shown[0].GetObroLixDataEntity()?.RowKey == objet ? shown[0] : null;
    });

    /// <summary>
    /// Starts the app with the user's saved sign-in and runs the script once the start is done (atOnce: as the app
    /// starts); then lets go of the objets' panels.
    /// </summary>
    static void Signed(string name, PELTAVIAPlatformUserSignInItemEntity user, Func<Shell, Task> script, RensaTix.Host.Platform.HostPlatform host = null, bool atOnce = false)
    {
        var signedIn = GlobalParameters.Instance.UserEntity;
        var panels = GlobalParameters.Instance.GetActiveObroLixManagerViewlList();
        var before = panels.Keys.ToList();
        host ??= AppChattingTests.SignedIn(name, user);
        try
        {
            Run(host, async shell =>
            {
                if (!atOnce)
                {
                    // The start has signed in and the RensaTix page has loaded the user's assistant.
                    var page = (Page)((IShellContentController)shell.Items.SelectMany(i => i.Items).Single(s => s.CurrentItem.Route == "RensaTix").CurrentItem).GetOrCreateContent();
                    await Until(() => page.BindingContext is RensaTixChatViewModel { CurrentRensaTixChatViewMode: RensaTixChatViewMode.MyRensaTixChatViewMode, IsBusy: false } ? "" : null);
                    // The first load of a chat keeps its reload guard through a 1.5 s scroll pause.
                    await Task.Delay(2000);
                }
                await script(shell);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            foreach (var objet in panels.Keys.Except(before).ToList())
                panels.Remove(objet);
        }
    }

    static async Task<PELTAVIAPlatformUserSignInItemEntity> NewUser()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "page user" };
        user.ObroLixCode = "PAGE-" + user.RowKey;
        Assert.True(await Store.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        return user;
    }

    /// <summary>
    /// Objet A's chat holds an objet item of B. A opened from the objet tab ("열기") shows A's panel on the RensaTix page,
    /// its header showing A's cover; a tap on B's item there goes to the objet tab, and B opened from it shows B's panel
    /// alone. B's panel opens its followers, its social book and its chat (one room and the user's membership stored);
    /// the objet tab's "오브제 채팅" popup then lists B. B deleted from the objet tab (삭제, 예) leaves the RensaTix page
    /// without B's panel, showing the user's own RensaTix objet (its title in the header), not B.
    /// </summary>
    [Fact]
    public async Task AnObjetOpenedOnTheRensaTixPage_ShowsItsPanel_WhoseFollowersSocialBookAndChatOpen()
    {
        var user = await NewUser();
        var file = Path.Combine(Path.GetTempPath(), NewGuid() + ".png");
        File.WriteAllBytes(file, [0x89, 0x50, 0x4E, 0x47]);
        Assert.True(await Store.UploadFileToContainerAsync(file, Path.GetFileName(file), ObroLixServiceManager.ObroLixDataContainer, null));
        File.Delete(file);
        var a = new ObroLixDataEntity(NewGuid(), user.RowKey) { Title = "objet A", ObroLixCode = NewGuid(), CoverImage = Path.GetFileName(file) };
        var b = new ObroLixDataEntity(NewGuid(), user.RowKey) { Title = "objet B", ObroLixCode = NewGuid() };
        var chat = new ObroLixChatDataEntity(NewGuid(), a.RowKey) { ObjetKind = "ObroLix", ObjetCreatorGuid = user.RowKey };
        var member = new ObroLixChatUserDataEntity(user.RowKey, chat.RowKey) { UserKind = "PELTAVIAUser", RegisterationDate = DateTimeOffset.UtcNow.AddMinutes(-5) };
        var talk = new DataItem { Guid = NewGuid(), Name = "TalkData", Properties = new Properties(), Items = [] };
        talk.Properties.Set("From", user.RowKey);
        talk.Properties.Set("DataKind", "ObroLix");
        talk.Properties.Set("ObroLixCode", b.ObroLixCode);
        talk.Properties.Set("ObroLixGuid", b.RowKey);
        talk.Properties.Set("ChatMessageText", b.Title);
        talk.Properties.Set("TimeStamp", DateTimeOffset.UtcNow.ToString("O"));
        var item = new ObroLixChatItemDataEntity(talk.Guid, chat.RowKey) { From = user.RowKey, JsonData = JsonDataController.GetJSONStringFromData(talk) };
        // A story registered on A, which A's panel lists once loaded.
        var story = new SelviMexDataEntity(NewGuid(), user.RowKey) { TitleText = "A's story", BookKind = "Story" };
        var registered = new ObroLixItemDataEntity(NewGuid(), a.RowKey) { SelviMexGuid = story.RowKey, Kind = "SelviMex" };
        var rows = new Azure.Data.Tables.ITableEntity[] { a, b, chat, member, item, story, registered };
        foreach (var row in rows)
            Assert.True(await Store.SaveTableDataAsync((dynamic)row));
        List<string> listed = null;
        string cover = null;
        List<string> shownAfter = null, titlesAfter = null;
        var host = AppChattingTests.SignedIn("page-objet", user);
        Signed("page-objet", user, async shell =>
        {
            await shell.GoToAsync("//MainTab/ObroLixCollection");
            var tab = (ObroLixMainPage)AppChattingTests.Shown(shell);
            var objets = (ObroLixMainPageViewModel)tab.BindingContext;
            await OpenMenu(objets, a.RowKey);
            await Tap(tab, "GotoRensaTix");
            var page = await RensaTixPage(shell);
            var panelA = await Panel(page, a.RowKey);
            await Until(() => ((RensaTixChatViewModel)panelA.BindingContext).ObroLixItems.FirstOrDefault(e => e.Entity?.RowKey == story.RowKey));
            var header = ((Layout)panelA.FindByName("objetContentContainer")).OfType<Image>().First();
            cover = await Until(() => header.Source is FileImageSource f && File.Exists(f.File) ? f.File : null);

            var chatVm = (RensaTixChatViewModel)page.BindingContext;
            var bubble = await Until(() => chatVm.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ObroLixGuid") == b.RowKey));
            bubble.ChatItemCommand.Execute(bubble.MenuCommandParamData);
            await AppChattingTests.Location(shell, "//MainTab/ObroLixCollection");
            await OpenMenu(objets, b.RowKey);
            await Tap(tab, "GotoRensaTix");
            var panel = await Panel(await RensaTixPage(shell), b.RowKey);

            await Tap(panel, "FollowersMenu");
            await Tap(await Popup<ObroLixFollowManagerPoup>(shell), "ExitPage");
            await Until(() => shell.Navigation.ModalStack.Count == 0 ? "" : null);
            await Tap(panel, "OpenSocialStoryContainer");
            await AppChattingTests.Location(shell, "//PELTAVIASocialBookManager");
            await shell.GoToAsync("//RensaTix");
            await Tap(panel, "OpenChatContainer");
            await AppChattingTests.Location(shell, "//Chat." + b.RowKey);

            await shell.GoToAsync("//MainTab/ObroLixCollection");
            await Tap(tab, "GoMenu");
            await Tap(tab, "SelectObroLixChatPanel");
            var popup = await Popup<ObroLixChatManager>(shell);
            listed = (await Until(() => popup.ObroLixChatItems.Count > 0 ? popup.ObroLixChatItems : null)).Select(e => e.Guid).ToList();
            await Tap(popup, "Exit");
            await Until(() => shell.Navigation.ModalStack.Count == 0 ? "" : null);

            await OpenMenu(objets, b.RowKey);
            await Tap(tab, "RemoveObroLix");
            await host.Dialogs.Answer("예");
            await Until(() => objets.MyObjetItems.Any(i => i.Guid == b.RowKey) ? null : "");
            await shell.GoToAsync("//RensaTix");
            shownAfter = (await RensaTixPage(shell)).GetVisualTreeDescendants().OfType<ObroLixManagerViewPanel>().Where(Shown)
                .Select(p => p.GetObroLixDataEntity()?.RowKey).ToList();
            var heading = (Layout)page.FindByName("menuContainer");
            titlesAfter = await Until(() => heading.GetVisualTreeDescendants().OfType<Label>().Select(l => l.Text).ToList() is var texts
                && texts.Contains(user.UserName + "님의 RensaTix") ? texts : null);
        }, host);

        // One room for B, however many of the page's view models opened it.
        var rooms = await Store.GetTableDataAsync<ObroLixChatDataEntity>(e => e.PartitionKey == b.RowKey).ToListAsync();
        var membership = rooms.Count == 0 ? null : await Store.GetObroLixChatUserDataEntityAsync(rooms[0].RowKey, user.RowKey, "PELTAVIAUser");
        foreach (var row in rows)
            await Store.DeleteTableDataAsync((dynamic)row);
        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        await Store.RemoveFileAtContainer(a.CoverImage, ObroLixServiceManager.ObroLixDataContainer);

        Assert.Single(rooms);
        Assert.NotNull(membership);
        Assert.Contains(b.RowKey, listed);
        Assert.EndsWith(a.CoverImage, cover);
        Assert.DoesNotContain(b.RowKey, shownAfter);
        Assert.Contains(user.UserName + "님의 RensaTix", titlesAfter);
        Assert.DoesNotContain(b.Title, titlesAfter);
    }

    /// <summary>
    /// An objet's panel on the RensaTix page: its 채팅 tapped again after going back to the page shows the same room page,
    /// which the shell holds once.
    /// </summary>
    [Fact]
    public async Task AnObjetPanelsChatTappedAgain_ShowsTheSameRoomPage()
    {
        var user = await NewUser();
        var objet = new ObroLixDataEntity(NewGuid(), user.RowKey) { Title = "chat again", ObroLixCode = NewGuid() };
        Assert.True(await Store.SaveTableDataAsync(objet));
        Page first = null, second = null;
        int held = 0;
        Signed("page-chat-again", user, async shell =>
        {
            await shell.GoToAsync("//MainTab/ObroLixCollection");
            var tab = (ObroLixMainPage)AppChattingTests.Shown(shell);
            await OpenMenu((ObroLixMainPageViewModel)tab.BindingContext, objet.RowKey);
            await Tap(tab, "GotoRensaTix");
            var panel = await Panel(await RensaTixPage(shell), objet.RowKey);
            await Tap(panel, "OpenChatContainer");
            await AppChattingTests.Location(shell, "//Chat." + objet.RowKey);
            first = AppChattingTests.Shown(shell);

            await shell.GoToAsync("//RensaTix");
            await Tap(panel, "OpenChatContainer");
            await AppChattingTests.Location(shell, "//Chat." + objet.RowKey);
            second = AppChattingTests.Shown(shell);
            held = shell.Items.Count(i => i.Route == "Chat." + objet.RowKey || i.Items.Any(s => s.Items.Any(c => c.Route == "Chat." + objet.RowKey)));
        });

        foreach (var room in await Store.GetTableDataAsync<ObroLixChatDataEntity>(e => e.PartitionKey == objet.RowKey).ToListAsync())
        {
            await Store.DeleteTableDataAsync(new ObroLixChatUserDataEntity(user.RowKey, room.RowKey));
            await Store.DeleteTableDataAsync(room);
        }
        await Store.DeleteTableDataAsync(objet);
        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);

        Assert.Same(first, second);
        Assert.Equal(1, held);
    }

    /// <summary>
    /// The robot tab's [오브제 찾기] opens the keypad on the RensaTix page; the typed code finds a robot objet nobody owns,
    /// whose registration is offered (listing the robot's user while its large cover still loads), and applied it shows
    /// the robot's panel, the robot now the user's.
    /// </summary>
    [Fact]
    public async Task TheRobotTabsObjetSearch_FindsATypedRobot_WhoseRegistrationShowsItsPanel()
    {
        var user = await NewUser();
        var listed = await NewUser();
        var robot = new ObroLixDataEntity(NewGuid(), "CObjectDevice")
        {
            ObjetKind = "PELTAVIARobot", AccessControl = "Private", Title = "robot", ObroLixCode = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString(), CoverImage = NewGuid() + ".jpg"
        };
        var row = new ObroLixUserDataEntity(listed.RowKey, robot.RowKey) { UserKind = "ObroLixUser" };
        Assert.True(await Store.UploadStringToContainerAsync(new string('x', 64 << 20), robot.CoverImage, ObroLixServiceManager.ObroLixDataContainer));
        Assert.True(await Store.SaveTableDataAsync(robot) && await Store.SaveTableDataAsync(row));
        Signed("page-robot", user, async shell =>
        {
            await shell.GoToAsync("//MainTab/RensaTixRobotManager");
            await Tap(shell.CurrentPage, "QueryObjetIndex");
            await TypeOnKeypad(shell, robot.ObroLixCode);
            // The registration popup offers the unowned robot to the user as its owner.
            var registration = await Popup<PELTAVIARobotManager>(shell);
            await Until(() => registration.IsOwner ? "" : null);
            await Until(() => registration.ObroLixUserList?.FirstOrDefault(u => u.Guid == listed.RowKey));
            await Tap(registration, "Apply");
            await Panel(await RensaTixPage(shell), robot.RowKey);
        });

        var registered = await Store.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == robot.RowKey);
        await Store.DeleteTableDataAsync(row);
        await new Azure.Storage.Blobs.BlobClient(ObroLixServiceManager.GetStorageConnectionString(), ObroLixServiceManager.ObroLixDataContainer, robot.CoverImage).DeleteIfExistsAsync();
        await Store.DeleteTableDataAsync(robot);
        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(listed);
        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.Equal(user.RowKey, registered.AccessControlOwner);
    }

    /// <summary>
    /// The robot tab's chat button shows the user's assistant on the RensaTix page: its title in the header and its
    /// objet's panel. A question's answer long-pressed (no tap before) shows the answer's menu entries; the panel's 닫기
    /// closes it. The menu closes after its 복사, and after its 쓰기, which opens the writer for the user's own objet,
    /// listing its story.
    /// </summary>
    [Fact]
    public async Task TheAssistantsPage_ShowsItsTitleAndPanel_AndALongPressedAnswersMenuWritesToTheOwnObjet()
    {
        var user = await NewUser();
        string title = null;
        List<string> entries = null;
        SelviMexDataEntity story = null;
        ObroLixItemDataEntity link = null;
        Signed("page-assistant", user, async shell =>
        {
            story = new SelviMexDataEntity(NewGuid(), user.RowKey) { TitleText = "own story" };
            link = new ObroLixItemDataEntity(NewGuid(), GlobalParameters.Instance.ObroLixEntity.RowKey) { Kind = "SelviMex", SelviMexGuid = story.RowKey, ActiveStatus = "Active" };
            Assert.True(await Store.SaveSelviMexDataEntityAsync(story));
            Assert.True(await Store.SaveTableDataAsync(link));
            await shell.GoToAsync("//MainTab/RensaTixRobotManager");
            await Tap(shell.CurrentPage, "SelectObroLixChatPanel");
            var page = await RensaTixPage(shell);
            var own = GlobalParameters.Instance.ObroLixEntity;
            var panel = await Panel(page, own.RowKey);
            var header = (Layout)page.FindByName("menuContainer");
            title = await Until(() => header.GetVisualTreeDescendants().OfType<Label>().FirstOrDefault(l => l.Text == own.Title)?.Text);

            var chat = (RensaTixChatViewModel)page.BindingContext;
            chat.ChatMessageText = "how are you";
            await Tap(page, "SendMessage");
            var answer = await Until(() => chat.TalkDataItemViewList.FirstOrDefault(i => i.Data?.GetString("DIR") == "OToU"));
            List<string> Menu() => page.GetVisualTreeDescendants().OfType<Button>().Where(b => Shown(b) && b.Command == chat.RensaTixItemMenuCommand)
                .Select(b => b.Text).ToList() is { Count: > 0 } shown ? shown : null;
            answer.ChatItemCommand.Execute(answer.LongPressMenuCommandParamData);
            entries = await Until(Menu);

            // The panel's close button uncovers the chat.
            await Tap(panel, "ExitPELTAVIAChatPanel");
            await Until(() => Shown(panel) ? null : "");

            await Tap(page, "CopyToClipboard");
            await Until(() => Menu() == null ? "" : null);
            answer.ChatItemCommand.Execute(answer.LongPressMenuCommandParamData);
            await Tap(page, "WriteToSelviMex");
            var writer = await Until(() => shell.Navigation.ModalStack.OfType<WriteToSelviMexManager>().FirstOrDefault());
            await Until(() => ((WriteToSelviMexManagerViewModel)writer.BindingContext).Contentltems.FirstOrDefault(e => e.Guid == story.RowKey));
            Assert.Null(Menu());
        });

        await Store.DeleteTableDataAsync(link);
        await Store.DeleteTableDataAsync(story);
        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.Equal(user.UserName + "님의 RensaTix", title);
        Assert.Equal(["쓰기", "복사"], entries);
    }

    /// <summary>
    /// After objet B was opened on the RensaTix page (objet tab 열기) and sent a picture (send menu 사진) and a text while its
    /// chat loaded (both show), the robot tab's 엑시 채팅 (tapped as soon as the text shows) shows the assistant again. A
    /// question asked there and left before its answer came: 엑시 채팅 again shows the answer, under the assistant's title and
    /// with only its talk. With B opened again and sent a file (파일) while its chat loaded (it shows), the chat tab's 엑시
    /// 채팅 shows the assistant too.
    /// </summary>
    [Fact]
    public async Task TheAssistantChatButton_AfterAnotherObjet_AndLeftBeforeTheAnswer_ShowsTheAssistantsAnswer()
    {
        var user = await NewUser();
        var b = new ObroLixDataEntity(NewGuid(), user.RowKey) { Title = "objet B", ObroLixCode = NewGuid() };
        Assert.True(await Store.SaveTableDataAsync(b));
        string title = null;
        List<string> texts = null;
        var image = Path.Combine(Path.GetTempPath(), NewGuid() + ".png");
        var file = Path.Combine(Path.GetTempPath(), NewGuid() + ".txt");
        File.WriteAllBytes(image, [0x89, 0x50, 0x4E, 0x47]);
        File.WriteAllText(file, "a file");
        var host = AppChattingTests.SignedIn("page-back", user);
        Signed("page-back", user, async shell =>
        {
            await shell.GoToAsync("//MainTab/ObroLixCollection");
            var tab = (ObroLixMainPage)AppChattingTests.Shown(shell);
            await OpenMenu((ObroLixMainPageViewModel)tab.BindingContext, b.RowKey);
            await Tap(tab, "GotoRensaTix");
            var page = await RensaTixPage(shell);
            await Panel(page, b.RowKey);
            var chat = (RensaTixChatViewModel)page.BindingContext;
            // A question is asked once the chat shown has loaded (B's as soon as its panel shows, while its chat loads).
            async Task Ask(string text, bool loaded = true)
            {
                if (loaded)
                {
                    await Until(() => chat.IsBusy ? null : "");
                    await Task.Delay(2000);
                }
                chat.ChatMessageText = text;
                await Tap(page, "SendMessage");
                await Until(() => chat.TalkDataItemViewList.FirstOrDefault(i => i.ChatMessageText == text));
            }
            // A picture picked from the send menu while B's chat loads, then the text.
            await Tap(page, "SendMoreMenu");
            await Tap(page, "SendImages");
            Assert.Equal("pick", (await host.Dialogs.Answer(image)).Kind);
            await Ask("hello B", false);
            await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("DataExtKind") == "Images"));
            await shell.GoToAsync("//MainTab/RensaTixRobotManager");
            await Tap(shell.CurrentPage, "SelectObroLixChatPanel");
            await Ask("how are you");
            await shell.GoToAsync("//MainTab/RensaTixRobotManager");
            await Task.Delay(4000);
            await Tap(shell.CurrentPage, "SelectObroLixChatPanel");
            await Until(() => chat.TalkDataItemViewList.FirstOrDefault(i => i.Data?.GetString("DIR") == "OToU"));
            (title, texts) = (chat.TitleText, chat.TalkDataItemViewList.Select(i => i.ChatMessageText).Where(t => t != null).ToList());

            await shell.GoToAsync("//MainTab/ObroLixCollection");
            await OpenMenu((ObroLixMainPageViewModel)tab.BindingContext, b.RowKey);
            await Tap(tab, "GotoRensaTix");
            await Panel(page, b.RowKey);
            // A file picked while B's chat loads again.
            await Tap(page, "SendMoreMenu");
            await Tap(page, "SendFiles");
            Assert.Equal("pick", (await host.Dialogs.Answer(file)).Kind);
            await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.FileName == Path.GetFileName(file)));
            await shell.GoToAsync("//MainTab/ChattingManager");
            await Tap(shell.CurrentPage, "SelectObroLixChatPanel");
            await Until(() => shell.CurrentPage == page && chat.TitleText == title ? "" : null);
        }, host);

        await Store.DeleteTableDataAsync(b);
        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.Equal(user.UserName + "님의 RensaTix", title);
        Assert.Equal(["how are you", "\"how are you\": 3 words, 11 characters."], texts);
    }

    /// <summary>
    /// 엑시 채팅 tapped as soon as the start shows the robot tab, while its sign-in still sets up the user's assistant
    /// (a new start holding no assistant yet, or the phone still holding the assistant of the user signed in before): a
    /// question asked as the page's chat is set up for the user (its room not looked up yet) shows with its answer, in the
    /// user's own assistant's talk, and is stored in its room; ↓ tapped on the chat before any text throws nothing.
    /// </summary>
    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task TheAssistantChatButton_TappedAsSoonAsTheRobotTabShowsAfterASavedSignIn_AnswersAQuestion(bool earlierUser)
    {
        var user = await NewUser();
        // None held at a new start, or the assistant objet of the user who signed out on this phone.
        GlobalParameters.Instance.ObroLixEntity = earlierUser ? new ObroLixDataEntity(NewGuid(), NewGuid()) { Kind = "RensaTix", Title = "earlier user's RensaTix" } : null;
        List<string> texts = null;
        ObroLixDataEntity asked = null;
        var (stderr, errors) = (Console.Error, new StringWriter());
        Console.SetError(TextWriter.Synchronized(errors));
        Signed("page-early", user, async shell =>
        {
            await AppChattingTests.Location(shell, "//MainTab/RensaTixRobotManager");
            await Tap(AppChattingTests.Shown(shell), "SelectObroLixChatPanel");
            var page = await RensaTixPage(shell);
            // The question is typed as the page's chat is set up for the user (its room not looked up yet); then ↓ is
            // tapped twice at once on the chat, with no text yet.
            RensaTixChatViewModel chat = null;
            page.BindingContextChanged += (s, e) =>
            {
                if (chat != null || (chat = page.BindingContext as RensaTixChatViewModel) == null)
                    return;
                chat.ChatMessageText = "how are you";
                _ = Tap(page, "SendMessage");
                shell.Dispatcher.Dispatch(async () => { await Tap(page, "GotoBottom"); await Tap(page, "GotoBottom"); });
            };
            await Until(() => chat);
            asked = chat.CurrentObroLixDataEntity;
            // The talk the page shows, once the answer is there.
            texts = await Until(() => page.BindingContext is RensaTixChatViewModel shown && shown.TalkDataItemViewList.Any(i => i.Data?.GetString("DIR") == "OToU")
                ? shown.TalkDataItemViewList.Select(i => i.ChatMessageText).Where(t => t != null).ToList() : null);
        }, atOnce: true);
        Console.SetError(stderr);

        Assert.DoesNotContain("unhandled on the UI thread", errors.ToString());
        var room = await Store.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == user.RowKey);
        List<ObroLixChatItemDataEntity> stored = room == null ? [] : await Store.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == room.RowKey).ToListAsync();
        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.Equal(["how are you", "\"how are you\": 3 words, 11 characters."], texts);
        Assert.Equal(user.RowKey, asked?.PartitionKey);
        Assert.Contains(stored, e => e.From == user.RowKey && e.JsonData.Contains("how are you"));
    }

    /// <summary>
    /// [엑시 채팅] tapped as soon as the robot tab shows, at a start whose saved sign-in's user no longer exists: the app
    /// goes to sign-in, and once another user signs in there it stays on the robot tab (the old tap does nothing).
    /// </summary>
    [Fact]
    public async Task TheAssistantChatButton_TappedAtAStartWhoseSavedSignInIsGone_DoesNothingAfterALaterSignIn()
    {
        var gone = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { ObroLixCode = "GONE-" + NewGuid() };
        var user = await NewUser();
        (user.UserID, user.UserStatus, user.Password) = (NewGuid() + "@example.com", "Active", AppMyPageTests.Hash("secret1"));
        Assert.True(await Store.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        GlobalParameters.Instance.ObroLixEntity = null;
        string location = null;
        Signed("page-gone", gone, async shell =>
        {
            await AppChattingTests.Location(shell, "//MainTab/RensaTixRobotManager");
            await Tap(AppChattingTests.Shown(shell), "SelectObroLixChatPanel");
            var signIn = await Until(() => shell.CurrentState?.Location.OriginalString == "//RensaTixSignInManager" ? AppChattingTests.Shown(shell) as RensaTix.Views.UserManagement.RensaTixSignInManager : null);
            var form = (RensaTixSignInManagerViewModel)signIn.BindingContext;
            (form.UserID, form.Password) = (user.UserID, "secret1");
            await Tap(signIn, "SignIn");
            await Until(() => GlobalParameters.Instance.ObroLixEntity?.PartitionKey == user.RowKey ? "" : null);
            await Task.Delay(1000);
            location = shell.CurrentState.Location.OriginalString;
        }, atOnce: true);

        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.Equal("//MainTab/RensaTixRobotManager", location);
    }

    /// <summary>The assistant's objet panel on the RensaTix page: its name button edits the objet's name, which is saved.</summary>
    [Fact]
    public async Task TheAssistantsPanelsNameButton_SavesTheNameTyped()
    {
        var user = await NewUser();
        var name = "name " + NewGuid();
        ObroLixDataEntity saved = null;
        Signed("page-name", user, async shell =>
        {
            await shell.GoToAsync("//MainTab/RensaTixRobotManager");
            await Tap(shell.CurrentPage, "SelectObroLixChatPanel");
            var own = GlobalParameters.Instance.ObroLixEntity;
            var panel = await Panel(await RensaTixPage(shell), own.RowKey);
            await Tap(panel, "EditObjetName");
            var popup = await Popup<CommonTextContentEditorPopup>(shell);
            ((Editor)popup.FindByName("titleTextEditor")).Text = name;
            await Tap(popup, "Save");
            for (var i = 0; i < 100 && saved?.ObjetName != name; i++, await Task.Delay(100))
                saved = await Store.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == own.RowKey);
        });

        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.Equal(name, saved?.ObjetName);
    }

    /// <summary>
    /// A story registered on the assistant's objet, in its panel on the RensaTix page: the card's menu opens the posting
    /// info (applied) and then the story for editing.
    /// </summary>
    [Fact]
    public async Task TheAssistantsPanelsStoryCard_OpensItsPostingInfoAndTheStoryForEditing()
    {
        var user = await NewUser();
        SelviMexDataEntity story = null;
        ObroLixItemDataEntity link = null;
        string opened = null;
        Signed("page-story", user, async shell =>
        {
            var own = GlobalParameters.Instance.ObroLixEntity;
            story = new SelviMexDataEntity(NewGuid(), user.RowKey) { TitleText = "card story", BookKind = "Story", MDXKind = "Story", DocumentCreationTimeStamp = DateTimeOffset.UtcNow };
            link = new ObroLixItemDataEntity(NewGuid(), own.RowKey) { Kind = "SelviMex", SelviMexGuid = story.RowKey, PostingMethod = "Always", ActiveStatus = "Active" };
            Assert.True(await Store.SaveSelviMexDataEntityAsync(story));
            Assert.True(await Store.SaveTableDataAsync(link));
            await shell.GoToAsync("//MainTab/RensaTixRobotManager");
            await Tap(shell.CurrentPage, "SelectObroLixChatPanel");
            var panel = await Panel(await RensaTixPage(shell), own.RowKey);
            var card = await Until(() => ((RensaTixChatViewModel)panel.BindingContext).ObroLixItems.FirstOrDefault(e => e.Guid == story.RowKey));

            card.MenuCommand.Execute(card.MoreMneuCommandParam);
            await Tap(panel, "EditSelviMexPostingInfo");
            await Tap(await Popup<ObroLixItemPostingPopup>(shell), "Apply");
            await Until(() => shell.Navigation.ModalStack.Count == 0 ? "" : null);
            card.MenuCommand.Execute(card.MoreMneuCommandParam);
            await Tap(panel, "EditSelviMex");
            var editor = await Until(() => (shell.CurrentPage as SelviMexContentManager)?.BindingContext as SelviMexContentViewModel);
            opened = (await Until(() => editor.CurrentSelviMexDataEntity)).RowKey;
        });

        await Store.DeleteTableDataAsync(link);
        await Store.DeleteTableDataAsync(story);
        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.Equal(story.RowKey, opened);
    }

    /// <summary>The assistant's objet panel on the RensaTix page: its like button stores the user's like, which the panel counts.</summary>
    [Fact]
    public async Task TheAssistantsPanelsLikeButton_StoresTheUsersLike_AndCountsIt()
    {
        var user = await NewUser();
        ObroLixDataEntity own = null;
        string count = null;
        Signed("page-like", user, async shell =>
        {
            await shell.GoToAsync("//MainTab/RensaTixRobotManager");
            await Tap(shell.CurrentPage, "SelectObroLixChatPanel");
            own = GlobalParameters.Instance.ObroLixEntity;
            var panel = await Panel(await RensaTixPage(shell), own.RowKey);
            var chat = (RensaTixChatViewModel)panel.BindingContext;
            await Tap(panel, "LikeCommand");
            count = await Until(() => chat.CurrentObroLixViewModel.LikeCountText == "1" ? "1" : null);
        });

        var likes = await Store.GetTableDataAsync<ObroLixCommentDataEntity>(e => e.PartitionKey == own.RowKey && e.Kind == "Reaction").ToListAsync();
        await Store.DeleteTableDataBatchAsync(likes);
        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.Equal(("1", "LikeIt", user.RowKey), (count, likes.Single().Data, likes.Single().OwnerGuid));
    }

    /// <summary>
    /// The assistant's send menu sends a picked picture and a picked file into its chat, each right after a question
    /// whose answer shows while the upload runs (the storage's reply to the upload held until then): each shows once.
    /// </summary>
    [Fact]
    public async Task TheAssistantsSendMenu_SendsAPickedPictureAndFile()
    {
        var user = await NewUser();
        var image = Path.Combine(Path.GetTempPath(), NewGuid() + ".png");
        var file = Path.Combine(Path.GetTempPath(), NewGuid() + ".txt");
        File.WriteAllBytes(image, [0x89, 0x50, 0x4E, 0x47]);
        File.WriteAllText(file, "a file");
        (int, int) shown = default;
        // A slow upload: the storage's reply to a blob put into the chat's container waits while the upload is held.
        var upload = new ManualResetEventSlim(true);
        IDisposable replies = null;
        using var listeners = DiagnosticListener.AllListeners.Subscribe(new On<DiagnosticListener>(l =>
        {
            if (l.Name == "HttpHandlerDiagnosticListener")
                replies = l.Subscribe(new On<KeyValuePair<string, object>>(e =>
                {
                    if (e.Key == "System.Net.Http.Response" && e.Value.GetType().GetProperty("Response")?.GetValue(e.Value) is HttpResponseMessage { RequestMessage: { Method.Method: "PUT" } put }
                        && put.RequestUri.AbsolutePath.Contains("/" + ObroLixServiceManager.RensatixDataContainer + "/"))
                        upload.Wait(TimeSpan.FromSeconds(15));
                }));
        }));
        var host = AppChattingTests.SignedIn("page-send", user);
        try
        {
            Signed("page-send", user, async shell =>
            {
                await shell.GoToAsync("//RensaTix");
                var page = await RensaTixPage(shell);
                var chat = (RensaTixChatViewModel)page.BindingContext;
                // A question sent, at once the pick sent from the send menu, held until the question's answer shows.
                async Task AskAndSend(string question, string menu, string pick)
                {
                    upload.Reset();
                    chat.ChatMessageText = question;
                    await Tap(page, "SendMessage");
                    await Tap(page, "SendMoreMenu");
                    await Tap(page, menu);
                    Assert.Equal("pick", (await host.Dialogs.Answer(pick)).Kind);
                    await Until(() => chat.TalkDataItemViewList.FirstOrDefault(i => i.ChatMessageText?.StartsWith($"\"{question}\"") == true));
                    upload.Set();
                }
                await AskAndSend("how are you", "SendImages", image);
                await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("DataExtKind") == "Images"));
                await AskAndSend("and a file", "SendFiles", file);
                await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.FileName == Path.GetFileName(file)));
                await Task.Delay(1000);
                shown = (chat.TalkDataItemViewList.Count(e => e.Data?.GetString("DataExtKind") == "Images"), chat.TalkDataItemViewList.Count(e => e.FileName == Path.GetFileName(file)));
            }, host);
        }
        finally
        {
            upload.Set();
            replies?.Dispose();
        }

        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.Equal((1, 1), shown);
    }

    /// <summary>An observer that passes each value to the action.</summary>
    sealed class On<T>(Action<T> next) : IObserver<T>
    {
        public void OnNext(T value) => next(value);
        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }

    /// <summary>
    /// A GPS scan message written into the assistant's room comes in with the page's bottom button (tapped twice at once
    /// while the list, scrolled to its top, shows older texts of the room); tapped, it shows the scan's address above the
    /// postings found around it, and 닫기 closes them.
    /// </summary>
    [Fact]
    public async Task AGpsScanMessageTapped_ShowsItsAddressAndFoundPostings_UntilClosed()
    {
        var user = await NewUser();
        bool shown = false, closed = false;
        ObroLixChatItemDataEntity item = null;
        // The assistant's room holds 30 texts; the page shows the newest 20, the others once scrolled up.
        var room = new ObroLixChatDataEntity(NewGuid(), user.RowKey) { ObjetKind = "RensaTixRobot", ObjetCreatorGuid = user.RowKey, GroupName = "RensaTix" };
        var member = new ObroLixChatUserDataEntity(user.RowKey, user.RowKey) { UserKind = "MyRensaTixUser", RegisterationDate = DateTimeOffset.UtcNow.AddMinutes(-5) };
        var texts = Enumerable.Range(0, 30).Select(i => new DataItem { Guid = NewGuid(), Name = "TalkData", Properties = new Properties(), Items = [] }).ToList();
        foreach (var text in texts)
            foreach (var (key, value) in new[] { ("From", user.RowKey), ("DataKind", "Text"), ("ChatMessageText", "text"), ("TimeStamp", DateTimeOffset.UtcNow.ToString("O")) })
                text.Properties.Set(key, value);
        var rows = texts.Select(t => new ObroLixChatItemDataEntity(t.Guid, room.RowKey) { From = user.RowKey, JsonData = JsonDataController.GetJSONStringFromData(t) }).ToList();
        foreach (var row in rows.Cast<Azure.Data.Tables.ITableEntity>().Prepend(member).Prepend(room))
            Assert.True(await Store.SaveTableDataAsync((dynamic)row));
        Signed("page-scan", user, async shell =>
        {
            await shell.GoToAsync("//RensaTix");
            var page = await RensaTixPage(shell);
            var chat = (RensaTixChatViewModel)page.BindingContext;
            var talk = new DataItem { Guid = NewGuid(), Name = "TalkData", Properties = new Properties(), Items = [] };
            foreach (var (key, value) in new[] { ("From", user.RowKey), ("DataKind", "Text"), ("Operation", "GPSScan"), ("ScanLatitude", "37.5"), ("ScanLongitude", "127.0"),
                ("ScanRange", "500"), ("ScanAddress", "scan street"), ("ChatMessageText", "scan"), ("TimeStamp", DateTimeOffset.UtcNow.ToString("O")) })
                talk.Properties.Set(key, value);
            item = new ObroLixChatItemDataEntity(talk.Guid, room.RowKey) { From = user.RowKey, JsonData = JsonDataController.GetJSONStringFromData(talk) };
            Assert.True(await Store.SaveTableDataAsync(item));

            ((CollectionView)page.FindByName("obrolixChatPanel")).SendScrolled(new ItemsViewScrolledEventArgs { LastVisibleItemIndex = 0, CenterItemIndex = -1 });
            // The scroll's load has begun inserting the older texts.
            await Task.Yield();
            await Tap(page, "GotoBottom");
            await Tap(page, "GotoBottom");
            var bubble = await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Guid == talk.Guid));
            bubble.ChatItemCommand.Execute(bubble.MenuCommandParamData);
            await Until(() => page.GetVisualTreeDescendants().OfType<Label>().FirstOrDefault(l => l.Text == "scan street" && Shown(l)));
            shown = true;
            await Tap(page, "ExitObroLixContainer");
            closed = !chat.IsSelviMexStoryContainerVisible;
        });

        await Store.DeleteTableDataAsync(item);
        await Store.DeleteTableDataBatchAsync(rows);
        await Store.DeleteTableDataAsync(member);
        await Store.DeleteTableDataAsync(room);
        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.True(shown && closed);
    }

    /// <summary>
    /// A GPS scan message tapped in the assistant's room lists a public story posted at the scan's place, but not a
    /// private story posted there, which the user has no access record of.
    /// </summary>
    [Fact]
    public async Task AGpsScanMessageTapped_ListsAPublicStorysPosting_ButNotAPrivateStorysWithoutAccess()
    {
        var user = await NewUser();
        var (lat, lng) = (33.2 + Random.Shared.Next(10_000) / 50_000.0, 126.3 + Random.Shared.Next(10_000) / 50_000.0);
        var room = new ObroLixChatDataEntity(NewGuid(), user.RowKey) { ObjetKind = "RensaTixRobot", ObjetCreatorGuid = user.RowKey, GroupName = "RensaTix" };
        var member = new ObroLixChatUserDataEntity(user.RowKey, user.RowKey) { UserKind = "MyRensaTixUser", RegisterationDate = DateTimeOffset.UtcNow.AddMinutes(-5) };
        var talk = new DataItem { Guid = NewGuid(), Name = "TalkData", Properties = new Properties(), Items = [] };
        foreach (var (key, value) in new[] { ("From", user.RowKey), ("DataKind", "Text"), ("Operation", "GPSScan"), ("ScanLatitude", lat.ToString(System.Globalization.CultureInfo.InvariantCulture)),
            ("ScanLongitude", lng.ToString(System.Globalization.CultureInfo.InvariantCulture)), ("ScanRange", "500"), ("ScanAddress", "story street"), ("ChatMessageText", "scan"), ("TimeStamp", DateTimeOffset.UtcNow.ToString("O")) })
            talk.Properties.Set(key, value);
        var item = new ObroLixChatItemDataEntity(talk.Guid, room.RowKey) { From = user.RowKey, JsonData = JsonDataController.GetJSONStringFromData(talk) };
        var open = new SelviMexDataEntity(NewGuid(), NewGuid()) { TitleText = "public story", BookKind = "Story", ObroLixCode = NewGuid(), AccessLevel = "PublicAuth" };
        var closed = new SelviMexDataEntity(NewGuid(), NewGuid()) { TitleText = "private story", BookKind = "Story", ObroLixCode = NewGuid(), AccessLevel = "PrivateAuth" };
        var openPosting = new ObroLixPostingDataEntity(NewGuid(), open.RowKey) { Kind = "SelviMex", GCStatus = "Active", CenterLat = lat, CenterLng = lng, RegisterationDate = DateTimeOffset.UtcNow.AddMinutes(-2) };
        var closedPosting = new ObroLixPostingDataEntity(NewGuid(), closed.RowKey) { Kind = "SelviMex", GCStatus = "Active", CenterLat = lat, CenterLng = lng, RegisterationDate = DateTimeOffset.UtcNow.AddMinutes(-1) };
        var rows = new Azure.Data.Tables.ITableEntity[] { room, member, item, open, closed, openPosting, closedPosting };
        foreach (var row in rows)
            Assert.True(await Store.SaveTableDataAsync((dynamic)row));
        List<string> listed = null;
        Signed("page-scan-private", user, async shell =>
        {
            await shell.GoToAsync("//RensaTix");
            var page = await RensaTixPage(shell);
            var chat = (RensaTixChatViewModel)page.BindingContext;
            var bubble = await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Guid == talk.Guid));
            bubble.ChatItemCommand.Execute(bubble.MenuCommandParamData);
            await Popup<AIRPostingScanResultPopup>(shell);
            listed = chat.FoundObroLixItems.Select(e => e.Guid).ToList();
        });

        foreach (var row in rows)
            await Store.DeleteTableDataAsync((dynamic)row);
        await Store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.Contains(openPosting.RowKey, listed);
        Assert.DoesNotContain(closedPosting.RowKey, listed);
    }

    /// <summary>Opens the listed objet's menu as its more button does.</summary>
    static async Task OpenMenu(ObroLixMainPageViewModel vm, string objet)
    {
        var item = await Until(() => vm.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == objet));
        item.Command.Execute(item.LongPressCommandParam);
        await Until(() => vm.IsObroLixMenuVisible ? "" : null);
    }
}
