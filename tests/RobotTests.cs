using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Maui.Storage;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.PELTAVIARobot;
using RensaTix.Views.PELTAVIATalk;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using CommunityToolkit.Maui.Extensions;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The robot tab's chat room list (RensaTixRobotManagerViewModel.LoadChattingItemList) against the
/// storage emulator, with the local chat store in a temporary folder.
/// </summary>
public class RobotTests
{
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    sealed class TempFileSystem(string folder) : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(folder, "data")).FullName;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
    }

    [Fact]
    public async Task ChatList_ListsTheUsersObjetRoom_AndOnReloadItsNewestMessage()
    {
        // Essentials' own hook for the file system (what a platform installs at start).
        typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .Invoke(null, [new TempFileSystem(Path.Combine(Path.GetTempPath(), "robottests", NewGuid()))]);
        var storage = ObroLixServiceManager.Instance;

        var owner = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "owner" };
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "me" };
        var objet = new ObroLixDataEntity(NewGuid(), owner.RowKey) { Kind = "TObjet", Title = "objet title" };
        var chat = new ObroLixChatDataEntity(NewGuid(), objet.RowKey) { ObjetKind = "ObroLix", ObjetCreatorGuid = owner.RowKey };
        var membership = new ObroLixChatUserDataEntity(user.RowKey, chat.RowKey) { LastAccessTimestamp = DateTimeOffset.UtcNow.AddHours(-1) };
        Assert.True(await storage.SaveTableDataAsync(owner));
        Assert.True(await storage.SaveTableDataAsync(objet));
        Assert.True(await storage.SaveTableDataAsync(chat));
        Assert.True(await storage.SaveTableDataAsync(membership));
        GlobalParameters.Instance.UserEntity = user;

        var viewModel = new RensaTixRobotManagerViewModel();
        await viewModel.LoadChattingItemList();

        var row = Assert.Single(viewModel.ChattingItemViewModelList);
        Assert.Equal(("objet title", "오브제", "owner", chat.RowKey), (row.TitleText, row.KindText, row.UserName, row.CommandParam));
        Assert.Null(row.LastMessageText);

        // A message posted to the room after the user's last visit: the next load brings it into
        // the room's local group, so the row shows it as its last message and counts it unread.
        var message = DataItemUtility.NewDataItem(NewGuid(), "ChatItem");
        message.Properties.Set<string>("ChatMessageText", "hello");
        message.Properties.Set<string>("TimeStamp", DateTimeOffset.UtcNow.ToString("O"));
        Assert.True(await storage.SaveTableDataAsync(new ObroLixChatItemDataEntity(NewGuid(), chat.RowKey) { JsonData = JsonDataController.GetJSONStringFromData(message) }));

        await viewModel.LoadChattingItemList();

        Assert.Same(row, viewModel.ChattingItemViewModelList.Single());
        Assert.Equal(("hello", 1), (row.LastMessageText, row.UnreadCount));
    }

    /// <summary>Starts the app, signs the user in at the robot tab and runs the script on the UI thread.</summary>
    static void RunSignedIn(PELTAVIAPlatformUserSignInItemEntity user, Func<Shell, Task> script)
    {
        var signedIn = GlobalParameters.Instance.UserEntity;
        try
        {
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-robot-" + NewGuid())), async shell =>
            {
                await OpenTabSignedIn<RensaTixRobotManagerViewModel>(shell, user, "//MainTab/RensaTixRobotManager");
                await script(shell);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
        }
    }

    static PELTAVIAPlatformUserSignInItemEntity NewUser() => new(NewGuid(), "PELTAVIAPlatformUser") { UserName = "robot user" };

    static Task<ObroLixDataEntity> Stored(ObroLixDataEntity objet) => ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == objet.RowKey);

    /// <summary>
    /// A private robot device nobody owns, offered for registration as the object search shows it: the
    /// popup takes the user as its owner, and Apply stores the user as owner with the access kept private.
    /// </summary>
    [Fact]
    public async Task RegisteringAnUnownedRobotDevice_MakesTheUserItsOwnerAndKeepsItPrivate()
    {
        var user = NewUser();
        var robot = new ObroLixDataEntity(NewGuid(), "CObjectDevice") { ObjetKind = "PELTAVIARobot", AccessControl = "Private", Title = "robot" };
        Assert.True(await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(robot));
        PELTAVIARobotManager manager = null;
        var applied = false;
        RunSignedIn(user, async shell =>
        {
            manager = new PELTAVIARobotManager(robot);
            var shown = shell.ShowPopupAsync<bool>(manager);
            // The owner switch the popup shows once loaded (a device nobody owns is the user's to take).
            await Until(() => manager.IsOwner ? manager : null);
            await Tap(manager, "Apply");
            applied = (await shown).Result;
        });
        var stored = await Stored(robot);
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(robot);

        Assert.Equal((true, user.RowKey, "Private", "robot"), (applied, stored.AccessControlOwner, stored.AccessControl, manager.TitleText));
    }

    /// <summary>The signage robot's page, opened as the objet panel's edit opens it: Save stores the edited title, then closes.</summary>
    [Fact]
    public async Task SavingASignageRobotsSetting_StoresItThenCloses()
    {
        var robot = new ObroLixDataEntity(NewGuid(), "PELTAVIASignageRobot") { Title = "before" };
        Assert.True(await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(robot));
        var saved = false;
        RunSignedIn(NewUser(), async shell =>
        {
            var page = new PELTAVIASignageRobotManager(new PELTAVIASignageRobotManagerViewModel(robot));
            await shell.Navigation.PushModalAsync(page);
            await Until(() => page.IsLoaded ? page : null);
            ((Entry)page.FindByName("titleEntry")).Text = "after";
            await Tap(page, "Save");
            saved = await page.ResultTask;
            await Until(() => shell.Navigation.ModalStack.Contains(page) ? null : "");
        });
        var stored = await Stored(robot);
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(robot);

        Assert.Equal((true, "after"), (saved, stored.Title));
    }

    /// <summary>
    /// The code keypad's microphone, opened as the objet tab's code query opens it: the speech service
    /// cancels (its stand-in), and the page hears it (the speaking view closes).
    /// </summary>
    [Fact]
    public void AVoiceRequest_ReportsTheCancelToThePage()
    {
        var speaking = false;
        RunSignedIn(NewUser(), async shell =>
        {
            var keypad = new NumberInputModeManagerViewModel();
            _ = shell.ShowPopupAsync<bool>(new NumberInputModeManager(keypad));
            var popup = await Popup<NumberInputModeManager>(shell);
            await Tap(popup, "SpeechRecoginiztionForObroLixIndexing");
            speaking = keypad.IsSpeakingViewActive;
            // Fails (times out) unless the recognizer's callback closes the speaking view.
            await Until(() => keypad.IsSpeakingViewActive ? null : "");
        });
        Assert.True(speaking);
    }

    /// <summary>
    /// A user signed in (the saved sign-in) taps the robot tab's chat button: the assistant's chat page (route
    /// RensaTix) opens, and a question typed in its editor and sent with its send button gets the backend's answer
    /// row in the page's list.
    /// </summary>
    [Fact]
    public async Task TheRobotTabsChatButton_OpensTheAssistantsChat_WhichAnswersATypedQuestion()
    {
        var user = NewUser();
        user.ObroLixCode = "ROBOT-" + user.RowKey;
        Assert.True(await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        var signedIn = GlobalParameters.Instance.UserEntity;
        string location = null, answer = null;
        try
        {
            Run(AppChattingTests.SignedIn("robotchat", user), async shell =>
            {
                var tab = await Until(() => shell.CurrentPage as RensaTixRobotManager);
                // The tab has loaded the user's own assistant (its objet) after the sign-in.
                await Until(() => GlobalParameters.Instance.ObroLixEntity?.PartitionKey == user.RowKey ? "" : null);
                await Tap(tab, "SelectObroLixChatPanel");
                var page = await Until(() => shell.CurrentPage as RensaTixObjetMainPage);
                location = shell.CurrentState.Location.OriginalString;
                // The page's first load of the assistant's chat room (it makes the room, then loads it).
                while (await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == user.RowKey) == null)
                    await Task.Delay(50);
                await Task.Delay(2000);
                ((Editor)page.FindByName("editMessage")).Text = "how are you";
                await Tap(page, "SendMessage");
                var list = (CollectionView)page.FindByName("obrolixChatPanel");
                answer = await Until(() => list.ItemsSource.OfType<PELTAVIATalkViewItemViewModel>().FirstOrDefault(i => i.Data.GetString("DIR") == "OToU")?.ChatMessageText);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        }
        Assert.Equal(("//RensaTix", "\"how are you\": 3 words, 11 characters."), (location, answer));
    }

    /// <summary>
    /// The robot tab's [오브제 찾기] with the code of another user's objet, then of the user's signage robot: the objet tab
    /// lists it (kept through the tab's own reload; the robot's card names its owner), and its 열기 shows its panel on the RensaTix page, the other user's
    /// with 로봇 hidden and 채팅 entering the objet's room, the robot's with 로봇 opening the robot's signage page, whose saved
    /// title the panel then shows.
    /// </summary>
    [Fact]
    public async Task AnObjetFoundByTheRobotTabsSearch_OpensFromTheObjetTab_ItsChatAndTheRobotsSignagePage()
    {
        var store = ObroLixServiceManager.Instance;
        var user = NewUser();
        user.ObroLixCode = "ROBOT-" + user.RowKey;
        Assert.True(await store.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        string Code() => Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString();
        var theirs = new ObroLixDataEntity(NewGuid(), NewGuid()) { Kind = "TObjet", Title = "their objet", ObroLixCode = Code() };
        var robot = new ObroLixDataEntity(NewGuid(), "PELTAVIASignageRobot") { Title = "signage", ObroLixCode = Code(), AccessControlOwner = user.RowKey };
        Assert.True(await store.SaveObroLixDataEntityAsync(theirs) && await store.SaveObroLixDataEntityAsync(robot));
        var signedIn = GlobalParameters.Instance.UserEntity;
        var theirsRobotShown = true;
        string robotOwner = null;
        RensaTixChatViewModel robotPanel = null;
        try
        {
            Run(AppChattingTests.SignedIn("robot-found", user), async shell =>
            {
                await Until(() => GlobalParameters.Instance.ObroLixEntity?.PartitionKey == user.RowKey ? "" : null);
                foreach (var (objet, button) in new[] { (theirs, "OpenChatContainer"), (robot, "EditObroLixManager") })
                {
                    await shell.GoToAsync("//MainTab/RensaTixRobotManager");
                    await Tap(shell.CurrentPage, "QueryObjetIndex");
                    await TypeOnKeypad(shell, objet.ObroLixCode);
                    var tab = await Until(() => shell.CurrentPage as ObroLixMainPage);
                    var objets = (ObroLixMainPageViewModel)tab.BindingContext;
                    await Until(() => objets.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == objet.RowKey));
                    await Task.Delay(1500); // the tab's reload on appearing
                    var item = await Until(() => objets.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == objet.RowKey));
                    if (objet == robot)
                        robotOwner = item.ObjetOwner;
                    item.Command.Execute(item.LongPressCommandParam);
                    await Tap(tab, "GotoRensaTix");
                    var page = await Until(() => shell.CurrentPage as RensaTixObjetMainPage);
                    var panel = await Until(() => page.GetVisualTreeDescendants().OfType<ObroLixManagerViewPanel>()
                        .FirstOrDefault(p => p.IsVisible && p.GetObroLixDataEntity()?.RowKey == objet.RowKey));
                    if (objet == theirs)
                        theirsRobotShown = panel.GetVisualTreeDescendants().OfType<Button>().Single(b => Equals(b.CommandParameter, "EditObroLixManager")).IsVisible;
                    await Tap(panel, button);
                    if (objet == theirs)
                        await AppChattingTests.Location(shell, "//Chat." + theirs.RowKey);
                    else
                        robotPanel = (RensaTixChatViewModel)panel.BindingContext;
                }
                // The robot's page saves a new title, which the panel then shows.
                var signage = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as PELTAVIASignageRobotManager);
                await Until(() => signage.IsLoaded ? signage : null);
                ((Entry)signage.FindByName("titleEntry")).Text = "renamed";
                await Tap(signage, "Save");
                await Until(() => robotPanel.CurrentObroLixViewModel?.TitleText == "renamed" ? "" : null);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
        }
        var room = await store.GetTableDataItemAsync<ObroLixChatDataEntity>(e => e.PartitionKey == theirs.RowKey);
        var membership = room == null ? null : await store.GetObroLixChatUserDataEntityAsync(room.RowKey, user.RowKey, "PELTAVIAUser");
        foreach (var row in new Azure.Data.Tables.ITableEntity[] { theirs, robot, room, membership })
            if (row != null)
                await store.DeleteTableDataAsync((dynamic)row);
        await store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        Assert.NotNull(membership);
        Assert.False(theirsRobotShown);
        Assert.Equal(user.UserName, robotOwner);
    }

    /// <summary>
    /// The user shows the objet tab, whose load of the user's many objets is still under way when the robot tab's
    /// [오브제 찾기] finds another user's objet by its code: the objet tab lists and selects it once that load ends.
    /// </summary>
    [Fact]
    public async Task AnObjetFoundByTheRobotTabsSearchWhileTheObjetTabLoads_IsListedAndSelected()
    {
        var store = ObroLixServiceManager.Instance;
        var user = NewUser();
        var mine = Enumerable.Range(0, 300).Select(i => new ObroLixDataEntity(NewGuid(), user.RowKey) { Kind = "TObjet", Title = "mine " + i }).ToList();
        var theirs = new ObroLixDataEntity(NewGuid(), NewGuid()) { Kind = "TObjet", Title = "their objet", ObroLixCode = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString() };
        Assert.All(await Task.WhenAll(mine.Append(theirs).Select(store.SaveObroLixDataEntityAsync)), Assert.True);
        try
        {
            RunSignedIn(user, async shell =>
            {
                await shell.GoToAsync("//MainTab/ObroLixCollection");
                var objets = (ObroLixMainPageViewModel)shell.CurrentPage.BindingContext;
                await Until(() => objets.MyObjetItems.FirstOrDefault()); // the tab's load is under way
                await shell.GoToAsync("//MainTab/RensaTixRobotManager");
                await Tap(shell.CurrentPage, "QueryObjetIndex");
                await TypeOnKeypad(shell, theirs.ObroLixCode);
                await Until(() => shell.CurrentPage as ObroLixMainPage);
                Assert.True(objets.MyObjetItems.Count(i => mine.Any(m => m.RowKey == i.Guid)) < mine.Count, "the load is still under way");
                await Until(() => objets.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == theirs.RowKey && i.IsSelected));
            });
        }
        finally
        {
            await Task.WhenAll(mine.Append(theirs).Select(store.DeleteTableDataAsync));
        }
    }

    /// <summary>A member long-presses a room's row in the robot tab and leaves it from the room menu, confirming.</summary>
    [Fact]
    public async Task ARoomsLongPressInTheRobotTab_OpensItsMenu_WhoseLeaveRemovesTheMembership()
    {
        await using var room = await AppChattingTests.NewRoom();
        var host = AppChattingTests.SignedIn("robot-leave", room.Member);
        Run(host, async shell =>
        {
            var tab = await Until(() => shell.CurrentPage as RensaTixRobotManager);
            var vm = (RensaTixRobotManagerViewModel)tab.BindingContext;
            var rows = tab.GetVisualTreeDescendants().OfType<CollectionView>().Single(c => c.ItemsSource == vm.ChattingItemViewModelList);
            var row = (View)rows.ItemTemplate.CreateContent();
            row.BindingContext = await Until(() => vm.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == room.Chat.RowKey));
            var press = row.Behaviors.OfType<CommunityToolkit.Maui.Behaviors.TouchBehavior>().Single();
            press.LongPressCommand.Execute(press.LongPressCommandParameter);

            await Tap(tab, "ExitChattingRoom");
            await host.Dialogs.Answer("예");
            await Until(() => vm.ChattingItemViewModelList.Any(e => e.CommandParam == room.Chat.RowKey) ? null : "");
        });
        var left = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == room.Chat.RowKey).ToListAsync();
        Assert.Equal(room.Creator.RowKey, Assert.Single(left).PartitionKey);
    }

    /// <summary>
    /// The robot manager of the user's robot: 추가 opens the friends picker, and a friend picked there and confirmed is
    /// stored as the robot's user and listed; the friend then opens the robot by its code (the robot tab's [오브제 찾기]),
    /// the RensaTix page showing its panel; 삭제 on the friend's selected row removes it.
    /// </summary>
    [Fact]
    public async Task TheRobotManagersAddUser_StoresAndListsAPickedFriend_WhoOpensTheRobot_WhomDeleteRemoves()
    {
        var store = ObroLixServiceManager.Instance;
        var user = NewUser();
        var friend = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "robot friend" };
        friend.ObroLixCode = "ROBOT-" + friend.RowKey;
        var robot = new ObroLixDataEntity(NewGuid(), "CObjectDevice")
        {
            ObjetKind = "PELTAVIARobot", AccessControl = "Private", AccessControlOwner = user.RowKey, Title = "robot", ObroLixCode = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString()
        };
        var friendship = new PELTAVIARensaTixObjetFriendDataEntity(user.RowKey, friend.RowKey) { Ack = "Request", Status = "Accepted" };
        Assert.True(await store.SavePELTAVIAPlatformUserSignInItemEntityAsync(friend) && await store.SaveTableDataAsync(friendship) && await store.SaveObroLixDataEntityAsync(robot));
        ObroLixUserDataEntity stored = null;
        // A tap on the item's row, as the list's row template binds it.
        static void TapRow(Element root, object item)
        {
            var view = (View)root.GetVisualTreeDescendants().OfType<ItemsView>().First().ItemTemplate.CreateContent();
            view.BindingContext = item;
            var touch = view.Behaviors.OfType<CommunityToolkit.Maui.Behaviors.TouchBehavior>().Single();
            touch.Command.Execute(touch.CommandParameter);
        }
        // The robot's manager popup, once it has loaded the robot as the user's, and the friend's row in it.
        async Task<(PELTAVIARobotManager, ObroLixUserViewModel)> FriendInManager(Shell shell, bool add)
        {
            var manager = new PELTAVIARobotManager(robot);
            _ = shell.ShowPopupAsync<bool>(manager);
            await Until(() => manager.IsOwner ? manager : null);
            if (add)
            {
                await Tap(manager, "AddUser");
                var picker = await Popup<RensaTixObjetFriendsManager>(shell);
                TapRow(picker, await Until(() => ((RensaTixObjetFriendsManagerViewModel)picker.BindingContext).CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == friend.RowKey)));
                await Tap(picker, "Save");
            }
            return (manager, await Until(() => manager.ObroLixUserList.FirstOrDefault(u => u.Guid == friend.RowKey && u.UserName == "robot friend")));
        }
        var signedIn = GlobalParameters.Instance.UserEntity;
        try
        {
            RunSignedIn(user, async shell => await FriendInManager(shell, true));
            stored = await store.GetTableDataItemAsync<ObroLixUserDataEntity>(e => e.PartitionKey == robot.RowKey && e.RowKey == friend.RowKey);
            Run(AppChattingTests.SignedIn("robot-friend", friend), async shell =>
            {
                await Until(() => GlobalParameters.Instance.ObroLixEntity?.PartitionKey == friend.RowKey ? "" : null);
                await shell.GoToAsync("//MainTab/RensaTixRobotManager");
                await Tap(shell.CurrentPage, "QueryObjetIndex");
                await TypeOnKeypad(shell, robot.ObroLixCode);
                var page = await Until(() => shell.CurrentPage as RensaTixObjetMainPage);
                await Until(() => page.GetVisualTreeDescendants().OfType<ObroLixManagerViewPanel>().FirstOrDefault(p => Shown(p) && p.GetObroLixDataEntity()?.RowKey == robot.RowKey));
            });
            GlobalParameters.Instance.UserEntity = signedIn;
            RunSignedIn(user, async shell =>
            {
                var (manager, row) = await FriendInManager(shell, false);
                TapRow(manager, row);
                await Until(() => row.IsSelected ? row : null);
                await Tap(manager, "DeleteUser");
                await Until(() => manager.ObroLixUserList.Contains(row) ? null : "");
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await store.DeleteTableDataAsync(friendship);
            await store.DeleteTableDataAsync(robot);
            await store.DeletePELTAVIAPlatformUserSignInItemEntityAsync(friend);
        }

        Assert.Equal("ObroLixUser", stored?.UserKind);
    }

    /// <summary>The robot tab's code popup's 뱃지 인쇄 (PrintBadge) saves the badge's picture to the album, telling the user.</summary>
    [Fact]
    public async Task TheRobotTabsCodePopup_PrintBadge_SavesToTheAlbum()
    {
        var user = NewUser();
        user.ObroLixCode = "ROBOT-" + user.RowKey;
        Assert.True(await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        var host = AppChattingTests.SignedIn("robot-badge", user);
        var signedIn = GlobalParameters.Instance.UserEntity;
        string saved = null, album = null;
        try
        {
            Run(host, async shell =>
            {
                var tab = await Until(() => shell.CurrentPage as RensaTixRobotManager);
                await Until(() => GlobalParameters.Instance.ObroLixEntity?.PartitionKey == user.RowKey ? "" : null);
                await Tap(tab, "ShowObroLixCode");
                var popup = await Popup<RensaTix.RensaTixRobotPopup>(shell);
                await Tap(popup, "PrintBadge");
                saved = (await host.Dialogs.Answer("OK")).Message;
                album = Path.Combine(Album, Path.GetFileName(((RensaTixRobotViewModel)popup.BindingContext).PhotoFilePath));
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        }
        Assert.StartsWith("앨범 폴더에 저장되었습니다", saved);
        Assert.True(File.Exists(album));
    }

    // Friends, follow, fuel and history screens.

    /// <summary>
    /// 친구끊기 in the friends manager the robot tab opens sets both friend rows pending: the friend's own friends manager
    /// then lists the user as a request (친구요청), not as a friend.
    /// </summary>
    [Fact]
    public async Task UnfriendingInTheFriendsManager_ShowsTheUserAsARequestInTheFriendsList()
    {
        var store = ObroLixServiceManager.Instance;
        var user = NewUser();
        var friend = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "unfriended" };
        var rows = new[] { new PELTAVIARensaTixObjetFriendDataEntity(user.RowKey, friend.RowKey) { Ack = "Request", Status = "Accepted" },
            new PELTAVIARensaTixObjetFriendDataEntity(friend.RowKey, user.RowKey) { Ack = "Allow", Status = "Accepted" } };
        Assert.True(await store.SaveTableDataAsync(user) && await store.SaveTableDataAsync(friend) && await store.SaveTableDataAsync(rows[0]) && await store.SaveTableDataAsync(rows[1]));
        async Task<(MyRensaTixFriendsManagerPopup, RensaTixObjetFriendsManagerViewModel)> Friends(Shell shell)
        {
            await Tap(shell.CurrentPage, "GoMyFriends");
            var popup = await Popup<MyRensaTixFriendsManagerPopup>(shell);
            return (popup, (RensaTixObjetFriendsManagerViewModel)popup.BindingContext);
        }
        string shown = null;
        try
        {
            RunSignedIn(user, async shell =>
            {
                var (popup, friends) = await Friends(shell);
                var row = await Until(() => friends.CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == friend.RowKey));
                row.Command.Execute(row.LongPressCommandParam);
                await Tap(popup, "PendingFriend");
                await Until(() => row.StatusText == "친구요청" ? "" : null);
            });
            RunSignedIn(friend, async shell =>
            {
                var (_, friends) = await Friends(shell);
                friends.SelectedFriendViewModel = friends.FriendsViewModeList.First(c => c.Key == "PendingFriend");
                shown = (await Until(() => friends.CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == user.RowKey))).StatusText;
            });
        }
        finally
        {
            foreach (var row in rows)
                await store.DeleteTableDataAsync(row);
            await store.DeleteTableDataAsync(friend);
            await store.DeleteTableDataAsync(user);
        }
        Assert.Equal("친구요청", shown);
    }

    /// <summary>
    /// The objet tab's 읽은 오브제 (its menu) lists the objet whose panel the user has open (the assistant's, opened from the
    /// robot tab) under the objet's title, as its other cards show it, and its card shows the objet's owner (name and picture)
    /// beside the kind chip.
    /// </summary>
    [Fact]
    public async Task TheObjetTabsReadObjets_ListTheOpenObjetUnderItsTitle()
    {
        var user = NewUser();
        user.ObroLixCode = "ROBOT-" + user.RowKey;
        user.UserPhotoThumbnail = NewGuid() + ".png";
        Assert.True(await ObroLixServiceManager.Instance.UploadStringToContainerAsync("x", user.UserPhotoThumbnail, ObroLixServiceManager.RensatixDataContainer));
        Assert.True(await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        var signedIn = GlobalParameters.Instance.UserEntity;
        ObroLixCoverViewModel shown = null;
        View card = null;
        try
        {
            Run(AppChattingTests.SignedIn("robot-read", user), async shell =>
            {
                var objet = await Until(() => GlobalParameters.Instance.ObroLixEntity is { } e && e.PartitionKey == user.RowKey ? e : null);
                await Tap(await Until(() => shell.CurrentPage as RensaTixRobotManager), "SelectObroLixChatPanel");
                await Until(() => GlobalParameters.Instance.GetActiveObroLixManagerViewlList().ContainsKey(objet.RowKey) ? "" : null);
                await shell.GoToAsync("//MainTab/ObroLixCollection");
                var tab = await Until(() => shell.CurrentPage as ObroLixMainPage);
                await Tap(tab, "GoMenu");
                await Tap(tab, "SelectReadingObroLixPanel");
                var popup = await Popup<RensaTix.Views.ObroLix.ObroLixHistoryManagerPopup>(shell);
                var read = (ObroLixHistoryManagerViewModel)popup.BindingContext;
                shown = await Until(() => read.ObroLixHistoryltems.FirstOrDefault(i => i.Guid == objet.RowKey));
                card = (View)popup.GetVisualTreeDescendants().OfType<CollectionView>().Single().ItemTemplate.CreateContent();
                card.BindingContext = shown;
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await AppSignInTests.DeleteWithBooksAndObjets(user);
        }
        Assert.Equal(user.UserName + "님의 RensaTix", shown.TitleText);
        Assert.Subset(card.GetVisualTreeDescendants().OfType<Label>().SelectMany(l => l.FormattedText?.Spans.Select(s => s.Text) ?? [l.Text]).ToHashSet(), new HashSet<string> { user.UserName, "ObroLix" });
        Assert.NotNull(shown.UserTImage);
        Assert.Contains(card.GetVisualTreeDescendants().OfType<Image>(), i => i.Source == shown.UserTImage);
    }

    /// <summary>
    /// The robot manager's cover, a GIF picked as its picture: the picture is not uploaded (there is no GIF encoder for the
    /// resized copy), so the robot is stored without a cover, not with the name of a picture that is not in storage.
    /// </summary>
    [Fact]
    public async Task ARobotsCoverThatIsNotUploaded_IsNotStoredOnTheRobot()
    {
        var user = NewUser();
        var robot = new ObroLixDataEntity(NewGuid(), "CObjectDevice") { ObjetKind = "PELTAVIARobot", AccessControl = "Private", AccessControlOwner = user.RowKey, Title = "robot" };
        Assert.True(await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(robot));
        var gif = Path.Combine(Path.GetTempPath(), NewGuid() + ".gif");
        File.WriteAllBytes(gif, Convert.FromBase64String("R0lGODlhAQABAIAAAP///wAAACwAAAAAAQABAAACAkQBADs="));
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-robot-" + NewGuid()));
        var signedIn = GlobalParameters.Instance.UserEntity;
        try
        {
            Run(host, async shell =>
            {
                await OpenTabSignedIn<RensaTixRobotManagerViewModel>(shell, user, "//MainTab/RensaTixRobotManager");
                var manager = new PELTAVIARobotManager(robot);
                _ = shell.ShowPopupAsync<bool>(manager);
                await Until(() => manager.IsOwner ? manager : null);
                // The upload's progress is hidden once the pick is done with.
                var progress = (VisualElement)manager.FindByName("uploadprogGrid");
                var done = false;
                progress.PropertyChanged += (_, e) => done |= e.PropertyName == nameof(VisualElement.IsVisible) && !progress.IsVisible;
                await Tap(manager, "EditPELTAVIACuratorImage");
                await host.Dialogs.Answer(gif);
                await Until(() => done ? "" : null);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            File.Delete(gif);
        }
        var stored = await Stored(robot);
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(robot);

        Assert.Null(stored.CoverImage);
    }
}
