using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using Microsoft.Maui.Storage;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The chat tab as the app runs it (the host stand-in, the storage emulator, the in-process Web PubSub hub): a member
/// signed in silently finds the objet's room in the chat tab, enters it by tapping it, and a text another member sends
/// through that member's chat view model is stored in the room and shows in the entered room's chat list.
/// </summary>
public class AppChattingTests
{
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    [Fact]
    public async Task ATextSentInARoom_ShowsInTheRoomAnotherMemberEnteredFromTheChatTab()
    {
        var storage = ObroLixServiceManager.Instance;
        var sender = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "sender", ObroLixCode = "CHAT-" + NewGuid() };
        var reader = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "reader", ObroLixCode = "CHAT-" + NewGuid() };
        var objet = new ObroLixDataEntity(NewGuid(), sender.RowKey) { Kind = "TObjet", Title = "chatting room" };
        var chat = new ObroLixChatDataEntity(NewGuid(), objet.RowKey) { ObjetKind = "ObroLix", ObjetCreatorGuid = sender.RowKey };
        Assert.True(await storage.SaveTableDataAsync(sender));
        Assert.True(await storage.SaveTableDataAsync(reader));
        Assert.True(await storage.SaveTableDataAsync(objet));
        Assert.True(await storage.SaveTableDataAsync(chat));
        foreach (var member in new[] { sender, reader })
            Assert.True(await storage.SaveTableDataAsync(new ObroLixChatUserDataEntity(member.RowKey, chat.RowKey) { UserKind = "PELTAVIAUser", RegisterationDate = DateTimeOffset.UtcNow.AddMinutes(-5) }));

        var signedIn = GlobalParameters.Instance.UserEntity;
        var folder = Path.Combine(Path.GetTempPath(), "rensatix-chatting-" + Guid.NewGuid().ToString("N"));
        var host = new HostPlatform(folder);
        host.InstallServices();
        // The reader's saved sign-in: the start signs in silently.
        Preferences.Default.Set("IsSilentSignIn", "True");
        Preferences.Default.Set("LastSignInObroLixCode", reader.ObroLixCode);

        using var stop = new CancellationTokenSource(TimeSpan.FromSeconds(90));
        Exception failure = null;
        Page entered = null;
        string shown = null;
        host.Dispatcher.Dispatch(async () =>
        {
            try
            {
                var shell = (Shell)host.StartApp().Page;
                var tab = shell.Items.OfType<TabBar>().SelectMany(t => t.Items).Single(s => s.CurrentItem.Route == "ChattingManager");
                var chatting = (ChattingManagerViewModel)((IShellContentController)tab.CurrentItem).GetOrCreateContent().BindingContext;

                // The chat tab lists the room; the reader taps it and is in the room's chat page.
                var row = await Until(() => chatting.ChattingItemViewModelList.FirstOrDefault(e => e.CommandParam == chat.RowKey));
                row.Command.Execute(row.CommandParam);
                // The platform shows the page of the new shell state (and so builds its templated page).
                await Until(() => shell.CurrentState?.Location.OriginalString == "//Chat." + objet.RowKey ? "" : null);
                entered = ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
                Assert.Same(entered, shell.CurrentPage);
                var readerChat = (RensaTixChatViewModel)entered.BindingContext;
                await Until(() => readerChat.IsBusy || !RensaTixWebPubSubManager.Instance.IsGroupConnected(objet.RowKey) ? null : "");
                await Task.Delay(2000);

                // The other member's chat view model of the same room sends a text.
                GlobalParameters.Instance.UserEntity = sender;
                var senderChat = new RensaTixChatViewModel(objet, false);
                await Until(() => senderChat.TitleText == null || senderChat.IsBusy ? null : "");
                await Task.Delay(2000);
                senderChat.ChatMessageText = "hello, reader";
                senderChat.NavigateCommand.Execute("SendMessage");

                var item = await Until(() => readerChat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "hello, reader"));
                shown = item.Data.GetString("From");
                senderChat.Dispose();
            }
            catch (Exception ex) { failure = ex; }
            finally { stop.Cancel(); }
        });
        var ui = new Thread(() => host.Dispatcher.Run(stop.Token));
        ui.Start();
        ui.Join();
        WeakReferenceMessenger.Default.UnregisterAll(host.Window?.Page?.BindingContext);
        GlobalParameters.Instance.UserEntity = signedIn;

        try
        {
            Assert.Null(failure);
            Assert.Equal(sender.RowKey, shown);
            var stored = await storage.GetTableDataAsync<ObroLixChatItemDataEntity>(e => e.PartitionKey == chat.RowKey).ToListAsync();
            Assert.Contains(stored, e => e.From == sender.RowKey && e.JsonData.Contains("hello, reader"));
        }
        finally
        {
            foreach (var user in new[] { sender, reader })
                await storage.DeletePELTAVIAPlatformUserSignInItemEntityAsync(user);
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }
    }
}
