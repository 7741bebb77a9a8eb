using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using RensaTix.AgentService;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.PELTAVIATalk;
using RensaTix.Views.SelviMex;
using RensaTix.Views.UserManagement;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The app's jobs that call its backend agent web API (its stand-in, stubs/RensaTix.AgentService, on the storage
/// emulator and the in-process Web PubSub hub), each through the app's own call in the running app: no robot answer to a
/// text in a room between two users, the My page editor's phone and ID changes with the texted and mailed codes, index codes
/// made for stories from the story tab.
/// </summary>
public class AgentTests
{
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    static readonly ObroLixServiceManager Storage = ObroLixServiceManager.Instance;

    /// <summary>Runs the app in a new folder (its saved preferences first set) and puts the signed-in user back after.</summary>
    static void RunApp(Func<HostPlatform, Shell, Task> script, params (string Key, string Value)[] preferences)
    {
        var folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "rensatix-agent-" + Guid.NewGuid().ToString("N"))).FullName;
        foreach (var (key, value) in preferences)
            new HostPreferences(folder).Set(key, value);
        var signedIn = GlobalParameters.Instance.UserEntity;
        var host = new HostPlatform(folder);
        try { Run(host, shell => script(host, shell)); }
        finally { GlobalParameters.Instance.UserEntity = signedIn; }
    }

    /// <summary>
    /// A text in an objet room between two users, typed in the room opened from the robot tab, gets no robot answer:
    /// only the assistant's own chat is addressed to the robot (RobotTests: a question there is answered).
    /// </summary>
    [Fact]
    public async Task ATextInARoomBetweenTwoUsers_GetsNoRobotAnswer()
    {
        var owner = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "owner" };
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "asking", ObroLixCode = "AGENT-" + NewGuid() };
        var objet = new ObroLixDataEntity(NewGuid(), owner.RowKey) { Kind = "TObjet", Title = "robot room" };
        var chat = new ObroLixChatDataEntity(NewGuid(), objet.RowKey) { ObjetKind = "ObroLix", ObjetCreatorGuid = owner.RowKey };
        Assert.True(await Storage.SaveTableDataAsync(owner));
        Assert.True(await Storage.SaveTableDataAsync(user));
        Assert.True(await Storage.SaveTableDataAsync(objet));
        Assert.True(await Storage.SaveTableDataAsync(chat));
        foreach (var member in new[] { owner, user })
            Assert.True(await Storage.SaveTableDataAsync(new ObroLixChatUserDataEntity(member.RowKey, chat.RowKey) { UserKind = "PELTAVIAUser", RegisterationDate = DateTimeOffset.UtcNow.AddMinutes(-5) }));
        RensaTixChatViewModel page = null;
        List<ObroLixChatItemDataEntity> rows;
        try
        {
            RunApp(async (host, shell) =>
            {
                var tab = shell.Items.OfType<TabBar>().SelectMany(t => t.Items).Single(s => s.CurrentItem.Route == "RensaTixRobotManager");
                var robot = (RensaTixRobotManagerViewModel)((IShellContentController)tab.CurrentItem).GetOrCreateContent().BindingContext;
                var room = await Until(() => robot.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == chat.RowKey));
                room.Command.Execute(room.CommandParam);
                await Until(() => shell.CurrentState?.Location.OriginalString == "//Chat." + objet.RowKey ? "" : null);
                page = (RensaTixChatViewModel)((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent().BindingContext;
                await Until(() => page.IsBusy || page.TitleText == null ? null : "");
                await Task.Delay(2000); // the page's first load of the room

                page.ChatMessageText = "how are you today";
                await Tap(shell.CurrentPage, "SendMessage");
                await Until(() => page.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("DIR") == "UToO"));
                await Task.Delay(3000); // well past the pause after which the robot answers a question
            }, ("IsSilentSignIn", "True"), ("LastSignInObroLixCode", user.ObroLixCode));
            rows = await Storage.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == chat.RowKey).ToListAsync();
        }
        finally
        {
            foreach (var member in new[] { owner, user })
                await Storage.DeletePELTAVIAPlatformUserSignInItemEntityAsync(member);
        }

        Assert.Equal(user.RowKey, Assert.Single(rows).From);
        Assert.DoesNotContain(page.TalkDataItemViewList, e => e.Data?.GetString("DIR") == "OToU");
    }

    [Fact]
    public async Task AnIdAndAPhoneChange_TakeTheCodesMailedToTheNewAddressAndTextedToTheNewNumber()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "phone owner", UserPhoneNumberID = "01000000000" };
        var phone = "010" + Random.Shared.Next(10000000, 99999999);
        var mail = $"id-{Guid.NewGuid():N}@mail.example";
        Assert.True(await Storage.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        HostDialog done = null, changed = null;
        PELTAVIAPlatformUserSignInItemEntity stored;
        try
        {
            RunApp(async (host, shell) =>
            {
                await OpenTabSignedIn<MyPageViewModel>(shell, user, "//MyData");
                await Tap(shell.CurrentPage, "EditUserInfo");
                var page = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as UserInfoEditorPage);
                var editor = (UserInfoEditorPageViewModel)page.BindingContext;
                editor.UserMobilephoneText = phone;
                editor.NavigateCommand.Execute("ChangeMobilePhone"); // its button's row is hidden in the page
                await host.Dialogs.Answer("예");
                var text = await Until(() => AgentServer.LastText(phone));
                editor.UserMobilephoneCertificationKeyText = text[(text.IndexOf('[') + 1)..text.IndexOf(']')];
                await Tap(page, "CheckMobilePhoneNumber");
                done = await host.Dialogs.Answer("확인");

                // The ID (an e-mail address): the popup mails a code to it when it opens; the code typed in confirms it.
                page.FindByName<Entry>("userIDText").Text = mail;
                await Tap(page, "UpdateUserID");
                var popup = await Popup<CheckEmailPopup>(shell);
                var body = await Until(() => AgentServer.LastMail(mail));
                ((CheckEmailPopupViewModel)popup.BindingContext).VerificationCode = body[(body.IndexOf("<h1>") + 4)..body.IndexOf("</h1>")];
                await Tap(popup, "ConfirmEmail");
                await host.Dialogs.Answer("확인");
                changed = await host.Dialogs.Answer("확인");
            });
            stored = await Storage.GetPELTAVIAPlatformUserSignInItemEntityAsync(user.RowKey);
        }
        finally
        {
            await Storage.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        }

        Assert.Equal("새로운 휴대폰 번호로 변경되었습니다.", done.Message);
        Assert.Equal("새로운 아이디로 변경되었습니다.", changed.Message);
        Assert.Equal((phone, mail, "Confirm"), (stored.UserPhoneNumberID, stored.UserID, stored.UserEmailAddressStatus));
    }

    [Fact]
    public async Task IndexCodesMadeForTwoStoriesInARow_AreBothIssuedByTheAgentAndLinkedToTheStories()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "coder" };
        var books = Enumerable.Range(0, 2).Select(i => new SelviMexDataEntity(NewGuid(), user.RowKey) { TitleText = "coded " + i, BookKind = "Story", MDXKind = "Story", DocumentCreationTimeStamp = DateTimeOffset.UtcNow }).ToList();
        foreach (var book in books)
            Assert.True(await Storage.SaveSelviMexDataEntityAsync(book));
        var fuel = GlobalParameters.Instance.ObroLixFuelDataEntity;
        var stored = new List<SelviMexDataEntity>();
        try
        {
            RunApp(async (host, shell) =>
            {
                var tab = await OpenTabSignedIn<SelviMexManagerViewModel>(shell, user, "//MainTab/SelviMex");
                // A new user's fuel, as the sign-in setup makes it, pays for one code (1000).
                GlobalParameters.Instance.ObroLixFuelDataEntity = new ObroLixFuelDataEntity(user.RowKey, NewGuid()) { Capacity = 1000, CurrentLevel = 1000 };
                var page = (SelviMexManagerPage)shell.CurrentPage;
                foreach (var book in books)
                {
                    // The card's long press selects it and opens the card menu, whose button makes the code.
                    var card = await Until(() => tab.FilteredContentltems.FirstOrDefault(c => c.Guid == book.RowKey));
                    var view = (View)page.GetVisualTreeDescendants().OfType<ItemsView>().First().ItemTemplate.CreateContent();
                    view.BindingContext = card;
                    var touch = view.Behaviors.OfType<TouchBehavior>().Single();
                    async Task MakeCode()
                    {
                        touch.LongPressCommand.Execute(touch.LongPressCommandParameter);
                        await Tap(page, "SaveObroLixPhoto");
                        await host.Dialogs.Answer("예");
                    }
                    await MakeCode();
                    if (book == books[1])
                    {
                        // The second code finds the fuel spent: its popup fills it, and the code is asked for again.
                        var popup = await Popup<RensaTixFuelManagerPopup>(shell);
                        await Tap(popup, "FillObroLixFuel");
                        await Tap(popup, "ExitPage");
                        await MakeCode();
                    }
                    await Until(() => string.IsNullOrEmpty(card.ObroLixCode) ? null : card.ObroLixCode);
                }
            });
            foreach (var book in books)
                stored.Add(await Storage.GetTableDataItemAsync<SelviMexDataEntity>(e => e.PartitionKey == user.RowKey && e.RowKey == book.RowKey));
        }
        finally
        {
            GlobalParameters.Instance.ObroLixFuelDataEntity = fuel;
            foreach (var book in books)
                await Storage.DeleteTableDataAsync(book);
            await foreach (var index in Storage.GetTableDataAsync<ObroLixIndexingDataEntity>(e => e.PartitionKey == user.RowKey))
                await Storage.DeleteTableDataAsync(index);
            await Storage.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
        }

        Assert.All(stored, e => Assert.False(string.IsNullOrEmpty(e.ObroLixCode)));
        Assert.NotEqual(stored[0].ObroLixCode, stored[1].ObroLixCode);
    }
}
