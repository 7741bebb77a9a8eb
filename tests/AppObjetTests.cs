/*
 * Drives the objet tab and the robot tab's friends manager in the running app, one flow per test.
 * Each test stores its users, objets, friend rows, messages and stories through
 * ObroLixServiceManager, starts the app signed in through WithTab or WithObjetTab, and works the
 * screens by tapping command parameters, building item cards from the list templates and answering
 * dialogs through the host. The script saves what it sees in locals; after the run, most tests
 * read the stored rows, delete everything they made, and only then assert, so a failing assert
 * leaves no rows behind. A friendship is two rows, one per direction, each keyed by its owner's
 * user key first.
 */
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.ObroLix;
using RensaTix.Views.SelviMex;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The objet tab (ObroLixMainPage over ObroLixMainPageViewModel) in the running app (the host stand-in, the storage
/// emulator), worked through the controls its screens bind: registering objets, the number keypad (a friend request
/// the agent hands to the friend's app), the transfer popup, the objet's own page; and the friends list the robot tab
/// opens (RensaTixObjetFriendsManagerViewModel).
/// </summary>
public class AppObjetTests
{
    /// <summary>
    /// Upper-cased so the keys match the form the other stored rows in these tests use.
    /// </summary>
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();
    /// <summary>
    /// An 11-digit objet code: NextInt64 excludes its upper bound, so every value lies in
    /// 10,000,000,000 to 99,999,999,998 and always has 11 digits, the code length the keypad tests
    /// type in.
    /// </summary>
    static string NewCode() => Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString();
    /// <summary>
    /// Shorthand for the shared table and blob client that every setup, check and cleanup below
    /// goes through.
    /// </summary>
    static ObroLixServiceManager Store => ObroLixServiceManager.Instance;

    /// <summary>A new user, stored as signed up.</summary>
    static async Task<PELTAVIAPlatformUserSignInItemEntity> NewUser(string name)
    {
        // The row key is a fresh GUID, and the tests use it everywhere as the user's key; only the
        // name is set, and the owner, friend and notice checks compare it.
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = name };
        Assert.True(await Store.SaveTableDataAsync(user));
        return user;
    }

    /// <summary>An objet stored for its owner (with the cover blob, if given).</summary>
    static async Task<ObroLixDataEntity> NewObjet(string owner, string title, string kind = null, string cover = null)
    {
        // The partition key is the owner's key, which is how the transfer test later sees the new
        // owner. Kind and cover stay null unless given, and each objet gets a fresh code for the
        // keypad and search flows.
        var objet = new ObroLixDataEntity(NewGuid(), owner) { Title = title, ObroLixCode = NewCode(), Kind = kind, CoverImage = cover };
        Assert.True(await Store.SaveObroLixDataEntityAsync(objet));
        return objet;
    }

    /// <summary>A cover image stored in the objets' container; its blob name.</summary>
    static async Task<string> NewCover()
    {
        // The temp file's name, a GUID plus .png, becomes the blob name. The local file is deleted
        // once it is uploaded, so only the blob remains.
        var file = Path.Combine(Path.GetTempPath(), NewGuid() + ".png");
        File.WriteAllBytes(file, [0x89, 0x50, 0x4E, 0x47]);
        Assert.True(await Store.UploadFileToContainerAsync(file, Path.GetFileName(file), ObroLixServiceManager.ObroLixDataContainer, null));
        File.Delete(file);
        return Path.GetFileName(file);
    }

    /// <summary>The file of the cover the objet's card shows, once it is one that exists.</summary>
    static async Task<string> CardCover(Page page, ObroLixMainPageViewModel vm, string objet)
    {
        // Builds a fresh card for the objet and polls until its single Image has a FileImageSource
        // whose file exists on disk. The returned path lets the caller check, after the run, that
        // the file is still there.
        var card = (await ObjetCard(page, vm, objet)).Card;
        return await Until(() => card.GetVisualTreeDescendants().OfType<Image>().Single().Source is FileImageSource f && File.Exists(f.File) ? f.File : null);
    }

    /// <summary>The two users are friends (both rows accepted).</summary>
    static async Task MakeFriends(string a, string b)
    {
        // The first user's row is the Request side and the second's the Allow side, the same
        // layout a pending request uses elsewhere in this class, with both set to Accepted.
        Assert.True(await Store.SaveTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(a, b) { Ack = "Request", Status = "Accepted" }));
        Assert.True(await Store.SaveTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(b, a) { Ack = "Allow", Status = "Accepted" }));
    }

    /// <summary>
    /// Deletes by key only, in both directions. The same call cleans up after tests that accepted,
    /// rejected or never stored one of the rows.
    /// </summary>
    static async Task Unfriend(string a, string b)
    {
        // The entity is built anew with only its keys, so the delete matches the stored row by
        // partition and row key.
        await Store.DeleteTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(a, b));
        await Store.DeleteTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(b, a));
    }

    /// <summary>The status of the friend row each way (a's row of b, then b's row of a).</summary>
    static async Task<string[]> FriendStatuses(string a, string b) =>
    [
        (await Store.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == a && e.RowKey == b))?.Status,
        (await Store.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == b && e.RowKey == a))?.Status,
    ];

    /// <summary>The objet's item once the tab lists it, and its card as the list builds it.</summary>
    static async Task<(ObroLixViewModel Item, View Card)> ObjetCard(Page page, ObroLixMainPageViewModel vm, string objet)
    {
        // Waits until the tab has listed the objet; every later check on the card needs this item.
        var item = await Until(() => vm.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == objet));
        // The card comes from the collection's item template rather than from a realized row, so
        // the test gets the same bindings and behaviors and can tap its commands without the list
        // scrolling it into view.
        var card = (View)page.FindByName<CollectionView>("objectCollectionView").ItemTemplate.CreateContent();
        card.BindingContext = item;
        return (item, card);
    }

    /// <summary>Deletes the user's link rows; those there were.</summary>
    static async Task<List<ObroLixMyCollectionDataEntity?>> DeleteLinks(string user)
    {
        // The rows are returned as they were found before the deletes, so callers can count the
        // links the app left: one per registered link, or none after a removal.
        var links = await Store.GetObroLixMyCollectionDataEntityByOwnerGuidAsync(user);
        foreach (var link in links)
            await Store.DeleteTableDataAsync(link);
        return links;
    }

    /// <summary>Opens the listed objet's menu as its more button does; the objet's card.</summary>
    static async Task<ObroLixViewModel> OpenMenu(ObroLixMainPageViewModel vm, string objet)
    {
        // Runs the item's command with its long-press parameter, the way the more button does, and
        // then waits until the tab shows the objet menu.
        var item = await Until(() => vm.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == objet));
        item.Command.Execute(item.LongPressCommandParam);
        await Until(() => vm.IsObroLixMenuVisible ? "" : null);
        return item;
    }

    /// <summary>Starts the app signed in as the user at the tab's route and runs the script with the tab's page.</summary>
    static void WithTab(PELTAVIAPlatformUserSignInItemEntity user, string route, Func<Shell, Page, Task> script, HostPlatform host = null)
    {
        // The run replaces the signed-in user, so the previous one is saved here and put back in
        // the finally block, even when the run throws.
        var signedIn = GlobalParameters.Instance.UserEntity;
        try
        {
            // A fresh host with its own folder unless the caller passes one; callers pass their
            // own host when they need host.Dialogs to answer the app's dialogs.
            Run(host ?? NewHost(), async shell =>
            {
                await OpenTabSignedIn<object>(shell, user, route);
                await script(shell, shell.CurrentPage);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
        }
    }

    /// <summary>
    /// A unique temp folder path per app start, so runs do not share saved preferences.
    /// </summary>
    static HostPlatform NewHost() => new(Path.Combine(Path.GetTempPath(), "rensatix-objet-" + Guid.NewGuid().ToString("N")));

    /// <summary>
    /// The same as WithTab on the objet tab's route, with the page's binding context handed on as
    /// the tab's view model.
    /// </summary>
    static void WithObjetTab(PELTAVIAPlatformUserSignInItemEntity user, Func<Shell, Page, ObroLixMainPageViewModel, Task> script, HostPlatform host = null) =>
        WithTab(user, "//MainTab/ObroLixCollection", (shell, page) => script(shell, page, (ObroLixMainPageViewModel)page.BindingContext), host);

    /// <summary>
    /// Links one objet of its own and one of another user by its code. Each save gets a double tap
    /// and a late third tap, and both must list after the app starts again.
    /// </summary>
    [Fact]
    public async Task AnObjetRegisteredAndOneRegisteredByAnotherUsersCode_SavedWithADoubleTap_AreStoredOnceAndBothListAfterReload()
    {
        var user = await NewUser("objet owner");
        var theirs = await NewObjet(NewGuid(), "their objet", cover: await NewCover());
        var title = "my objet " + NewGuid();
        var covers = new List<string>();
        WithObjetTab(user, async (shell, page, vm) =>
        {
            // Two passes: AddObroLixCommand creates the user's own objet under a new code and
            // title, and RegisterObroLixCommand links the other user's objet by its existing code
            // with no name.
            foreach (var (command, code, name) in new[] { ("AddObroLixCommand", NewCode(), title), ("RegisterObroLixCommand", theirs.ObroLixCode, null) })
            {
                await Tap(page, "RegisterObroLix");
                await Tap(page, command);
                var register = await Popup<RensaTix.ObroLixRegisterManager>(shell);
                var entries = register.GetVisualTreeDescendants().OfType<Entry>().ToList();
                // The popup's first Entry takes the code and its second the name, in the order the
                // popup's visual tree lists them.
                entries[0].Text = code;
                entries[1].Text = name;
                // 저장 tapped twice at once (a double tap).
                await Tap(register, "Save");
                // The second tap comes before the first has finished, so a duplicate row would
                // show in the counts asserted below.
                await Tap(register, "Save");
                // A late tap, landing after the save while the page closes, is not stored again.
                await register.ResultTask;
                // Tapped after ResultTask has completed, while the popup is closing.
                await Tap(register, "Save");
                // The next pass opens the popup again, so this one must be gone from the modal
                // stack first.
                await Until(() => shell.Navigation.ModalStack.Contains(register) ? null : "");
            }
            // The registered card shows its objet's cover, as does the card the next load builds.
            covers.Add(await CardCover(page, vm, theirs.RowKey));
        });
        // The second app start is the reload: the listing now comes from the stored rows only.
        List<ObroLixViewModel> listed = null;
        WithObjetTab(user, async (shell, page, vm) =>
        {
            // Waits for at least two items, the user's own objet and the linked one.
            listed = await Until(() => vm.FilteredMyObjetItems.Count >= 2 ? vm.FilteredMyObjetItems.ToList() : null);
            covers.Add(await CardCover(page, vm, theirs.RowKey));
        });

        // Read before the assertions: exactly one own objet row and one link row show that none of
        // the three taps stored twice.
        var links = await DeleteLinks(user.RowKey);
        var objets = await Store.GetObroLixDataEntityByOwnerGuidAsync(user.RowKey);
        foreach (var objet in objets)
            await Store.DeleteTableDataAsync(objet);
        await Store.DeleteTableDataAsync(theirs);
        await Store.DeleteTableDataAsync(user);

        // Sorted by Kind, "LinkedObjet" comes before "MyObjet", which fixes the order the expected
        // pairs are written in.
        Assert.Equal([("their objet", "LinkedObjet"), (title, "MyObjet")], listed.Select(i => (i.TitleText, i.Kind)).OrderBy(i => i.Kind));
        Assert.Equal((1, 1), (objets.Count, links.Count));
        // Both cover files, from the first start and from the reload, must exist on disk.
        Assert.Equal(2, covers.Count(File.Exists));
    }

    /// <summary>
    /// Edits an objet through its menu popup. The card must keep its cover, and the robot tab must
    /// show the new name and description.
    /// </summary>
    [Fact]
    public async Task AnObjetEditedFromItsMenu_KeepsItsCardsCover()
    {
        var user = await NewUser("objet owner");
        // The user's own RensaTix objet, which the robot tab's card shows from the (silent) sign-in on.
        var objet = await NewObjet(user.RowKey, "edited objet", "RensaTix", await NewCover());
        // Giving the user the objet's code makes it the robot tab's objet once the user is signed
        // in.
        user.ObroLixCode = objet.ObroLixCode;
        Assert.True(await Store.SaveTableDataAsync(user));
        string cover = null;
        (string, string) card = default;
        // Saved here and restored after the run, since this test calls Run directly rather than
        // going through WithTab.
        var signedIn = GlobalParameters.Instance.UserEntity;
        Run(AppChattingTests.SignedIn("objet-edit", user), async shell =>
        {
            // Waits until the silent sign-in is done and the robot tab is current, then keeps its
            // view model for the check at the end.
            var robot = (RensaTixRobotManagerViewModel)(await Until(() => GlobalParameters.Instance.UserEntity?.RowKey == user.RowKey ? shell.CurrentPage as RensaTixRobotManager : null)).BindingContext;
            // The robot tab has loaded the objet before it is edited, so the later change cannot
            // come from a first load.
            await Until(() => robot.TitleText == objet.Title ? "" : null);
            await shell.GoToAsync("//MainTab/ObroLixCollection");
            var (page, vm) = (shell.CurrentPage, (ObroLixMainPageViewModel)shell.CurrentPage.BindingContext);
            var item = await OpenMenu(vm, objet.RowKey);
            await Tap(page, "EditObroLix");
            var edit = await Popup<RensaTix.ObroLixPropertyEditManager>(shell);
            var entries = edit.GetVisualTreeDescendants().OfType<Entry>().ToList();
            (entries[0].Text, entries[1].Text, edit.GetVisualTreeDescendants().OfType<Editor>().Single().Text) = ("renamed", "new name", "new description");
            await Tap(edit, "Save");
            // The list item's new title shows that the save has reached the tab.
            await Until(() => item.TitleText == "renamed" ? "" : null);
            // A fresh card built after the edit; a null path here fails the File.Exists assert.
            cover = ((await ObjetCard(page, vm, objet.RowKey)).Card.GetVisualTreeDescendants().OfType<Image>().Single().Source as FileImageSource)?.File;
            // The robot tab shown again: its card, once its load has run, shows the objet as saved.
            await shell.GoToAsync("//MainTab/RensaTixRobotManager");
            // Polls up to 50 times at 100 ms, about 5 seconds, and sets card on every pass, so the
            // assert sees the last values shown even if they never changed.
            for (var i = 0; i < 50 && (card = (robot.ObjetNameText, robot.DescriptionText)) != ("new name", "new description"); i++)
                await Task.Delay(100);
        });
        // Restored without try/finally, so this runs only when Run returns.
        GlobalParameters.Instance.UserEntity = signedIn;

        await Store.DeleteTableDataAsync(objet);
        await Store.DeleteTableDataAsync(user);

        Assert.True(File.Exists(cover), cover);
        Assert.Equal(("new name", "new description"), card);
    }

    /// <summary>
    /// The link row is stored directly: its partition key is the user's key and ItemGuid names the
    /// other user's objet, so the tab lists that objet as linked.
    /// </summary>
    [Fact]
    public async Task RemovingALinkedObjetFromItsMenu_DeletesItsLink()
    {
        var user = await NewUser("objet owner");
        var theirs = await NewObjet(NewGuid(), "their objet");
        Assert.True(await Store.SaveTableDataAsync(new ObroLixMyCollectionDataEntity(Guid.NewGuid().ToString(), user.RowKey) { Kind = "ObroLix", ItemGuid = theirs.RowKey }));
        // A host is passed in so that host.Dialogs can answer the removal's confirmation.
        var host = NewHost();
        WithObjetTab(user, async (shell, page, vm) =>
        {
            var item = await OpenMenu(vm, theirs.RowKey);
            await Tap(page, "RemoveObroLix");
            // Answers the confirmation with the button text the dialog shows.
            await host.Dialogs.Answer("예");
            // Checks MyObjetItems, the unfiltered list, so a filter hiding the item does not count
            // as removing it.
            await Until(() => vm.MyObjetItems.Contains(item) ? null : "");
        }, host);

        // Whatever link rows remain; an empty list shows the app deleted the link itself.
        var links = await DeleteLinks(user.RowKey);
        await Store.DeleteTableDataAsync(theirs);
        await Store.DeleteTableDataAsync(user);

        Assert.Empty(links);
    }

    /// <summary>
    /// Types a friend's objet code on the keypad. The objet must list as a friend's, the friend
    /// rows must be stored as accepted, and the friend's app must get a request message through the
    /// hub.
    /// </summary>
    [Fact]
    public async Task AFriendsObjetFoundByTheKeypad_MakesThemFriendsAndListsIt()
    {
        var user = await NewUser("objet owner");
        var friend = await NewUser("friend");
        var theirs = await NewObjet(friend.RowKey, "friend's objet", "RensaTix");
        ObroLixViewModel found = null;
        DataItem received = null;
        // Only a recipient token for the messenger, so that UnregisterAll can remove exactly this
        // handler after the run.
        var friendsApp = new object();
        WithObjetTab(user, async (shell, page, vm) =>
        {
            // The friend's app: its own group on the hub, its messages handed on as the app hands them.
            await RensaTixWebPubSubManager.Instance.Connect(friend.RowKey);
            // ??= keeps the first message addressed to the friend; any other message leaves
            // received null, and later ones are ignored.
            WeakReferenceMessenger.Default.Register<RensaTixMessage>(friendsApp, (r, m) => received ??= m.Value.GetString("To") == friend.RowKey ? m.Value : null);
            await Tap(page, "QueryObjetIndex");
            await TypeOnKeypad(shell, theirs.ObroLixCode);
            found = await Until(() => vm.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == theirs.RowKey));
            // Completes only once a message for the friend has arrived.
            await Until(() => received);
        });
        // Runs after the app has stopped, so the handler cannot count messages from later tests.
        WeakReferenceMessenger.Default.UnregisterAll(friendsApp);

        // The user's row of the friend, read before Unfriend deletes it, for the Accepted check.
        var friendRow = await Store.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == user.RowKey && e.RowKey == friend.RowKey);
        await Unfriend(user.RowKey, friend.RowKey);
        await Store.DeleteTableDataAsync(theirs);
        await Store.DeleteTableDataAsync(friend);
        await Store.DeleteTableDataAsync(user);

        Assert.Equal(("FriendsObjet", "Accepted"), (found.Kind, friendRow?.Status));
        // The relayed message must carry the send command, the MakeRensaTixFriend parameter, and
        // the requester's key as sender.
        Assert.Equal(("PELTAVIAMessageSend", "MakeRensaTixFriend", user.RowKey), (received.GetString("Command"), received.GetString("CommandParam"), received.GetString("From")));
    }

    /// <summary>
    /// The friend's app has joined before the app starts again and rejoins. The request must still
    /// reach that app exactly once.
    /// </summary>
    [Fact]
    public async Task AFriendsObjetFoundByTheKeypadAfterTheAppStartedAgain_ReachesTheFriendsAppOnce()
    {
        var user = await NewUser("objet owner");
        var friend = await NewUser("friend");
        var theirs = await NewObjet(friend.RowKey, "friend's objet", "RensaTix");
        var received = 0;
        var friendsApp = new object();
        // The friend's app joins its group on the hub; then the app starts again, which rejoins it.
        WithObjetTab(user, (shell, page, vm) => RensaTixWebPubSubManager.Instance.Connect(friend.RowKey));
        WithObjetTab(user, async (shell, page, vm) =>
        {
            // Counts only the friend request addressed to the friend. Interlocked is used because
            // the handler may run off the test's thread.
            WeakReferenceMessenger.Default.Register<RensaTixMessage>(friendsApp, (r, m) =>
            {
                if (m.Value.GetString("To") == friend.RowKey && m.Value.GetString("CommandParam") == "MakeRensaTixFriend")
                    Interlocked.Increment(ref received);
            });
            await Tap(page, "QueryObjetIndex");
            await TypeOnKeypad(shell, theirs.ObroLixCode);
            await Until(() => vm.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == theirs.RowKey));
            // Volatile.Read sees the handler's increment. The extra 500 ms leaves time for any
            // duplicate to arrive before the count is checked.
            await Until(() => Volatile.Read(ref received) > 0 ? "" : null);
            await Task.Delay(500);
        });
        WeakReferenceMessenger.Default.UnregisterAll(friendsApp);

        await Unfriend(user.RowKey, friend.RowKey);
        await Store.DeleteTableDataAsync(theirs);
        await Store.DeleteTableDataAsync(friend);
        await Store.DeleteTableDataAsync(user);

        Assert.Equal(1, received);
    }

    /// <summary>
    /// Transfers an objet to a friend through the transaction popup's three steps. This stores a
    /// transaction, moves the objet to the friend's partition and removes the objet's chat rows.
    /// </summary>
    [Fact]
    public async Task AnObjetTransferredToAFriend_StoresTheTransactionAndChangesTheOwner()
    {
        var user = await NewUser("objet owner");
        var friend = await NewUser("friend");
        await MakeFriends(user.RowKey, friend.RowKey);
        var objet = await NewObjet(user.RowKey, "traded objet");
        // The objet's chat room, which the owner belongs to and has written in.
        var chat = new ObroLixChatDataEntity(NewGuid(), objet.RowKey) { ObjetKind = "ObroLix", ObjetCreatorGuid = user.RowKey };
        Assert.True(await Store.SaveTableDataAsync(chat));
        Assert.True(await Store.SaveTableDataAsync(new ObroLixChatUserDataEntity(user.RowKey, chat.RowKey) { UserKind = "PELTAVIAUser" }));
        Assert.True(await Store.SaveTableDataAsync(new ObroLixChatItemDataEntity(NewGuid(), chat.RowKey) { From = user.RowKey, RegitserationTimeStamp = DateTimeOffset.UtcNow }));
        string stateAfterFriend = null, textAfterFriend = null, textAtCompletion = null;
        WithObjetTab(user, async (shell, page, vm) =>
        {
            var item = await OpenMenu(vm, objet.RowKey);
            await Tap(page, "DoObroLixTransaction");
            var popup = await Popup<ObroLixTransactionManagerPopup>(shell);
            var trade = (ObroLixTransactionManagerViewModel)popup.BindingContext;
            // The friend appears in the popup's list because of the rows MakeFriends stored.
            var row = await Until(() => trade.CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == friend.RowKey));
            row.Command.Execute(row.CommandParam);
            // After the friend is picked, the first Next should reach the DoTransaction step; its
            // text is kept to compare with the last step's.
            await Tap(popup, "Next");
            (stateAfterFriend, textAfterFriend) = (trade.CurrentState, trade.TransferContent);
            await Tap(popup, "Next");
            // The second Next carries out the transfer; the test waits for the popup's
            // CompleteTransaction state.
            await Until(() => trade.CurrentState == "CompleteTransaction" ? "" : null);
            textAtCompletion = trade.TransferContent;
            // The third Next closes the popup; the objet then leaves the user's unfiltered list.
            await Tap(popup, "Next");
            await Until(() => vm.MyObjetItems.Contains(item) ? null : "");
        });

        var transaction = await Store.GetTableDataItemAsync<ObroLixTransactionDataEntity>(e => e.PartitionKey == objet.RowKey);
        // Looked up by row key alone, so the objet is found whichever owner's partition it now
        // sits in.
        var moved = await Store.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == objet.RowKey);
        // What the transfer left of the room; everything found is deleted below, and both lists
        // are expected to be empty.
        var members = await Store.GetTableDataAsync<ObroLixChatUserDataEntity>(e => e.RowKey == chat.RowKey).ToListAsync();
        var messages = await Store.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == chat.RowKey).ToListAsync();
        foreach (var member in members)
            await Store.DeleteTableDataAsync(member);
        foreach (var message in messages)
            await Store.DeleteTableDataAsync(message);
        await Store.DeleteTableDataAsync(chat);
        await Store.DeleteTableDataAsync(transaction);
        await Store.DeleteTableDataAsync(moved);
        await Unfriend(user.RowKey, friend.RowKey);
        await Store.DeleteTableDataAsync(friend);
        await Store.DeleteTableDataAsync(user);

        Assert.Equal("DoTransaction", stateAfterFriend);
        // The step to confirm does not yet say the objet was sent; the finished step does.
        Assert.NotEqual(textAtCompletion, textAfterFriend);
        // The transaction must record the status Transfered, the old owner and the new owner.
        Assert.Equal(("Transfered", user.RowKey, friend.RowKey), (transaction?.Status, transaction?.OwnerGuid, transaction?.TransferedOwnerGuid));
        Assert.Equal(friend.RowKey, moved?.PartitionKey);
        // The room's memberships and messages go with the transfer.
        Assert.Empty(members);
        Assert.Empty(messages);
    }

    /// <summary>
    /// Opens an objet's own page from its menu; the page must show the objet's title in a Label.
    /// </summary>
    [Fact]
    public async Task AnObjetsOwnPage_ShowsItsTitle()
    {
        var user = await NewUser("objet owner");
        // A GUID in the title makes the Label search match only this objet.
        var objet = await NewObjet(user.RowKey, "own page " + NewGuid());
        Label title = null;
        WithObjetTab(user, async (shell, page, vm) =>
        {
            var item = await OpenMenu(vm, objet.RowKey);
            await Tap(page, "GotoRensaTix");
            var opened = await Until(() => shell.CurrentPage as RensaTix.RensaTixObjetMainPage);
            // Polls the opened page's labels until one has exactly the objet's title.
            title = await Until(() => opened.GetVisualTreeDescendants().OfType<Label>().FirstOrDefault(l => l.Text == objet.Title));
        });

        await Store.DeleteTableDataAsync(objet);
        await Store.DeleteTableDataAsync(user);

        Assert.NotNull(title);
    }

    /// <summary>
    /// Picks a friend in the friends popup the robot tab opens; the pick must land in the selection
    /// list.
    /// </summary>
    [Fact]
    public async Task AFriendPickedInTheFriendsList_IsSelected()
    {
        var user = await NewUser("objet owner");
        var friend = await NewUser("friend");
        await MakeFriends(user.RowKey, friend.RowKey);
        List<CollabAXIuserViewModel> picked = null;
        WithTab(user, "//MainTab/RensaTixRobotManager", async (shell, page) =>
        {
            await Tap(page, "GoMyFriends");
            var popup = await Popup<MyRensaTixFriendsManagerPopup>(shell);
            var friends = (RensaTixObjetFriendsManagerViewModel)popup.BindingContext;
            var row = await Until(() => friends.CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == friend.RowKey));
            // A row's own command with its command parameter is a plain tap on that friend.
            row.Command.Execute(row.CommandParam);
            picked = friends.SelectedCollabPELTAVIAUserltemsList;
        });

        await Unfriend(user.RowKey, friend.RowKey);
        await Store.DeleteTableDataAsync(friend);
        await Store.DeleteTableDataAsync(user);

        // Exactly one picked user, named "friend".
        Assert.Equal(["friend"], picked.Select(u => u.UserName));
    }

    /// <summary>
    /// A friend's objet card: it shows its owner and 친구; its long press opens the objet menu; its ⋯ the friend menu, whose
    /// 친구 끊기 sets both friend rows pending, and whose 신고 closes it with the report popup.
    /// </summary>
    [Fact]
    public async Task AFriendsObjetCardsMoreButton_OpensTheFriendMenu_WhoseUnfriendSetsBothRowsPending()
    {
        var user = await NewUser("objet owner");
        var friend = await NewUser("friend");
        var theirs = await NewObjet(friend.RowKey, "friend's objet", "RensaTix");
        await MakeFriends(user.RowKey, friend.RowKey);
        bool objetMenu = false, friendMenu = true;
        (string, string) shown = default;
        WithObjetTab(user, async (shell, page, vm) =>
        {
            var (item, card) = await ObjetCard(page, vm, theirs.RowKey);
            // The card's owner name and status text, as the tab bound them.
            shown = (item.ObjetOwner, item.StatusText);
            var press = card.Behaviors.OfType<CommunityToolkit.Maui.Behaviors.TouchBehavior>().Single();
            // A long press on a friend's card opens the objet menu; the user-item menu must stay
            // hidden.
            press.LongPressCommand.Execute(press.LongPressCommandParameter);
            await Until(() => vm.IsObroLixMenuVisible ? "" : null);
            objetMenu = !vm.IsObroLixUserItemMenuVisible;

            // Tapping the card with its more-menu parameter opens the friend menu, whose
            // PendingFriend sets the friendship back to a request.
            await Tap(card, item.MoreMneuCommandParam);
            await Tap(page, "PendingFriend");
            await Until(() => item.StatusText == "친구요청" ? "" : null);

            // Reopens the friend menu for the report row; once the report page has closed, the
            // friend menu must be hidden too.
            await Tap(card, item.MoreMneuCommandParam);
            await Tap(page, "ReportObroLix");
            var report = await Until(() => shell.Navigation.ModalStack.LastOrDefault());
            await Tap(report, "ExitPage");
            await Until(() => shell.Navigation.ModalStack.Contains(report) ? null : "");
            friendMenu = vm.IsObroLixUserItemMenuVisible;
        });

        // Read before Unfriend deletes the rows.
        var statuses = await FriendStatuses(user.RowKey, friend.RowKey);
        await Unfriend(user.RowKey, friend.RowKey);
        await Store.DeleteTableDataAsync(theirs);
        await Store.DeleteTableDataAsync(friend);
        await Store.DeleteTableDataAsync(user);

        Assert.Equal(("friend", "친구"), shown);
        Assert.True(objetMenu);
        Assert.Equal(["Pending", "Pending"], statuses);
        Assert.False(friendMenu);
    }

    /// <summary>
    /// Friend requests the user received: their objets are listed, and 친구 허가 in the friend menu a tap on the card (or
    /// its ⋯) opens sets both friend rows accepted; the notices it sends name the users.
    /// </summary>
    [Fact]
    public async Task ReceivedFriendRequestsObjets_AreListed_AndAcceptedFromTheCardOrItsMoreMenu()
    {
        // Two requesters, so acceptance is tried once from a tap on the card and once from its
        // more menu.
        var user = await NewUser("objet owner");
        var requesters = new[] { await NewUser("tapped"), await NewUser("more menu") };
        var objets = new List<ObroLixDataEntity>();
        foreach (var requester in requesters)
        {
            objets.Add(await NewObjet(requester.RowKey, "requester's objet", "RensaTix"));
            // The request as 친구 추가 stores it: a row each way, both pending.
            Assert.True(await Store.SaveTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(user.RowKey, requester.RowKey) { Ack = "Allow", Status = "Pending" }));
            Assert.True(await Store.SaveTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(requester.RowKey, user.RowKey) { Ack = "Request", Status = "Pending" }));
        }
        WithObjetTab(user, async (shell, page, vm) =>
        {
            for (var i = 0; i < 2; i++)
            {
                var (item, card) = await ObjetCard(page, vm, objets[i].RowKey);
                // Index 0 taps the card itself and index 1 its more button; AllowFriend must work
                // from both menus.
                await Tap(card, i == 0 ? item.CommandParam : item.MoreMneuCommandParam);
                await Tap(page, "AllowFriend");
                await Until(() => item.StatusText == "친구" ? "" : null);
            }
            // Polls up to 100 times at 100 ms until the user has sent four messages: two
            // acceptances, each with a received copy and a sent copy.
            for (var n = 0; n < 100 && await Store.GetTableDataAsync<PELTAVIAMessageDataItemEntity>(e => e.Sender == user.RowKey).CountAsync() < 4; n++)
                await Task.Delay(100);
        });

        var statuses = new List<string>();
        // Each acceptance's notice, naming the users: the requester receives it once; the accepter keeps the sent copy.
        var notices = new List<string>();
        await foreach (var message in Store.GetTableDataAsync<PELTAVIAMessageDataItemEntity>(e => e.Sender == user.RowKey))
        {
            // Labels each notice by its receiver: "accepter" for the user's own sent copy,
            // "requester" for a requester's, and "other" for anyone else; each message is deleted
            // once read.
            notices.Add($"{(message.Receiver == user.RowKey ? "accepter" : requesters.Any(r => r.RowKey == message.Receiver) ? "requester" : "other")} {message.Status}: {message.Content}");
            await Store.DeleteTableDataAsync(message);
        }
        for (var i = 0; i < 2; i++)
        {
            // Four statuses in all, both directions for each requester.
            statuses.AddRange(await FriendStatuses(user.RowKey, requesters[i].RowKey));
            await Unfriend(user.RowKey, requesters[i].RowKey);
            await Store.DeleteTableDataAsync(objets[i]);
            await Store.DeleteTableDataAsync(requesters[i]);
        }
        await Store.DeleteTableDataAsync(user);

        Assert.Equal(["Accepted", "Accepted", "Accepted", "Accepted"], statuses);
        Assert.Equal(
        [
            "accepter Sent: objet owner님이 more menu님을 오브제 친구로 허가했습니다.", "accepter Sent: objet owner님이 tapped님을 오브제 친구로 허가했습니다.",
            "requester Received: more menu님을 오브제 친구로 허가했습니다.", "requester Received: tapped님을 오브제 친구로 허가했습니다.",
        ], notices.Order());
    }

    /// <summary>
    /// A signs out and B signs in on the same phone: B's objet tab shows B's objet as B's and A's as a friend's, whose tap
    /// offers 친구 허가 for A's pending request; B's messages tab holds none of A's messages, and the posting popup's story
    /// picker lists none of A's stories, not even before its load.
    /// </summary>
    [Fact]
    public async Task AfterASignOut_TheNextUsersObjetTabMessagesAndStoryPickerAreTheirOwn()
    {
        // Both users sign in on the same host in turn, so the second start reuses the first user's
        // saved app folder.
        var users = new[] { await NewUser("user a"), await NewUser("user b") };
        var (a, b) = (users[0], users[1]);
        var objets = new[] { await NewObjet(a.RowKey, "a's objet", "RensaTix"), await NewObjet(b.RowKey, "b's objet", "RensaTix") };
        // A's request to B, as 친구 추가 stores it.
        Assert.True(await Store.SaveTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(b.RowKey, a.RowKey) { Ack = "Allow", Status = "Pending" }));
        Assert.True(await Store.SaveTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(a.RowKey, b.RowKey) { Ack = "Request", Status = "Pending" }));
        // One message per user, addressed to that user only, so the inbox shows which user's
        // messages it holds.
        var messages = users.Select(u => new PELTAVIAMessageDataItemEntity(NewGuid(), "UserMessage")
            { SenderKind = "PELTAVIAUser", Sender = "System", ReceiverKind = "PELTAVIAUser", Receiver = u.RowKey, Status = "Received", Title = "to " + u.UserName, Content = "<p>hi</p>" }).ToArray();
        // One story per user, stored under that user's key, for the posting popup's story picker.
        var stories = users.Select(u => new SelviMexDataEntity(NewGuid(), u.RowKey) { TitleText = u.UserName + "'s story", BookKind = "Story", MDXKind = "Story" }).ToArray();
        for (var i = 0; i < 2; i++)
        {
            Assert.True(await Store.SaveTableDataAsync(messages[i]));
            Assert.True(await Store.SaveSelviMexDataEntityAsync(stories[i]));
        }
        var host = NewHost();
        PELTAVIAMessageManagerViewModel inbox = null;
        (string, string, string)[] cards = null;
        // otherMessage is overwritten on each round, so B's round decides it; otherStory only
        // accumulates across rounds.
        bool otherMessage = true, otherStory = false;
        var signedIn = GlobalParameters.Instance.UserEntity;
        try
        {
            Run(host, async shell =>
            {
                // other is the index of the other user. For A (other = 1) the own objet is
                // objets[0]; for B (other = 0) it is objets[1].
                foreach (var (user, other) in new[] { (a, 1), (b, 0) })
                {
                    var vm = await OpenTabSignedIn<ObroLixMainPageViewModel>(shell, user, "//MainTab/ObroLixCollection");
                    var own = objets[1 - other].RowKey;
                    // Waits until the own objet is listed as MyObjet and the other user's as
                    // FriendsObjet, and keeps the pair in that order.
                    var listed = await Until(() => vm.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == own && i.Kind == "MyObjet") is { } mine
                        && vm.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == objets[other].RowKey && i.Kind == "FriendsObjet") is { } friends ? new[] { mine, friends } : null);
                    await shell.GoToAsync("//PELTAVIAMessage");
                    inbox = (PELTAVIAMessageManagerViewModel)AppChattingTests.Shown(shell).BindingContext;
                    await Until(() => inbox.PELTAVIAMessageList.FirstOrDefault(m => m.Guid == messages[1 - other].RowKey));
                    // The own message has arrived by now, so a missing message of the other user's
                    // is not just a load still under way.
                    otherMessage = inbox.PELTAVIAMessageList.Any(m => m.Guid == messages[other].RowKey);
                    // The story picker of the feed's posting popup: the other user's story is never listed.
                    await shell.GoToAsync("//MainTab/ObroLixFeed");
                    await Tap(AppChattingTests.Shown(shell), "PostPublicSocialFeed");
                    var editor = await Popup<SelviMexObjetSocialContentEditorPopup>(shell);
                    await Tap(editor, "AddSocialSelviMexData");
                    var selector = await Popup<SelviMexItemSelector>(shell);
                    var picker = (SelviMexSelectorViewModel)selector.BindingContext;
                    await Until(() =>
                    {
                        // Checked on every poll, so the other user's story counts even if it shows
                        // only before the picker's load finishes.
                        otherStory |= picker.FilteredContentltems.Any(c => c.Guid == stories[other].RowKey);
                        // The poll ends once the own story is listed and the picker is no longer
                        // busy.
                        return picker.FilteredContentltems.Any(c => c.Guid == stories[1 - other].RowKey) && !picker.IsBusy ? "" : null;
                    });
                    await Tap(selector, "ExitPage");
                    await Tap(editor, "ExitPage");
                    await AppFeedTests.Closed(shell);
                    // A signs out from the My page and confirms; the next round signs B in on the
                    // same host.
                    if (user == a)
                    {
                        await shell.GoToAsync("//MyData");
                        await Tap(await Until(() => shell.CurrentPage as MyPage), "LogOut");
                        await host.Dialogs.Answer("예");
                        continue;
                    }
                    // Captured in B's round as guid, owner name and status: B's own objet first,
                    // then A's.
                    cards = listed.Select(i => (i.Guid, i.ObjetOwner, i.StatusText)).ToArray();
                    await shell.GoToAsync("//MainTab/ObroLixCollection");
                    var (item, card) = await ObjetCard(AppChattingTests.Shown(shell), vm, objets[0].RowKey);
                    // Tapped, A's card opens the friend menu offering 친구 허가.
                    await Tap(card, item.CommandParam);
                    await Until(() => vm.IsObroLixUserItemMenuVisible && vm.CanMakeFriend ? "" : null);
                }
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            // inbox holds the last round's message view model; its non-public StopPeriodicWork is
            // invoked through reflection. The ! makes a missing method throw here.
            if (inbox != null)
                typeof(PELTAVIAMessageManagerViewModel).GetMethod("StopPeriodicWork", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic)!.Invoke(inbox, null);
            for (var i = 0; i < 2; i++)
            {
                await Store.DeleteTableDataAsync(messages[i]);
                await Store.DeleteTableDataAsync(stories[i]);
                await Store.DeleteTableDataAsync(objets[i]);
                // Removes any feed rows stored under either user's key.
                await foreach (var row in Store.GetTableDataAsync<AXIOSMFeedItemDataEntity>(e => e.PartitionKey == users[i].RowKey))
                    await Store.DeleteTableDataAsync(row);
            }
            await Unfriend(a.RowKey, b.RowKey);
            await Store.DeleteTableDataAsync(a);
            await Store.DeleteTableDataAsync(b);
        }

        // B's own objet has no status text, and A's shows the pending request text.
        Assert.Equal([(objets[1].RowKey, "user b", null), (objets[0].RowKey, "user a", "친구요청")], cards);
        Assert.False(otherMessage);
        Assert.False(otherStory);
    }

    /// <summary>
    /// The search popup: 선택 with nothing picked ends the tab's command cleanly; its keypad finds an objet by its code,
    /// and 선택 on the tapped result lists it as linked.
    /// </summary>
    [Fact]
    public async Task TheSearchPopupsKeypad_FindsAnObjetWhichSelectLists_AndSelectWithNothingPickedDoesNotFail()
    {
        var user = await NewUser("objet owner");
        var theirs = await NewObjet(NewGuid(), "searched objet");
        ObroLixViewModel listed = null;
        WithObjetTab(user, async (shell, page, vm) =>
        {
            await Tap(page, "Search");
            // The tab's NavigateCommand task is taken right after the tap; awaiting it after Save
            // rethrows anything the command threw.
            var search = vm.NavigateCommand.ExecutionTask;
            await Tap(await Popup<ObroLixSearchManagerPopup>(shell), "Save");
            await search;

            await Tap(page, "Search");
            var popup = await Popup<ObroLixSearchManagerPopup>(shell);
            await Tap(popup, "QueryObjetIndex");
            await TypeOnKeypad(shell, theirs.ObroLixCode);
            // The first result; the code is unique, so it can only be the searched objet.
            var result = await Until(() => ((ObroLixSearchManagerViewModel)popup.BindingContext).ObroLixSearchResultItems.FirstOrDefault());
            var card = (View)popup.GetVisualTreeDescendants().OfType<CollectionView>().Single().ItemTemplate.CreateContent();
            card.BindingContext = result;
            // Taps the result through a card built from the popup's template, which selects it
            // before Save links it.
            await Tap(card, result.CommandParam);
            await Tap(popup, "Save");
            listed = await Until(() => vm.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == theirs.RowKey));
        });

        await DeleteLinks(user.RowKey);
        await Store.DeleteTableDataAsync(theirs);
        await Store.DeleteTableDataAsync(user);

        // Linked through search, the objet lists with the same kind as one registered by code.
        Assert.Equal("LinkedObjet", listed.Kind);
    }

    /// <summary>
    /// The search popup's result card, found by the keypad: a found objet's shows its description, date, owner (name and
    /// picture) and kind; a found story's, from the story tab, its date.
    /// </summary>
    [Fact]
    public async Task TheSearchPopupsResultCard_ShowsTheObjetsDescriptionDateOwnerAndKind_AndTheStorysDate()
    {
        var user = await NewUser("objet owner");
        var owner = await NewUser("their owner");
        // The owner's thumbnail blob exists, so the result has an owner image to show.
        owner.UserPhotoThumbnail = NewGuid() + ".png";
        Assert.True(await Store.UploadStringToContainerAsync("x", owner.UserPhotoThumbnail, ObroLixServiceManager.RensatixDataContainer));
        Assert.True(await Store.SaveTableDataAsync(owner));
        // The kind MemberObjet; the card is expected to show it with its own label.
        var theirs = new ObroLixDataEntity(NewGuid(), owner.RowKey) { Title = "searched objet", Description = "its description", Kind = "MemberObjet", ObroLixCode = NewCode(), RegitserationTimeStamp = DateTimeOffset.UtcNow };
        Assert.True(await Store.SaveObroLixDataEntityAsync(theirs));
        var story = new SelviMexDataEntity(NewGuid(), owner.RowKey) { TitleText = "searched story", ObroLixCode = NewCode(), AccessLevel = "PublicShareAuth", DocumentCreationTimeStamp = DateTimeOffset.UtcNow };
        Assert.True(await Store.SaveSelviMexDataEntityAsync(story));
        var found = new List<(ObroLixViewModel Item, View Card)>();
        WithObjetTab(user, async (shell, page, vm) =>
        {
            // The same popup opened from two tabs, each searching by its own item's code.
            foreach (var (route, code) in new[] { ("//MainTab/ObroLixCollection", theirs.ObroLixCode), ("//MainTab/SelviMex", story.ObroLixCode) })
            {
                await shell.GoToAsync(route);
                await Tap(shell.CurrentPage, "Search");
                var popup = await Popup<ObroLixSearchManagerPopup>(shell);
                await Tap(popup, "QueryObjetIndex");
                await TypeOnKeypad(shell, code);
                var result = await Until(() => ((ObroLixSearchManagerViewModel)popup.BindingContext).ObroLixSearchResultItems.FirstOrDefault());
                var card = (View)popup.GetVisualTreeDescendants().OfType<CollectionView>().Single().ItemTemplate.CreateContent();
                card.BindingContext = result;
                found.Add((result, card));
                await Tap(popup, "ExitPage");
                // The popup must be gone before the next tab opens its own.
                await Until(() => shell.Navigation.ModalStack.Count == 0 ? "" : null);
            }
        });

        await Store.DeleteTableDataAsync(story);
        await Store.DeleteTableDataAsync(theirs);
        await Store.DeleteTableDataAsync(owner);
        await Store.DeleteTableDataAsync(user);

        // A label's spans when it has formatted text, otherwise its plain text, so texts split
        // across spans are matched too.
        HashSet<string> Texts(View card) => card.GetVisualTreeDescendants().OfType<Label>().SelectMany(l => l.FormattedText?.Spans.Select(s => s.Text) ?? [l.Text]).ToHashSet();
        var (objet, objetCard) = found[0];
        Assert.Subset(Texts(objetCard), new HashSet<string> { "its description", objet.Date, "their owner", "멥버오브제" });
        Assert.NotNull(objet.ObjetOwnerTImage);
        // The card's Image must be bound to the same source object the result item exposes.
        Assert.Contains(objetCard.GetVisualTreeDescendants().OfType<Image>(), i => i.Source == objet.ObjetOwnerTImage);
        // The story card shows its creation time in the app's EasyFormat form.
        Assert.Contains(DateTimeFormat.EasyFormat(story.DocumentCreationTimeStamp, DateTimeKind.Utc), Texts(found[1].Card));
    }

    /// <summary>
    /// The QR an objet's code badge shows, read by the search popup's QR entry, finds the objet; read by another
    /// user's QR 연결 in the tab's menu, it makes the two friends and lists the objet.
    /// </summary>
    [Fact]
    public async Task AnObjetsBadgeQR_ScannedInTheSearchPopup_FindsIt_AndInAnotherUsersQRConnect_MakesThemFriends()
    {
        var user = await NewUser("objet owner");
        var other = await NewUser("QR reader");
        var objet = await NewObjet(user.RowKey, "badge objet", "RensaTix");
        ObroLixViewModel found = null;
        string qr = null;
        WithObjetTab(user, async (shell, page, vm) =>
        {
            var (item, card) = await ObjetCard(page, vm, objet.RowKey);
            await Tap(card, item.ObroLixCodeMneuCommandParam);
            await Tap(page, "ShowObroLixCode");
            var badge = await Popup<RensaTix.ObroLixSharingPopup>(shell);
            // Waits until the generator's value is a string containing the objet's code, and keeps
            // that value for both scans.
            qr = await Until(() => badge.GetVisualTreeDescendants().OfType<Syncfusion.Maui.Barcode.SfBarcodeGenerator>().Single().Value is string v && v.Contains(objet.ObroLixCode) ? v : null);
            await Tap(badge, "ExitPage");
            await Until(() => shell.Navigation.ModalStack.Count == 0 ? "" : null);

            await Tap(page, "Search");
            var popup = await Popup<ObroLixSearchManagerPopup>(shell);
            await Tap(popup, "ScanObroLix");
            var reader = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as QRCodeReader);
            reader.QRCode = qr; // what its camera reads
            // Save hands the set code to the search popup as a scan result.
            await Tap(reader, "Save");
            found = await Until(() => ((ObroLixSearchManagerViewModel)popup.BindingContext).ObroLixSearchResultItems.FirstOrDefault());
        });
        WithObjetTab(other, async (shell, page, vm) =>
        {
            await Tap(page, "GoMenu");
            // The second user connects from the tab's menu sheet with the same QR value.
            await Tap(page, "ConnectFromQR");
            var reader = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as QRCodeReader);
            reader.QRCode = qr;
            await Tap(reader, "Save");
            // Waits until the badge's objet is listed in the second user's tab.
            await Until(() => vm.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == objet.RowKey));
        });

        var rows = await FriendStatuses(user.RowKey, other.RowKey);
        await Unfriend(user.RowKey, other.RowKey);
        await Store.DeleteTableDataAsync(objet);
        await Store.DeleteTableDataAsync(other);
        await Store.DeleteTableDataAsync(user);

        Assert.Equal(objet.RowKey, found.Guid);
        // Both directions of the friendship, owner first, must be stored as Accepted.
        Assert.Equal(["Accepted", "Accepted"], rows);
    }

    /// <summary>
    /// Each row of the 메뉴 sheet closes the sheet (it is gone once what the row opened is closed); the QR reader closed
    /// without a code: the tab's command ends, so its buttons work again (the keypad opens).
    /// </summary>
    [Fact]
    public async Task AfterTheQRReaderIsClosed_TheTabsButtonsWork()
    {
        var user = await NewUser("objet owner");
        var sheetLeftOpen = new List<string>();
        WithObjetTab(user, async (shell, page, vm) =>
        {
            // Each menu-sheet row, paired with the exit command of the page it opens; the chat
            // panel's is named Exit rather than ExitPage.
            foreach (var (row, exit) in new[] { ("SelectReadingObroLixPanel", "ExitPage"), ("SelectObroLixChatPanel", "Exit"), ("RegisterRensaTixFriend", "ExitPage"), ("ConnectFromQR", "ExitPage") })
            {
                await Tap(page, "GoMenu");
                await Tap(page, row);
                var opened = await Until(() => shell.Navigation.ModalStack.LastOrDefault());
                await Tap(opened, exit);
                // Once the opened page is off the modal stack, the sheet must no longer be
                // visible; any row that leaves it open is collected.
                await Until(() => shell.Navigation.ModalStack.Contains(opened) ? null : "");
                if (vm.IsSheetObroLixSelectorMenuVisible)
                    sheetLeftOpen.Add(row);
            }
            // After the QR reader has closed with no code, the keypad opening here shows that the
            // tab's command has ended and its buttons respond again.
            await Tap(page, "QueryObjetIndex");
            await Tap(await Popup<NumberInputModeManager>(shell), "ExitInputMode");
        });

        await Store.DeleteTableDataAsync(user);

        Assert.Empty(sheetLeftOpen);
    }

    /// <summary>The code menu an objet's code badge opens closes with the code popup it shows.</summary>
    [Fact]
    public async Task TheCodeMenu_ClosesWithItsCodePopup()
    {
        var user = await NewUser("objet owner");
        var objet = await NewObjet(user.RowKey, "code menu objet");
        bool codeMenuOpen = true;
        WithObjetTab(user, async (shell, page, vm) =>
        {
            var (item, card) = await ObjetCard(page, vm, objet.RowKey);
            await Tap(card, item.ObroLixCodeMneuCommandParam);
            await Tap(page, "ShowObroLixCode");
            await Tap(await Popup<RensaTix.ObroLixSharingPopup>(shell), "ExitPage");
            await Until(() => shell.Navigation.ModalStack.Count == 0 ? "" : null);
            // Read once the modal stack is empty, after the popup has fully closed.
            codeMenuOpen = vm.IsObroLixCodeMenuVisible;
        });

        await Store.DeleteTableDataAsync(objet);
        await Store.DeleteTableDataAsync(user);

        Assert.False(codeMenuOpen);
    }

    /// <summary>
    /// A friend request accepted in the friends manager the robot tab opens: the accepter's list shows the
    /// requester as a friend, and the requester's list shows the accepter as one.
    /// </summary>
    [Fact]
    public async Task AFriendRequestAcceptedInTheFriendsManager_ShowsBothAsFriends()
    {
        var requester = await NewUser("requester");
        var accepter = await NewUser("accepter");
        // The request as the objet tab stores it: a row each way, both pending.
        Assert.True(await Store.SaveTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(accepter.RowKey, requester.RowKey) { Ack = "Allow", Status = "Pending" }));
        Assert.True(await Store.SaveTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(requester.RowKey, accepter.RowKey) { Ack = "Request", Status = "Pending" }));
        string accepted = null, shown = null;
        WithTab(accepter, "//MainTab/RensaTixRobotManager", async (shell, page) =>
        {
            await Tap(page, "GoMyFriends");
            var popup = await Popup<MyRensaTixFriendsManagerPopup>(shell);
            var friends = (RensaTixObjetFriendsManagerViewModel)popup.BindingContext;
            // Switches the list to its PendingFriend view so the request is listed.
            friends.SelectedFriendViewModel = friends.FriendsViewModeList.First(c => c.Key == "PendingFriend");
            var row = await Until(() => friends.CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == requester.RowKey));
            // The long-press parameter opens the friend's row menu, which holds AllowFriend.
            row.Command.Execute(row.LongPressCommandParam);
            await Tap(popup, "AllowFriend");
            accepted = await Until(() => row.StatusText == "친구" ? row.StatusText : null);
        });
        // A new start signed in as the requester; the friend list it loads must show the accepter
        // as a friend.
        WithTab(requester, "//MainTab/RensaTixRobotManager", async (shell, page) =>
        {
            await Tap(page, "GoMyFriends");
            var friends = (RensaTixObjetFriendsManagerViewModel)(await Popup<MyRensaTixFriendsManagerPopup>(shell)).BindingContext;
            shown = (await Until(() => friends.CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == accepter.RowKey))).StatusText;
        });

        await Unfriend(requester.RowKey, accepter.RowKey);
        await Store.DeleteTableDataAsync(requester);
        await Store.DeleteTableDataAsync(accepter);

        Assert.Equal(("친구", "친구"), (accepted, shown));
    }

    /// <summary>
    /// 친구 거절 in a friend's menu in the friends manager the robot tab opens: the friend leaves the list, and the
    /// list opened again under 전체 does not hold them; neither friend row is left.
    /// </summary>
    [Fact]
    public async Task AFriendRejectedInTheFriendsManager_IsNotListedAgain()
    {
        var user = await NewUser("rejecter");
        var friend = await NewUser("rejected friend");
        await MakeFriends(user.RowKey, friend.RowKey);
        bool listedAgain = true;
        WithTab(user, "//MainTab/RensaTixRobotManager", async (shell, page) =>
        {
            await Tap(page, "GoMyFriends");
            var popup = await Popup<MyRensaTixFriendsManagerPopup>(shell);
            var friends = (RensaTixObjetFriendsManagerViewModel)popup.BindingContext;
            var row = await Until(() => friends.CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == friend.RowKey));
            row.Command.Execute(row.LongPressCommandParam);
            await Tap(popup, "RejectFriend");
            await Until(() => friends.CollabPELTAVIAUserltems.Contains(row) ? null : "");

            // Attached before the filter changes, so the end of the reload is not missed;
            // completes the first time IsBusy turns false.
            var reloaded = new TaskCompletionSource();
            friends.PropertyChanged += (_, e) => { if (e.PropertyName == nameof(friends.IsBusy) && !friends.IsBusy) reloaded.TrySetResult(); };
            friends.SelectedFriendViewModel = friends.FriendsViewModeList.First(c => c.Key == "All");
            // WaitAsync throws TimeoutException if the reload has not ended within 15 seconds.
            await reloaded.Task.WaitAsync(TimeSpan.FromSeconds(15));
            listedAgain = friends.CollabPELTAVIAUserltems.Any(u => u.Guid == friend.RowKey);
        });

        var statuses = await FriendStatuses(user.RowKey, friend.RowKey);
        await Unfriend(user.RowKey, friend.RowKey);
        await Store.DeleteTableDataAsync(friend);
        await Store.DeleteTableDataAsync(user);

        Assert.False(listedAgain);
        // Both rows missing, so both lookups return null.
        Assert.Equal([null, null], statuses);
    }

    /// <summary>차단 in a friend's objet menu, confirmed and its alert closed: the tab's reload no longer lists the friend's objet.</summary>
    [Fact]
    public async Task BlockingAFriendFromTheirObjetsMenu_TakesTheirObjetOffTheList()
    {
        var user = await NewUser("blocker");
        var friend = await NewUser("blocked friend");
        var theirs = await NewObjet(friend.RowKey, "blocked friend's objet", "RensaTix");
        await MakeFriends(user.RowKey, friend.RowKey);
        bool listed = true;
        var host = NewHost();
        WithObjetTab(user, async (shell, page, vm) =>
        {
            var press = (await ObjetCard(page, vm, theirs.RowKey)).Card.Behaviors.OfType<CommunityToolkit.Maui.Behaviors.TouchBehavior>().Single();
            press.LongPressCommand.Execute(press.LongPressCommandParameter);
            // ProfileClose is the blocking row of the menu the long press opened; the two answers
            // confirm it and then close the alert.
            await Tap(page, "ProfileClose");
            await host.Dialogs.Answer("차단하기");
            await host.Dialogs.Answer("확인");
            // Read as soon as the alert closes, without polling.
            listed = vm.FilteredMyObjetItems.Any(i => i.Guid == theirs.RowKey);
        }, host);

        await Unfriend(user.RowKey, friend.RowKey);
        await Store.DeleteTableDataAsync(theirs);
        await Store.DeleteTableDataAsync(friend);
        await Store.DeleteTableDataAsync(user);

        Assert.False(listed);
    }
}
