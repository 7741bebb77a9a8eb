using System.Windows.Input;
using DravaRen.Helpers;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.ObroLix;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The objet tab (ObroLixMainPage over ObroLixMainPageViewModel) in the running app (the host stand-in, the storage
/// emulator), worked through the controls its screens bind: registering objets, the number keypad, the transfer
/// popup, the objet's own page; and the friends list the robot tab opens (RensaTixObjetFriendsManagerViewModel).
/// </summary>
public class AppObjetTests
{
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();
    static string NewCode() => Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString();
    static ObroLixServiceManager Store => ObroLixServiceManager.Instance;

    /// <summary>A new user, stored as signed up.</summary>
    static async Task<PELTAVIAPlatformUserSignInItemEntity> NewUser(string name)
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = name };
        Assert.True(await Store.SaveTableDataAsync(user));
        return user;
    }

    /// <summary>An objet stored for its owner.</summary>
    static async Task<ObroLixDataEntity> NewObjet(string owner, string title, string kind = null)
    {
        var objet = new ObroLixDataEntity(NewGuid(), owner) { Title = title, ObroLixCode = NewCode(), Kind = kind };
        Assert.True(await Store.SaveObroLixDataEntityAsync(objet));
        return objet;
    }

    /// <summary>The two users are friends (both rows accepted).</summary>
    static async Task MakeFriends(string a, string b)
    {
        Assert.True(await Store.SaveTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(a, b) { Ack = "Request", Status = "Accepted" }));
        Assert.True(await Store.SaveTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(b, a) { Ack = "Allow", Status = "Accepted" }));
    }

    static async Task Unfriend(string a, string b)
    {
        await Store.DeleteTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(a, b));
        await Store.DeleteTableDataAsync(new PELTAVIARensaTixObjetFriendDataEntity(b, a));
    }

    /// <summary>Deletes the user's link rows; those there were.</summary>
    static async Task<List<ObroLixMyCollectionDataEntity?>> DeleteLinks(string user)
    {
        var links = await Store.GetObroLixMyCollectionDataEntityByOwnerGuidAsync(user);
        foreach (var link in links)
            await Store.DeleteTableDataAsync(link);
        return links;
    }

    /// <summary>Opens the listed objet's menu as its more button does; the objet's card.</summary>
    static async Task<ObroLixViewModel> OpenMenu(ObroLixMainPageViewModel vm, string objet)
    {
        var item = await Until(() => vm.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == objet));
        item.Command.Execute(item.LongPressCommandParam);
        await Until(() => vm.IsObroLixMenuVisible ? "" : null);
        return item;
    }

    /// <summary>Starts the app signed in as the user at the tab's route and runs the script with the tab's page.</summary>
    static void WithTab(PELTAVIAPlatformUserSignInItemEntity user, string route, Func<Shell, Page, Task> script, HostPlatform host = null)
    {
        var signedIn = GlobalParameters.Instance.UserEntity;
        try
        {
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

    static HostPlatform NewHost() => new(Path.Combine(Path.GetTempPath(), "rensatix-objet-" + Guid.NewGuid().ToString("N")));

    static void WithObjetTab(PELTAVIAPlatformUserSignInItemEntity user, Func<Shell, Page, ObroLixMainPageViewModel, Task> script, HostPlatform host = null) =>
        WithTab(user, "//MainTab/ObroLixCollection", (shell, page) => script(shell, page, (ObroLixMainPageViewModel)page.BindingContext), host);

    /// <summary>Taps the control in the tree that sends the parameter (a button's or a tap gesture's command), as a tap would.</summary>
    static void Tap(Element root, string param)
    {
        foreach (var view in root.GetVisualTreeDescendants().OfType<View>())
        {
            var type = view.GetType();
            if (type.GetProperties().FirstOrDefault(p => p.Name == "Command")?.GetValue(view) is ICommand command
                && Equals(type.GetProperties().FirstOrDefault(p => p.Name == "CommandParameter")?.GetValue(view), param))
            {
                command.Execute(param);
                return;
            }
            if (view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault(t => Equals(t.CommandParameter, param)) is { } tap)
            {
                tap.Command.Execute(param);
                return;
            }
        }
        throw new InvalidOperationException("no control sends " + param);
    }

    /// <summary>The popup or modal page of the type the app has shown on top.</summary>
    static Task<T> Shown<T>(Shell shell) where T : Element =>
        Until(() => shell.Navigation.ModalStack.LastOrDefault() is { } top ? top as T ?? top.GetVisualTreeDescendants().OfType<T>().FirstOrDefault() : null);

    [Fact]
    public async Task AnObjetRegisteredAndOneRegisteredByAnotherUsersCode_BothListAfterReload()
    {
        var user = await NewUser("objet owner");
        var theirs = await NewObjet(NewGuid(), "their objet");
        var title = "my objet " + NewGuid();
        WithObjetTab(user, async (shell, page, vm) =>
        {
            foreach (var (command, code, name) in new[] { ("AddObroLixCommand", NewCode(), title), ("RegisterObroLixCommand", theirs.ObroLixCode, null) })
            {
                Tap(page, "RegisterObroLix");
                Tap(page, command);
                var register = await Shown<RensaTix.ObroLixRegisterManager>(shell);
                var entries = register.GetVisualTreeDescendants().OfType<Entry>().ToList();
                entries[0].Text = code;
                entries[1].Text = name;
                Tap(register, "Save");
                await Until(() => shell.Navigation.ModalStack.Contains(register) ? null : "");
            }
        });
        List<ObroLixViewModel> listed = null;
        WithObjetTab(user, async (shell, page, vm) =>
            listed = await Until(() => vm.FilteredMyObjetItems.Count >= 2 ? vm.FilteredMyObjetItems.ToList() : null));

        var links = await DeleteLinks(user.RowKey);
        foreach (var objet in await Store.GetObroLixDataEntityByOwnerGuidAsync(user.RowKey))
            await Store.DeleteTableDataAsync(objet);
        await Store.DeleteTableDataAsync(theirs);
        await Store.DeleteTableDataAsync(user);

        Assert.Equal([("their objet", "LinkedObjet"), (title, "MyObjet")], listed.Select(i => (i.TitleText, i.Kind)).OrderBy(i => i.Kind));
    }

    [Fact]
    public async Task RemovingALinkedObjetFromItsMenu_DeletesItsLink()
    {
        var user = await NewUser("objet owner");
        var theirs = await NewObjet(NewGuid(), "their objet");
        Assert.True(await Store.SaveTableDataAsync(new ObroLixMyCollectionDataEntity(Guid.NewGuid().ToString(), user.RowKey) { Kind = "ObroLix", ItemGuid = theirs.RowKey }));
        var host = NewHost();
        WithObjetTab(user, async (shell, page, vm) =>
        {
            var item = await OpenMenu(vm, theirs.RowKey);
            Tap(page, "RemoveObroLix");
            await host.Dialogs.Answer("예");
            await Until(() => vm.MyObjetItems.Contains(item) ? null : "");
        }, host);

        var links = await DeleteLinks(user.RowKey);
        await Store.DeleteTableDataAsync(theirs);
        await Store.DeleteTableDataAsync(user);

        Assert.Empty(links);
    }

    [Fact]
    public async Task AFriendsObjetFoundByTheKeypad_MakesThemFriendsAndListsIt()
    {
        var user = await NewUser("objet owner");
        var friend = await NewUser("friend");
        var theirs = await NewObjet(friend.RowKey, "friend's objet", "RensaTix");
        ObroLixViewModel found = null;
        WithObjetTab(user, async (shell, page, vm) =>
        {
            Tap(page, "QueryObjetIndex");
            var keypad = await Shown<NumberInputModeManager>(shell);
            foreach (var digit in theirs.ObroLixCode)
                Tap(keypad, "KeyPad" + digit);
            Tap(keypad, "SaveKeyPadResult");
            found = await Until(() => vm.FilteredMyObjetItems.FirstOrDefault(i => i.Guid == theirs.RowKey));
        });

        var friendRow = await Store.GetTableDataItemAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == user.RowKey && e.RowKey == friend.RowKey);
        await Unfriend(user.RowKey, friend.RowKey);
        await Store.DeleteTableDataAsync(theirs);
        await Store.DeleteTableDataAsync(friend);
        await Store.DeleteTableDataAsync(user);

        Assert.Equal(("FriendsObjet", "Accepted"), (found.Kind, friendRow?.Status));
    }

    [Fact]
    public async Task AnObjetTransferredToAFriend_StoresTheTransactionAndChangesTheOwner()
    {
        var user = await NewUser("objet owner");
        var friend = await NewUser("friend");
        await MakeFriends(user.RowKey, friend.RowKey);
        var objet = await NewObjet(user.RowKey, "traded objet");
        string stateAfterFriend = null;
        WithObjetTab(user, async (shell, page, vm) =>
        {
            var item = await OpenMenu(vm, objet.RowKey);
            Tap(page, "DoObroLixTransaction");
            var popup = await Shown<ObroLixTransactionManagerPopup>(shell);
            var trade = (ObroLixTransactionManagerViewModel)popup.BindingContext;
            var row = await Until(() => trade.CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == friend.RowKey));
            row.Command.Execute(row.CommandParam);
            Tap(popup, "Next");
            stateAfterFriend = trade.CurrentState;
            Tap(popup, "Next");
            await Until(() => trade.CurrentState == "CompleteTransaction" ? "" : null);
            Tap(popup, "Next");
            await Until(() => vm.MyObjetItems.Contains(item) ? null : "");
        });

        var transaction = await Store.GetTableDataItemAsync<ObroLixTransactionDataEntity>(e => e.PartitionKey == objet.RowKey);
        var moved = await Store.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == objet.RowKey);
        await Store.DeleteTableDataAsync(transaction);
        await Store.DeleteTableDataAsync(moved);
        await Unfriend(user.RowKey, friend.RowKey);
        await Store.DeleteTableDataAsync(friend);
        await Store.DeleteTableDataAsync(user);

        Assert.Equal("DoTransaction", stateAfterFriend);
        Assert.Equal(("Transfered", user.RowKey, friend.RowKey), (transaction?.Status, transaction?.OwnerGuid, transaction?.TransferedOwnerGuid));
        Assert.Equal(friend.RowKey, moved?.PartitionKey);
    }

    [Fact]
    public async Task AnObjetsOwnPage_ShowsItsTitle()
    {
        var user = await NewUser("objet owner");
        var objet = await NewObjet(user.RowKey, "own page " + NewGuid());
        Label title = null;
        WithObjetTab(user, async (shell, page, vm) =>
        {
            var item = await OpenMenu(vm, objet.RowKey);
            Tap(page, "GotoRensaTix");
            var opened = await Until(() => shell.CurrentPage as RensaTix.RensaTixObjetMainPage);
            title = await Until(() => opened.GetVisualTreeDescendants().OfType<Label>().FirstOrDefault(l => l.Text == objet.Title));
        });

        await Store.DeleteTableDataAsync(objet);
        await Store.DeleteTableDataAsync(user);

        Assert.NotNull(title);
    }

    [Fact]
    public async Task AFriendPickedInTheFriendsList_IsSelected()
    {
        var user = await NewUser("objet owner");
        var friend = await NewUser("friend");
        await MakeFriends(user.RowKey, friend.RowKey);
        List<CollabAXIuserViewModel> picked = null;
        WithTab(user, "//MainTab/RensaTixRobotManager", async (shell, page) =>
        {
            Tap(page, "GoMyFriends");
            var popup = await Shown<MyRensaTixFriendsManagerPopup>(shell);
            var friends = (RensaTixObjetFriendsManagerViewModel)popup.BindingContext;
            var row = await Until(() => friends.CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == friend.RowKey));
            row.Command.Execute(row.CommandParam);
            picked = friends.SelectedCollabPELTAVIAUserltemsList;
        });

        await Unfriend(user.RowKey, friend.RowKey);
        await Store.DeleteTableDataAsync(friend);
        await Store.DeleteTableDataAsync(user);

        Assert.Equal(["friend"], picked.Select(u => u.UserName));
    }
}
