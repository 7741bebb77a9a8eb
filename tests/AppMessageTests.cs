/*
 * Exercises the messages feature against the message table. Each test saves rows under fresh keys,
 * signs in the user under test through GlobalParameters.Instance.UserEntity, drives a
 * PELTAVIAMessageManagerViewModel (built directly or through its page), and asserts on the rows it
 * builds. The tests share process-wide state: the signed-in user, IPlatformApplication.Current,
 * Application.Current, Console output and the TZ variable. Each saves what it changes and restores
 * it in finally, where it also stops the list's periodic work and deletes its rows. UI-bound work
 * runs either on a thread running the host's dispatcher or inside AppHost.Run.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Helpers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.PELTAVIAMessage;
using Syncfusion.Maui.PullToRefresh;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The messages tab: a message written in the editor (PELTAVIAMessageEditorViewModel) is stored in the
/// message table (local storage emulator) and shows up in the receiver's message list
/// (PELTAVIAMessageManagerViewModel) when the list loads; pulling the list down loads it again, a message
/// long-pressed is shared from the menu's 공유하기, and a message deleted from the table leaves it.
/// </summary>
public class AppMessageTests
{
    /// <summary>
    /// Gives IPlatformApplication.Current a value, with an empty service provider and a null
    /// Application, for tests that build view models without installing a host.
    /// </summary>
    sealed class NoPlatform : IPlatformApplication
    {
        public IServiceProvider Services { get; } = new ServiceCollection().BuildServiceProvider();
        public IApplication Application => null!;
    }

    /// <summary>
    /// Upper-case GUID strings serve as row and partition keys, so each run's rows differ from any
    /// other run's and cleanup can find them by key.
    /// </summary>
    static string NewKey() => Guid.NewGuid().ToString().ToUpper();

    /// <summary>
    /// Invokes the non-public StopPeriodicWork by reflection. The name is matched as a string, so
    /// if the method is renamed, GetMethod returns null and the null-forgiving Invoke throws
    /// NullReferenceException.
    /// </summary>
    static void StopListTimer(PELTAVIAMessageManagerViewModel list) =>
        typeof(PELTAVIAMessageManagerViewModel).GetMethod("StopPeriodicWork", BindingFlags.Instance | BindingFlags.NonPublic)!.Invoke(list, null);

    [Fact]
    public async Task MessageSentThroughTheEditorToTwoReceiversWithADoubleTap_ShowsOnceInTheSendersAndEachReceiversListAfterItLoads()
    {
        // ??= keeps a platform that an earlier test installed and sets NoPlatform only when none
        // is set.
        IPlatformApplication.Current ??= new NoPlatform();
        var signedIn = GlobalParameters.Instance.UserEntity;
        var senderKey = NewKey();
        var sender = new PELTAVIAPlatformUserSignInItemEntity { RowKey = senderKey, PartitionKey = senderKey, UserName = "sender", UserID = "id-" + senderKey };
        var receiverKeys = new[] { NewKey(), NewKey() };
        // Saved before sending; each receiver's row later expects SenderName to equal this row's
        // UserName.
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(sender));
        // A long body (more than one table property holds).
        var body = "<p>" + new string('m', 40000) + " &amp; more</p>";
        // Declared outside try so finally can stop whichever list was created last.
        PELTAVIAMessageManagerViewModel list = null;
        try
        {
            GlobalParameters.Instance.UserEntity = sender;
            var editor = new PELTAVIAMessageEditorViewModel { TitleText = "hello", HtmlText = body };
            foreach (var receiverKey in receiverKeys)
                editor.SelectedUsers.Add(new PELTAVIAMessageEditorViewModel.MessageReceiver { Guid = receiverKey, Title = "receiver" });
            // The editor page closes on the view model's "Save" (its token is the view model's hash code).
            var closed = new TaskCompletionSource<string>();
            // A fresh object as the recipient lets UnregisterAll remove exactly this registration
            // without touching others.
            var page = new object();
            // TrySetResult keeps the CommandParam of the first close message and ignores any that
            // follow.
            WeakReferenceMessenger.Default.Register<ViewActionMessage, string>(page, editor.GetHashCode().ToString(), (r, m) => closed.TrySetResult(m.Value.CommandParam));
            // 메시지 보내기 tapped twice at once (a double tap).
            editor.NavigateCommand.Execute("Send");
            editor.NavigateCommand.Execute("Send");
            // WaitAsync bounds the wait at 30 seconds, so a send that never closes the page fails
            // with a TimeoutException instead of hanging.
            Assert.Equal("Save", await closed.Task.WaitAsync(TimeSpan.FromSeconds(30)));
            // A late tap, landing after the send while the page closes, is not sent again.
            editor.NavigateCommand.Execute("Send");
            WeakReferenceMessenger.Default.UnregisterAll(page);

            // The sender's list holds it once, as sent, though it went to two receivers.
            list = new PELTAVIAMessageManagerViewModel();
            // ExecuteAsync with "OnAppearing" returns a task that is awaited until the load ends,
            // so the list can be checked right after.
            await ((IAsyncRelayCommand<string>)list.NavigateCommand).ExecuteAsync("OnAppearing");
            // Stopping the periodic work right after the load keeps this list from running on
            // while its rows are checked.
            StopListTimer(list);
            // Assert.Single over the title fails if the double or late tap stored a second sent
            // row: two receivers must still give one "보낸메세지" row.
            Assert.Equal("보낸메세지", Assert.Single(list.PELTAVIAMessageList, r => r.TitleText == "hello").MsgKind);

            // Each receiver's list holds it once, as received.
            foreach (var receiverKey in receiverKeys)
            {
                // Stops the previous list before the signed-in user is switched; on the first pass
                // this repeats the stop already done on the sender's list.
                StopListTimer(list);
                GlobalParameters.Instance.UserEntity = new PELTAVIAPlatformUserSignInItemEntity { RowKey = receiverKey, PartitionKey = receiverKey, UserName = "receiver" };
                list = new PELTAVIAMessageManagerViewModel();
                await ((IAsyncRelayCommand<string>)list.NavigateCommand).ExecuteAsync("OnAppearing");

                // Filtering on the sender's key checks that exactly one copy reached this receiver
                // despite the double tap.
                var row = Assert.Single(list.PELTAVIAMessageList, r => r.Entity.Sender == senderKey);
                Assert.Equal("hello", row.TitleText);
                Assert.Equal("sender", row.SenderName);
                // ContentText must equal the full 40,000-plus character body, so the long content
                // survives the round trip through the table.
                Assert.Equal(body, row.ContentText);
                // The entity &amp; comes back as a plain & and the closing </p> is gone, so the
                // display text is the body's text without its markup.
                Assert.EndsWith(" & more", row.ContentToDisplayText);
                Assert.Equal("받은메세지", row.MsgKind);
                // Loading the list alone leaves a received message unread; opening it is what
                // marks it read, as the third test checks.
                Assert.False(row.IsRead);
            }
        }
        finally
        {
            // A load that failed before assignment leaves list null, and there is nothing to stop.
            if (list != null)
                StopListTimer(list);
            GlobalParameters.Instance.UserEntity = signedIn;
            // Deletes every message row whose Receiver is any of the three keys, covering both
            // receivers' copies and any row stored for the sender.
            await foreach (var message in ObroLixServiceManager.Instance.GetTableDataAsync<PELTAVIAMessageDataItemEntity>(e => e.Receiver == receiverKeys[0] || e.Receiver == receiverKeys[1] || e.Receiver == senderKey))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(message);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(sender);
        }
    }

    [Fact]
    public async Task PullingTheMessageListDown_LoadsItAgain_AMessageIsSharedFromItsMenu_AndDeletedMessagesLeaveIt()
    {
        // The list loads on the UI thread (MainThread): the host stand-in's dispatcher runs it.
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-message-" + Guid.NewGuid().ToString("N")));
        // The host is installed before the page is built; the thread below runs its dispatcher
        // until stop is cancelled in finally, and that is what runs the list's main-thread work.
        host.InstallServices();
        using var stop = new CancellationTokenSource();
        var ui = new Thread(() => host.Dispatcher.Run(stop.Token));
        ui.Start();
        // Saved so finally can put back the application this test replaces.
        var app = Application.Current;
        var signedIn = GlobalParameters.Instance.UserEntity;
        var userKey = NewKey();
        var message = new PELTAVIAMessageDataItemEntity(NewKey(), "UserMessage")
        {
            SenderKind = "PELTAVIAUser", Sender = "System", ReceiverKind = "PELTAVIAUser", Receiver = userKey, Status = "Received", Title = "notice", Content = "<p>hi</p>"
        };
        // Console output goes to a synchronized StringWriter, because the UI thread writes to it
        // while the test thread reads it for the share line; the original writer is restored in
        // finally.
        var (stdout, shared) = (Console.Out, new StringWriter());
        Console.SetOut(TextWriter.Synchronized(shared));
        try
        {
            // The page reads its bar height from the app's resources.
            Application.Current = new Application();
            Application.Current.Resources["TopBannerBarHeight"] = 48d;
            GlobalParameters.Instance.UserEntity = new PELTAVIAPlatformUserSignInItemEntity { RowKey = userKey, PartitionKey = userKey };
            var page = new PELTAVIAMessageManager();
            // The page creates its own view model as BindingContext, so the test checks the
            // instance the page's controls are bound to.
            var list = (PELTAVIAMessageManagerViewModel)page.BindingContext;
            var pull = page.GetVisualTreeDescendants().OfType<SfPullToRefresh>().Single();
            // Saved only after the page exists, so the row can appear in the list only through the
            // pull below.
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(message));

            // Runs the pull control's refresh command directly, without a touch gesture.
            pull.RefreshCommand.Execute(null);

            // Polls up to 200 times at 100 ms, about 20 seconds, until refreshing has ended and a
            // row is present; if that never happens, the asserts below fail.
            for (var i = 0; i < 200 && (list.IsRefreshing || !list.PELTAVIAMessageList.Any()); i++)
                await Task.Delay(100);
            var row = Assert.Single(list.PELTAVIAMessageList);
            Assert.Equal(message.RowKey, row.Guid);
            // A message with Sender "System" and SenderKind "PELTAVIAUser" lists with "관리자" as its
            // sender name.
            Assert.Equal("관리자", row.SenderName);
            Assert.False(list.IsRefreshing);

            // Long-pressed, the message's menu shares its title and text.
            var card = (View)page.GetVisualTreeDescendants().OfType<CollectionView>().Single().ItemTemplate.CreateContent();
            card.BindingContext = row;
            // Its bindings are applied on the UI thread.
            var touch = await AppHost.Until(() => card.GetVisualTreeDescendants().OfType<VisualElement>().SelectMany(e => e.Behaviors)
                .OfType<CommunityToolkit.Maui.Behaviors.TouchBehavior>().FirstOrDefault(b => b.LongPressCommand != null && b.LongPressCommandParameter != null));
            touch.LongPressCommand.Execute(touch.LongPressCommandParameter);
            // Tap searches the whole page for a shown, enabled control whose CommandParameter is
            // "Share", so it waits for the menu to appear.
            await AppHost.Tap(page, "Share");
            // Waits for the host's console line carrying the title and the content with its markup
            // stripped ("<p>hi</p>" becomes "hi").
            await AppHost.Until(() => shared.ToString().Contains("[host] share \"notice\": text \"hi\"") ? "" : null);

            // A message deleted from the table leaves the list on the next pull.
            Assert.True(await ObroLixServiceManager.Instance.DeleteTableDataAsync(message));
            pull.RefreshCommand.Execute(null);
            // Same 20-second poll as above, but it waits for the list to become empty.
            for (var i = 0; i < 200 && (list.IsRefreshing || list.PELTAVIAMessageList.Any()); i++)
                await Task.Delay(100);
            Assert.Empty(list.PELTAVIAMessageList);
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            Console.SetOut(stdout);
            Application.Current = app;
            // The dispatcher thread is stopped and joined before the row is deleted, so no list
            // work is still running against the table.
            stop.Cancel();
            ui.Join();
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(message);
        }
    }
    /// <summary>
    /// A received message tapped in the list (its card's command) opens in the viewer as read and, back in the list,
    /// its row reads as the list builds a read message (읽은메세지, the read icon); a message read on another phone
    /// reads so after the list is pulled down.
    /// </summary>
    [Fact]
    public async Task AReceivedMessageTappedOrReadElsewhere_ShowsAsReadInTheList()
    {
        // Pairs MsgKind with the icon's file name, so one tuple comparison checks both the text
        // and the icon.
        static (string, string) Kind(PELTAVIAMessageItemViewModel r) => (r.MsgKind, (r.IconFuncInfo as FileImageSource)?.File);
        var userKey = NewKey();
        // Two received messages, each reaching the read state by a different path: "tapped" is
        // opened in the viewer, "elsewhere" is marked read in the table.
        var messages = new[] { "tapped", "elsewhere" }.Select(title => new PELTAVIAMessageDataItemEntity(NewKey(), "UserMessage")
        {
            SenderKind = "PELTAVIAUser", Sender = "System", ReceiverKind = "PELTAVIAUser", Receiver = userKey, Status = "Received", Title = title, Content = "<p>hi</p>"
        }).ToArray();
        foreach (var m in messages)
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(m));
        var signedIn = GlobalParameters.Instance.UserEntity;
        PELTAVIAMessageManagerViewModel list = null;
        (string, string) viewer = default, tapped = default, elsewhere = default;
        try
        {
            // Run rethrows any failure from the script after the UI thread ends, so this finally
            // still stops the list and deletes the rows.
            AppHost.Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-message-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                // Type argument object: the robot tab's view model is not used, only the route to
                // reach its page.
                await AppHost.OpenTabSignedIn<object>(shell, new PELTAVIAPlatformUserSignInItemEntity { RowKey = userKey, PartitionKey = userKey }, "//MainTab/RensaTixRobotManager");
                await AppHost.Tap(shell.CurrentPage, "GoPELTAVIAMessageBox");
                var page = await AppHost.Until(() => shell.CurrentPage as PELTAVIAMessageManager);
                list = (PELTAVIAMessageManagerViewModel)page.BindingContext;
                // Yields the rows in the order of messages, only once both are listed.
                var rows = await AppHost.Until(() => list.PELTAVIAMessageList.Count == 2 ? messages.Select(m => list.PELTAVIAMessageList.Single(r => r.Guid == m.RowKey)).ToArray() : null);
                var card = (View)page.GetVisualTreeDescendants().OfType<CollectionView>().Single().ItemTemplate.CreateContent();
                card.BindingContext = rows[0];
                // Taps the control in the card whose parameter equals the row's CommandParam,
                // which is how a tap in the list opens a message.
                await AppHost.Tap(card, rows[0].CommandParam);
                var open = await AppHost.Until(() => shell.CurrentPage as PELTAVIAMessageViewer);
                // The viewer's state is read once its view model exposes the message it opened.
                viewer = Kind(await AppHost.Until(() => ((PELTAVIAMessageViewerViewModel)open.BindingContext).CurrentPELTAVIAMessageItemViewModel));
                await AppHost.Tap(open, "ExitPage");
                await AppHost.Until(() => shell.CurrentPage as PELTAVIAMessageManager);
                // rows[0] is the object captured before opening, so this checks that returning to
                // the list updates that row.
                tapped = Kind(rows[0]);

                // Marked read directly in the table, as a read on another phone would leave it.
                var other = await ObroLixServiceManager.Instance.GetTableDataItemAsync<PELTAVIAMessageDataItemEntity>(e => e.RowKey == messages[1].RowKey);
                other.Status = "Read";
                Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(other));
                page.GetVisualTreeDescendants().OfType<SfPullToRefresh>().Single().RefreshCommand.Execute(null);
                // Waits on the row object captured before the pull, so the refresh must update
                // that row.
                await AppHost.Until(() => rows[1].IsRead ? "" : null);
                elsewhere = Kind(rows[1]);
            });
        }
        finally
        {
            if (list != null)
                StopListTimer(list);
            GlobalParameters.Instance.UserEntity = signedIn;
            foreach (var m in messages)
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(m);
        }
        var read = ("읽은메세지", "content_b_64.png");
        // Compares all three states in one assertion, so a failure shows each of them.
        Assert.Equal((read, read, read), (viewer, tapped, elsewhere));
    }

    /// <summary>
    /// A notice from RensaTix registered at 20:00 UTC lists, on a phone in Seoul (UTC+9), with the date it was there: the next day.
    /// </summary>
    [Fact]
    public async Task ARensaTixNoticeRegisteredLateInTheUtcDay_ShowsTheDateOfThePhonesTimeZone()
    {
        IPlatformApplication.Current ??= new NoPlatform();
        // The old TZ value is kept, so finally can restore it, including unsetting it when it was
        // null.
        var (signedIn, zone) = (GlobalParameters.Instance.UserEntity, Environment.GetEnvironmentVariable("TZ"));
        var userKey = NewKey();
        var message = new PELTAVIAMessageDataItemEntity(NewKey(), "UserMessage")
        {
            SenderKind = "RensaTix", Sender = "System", ReceiverKind = "PELTAVIAUser", Receiver = userKey, Status = "Received", Title = "notice", Content = "<p>hi</p>",
            RegisterationTimeStamp = new DateTimeOffset(2025, 5, 1, 20, 0, 0, TimeSpan.Zero),
        };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(message));
        PELTAVIAMessageManagerViewModel list = null;
        try
        {
            // TZ sets the local time zone, and ClearCachedData makes TimeZoneInfo.Local pick up
            // the change.
            Environment.SetEnvironmentVariable("TZ", "Asia/Seoul");
            TimeZoneInfo.ClearCachedData();
            GlobalParameters.Instance.UserEntity = new PELTAVIAPlatformUserSignInItemEntity { RowKey = userKey, PartitionKey = userKey };
            list = new PELTAVIAMessageManagerViewModel();
            await ((IAsyncRelayCommand<string>)list.NavigateCommand).ExecuteAsync("OnAppearing");
            // 20:00 UTC plus nine hours is 05:00 local time the next day, so DateText must be the
            // following day's long date, formatted with the current culture.
            Assert.Equal(new DateTime(2025, 5, 2).ToLongDateString(), Assert.Single(list.PELTAVIAMessageList).DateText);
        }
        finally
        {
            if (list != null)
                StopListTimer(list);
            // Setting TZ back to null removes it, and clearing the cache again returns the local
            // zone to the process default.
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(message);
        }
    }
}
