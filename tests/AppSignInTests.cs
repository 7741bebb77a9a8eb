using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.PELTAVIAMessage;
using RensaTix.Views.SelviMex;
using RensaTix.Views.UserManagement;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;
using static RensaTix.Tests.AppMyPageTests;

namespace RensaTix.Tests;

/// <summary>
/// The sign-up / sign-in job as the app runs it (the host stand-in, the storage emulator): sign up from
/// the shell's sign-in page with an ID and a password, then the next start with that saved sign-in; sign
/// in with the ID and password.
/// </summary>
public class AppSignInTests
{
    [Fact]
    public async Task SignUpOnTheSignInPage_ThenTheNextStartSignsInSilentlyIntoTheMainTabs()
    {
        var folder = Path.Combine(Path.GetTempPath(), "rensatix-signin-" + Guid.NewGuid().ToString("N"));
        var code = "SIGNIN-" + Guid.NewGuid().ToString("N");
        var id = code + "@example.com";
        string mismatch = null;
        PELTAVIAPlatformUserSignInItemEntity found = null;
        var signedIn = GlobalParameters.Instance.UserEntity;
        var loggedIn = 0;
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<MessageData, string>(recipient, "GlobalMessage", (r, m) =>
        {
            if (m.Command == "LoginComplete")
                Interlocked.Increment(ref loggedIn);
        });
        string firstLocation = null, cardDate = null;
        var secondLocations = new List<string>();
        string[] startLocations = null;
        try
        {
            var before = loggedIn;
            Run(new HostPlatform(folder), async shell =>
            {
                var signIn = await Until(() => shell.CurrentState?.Location.OriginalString == "//RensaTixSignInManager"
                    ? ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent() as RensaTixSignInManager : null);
                await Tap(signIn, "GoToSignUp");

                var signUp = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as RensaTixSignUpManager);
                var form = (RensaTixSignUpManagerViewModel)signUp.BindingContext;
                form.UserName = "sign-in test";
                form.ObroLixCode = code;
                form.UserEmailAddress = id;
                // Each box ticked opens its contract; the user agrees.
                foreach (Action tick in new Action[] { () => form.IsEulaAgreed = true, () => form.IsServiceAgreed = true, () => form.IsPrivacyAgreed = true })
                {
                    tick();
                    var contract = await Popup<ContractAgreementPopup>(shell);
                    await Tap(contract, "Select");
                    await Until(() => shell.Navigation.ModalStack.LastOrDefault() as RensaTixSignUpManager);
                }
                // A confirmation that differs: the form says so and stays.
                form.Password = "secret1";
                form.PasswordConfirm = "secret2";
                await Tap(signUp, "Save");
                mismatch = await Until(() => form.HasError ? form.ErrorText : null);
                form.PasswordConfirm = "secret1";
                await Tap(signUp, "Save");

                await Until(() => loggedIn > before ? "" : null);
                firstLocation = shell.CurrentState.Location.OriginalString;
                // The robot tab's card: the new user's last access, the sign-up just now.
                var robot = (RensaTixRobotManagerViewModel)shell.CurrentPage.BindingContext;
                cardDate = await Until(() => robot.LastAccessDate is { Length: > 0 } date ? date : null);
            });

            var user = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.ObroLixCode == code);
            Assert.Equal("The password and its confirmation differ.", mismatch);
            Assert.Equal(("sign-in test", id, Hash("secret1"), "USERID"), (user?.UserName, user.UserID, user.Password, user.AuthMode));
            Assert.Equal("//MainTab/RensaTixRobotManager", firstLocation);
            Assert.Equal("방금", cardDate);

