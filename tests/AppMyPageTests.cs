using CommunityToolkit.Maui.Behaviors;
using DravaRen.Data;
using DravaRen.Helpers;
using System.Security.Cryptography;
using System.Text;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.UserManagement;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The My page (route MyData) as the app runs it (the host stand-in, the storage emulator): the signed-in user
/// renames itself through the page's user-info editor; the user table keeps it and the next start shows it.
/// </summary>
public class AppMyPageTests
{
    /// <summary>A password as the user table stores it (Base64 SHA-256).</summary>
    internal static string Hash(string password) => Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(password)));

    /// <summary>Signs in (the saved silent sign-in) and opens the My page as the app's GoUserInfo does.</summary>
    static async Task<MyPageViewModel> OpenMyPage(Shell shell, string rowKey)
    {
        await Until(() => GlobalParameters.Instance.UserEntity?.RowKey == rowKey ? "" : null);
        await shell.GoToAsync("//MyData");
        var page = await Until(() => shell.CurrentPage as MyPage);
        return (MyPageViewModel)page.BindingContext;
    }

    /// <summary>
    /// A user in the user table whose sign-in the app's folder keeps (the next start signs in silently);
    /// the test runs with it, then the user, the folder and the signed-in user are put back.
    /// </summary>
    static async Task WithSavedSignIn(Func<string, PELTAVIAPlatformUserSignInItemEntity, Task> test)
    {
        var folder = Path.Combine(Path.GetTempPath(), "rensatix-mypage-" + Guid.NewGuid().ToString("N"));
        var code = "MYPAGE-" + Guid.NewGuid().ToString("N");
        var user = new PELTAVIAPlatformUserSignInItemEntity(Guid.NewGuid().ToString().ToUpper(), "User")
        {
            ObroLixCode = code, UserName = "before", UserID = code + "@example.com", UserStatus = "Active",
            Password = Hash("current1"), CertificationID = Guid.NewGuid().ToString("N"),
        };
        var signedIn = GlobalParameters.Instance.UserEntity;
        var preferences = new HostPreferences(Directory.CreateDirectory(folder).FullName);
        preferences.Set("IsSilentSignIn", "True");
        preferences.Set("LastSignInObroLixCode", code);
        Assert.True(await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        try
        {
            await test(folder, user);
        }
        finally
        {
            await ObroLixServiceManager.Instance.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
            GlobalParameters.Instance.UserEntity = signedIn;
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public Task RenamingOnTheMyPage_IsSavedToTheUserTableAndShownOnTheNextStart() => WithSavedSignIn(async (folder, user) =>
    {
        string shownFirst = null, shownNext = null;
        Run(new HostPlatform(folder), async shell =>
        {
            var my = await OpenMyPage(shell, user.RowKey);
            shownFirst = await Until(() => my.UserNameText is { Length: > 0 } name ? name : null);
            await Tap(shell.CurrentPage, "EditUserInfo");
            var editor = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as UserInfoEditorPage);
            var form = (UserInfoEditorPageViewModel)editor.BindingContext;
            Assert.Equal("before", ((Entry)editor.FindByName("userNameText")).Text);
            form.UserNameText = "after";
            await Tap(editor, "UpdateName");
            await UntilTrue(async () => (await ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(user.RowKey))?.UserName == "after");
        });

        GlobalParameters.Instance.UserEntity = null;
        Run(new HostPlatform(folder), async shell =>
        {
            var my = await OpenMyPage(shell, user.RowKey);
            shownNext = await Until(() => my.UserNameText is { Length: > 0 } name ? name : null);
        });

        Assert.Equal("before", shownFirst);
        Assert.Equal("after", shownNext);
    });

    /// <summary>
    /// A new password the editor refuses: the editor shows its reason under the new password (the page read it
    /// under a name the view model does not set) and the stored password stays; one of only spaces too (it threw
    /// on the UI thread).
    /// </summary>
    [Theory, InlineData("ab1"), InlineData("      ")]
    public Task AWeakNewPassword_ShowsTheEditorsReasonAndKeepsThePassword(string weak) => WithSavedSignIn(async (folder, user) =>
    {
        string reason = null, expected = null;
        var (stderr, errors) = (Console.Error, new StringWriter());
        Console.SetError(TextWriter.Synchronized(errors));
        try
        {
            Run(new HostPlatform(folder), async shell =>
            {
                await OpenMyPage(shell, user.RowKey);
                await Tap(shell.CurrentPage, "EditUserInfo");
                var editor = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as UserInfoEditorPage);
                var form = (UserInfoEditorPageViewModel)editor.BindingContext;
                form.CurrentPwdText = "current1";
                form.NewPwdText = form.RetryNewPwdText = weak;
                await Tap(editor, "ChangePWD");
                await Task.Yield(); // after what the command's throw posted
                expected = form.PwdErrorMsg;
                reason = ((Label)editor.FindByName("pwdErrorMsg")).Text;
            });
        }
        finally { Console.SetError(stderr); }

        Assert.DoesNotContain("unhandled on the UI thread", errors.ToString());
        Assert.False(string.IsNullOrEmpty(expected));
        Assert.Equal(expected, reason);
        Assert.Equal(user.Password, (await ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(user.RowKey))?.Password);
    });

    /// <summary>
    /// The robot tab's profile opens the My page; through its editor the user changes the password, and the
    /// user table keeps the new one's hash.
    /// </summary>
    [Fact]
    public Task TheRobotTabsProfileOpensTheMyPage_WhereThePasswordChanges() => WithSavedSignIn(async (folder, user) =>
    {
        Run(new HostPlatform(folder), async shell =>
        {
            await Until(() => GlobalParameters.Instance.UserEntity?.RowKey == user.RowKey ? shell.CurrentPage as RensaTixRobotManager : null);
            await Tap(shell.CurrentPage, "GoUserInfo");
            await Tap(await Until(() => shell.CurrentPage as MyPage), "EditUserInfo");
            var editor = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as UserInfoEditorPage);
            var form = (UserInfoEditorPageViewModel)editor.BindingContext;
            form.CurrentPwdText = "current1";
            form.NewPwdText = form.RetryNewPwdText = "newpass2";
            await Tap(editor, "ChangePWD");
            await UntilTrue(async () => (await ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(user.RowKey))?.Password == Hash("newpass2"));
        });
    });

    /// <summary>
    /// An unread message for the user: once signed in, the messages button of the robot tab and of the chat tab shows its count.
    /// </summary>
    [Fact]
    public Task AnUnreadMessage_IsCountedOnTheRobotAndChatTabsMessagesButton() => WithSavedSignIn(async (folder, user) =>
    {
        var message = new PELTAVIAMessageDataItemEntity(Guid.NewGuid().ToString(), "UserMessage")
        {
            SenderKind = "PELTAVIAUser", Sender = "System", ReceiverKind = "PELTAVIAUser", Receiver = user.RowKey, Status = "Received", Title = "unread"
        };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(message));
        static Button Messages(Page page) => page.GetVisualTreeDescendants().OfType<Button>().Single(b => Equals(b.CommandParameter, "GoPELTAVIAMessageBox"));
        try
        {
            Run(new HostPlatform(folder), async shell =>
            {
                var robot = await Until(() => GlobalParameters.Instance.UserEntity?.RowKey == user.RowKey ? shell.CurrentPage as RensaTixRobotManager : null);
                await Until(() => Messages(robot).Text == "1" ? "" : null);
                await shell.GoToAsync("//MainTab/ChattingManager");
                var chat = await Until(() => shell.CurrentPage as ChattingManagerPage);
                await Until(() => Messages(chat).Text == "1" ? "" : null);
            });
        }
        finally { await ObroLixServiceManager.Instance.DeleteTableDataAsync(message); }
    });

    /// <summary>The My page opened from the robot tab's profile goes back to the main tabs by its back button.</summary>
    [Fact]
    public Task TheMyPageOpenedFromTheRobotTab_GoesBackToTheTabs() => WithSavedSignIn(async (folder, user) =>
    {
        string back = null;
        Run(new HostPlatform(folder), async shell =>
        {
            await Until(() => GlobalParameters.Instance.UserEntity?.RowKey == user.RowKey ? shell.CurrentPage as RensaTixRobotManager : null);
            await Tap(shell.CurrentPage, "GoUserInfo");
            await Tap(await Until(() => shell.CurrentPage as MyPage), "ExitPage");
            await Until(() => shell.CurrentPage as RensaTixRobotManager);
            back = shell.CurrentState.Location.OriginalString;
        });

        Assert.Equal("//MainTab/RensaTixRobotManager", back);
    });

    /// <summary>
    /// 회원탈퇴 in the editor: after the user's "예" the agent deletes the user's sign-in row, the shell says the
    /// withdrawal is done and shows the sign-in page (where the deleted ID signs in no more).
    /// </summary>
    [Fact]
    public Task WithdrawingInTheEditor_DeletesTheSignInRowAndShowsTheSignInPage() => WithSavedSignIn(async (folder, user) =>
    {
        string done = null, location = null;
        var host = new HostPlatform(folder);
        Run(host, async shell =>
        {
            await OpenMyPage(shell, user.RowKey);
            await Tap(shell.CurrentPage, "EditUserInfo");
            await Tap(await Until(() => shell.Navigation.ModalStack.LastOrDefault() as UserInfoEditorPage), "MemberShipWithdrawal");
            await host.Dialogs.Answer("예");
            done = (await host.Dialogs.Answer("확인")).Title;
            location = await Until(() => shell.CurrentState.Location.OriginalString is "//RensaTixSignInManager" and var l && shell.Navigation.ModalStack.Count == 0 ? l : null);
        });

        Assert.Equal(("회원탈퇴완료", "//RensaTixSignInManager"), (done, location));
        Assert.Null(await ObroLixServiceManager.Instance.GetPELTAVIAPlatformUserSignInItemEntityAsync(user.RowKey));
    });

    /// <summary>
    /// Settings' 파일함 lists a file the box keeps; the tile's long press selects it and shows the menu, whose
    /// 삭제하기 takes the file off the list and out of the box's saved records.
    /// </summary>
    [Fact]
    public Task TheFileBoxsMenu_DeletesTheLongPressedFile() => WithSavedSignIn(async (folder, user) =>
    {
        string path = null;
        var record = DataItemHelper.BuildDefaultDataItem(Guid.NewGuid().ToString().ToUpper(), "FileItem");
        bool selected = false, menu = false;
        Run(new HostPlatform(folder), async shell =>
        {
            await Until(() => GlobalParameters.Instance.UserEntity?.RowKey == user.RowKey ? shell.CurrentPage as RensaTixRobotManager : null);
            var box = LocalStorageController.Instance;
            path = Path.Combine(box.FileBoxDataPath, "note.txt");
            File.WriteAllText(path, "note");
            foreach (var (key, value) in new[] { ("FilePath", path), ("FileName", "note.txt"), ("FileDate", DateTimeOffset.UtcNow.ToString("O")), ("FileSize", "4") })
                DataItemHelper.SetString(record, key, value);
            box.GetFileBoxDataItem().Items.Insert(0, record);
            box.SaveFileBoxDataItem();

            await Tap(shell.CurrentPage, "GoMenu");
            await Tap(await Until(() => shell.Navigation.ModalStack.LastOrDefault() as RensaTixSettingPage), "OpenFileBox");
            var page = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as FileBoxManager);
            var files = (FileBoxManagerViewModel)page.BindingContext;
            var item = await Until(() => files.FilteredFileBoxItems.FirstOrDefault(i => i.Guid == record.Guid));
            var tile = (View)page.GetVisualTreeDescendants().OfType<ItemsView>().First().ItemTemplate.CreateContent();
            tile.BindingContext = item;
            var touch = tile.Behaviors.OfType<TouchBehavior>().Single();
            touch.LongPressCommand.Execute(touch.LongPressCommandParameter);
            (selected, menu) = (item.IsSelected, files.IsMainMenuVisible);
            await Tap(page, "Delete");
            await Until(() => files.FilteredFileBoxItems.Contains(item) ? null : "");
        });

        Assert.True(selected && menu);
        Assert.DoesNotContain(record, LocalStorageController.Instance.GetFileBoxDataItem().Items);
    });

    static async Task UntilTrue(Func<Task<bool>> done)
    {
        for (var i = 0; i < 200; i++, await Task.Delay(50))
            if (await done())
                return;
        throw new TimeoutException("saved");
    }
}