            // The next start, with the sign-in saved in the same local folder.
            GlobalParameters.Instance.UserEntity = null;
            before = loggedIn;
            Run(new HostPlatform(folder), async shell =>
            {
                shell.PropertyChanged += (s, e) =>
                {
                    if (e.PropertyName == nameof(Shell.CurrentState))
                        secondLocations.Add(shell.CurrentState.Location.OriginalString);
                };
                await Until(() => loggedIn > before || secondLocations.Count > 0 ? "" : null);
                secondLocations.Add(shell.CurrentState.Location.OriginalString);
                startLocations = secondLocations.ToArray();

                // The user search (a message's receivers, from the robot tab's message box) finds the user by its ID.
                await Tap(shell.CurrentPage, "GoPELTAVIAMessageBox");
                await Tap(await Until(() => shell.CurrentPage as PELTAVIAMessageManager), "AddPELTAVIAMsg");
                await Tap(await Until(() => shell.Navigation.ModalStack.LastOrDefault() as PELTAVIAMessageEditor), "AddUser");
                var selector = await Popup<PELTAVIAPlatformUserSelector>(shell);
                ((PELTAVIAPlatformUserSelectorViewModel)selector.BindingContext).SearchText = id;
                await Tap(selector, "DoSearch");
                found = (await Until(() => ((PELTAVIAPlatformUserSelectorViewModel)selector.BindingContext).CollabPELTAVIAUserltems.FirstOrDefault())).UserEntity;
            });

            Assert.Equal(new[] { "//MainTab/RensaTixRobotManager" }, startLocations);
            Assert.Equal(user.RowKey, GlobalParameters.Instance.UserEntity?.RowKey);
            Assert.Equal(user.RowKey, found?.RowKey);
        }
        finally
        {
            WeakReferenceMessenger.Default.UnregisterAll(recipient);
            var user = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.ObroLixCode == code);
            if (user != null)
                await ObroLixServiceManager.Instance.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
            GlobalParameters.Instance.UserEntity = signedIn;
            Directory.Delete(folder, true);
        }
    }

    /// <summary>
    /// Sign-in with the ID and password: a wrong password is refused on the page, a blocked user (with the
    /// right one) gets the shell's blocked-account alert, and the right password signs in to the main tabs.
    /// After a log out the kept sign-in page holds no password: 로그인 with nothing typed gets the form's reason.
    /// The sign-in is the user's last access: the robot tab's card says 방금 and the user's row keeps it.
    /// Another user signing in then sees that user's name on the card as the robot tab shows.
    /// </summary>
    [Fact]
    public async Task SignIn_RefusesAWrongPasswordAndABlockedUser_AndTakesTheRightOne()
    {
        var folder = Path.Combine(Path.GetTempPath(), "rensatix-signin-" + Guid.NewGuid().ToString("N"));
        PELTAVIAPlatformUserSignInItemEntity NewUser(string status) => new(Guid.NewGuid().ToString().ToUpper(), "PELTAVIAUser")
        {
            ObroLixCode = "SIGNIN-" + Guid.NewGuid().ToString("N"), UserID = Guid.NewGuid().ToString("N") + "@example.com",
            UserName = status, UserStatus = status, Password = Hash("secret1"),
        };
        var user = NewUser("Active");
        user.LastAccessDate = DateTimeOffset.UtcNow.AddDays(-3);
        var blocked = NewUser("Blocked");
        var other = NewUser("Active");
        other.UserName = "another";
        var signedIn = GlobalParameters.Instance.UserEntity;
        string wrong = null, alert = null, location = null, password = null, reason = null, cardDate = null, otherCard = null;
        DateTimeOffset? stored = null;
        foreach (var u in new[] { user, blocked, other })
            Assert.True(await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(u));
        try
        {
            var host = new HostPlatform(folder);
            Run(host, async shell =>
            {
                var signIn = await Until(() => shell.CurrentState?.Location.OriginalString == "//RensaTixSignInManager"
                    ? ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent() as RensaTixSignInManager : null);
                var form = (RensaTixSignInManagerViewModel)signIn.BindingContext;
                (form.UserID, form.Password) = (user.UserID, "secret2");
                await Tap(signIn, "SignIn");
                wrong = await Until(() => form.HasError ? form.ErrorText : null);

                (form.UserID, form.Password) = (blocked.UserID, "secret1");
                await Tap(signIn, "SignIn");
                alert = (await host.Dialogs.Answer("확인")).Title;

                form.UserID = user.UserID;
                await Tap(signIn, "SignIn");
                location = await Until(() => GlobalParameters.Instance.UserEntity?.RowKey == user.RowKey && shell.CurrentState.Location.OriginalString.StartsWith("//MainTab") ? shell.CurrentState.Location.OriginalString : null);
                var robot = (RensaTixRobotManagerViewModel)shell.CurrentPage.BindingContext;
                var loaded = false;
                robot.PropertyChanged += (s, e) => loaded |= e.PropertyName == nameof(robot.IsBusy) && !robot.IsBusy;
                cardDate = await Until(() => robot.LastAccessDate is { Length: > 0 } date ? date : null);
                stored = (await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == user.RowKey))?.LastAccessDate;
                // The robot tab's first load has ended (its busy indicator gone).
                await Until(() => loaded ? "" : null);

                await shell.GoToAsync("//MyData");
                await Tap(await Until(() => shell.CurrentPage as MyPage), "LogOut");
                await host.Dialogs.Answer("예");
                signIn = await Until(() => shell.CurrentState.Location.OriginalString == "//RensaTixSignInManager" ? AppChattingTests.Shown(shell) as RensaTixSignInManager : null);
                form = (RensaTixSignInManagerViewModel)signIn.BindingContext;
                password = form.Password;
                await Tap(signIn, "SignIn");
                reason = await Until(() => form.HasError ? form.ErrorText : null);

                // Another user signs in: the card as the robot tab shows (once the work its showing queued has run).
                shell.Navigated += (s, e) => shell.Dispatcher.Dispatch(() => otherCard ??= robot.IamName);
                (form.UserID, form.Password) = (other.UserID, "secret1");
                await Tap(signIn, "SignIn");
                await Until(() => otherCard);
            });
        }
        finally
        {
            foreach (var u in new[] { user, blocked, other })
                await ObroLixServiceManager.Instance.DeletePELTAVIAPlatformUserSignInItemEntityAsync(u);
            GlobalParameters.Instance.UserEntity = signedIn;
            Directory.Delete(folder, true);
        }

        Assert.Equal(("Wrong ID or password.", "계정 차단", "//MainTab/RensaTixRobotManager"), (wrong, alert, location));
        Assert.Equal(("", "ID and password?"), (password, reason));
        Assert.Equal("방금", cardDate);
        Assert.InRange(stored.Value, DateTimeOffset.UtcNow.AddMinutes(-2), DateTimeOffset.UtcNow);
        Assert.Equal(other.UserName, otherCard);
    }

    /// <summary>
    /// The user search's number button (a message's receivers, from the robot tab's message box): the code typed on the
    /// keypad finds that user, listed and selected, and the message editor takes them as a receiver. A code typed in
    /// the search box (its helper text asks for an ID or the 11-digit code) finds that user too.
    /// </summary>
    [Fact]
    public async Task AUserFoundByTheKeypadOrByACodeInTheSearchBox_BecomesTheMessagesReceiver()
    {
        var folder = Path.Combine(Path.GetTempPath(), "rensatix-signin-" + Guid.NewGuid().ToString("N"));
        var sender = new PELTAVIAPlatformUserSignInItemEntity(Guid.NewGuid().ToString().ToUpper(), "PELTAVIAUser") { UserName = "sender" };
        var other = new PELTAVIAPlatformUserSignInItemEntity(Guid.NewGuid().ToString().ToUpper(), "PELTAVIAUser")
        {
            UserName = "receiver", ObroLixCode = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString(),
        };
        var typed = new PELTAVIAPlatformUserSignInItemEntity(Guid.NewGuid().ToString().ToUpper(), "PELTAVIAUser")
        {
            UserName = "typed", ObroLixCode = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString(),
        };
        foreach (var u in new[] { sender, other, typed })
            Assert.True(await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(u));
        var signedIn = GlobalParameters.Instance.UserEntity;
        CollabAXIuserViewModel listed = null, byCode = null;
        PELTAVIAMessageEditorViewModel.MessageReceiver receiver = null;
        try
        {
            Run(new HostPlatform(folder), async shell =>
            {
                await OpenTabSignedIn<object>(shell, sender, "//MainTab/RensaTixRobotManager");
                await Tap(shell.CurrentPage, "GoPELTAVIAMessageBox");
                await Tap(await Until(() => shell.CurrentPage as PELTAVIAMessageManager), "AddPELTAVIAMsg");
                var editor = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as PELTAVIAMessageEditor);
                await Tap(editor, "AddUser");
                var selector = await Popup<PELTAVIAPlatformUserSelector>(shell);
                await Tap(selector, "EditObroLixNumber");
                await TypeOnKeypad(shell, other.ObroLixCode);
                var search = (PELTAVIAPlatformUserSelectorViewModel)selector.BindingContext;
                listed = await Until(() => search.CollabPELTAVIAUserltems.FirstOrDefault());
                search.SearchText = typed.ObroLixCode;
                await Tap(selector, "DoSearch");
                byCode = await Until(() => search.CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == typed.RowKey));
                await Tap(selector, "Save");
                receiver = await Until(() => ((PELTAVIAMessageEditorViewModel)editor.BindingContext).SelectedUsers.FirstOrDefault());
            });
        }
        finally
        {
            foreach (var u in new[] { sender, other, typed })
                await ObroLixServiceManager.Instance.DeletePELTAVIAPlatformUserSignInItemEntityAsync(u);
            GlobalParameters.Instance.UserEntity = signedIn;
            Directory.Delete(folder, true);
        }

        Assert.Equal((other.RowKey, true), (listed.Guid, listed.IsSelected));
        Assert.True(byCode.IsSelected);
        Assert.Equal((other.RowKey, "receiver"), (receiver.Guid, receiver.Title));
    }

    /// <summary>
    /// A user's first sign-in makes the user's default books (home story, story book, memo book; the home story
    /// posted on the user's RensaTix objet), which the story tab lists; the next sign-in makes none again.
    /// </summary>
    [Fact]
    public async Task TheFirstSignInMakesTheUsersDefaultBooks_TheNextSignInMakesNoMore()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(Guid.NewGuid().ToString().ToUpper(), "PELTAVIAPlatformUser") { UserName = "new user", ObroLixCode = "BOOKS-" + Guid.NewGuid().ToString("N") };
        Assert.True(await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        var signedIn = GlobalParameters.Instance.UserEntity;
        var initialized = 0;
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<MessageData, string>(recipient, "GlobalMessage", (r, m) =>
        {
            if (m.Command == "InitPlatform")
                Interlocked.Increment(ref initialized);
        });
        var shown = new List<SelviMexDataEntity[]>();
        List<ObroLixItemDataEntity> posted = null;
        try
        {
            for (var run = 0; run < 2; run++)
            {
                var before = initialized;
                Run(AppChattingTests.SignedIn("books", user), async shell =>
                {
                    // The sign-in's setup is done (the robot tab sends InitPlatform after it); then the story tab.
                    await Until(() => initialized > before ? "" : null);
                    await shell.GoToAsync("//MainTab/SelviMex");
                    var tab = (SelviMexManagerViewModel)shell.CurrentPage.BindingContext;
                    shown.Add(await Until(() => tab.FilteredContentltems.Count >= 3 ? tab.FilteredContentltems.Select(c => c.Entity).OrderBy(e => e.BookMode).ToArray() : null));
                });
            }
            var objet = GlobalParameters.Instance.ObroLixEntity;
            posted = await ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixItemDataEntity>(e => e.PartitionKey == objet.RowKey).ToListAsync();
        }
        finally
        {
            WeakReferenceMessenger.Default.UnregisterAll(recipient);
            await DeleteWithBooksAndObjets(user);
            GlobalParameters.Instance.UserEntity = signedIn;
        }

        Assert.Equal(new[] { "MyHomePageBook", "MyMemoBook", "MyStoryBook" }, shown[0].Select(e => e.BookMode));
        Assert.Equal(shown[0].Select(e => e.RowKey), shown[1].Select(e => e.RowKey));
        Assert.Equal(shown[0][0].RowKey, Assert.Single(posted).SelviMexGuid);
    }

    /// <summary>
    /// A user signs out and another signs in on the sign-in page in the same run: the sign-in's setup is the
    /// second user's (that user's RensaTix objet and its fuel), not the first user's kept on. The first user's robot tab,
    /// shown again before the log out (signed in two hours before), still loads at 로그인 (held as it shows that user's
    /// picture): the card shows the second user's name as the tab shows, and none of the first user's picture, count, objet
    /// or rooms; once signed in, that user's picture, last visit (방금) and unread count (3, the first user's is 2, then 1) on
    /// the messages button, which the first user's load, going on, leaves; once it has ended, the tab lists the second user's
    /// room, not the first user's. So does the chat tab (listing none of the first user's rooms as the second user shows it,
    /// its messages button never the first user's count but then the second user's),
    /// shown by the first user while the robot tab's load is held and held in turn as it loads (a first user's message read
    /// elsewhere), before the robot tab is shown again.
    /// </summary>
    [Fact]
    public async Task AfterASignOut_AnotherUsersSignInSetsUpThatUsersObjetAndFuel()
    {
        var users = new[] { SwitchUser("first"), SwitchUser("second") };
        var unread = new[] { 0, 0, 1, 1, 1 }.Select(i => new PELTAVIAMessageDataItemEntity(Guid.NewGuid().ToString(), "UserMessage")
            { SenderKind = "PELTAVIAUser", Sender = "System", ReceiverKind = "PELTAVIAUser", Receiver = users[i].RowKey, Status = "Received" }).ToArray();
        foreach (var message in unread)
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(message));
        // Each user is a member of a room of an objet of theirs (the robot tab's rows).
        var rooms = new List<string>();
        foreach (var u in users)
        {
            u.UserPhotoThumbnail = Guid.NewGuid() + ".png";
            Assert.True(await ObroLixServiceManager.Instance.UploadStringToContainerAsync("x", u.UserPhotoThumbnail, ObroLixServiceManager.RensatixDataContainer));
            var objet = new ObroLixDataEntity(Guid.NewGuid().ToString().ToUpper(), u.RowKey) { Kind = "TObjet", Title = u.UserName + "'s room" };
            var chat = new ObroLixChatDataEntity(Guid.NewGuid().ToString().ToUpper(), objet.RowKey) { ObjetKind = "ObroLix", ObjetCreatorGuid = u.RowKey };
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(objet) && await ObroLixServiceManager.Instance.SaveTableDataAsync(chat)
                && await ObroLixServiceManager.Instance.SaveTableDataAsync(new ObroLixChatUserDataEntity(u.RowKey, chat.RowKey) { UserKind = "PELTAVIAUser" }));
            rooms.Add(chat.RowKey);
        }
        // The card: the name, the picture, the last visit and the messages button.
        static (string, string, string, string) Card(Page page) => page.BindingContext is RensaTixRobotManagerViewModel robot
            ? (robot.IamName, Path.GetFileName((robot.IamImage as FileImageSource)?.File), robot.LastAccessDate,
                page.GetVisualTreeDescendants().OfType<Button>().Single(b => Equals(b.CommandParameter, "GoPELTAVIAMessageBox")).Text) : default;
        CancellationTokenSource held = null;
        string shown = null;
        (string, string, string, string) card = default, later = default;
        string[] rows = null, chatRows = null, showing = null, chatShowing = null;
        var chatCounts = new List<string>();
        var codes = new List<string>();
        ChattingManagerViewModel chatTab = null;
        try
        {
            await SignOutAndIn(users, async shell =>
            {
                // The first user's first load has ended; the tab shown again reloads. That reload, as it shows the user's
                // picture, is held (the UI thread runs on: the log out, the next sign-in) until the next user is signed in.
                var page = AppChattingTests.Shown(shell);
                var robot = (RensaTixRobotManagerViewModel)page.BindingContext;
                await Until(() => robot.IsBusy ? null : "");
                // The chat tab has listed the first user's room too.
                chatTab = (ChattingManagerViewModel)((IShellContentController)shell.Items.OfType<TabBar>().SelectMany(t => t.Items).Single(s => s.CurrentItem.Route == "ChattingManager").CurrentItem).GetOrCreateContent().BindingContext;
                await Until(() => chatTab.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == rooms[0]));
                // The first user has been signed in for two hours (the card's last visit).
                GlobalParameters.Instance.UserEntity.LastAccessDate = DateTimeOffset.UtcNow.AddHours(-2);
                robot.PropertyChanged += (s, e) =>
                {
                    // The objet's code as the card shows it once the next user is signed in.
                    if (e.PropertyName == nameof(robot.ObroLixCode) && GlobalParameters.Instance.UserEntity.RowKey == users[1].RowKey)
                        codes.Add(robot.ObroLixCode);
                    if (held != null || e.PropertyName != nameof(robot.IamImage))
                        return;
                    held = new CancellationTokenSource(TimeSpan.FromSeconds(30));
                    ((HostDispatcher)shell.Dispatcher).Run(held.Token);
                };
                // The card (its picture, count, objet) and rows as the tab shows for the next user (once the work its showing queued has run).
                shell.Navigated += (s, e) => shell.Dispatcher.Dispatch(() =>
                {
                    if (shown == null && GlobalParameters.Instance.UserEntity.RowKey == users[1].RowKey)
                        (shown, showing) = (robot.IamName, [.. robot.ChattingItemViewModelList.Select(r => r.CommandParam),
                            Path.GetFileName((robot.IamImage as FileImageSource)?.File), robot.PELTAVIAMessageCountText, robot.ObroLixCode, robot.TitleText]);
                });
                shell.Dispatcher.Dispatch(() => _ = Tap(page, "OnAppearing"));
                await Until(() => held);
                // The chat tab shown; a first user's message read elsewhere, it shows again (from work of its own, as the robot tab
                // above: a count read at once holds that work, not this script) and its load, as it counts the unread (now one), is
                // held until the same release. While a load begun at the sign-in (which counted before) runs, a show loads nothing.
                var chatHeld = false;
                chatTab.PropertyChanged += (s, e) =>
                {
                    // The messages button's count as the chat tab shows it once the next user is signed in.
                    if (e.PropertyName == nameof(chatTab.PELTAVIAMessageCountText) && GlobalParameters.Instance.UserEntity?.RowKey == users[1].RowKey)
                        chatCounts.Add(chatTab.PELTAVIAMessageCountText);
                    if (!chatHeld && e.PropertyName == nameof(chatTab.PELTAVIAMessageCountText) && (chatHeld = true))
                        ((HostDispatcher)shell.Dispatcher).Run(held.Token);
                };
                await shell.GoToAsync("//MainTab/ChattingManager");
                var chatPage = AppChattingTests.Shown(shell);
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(unread[0]);
                for (var i = 0; i < 40 && !chatHeld; i++, await Task.Delay(250))
                    shell.Dispatcher.Dispatch(() => _ = Tap(chatPage, "OnAppearing"));
                await shell.GoToAsync("//MainTab/RensaTixRobotManager");
            }, async shell =>
            {
                // Signed in: the card and the messages button; then the held load goes on.
                card = Card(AppChattingTests.Shown(shell));
                // The chat tab as the second user shows it, the first user's load still held.
                await shell.GoToAsync("//MainTab/ChattingManager");
                chatShowing = chatTab.ChattingItemViewModelList.Select(e => e.CommandParam).ToArray();
                chatCounts.Add(chatTab.PELTAVIAMessageCountText);
                await shell.GoToAsync("//MainTab/RensaTixRobotManager");
                // The chat tab's own loads for this user (as the robot tab is set up, and 500 ms after the sign-in) go first.
                await Task.Delay(1000);
                held.Cancel();
                await Task.Delay(1000);
                later = Card(AppChattingTests.Shown(shell));
                // The rows once the held load (and what it leaves to do) has ended: the second user's room only.
                var robot = (RensaTixRobotManagerViewModel)AppChattingTests.Shown(shell).BindingContext;
                for (var i = 0; i < 100 && !((rows = robot.ChattingItemViewModelList.Select(e => e.CommandParam).ToArray()).SequenceEqual([rooms[1]])
                    & (chatRows = chatTab.ChattingItemViewModelList.Select(e => e.CommandParam).ToArray()).SequenceEqual([rooms[1]])); i++)
                    await Task.Delay(100);
            });
            Assert.Equal(users[1].RowKey, GlobalParameters.Instance.ObroLixEntity?.PartitionKey);
            Assert.Equal(GlobalParameters.Instance.ObroLixEntity.RowKey, GlobalParameters.Instance.ObroLixFuelDataEntity?.PartitionKey);
            Assert.Equal("second", shown);
            Assert.Empty(showing.Intersect([rooms[0], users[0].UserPhotoThumbnail, "1", users[0].ObroLixCode, users[0].UserName + "님의 RensaTix"]));
            Assert.DoesNotContain(rooms[0], chatShowing);
            Assert.Empty(chatCounts.Intersect(["2", "1"]));
            Assert.Equal("3", chatTab.PELTAVIAMessageCountText);
            Assert.DoesNotContain(users[0].ObroLixCode, codes);
            Assert.Equal(("second", users[1].UserPhotoThumbnail, "방금", "3"), card);
            Assert.Equal(card, later);
            Assert.Equal([rooms[1]], rows);
            Assert.Equal([rooms[1]], chatRows);
        }
        finally
        {
            foreach (var message in unread)
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(message);
            await DeleteSwitchUsers(users);
        }
    }

    /// <summary>
    /// A, whose last tab is the objet tab opened on A's own objet (내 오브제), who searched the story picker and opened
    /// the assistant, signs out; a new B signs in and lands there. The objet tab lists B's own objet without being left,
    /// and not A's; the assistant (엑시 채팅) is B's; the objet tab's 오브제 채팅 lists only B's open objet chat; the story
    /// picker opens with an empty search box, listing B's stories.
    /// </summary>
    [Fact]
    public async Task AfterASignOut_TheNextUsersObjetTabAssistantObjetChatsAndStoryPickerAreTheirOwn()
    {
        var users = new[] { SwitchUser("user a"), SwitchUser("user b") };
        string aObjet = null, bObjet = null, assistant = null, search = null;
        string[] listed = null, chats = null;
        async Task<SelviMexItemSelector> OpenStoryPicker(Shell shell)
        {
            await shell.GoToAsync("//MainTab/ObroLixFeed");
            await Tap(AppChattingTests.Shown(shell), "PostPublicSocialFeed");
            await Tap(await Popup<SelviMexObjetSocialContentEditorPopup>(shell), "AddSocialSelviMexData");
            var selector = await Popup<SelviMexItemSelector>(shell);
            var picker = (SelviMexSelectorViewModel)selector.BindingContext;
            await Until(() => picker.FilteredContentltems.Count == 3 && !picker.IsBusy ? "" : null);
            return selector;
        }
        async Task<RensaTixObjetMainPage> OpenAssistant(Shell shell)
        {
            await shell.GoToAsync("//MainTab/RensaTixRobotManager");
            await Tap(AppChattingTests.Shown(shell), "SelectObroLixChatPanel");
            return await Until(() => shell.CurrentPage as RensaTixObjetMainPage);
        }
        try
        {
            await SignOutAndIn(users, async shell =>
            {
                aObjet = GlobalParameters.Instance.ObroLixEntity.RowKey;
                var selector = await OpenStoryPicker(shell);
                var box = selector.GetVisualTreeDescendants().OfType<SearchBar>().Single();
                box.Text = "a's search";
                box.OnSearchButtonPressed();
                await Tap(selector, "ExitPage");
                await Tap(await Popup<SelviMexObjetSocialContentEditorPopup>(shell), "ExitPage");
                await AppFeedTests.Closed(shell);
                await OpenAssistant(shell);
                await Until(() => GlobalParameters.Instance.GetActiveObroLixManagerViewlList().ContainsKey(aObjet) ? "" : null);
                await shell.GoToAsync("//MainTab/RensaTixRobotManager");
                await Tap(AppChattingTests.Shown(shell), "OpenRensaTixObjet");
                var tab = await Until(() => shell.CurrentPage?.BindingContext as ObroLixMainPageViewModel);
                await Until(() => tab.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == aObjet && i.IsSelected));
            }, async shell =>
            {
                bObjet = GlobalParameters.Instance.ObroLixEntity.RowKey;
                var page = (ObroLixMainPage)AppChattingTests.Shown(shell);
                var tab = (ObroLixMainPageViewModel)page.BindingContext;
                await Until(() => tab.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == bObjet));
                listed = tab.FilteredMyObjetItems.Select(i => i.Guid).ToArray();
                var assistantPage = await OpenAssistant(shell);
                assistant = (await Until(() => ((RensaTixChatViewModel)assistantPage.BindingContext).CurrentObroLixDataEntity is { } e
                    && e.PartitionKey == users[1].RowKey ? e : null)).RowKey;
                await shell.GoToAsync("//MainTab/ObroLixCollection");
                await Tap(page, "GoMenu");
                await Tap(page, "SelectObroLixChatPanel");
                var popup = await Popup<ObroLixChatManager>(shell);
                chats = (await Until(() => popup.ObroLixChatItems.Count > 0 ? popup.ObroLixChatItems.Select(i => i.Guid).ToArray() : null));
                await Tap(popup, "Exit");
                var selector = await OpenStoryPicker(shell);
                search = selector.GetVisualTreeDescendants().OfType<SearchBar>().Single().Text;
            });
        }
        finally
        {
            await DeleteSwitchUsers(users);
        }

        Assert.Equal([bObjet], listed);
        Assert.Equal(bObjet, assistant);
        Assert.Equal([bObjet], chats);
        Assert.Equal("", search);
    }

    static PELTAVIAPlatformUserSignInItemEntity SwitchUser(string name) => new(Guid.NewGuid().ToString().ToUpper(), "PELTAVIAPlatformUser")
    {
        ObroLixCode = "SWITCH-" + Guid.NewGuid().ToString("N"), UserID = Guid.NewGuid().ToString("N") + "@example.com",
        UserName = name, UserStatus = "Active", Password = Hash("secret1"),
    };

    /// <summary>
    /// Saves the two users; starts with the first's saved sign-in and, once its setup is done, runs the first's steps;
    /// signs out (My → LogOut → 예); the second signs in on the sign-in page and, once its setup is done, the second's
    /// steps run.
    /// </summary>
    static async Task SignOutAndIn(PELTAVIAPlatformUserSignInItemEntity[] users, Func<Shell, Task> first, Func<Shell, Task> second)
    {
        foreach (var u in users)
            Assert.True(await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(u));
        var signedIn = GlobalParameters.Instance.UserEntity;
        var set = new int[2];
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<MessageData, string>(recipient, "GlobalMessage", (r, m) =>
        {
            // The robot tab sends InitPlatform once the sign-in's setup is done.
            if (m.Command == "InitPlatform" && Array.FindIndex(users, u => u.RowKey == GlobalParameters.Instance.UserEntity?.RowKey) is var i and >= 0)
                Interlocked.Increment(ref set[i]);
        });
        var host = AppChattingTests.SignedIn("switch", users[0]);
        try
        {
            Run(host, async shell =>
            {
                await Until(() => set[0] > 0 ? "" : null);
                await first(shell);
                await shell.GoToAsync("//MyData");
                await Tap(await Until(() => shell.CurrentPage as MyPage), "LogOut");
                await host.Dialogs.Answer("예");
                var signIn = await Until(() => shell.CurrentState?.Location.OriginalString == "//RensaTixSignInManager"
                    ? AppChattingTests.Shown(shell) as RensaTixSignInManager : null);
                var form = (RensaTixSignInManagerViewModel)signIn.BindingContext;
                (form.UserID, form.Password) = (users[1].UserID, "secret1");
                await Tap(signIn, "SignIn");
                await Until(() => set[1] > 0 ? "" : null);
                await second(shell);
            });
        }
        finally
        {
            WeakReferenceMessenger.Default.UnregisterAll(recipient);
            GlobalParameters.Instance.UserEntity = signedIn;
        }
    }

    static async Task DeleteSwitchUsers(PELTAVIAPlatformUserSignInItemEntity[] users)
    {
        foreach (var u in users)
        {
            await foreach (var book in ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataEntity>(e => e.PartitionKey == u.RowKey))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(book);
            await foreach (var objet in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixDataEntity>(e => e.PartitionKey == u.RowKey))
            {
                await foreach (var item in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixItemDataEntity>(e => e.PartitionKey == objet.RowKey))
                    await ObroLixServiceManager.Instance.DeleteTableDataAsync(item);
                await foreach (var fuel in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixFuelDataEntity>(e => e.PartitionKey == objet.RowKey))
                    await ObroLixServiceManager.Instance.DeleteTableDataAsync(fuel);
                // The assistant's room, made when it was opened.
                await foreach (var room in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatDataEntity>(e => e.PartitionKey == objet.RowKey))
                    await ObroLixServiceManager.Instance.DeleteTableDataAsync(room);
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(objet);
            }
            await foreach (var member in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.PartitionKey == u.RowKey))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(member);
            await ObroLixServiceManager.Instance.DeletePELTAVIAPlatformUserSignInItemEntityAsync(u);
        }
    }

    /// <summary>Deletes a user who signed in as new, with the books and objets (and their items) the sign-in made.</summary>
    internal static async Task DeleteWithBooksAndObjets(PELTAVIAPlatformUserSignInItemEntity user)
    {
        await foreach (var book in ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataEntity>(e => e.PartitionKey == user.RowKey))
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(book);
        await foreach (var objet in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixDataEntity>(e => e.PartitionKey == user.RowKey))
        {
            await foreach (var item in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixItemDataEntity>(e => e.PartitionKey == objet.RowKey))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(item);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(objet);
        }
        await ObroLixServiceManager.Instance.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
    }
}
