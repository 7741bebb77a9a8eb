/*
 * Drives the running app through the AppHost helpers (Run, OpenTabSignedIn, Tap, Popup, Until) to
 * check how chat bubbles pick their template, how an objet's social book loads, pages and reacts,
 * and how the feed's posting popup handles an image tile. Each social-book test first saves its
 * own rows: an objet, a Social book, a link item from the objet to the book, and story rows
 * holding posts as JSON. It then runs its script in a fresh HostPlatform folder. Its finally block
 * puts GlobalParameters.Instance.UserEntity back and deletes each row it saved. Until is used as a
 * wait for a non-null result, so conditions are written as `cond ? "" : null`.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Maui.Behaviors;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Maui.Controls;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.PELTAVIATalk;
using RensaTix.Views.SelviMex;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The chat list: each message bubble (over its DataItem) picks its template by kind, peers on the left; an
/// objet's social book opens from its panel and lists its stories, which take a reaction and a comment and are shared from their band; a post's video opens in the media viewer, whose 나가기 goes back to the book.
/// </summary>
public class AppSocialTests
{
    /// <summary>
    /// A command that does nothing, handed to every bubble view model. These tests only look at
    /// which template and layout a bubble gets, never at what its command does.
    /// </summary>
    static readonly ICommand NoCommand = new Command(() => { });

    /// <summary>
    /// Each template property gets its own DataTemplate instance, so Assert.Same can tell which one
    /// SelectTemplate returned. The Label and Grid factories are never run, because no template
    /// content is created here.
    /// </summary>
    static PELTAVIATalkDataItemDataTemplateSelector Selector() => new()
    {
        GenericTextTalkItem = new DataTemplate(() => new Label()),
        TimestampTalkItem = new DataTemplate(() => new Label()),
        ImageListDataTalkItem = new DataTemplate(() => new Grid()),
        VideoDataTalkItem = new DataTemplate(() => new Grid()),
        FileDataTalkItem = new DataTemplate(() => new Grid()),
    };

    /// <summary>
    /// Builds a bubble view model over a bare DataItem. DataKind and the optional DataExtKind drive
    /// the template choice. TimeStamp is stored as a round-trip ("o") string. The sender is always
    /// user Guid "u1", and peer says whether the message came from someone else.
    /// </summary>
    static PELTAVIATalkViewItemViewModel Message(string kind, string? extKind, bool peer)
    {
        var data = new DataItem();
        data.Properties.Set("DataKind", kind);
        // For plain text the extension kind stays unset, e.g. Message("Text", null, false), so the
        // selector can only go by DataKind.
        if (extKind != null)
            data.Properties.Set("DataExtKind", extKind);
        data.Properties.Set("TimeStamp", DateTimeOffset.UtcNow.ToString("o"));
        return new PELTAVIATalkViewItemViewModel(data, NoCommand, new UserInfo { Guid = "u1" }, peer, false);
    }

    [Fact]
    public void ChatBubble_PicksItsTemplateByKind_AndPeersSitLeft()
    {
        var selector = Selector();
        var view = new CollectionView();

        // The cases are FileData+Images → image list, FileData+VideoFile → video, and Text →
        // generic text. The timestamp row uses the other constructor (a kind string plus a
        // DateTimeOffset) rather than a DataItem.
        Assert.Same(selector.ImageListDataTalkItem, selector.SelectTemplate(Message("FileData", "Images", true), view));
        Assert.Same(selector.VideoDataTalkItem, selector.SelectTemplate(Message("FileData", "VideoFile", false), view));
        Assert.Same(selector.GenericTextTalkItem, selector.SelectTemplate(Message("Text", null, false), view));
        Assert.Same(selector.TimestampTalkItem,
            selector.SelectTemplate(new PELTAVIATalkViewItemViewModel("TimeStamp", DateTimeOffset.UtcNow, NoCommand), view));

        // A peer's bubble is laid out at LayoutOptions.Start and carries the sender's Guid as
        // UserID. Its menu parameter pairs "Select" with the bubble's own Guid, so a menu action
        // can tell which bubble it came from.
        var peer = Message("Text", null, true);
        Assert.Equal(LayoutOptions.Start, peer.HorMode);
        Assert.Equal("u1", peer.UserID);
        Assert.Equal("Select", peer.MenuCommandParamData.CommandParam);
        Assert.Equal(peer.Guid, peer.MenuCommandParamData.Guid);
    }

    [Fact]
    public async Task TheObjetPanelsSocialBookButton_OpensTheObjetsSocialBook_WithItsStories_CountingAReactionAndACommentAtOnce_SharedFromTheBand_WhoseVideosViewerGoesBackToTheBook()
    {
        static string NewGuid() => Guid.NewGuid().ToString().ToUpper();
        // The rows form a chain. The objet and book are partitioned under the user's row key, and
        // the link item is partitioned under the objet's row key and points at the book through
        // SelviMexGuid. Without that link row the objet has no social book for its panel to open.
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "me" };
        var objet = new ObroLixDataEntity(NewGuid(), user.RowKey) { Kind = "TObjet", Title = "my objet" };
        var book = new SelviMexDataEntity(NewGuid(), user.RowKey) { BookKind = "Social" };
        var link = new ObroLixItemDataEntity(NewGuid(), objet.RowKey) { Kind = "SelviMex", SelviMexGuid = book.RowKey };
        // The post, built by AppFeedTests.NewPost with text "book news", is marked as having
        // comments and gets one SocialFeedData child of Kind Video with an mp4 Source. That child
        // is the card's first media entry, which the test later opens in the viewer.
        var data = AppFeedTests.NewPost("book news");
        DataItemHelper.SetString(data, "Comment.HasComment", "True");
        var video = DataItemHelper.BuildDefaultDataItem(NewGuid(), "SocialFeedData");
        DataItemHelper.SetString(video, "SocialFeedData.Kind", "Video");
        DataItemHelper.SetString(video, "SocialFeedData.Source", "https://example.org/clip.mp4");
        data.Items = [video];
        // The story row stores the whole post as JSON in Data, partitioned under the book. The
        // view model's items are later matched by data.Guid (the post's own Guid), while the share
        // output is matched by story.RowKey (the row's key).
        var story = new SelviMexDataItemEntity(NewGuid(), book.RowKey)
        {
            RecordTimestamp = DateTimeOffset.UtcNow, Section = "BlockSection", Kind = "SocialFeedData", Data = JsonDataController.GetJSONStringFromData(data),
        };
        // The rows are saved in array order. The cast to dynamic makes SaveTableDataAsync and
        // DeleteTableDataAsync bind to each row's runtime type, since the array's static element
        // type is only ITableEntity.
        var rows = new Azure.Data.Tables.ITableEntity[] { objet, book, link, story };
        foreach (var row in rows)
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync((dynamic)row));
        // Keeps the user signed in before the test, because the run signs in the test's user and
        // finally has to put the earlier one back.
        var signedIn = GlobalParameters.Instance.UserEntity;
        // Console output is captured into a StringWriter wrapped by TextWriter.Synchronized, so
        // writes from several threads are serialized. The share step is observed by waiting for
        // "itemguid=" plus the story's row key to appear in that text.
        var (stdout, shared) = (Console.Out, new StringWriter());
        Console.SetOut(TextWriter.Synchronized(shared));
        try
        {
            // Each run gets its own temp folder under a new Guid, so no local state saved by
            // another test is read back.
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-socialbook-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                await OpenTabSignedIn<ObroLixMainPageViewModel>(shell, user, "//MainTab/ObroLixCollection");
                // GetObroLixManagerView gives the objet's panel view, and the tap goes through the
                // control bound to OpenSocialStoryContainer, which has to land on the social book
                // route checked next.
                await Tap(GlobalParameters.Instance.GetObroLixManagerView(objet), "OpenSocialStoryContainer");

                await AppChattingTests.Location(shell, "//PELTAVIASocialBookManager");
                var vm = Assert.IsType<PELTAVIASocialBookManagerViewModel>(AppChattingTests.Shown(shell).BindingContext);
                // The title checked next is the objet's Title ("my objet"), while OwnerEntity is
                // the book row. The page shows the objet's name over the book's content.
                var shown = await Until(() => vm.SelviMexContentItems.FirstOrDefault(i => i.Guid == data.Guid));
                Assert.Equal((book.RowKey, "my objet"), (shown.OwnerEntity.RowKey, vm.TitleText));

                // ReactAndComment is given the book's row key. The comment rows it leads to are
                // partitioned under that key, which is why finally deletes
                // ObroLixCommentDataEntity rows by PartitionKey == book.RowKey.
                var card = await AppFeedTests.Card(shell, shown);
                await AppFeedTests.ReactAndComment(shell, card, shown, book.RowKey);
                // Share is tapped through the card's ShareCommandParamData. The wait returns ""
                // once the captured console text holds the story's key, and null until then.
                await Tap(card, shown.ShareCommandParamData);
                await Until(() => shared.ToString().Contains("itemguid=" + story.RowKey) ? "" : null);

                // The post's video in the media viewer, whose 나가기 goes back to the book (it was handed the story tab's route).
                await Tap(card, shown.PELTAVIASocialFeedDataItemList[0].CommandParam);
                // ExitPage is the viewer's 나가기 control. The next line requires the shell to be
                // back on //PELTAVIASocialBookManager after it.
                await Tap(await Until(() => shell.CurrentPage as MediaViewerManager), "ExitPage");
                await AppChattingTests.Location(shell, "//PELTAVIASocialBookManager");
            });
        }
        finally
        {
            // Runs whether or not a step inside Run failed. It restores the signed-in user and the
            // console writer first, then deletes the saved rows, then any comment rows the
            // reaction step created under the book's partition.
            GlobalParameters.Instance.UserEntity = signedIn;
            Console.SetOut(stdout);
            foreach (var row in rows)
                await ObroLixServiceManager.Instance.DeleteTableDataAsync((dynamic)row);
            await foreach (var remark in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixCommentDataEntity>(e => e.PartitionKey == book.RowKey))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(remark);
        }
    }

    /// <summary>
    /// An objet's social book of seven posts shows five; pulled down before the rest are scrolled in, then scrolled to its
    /// end, it shows each post once (the pull queued the two waiting posts a second time).
    /// </summary>
    [Fact]
    public Task TheSocialBookPulledDownThenScrolled_ShowsEachPostOnce() => WithSevenPostSocialBook(async (page, vm) =>
    {
        // Setting IsRefreshing on the page's single RefreshView acts as the user's pull-down. The
        // wait then needs the view model to report that the refresh has finished.
        page.GetVisualTreeDescendants().OfType<RefreshView>().Single().IsRefreshing = true;
        await Until(() => vm.IsRefreshing ? null : "");
        var list = page.GetVisualTreeDescendants().OfType<CollectionView>().Single();
        // With five items shown, LastVisibleItemIndex = Count - 2 = 3, one item before the end,
        // and CenterItemIndex is -1. The test then waits for more than five items and requires
        // exactly "post 0" … "post 6" in that order, so a post shown twice or left out fails.
        list.SendScrolled(new ItemsViewScrolledEventArgs { LastVisibleItemIndex = vm.SelviMexContentItems.Count - 2, CenterItemIndex = -1 });
        var shown = await Until(() => vm.SelviMexContentItems.Count > 5 ? vm.SelviMexContentItems.Select(e => DataItemHelper.GetString(e.Data, "Block.Text")).ToList() : null);
        Assert.Equal(Enumerable.Range(0, 7).Select(i => "post " + i), shown);
    });

    /// <summary>An objet's social book of seven posts shows five; a fling to its last post shows the other two.</summary>
    [Fact]
    public Task TheSocialBookFlungToItsLastPost_ShowsTheWaitingPosts() => WithSevenPostSocialBook(async (page, vm) =>
    {
        // Index 4 is the fifth and last item shown. Waiting for exactly seven items means the two
        // remaining posts were appended and nothing was added twice.
        page.GetVisualTreeDescendants().OfType<CollectionView>().Single().SendScrolled(new ItemsViewScrolledEventArgs { LastVisibleItemIndex = 4, CenterItemIndex = -1 });
        await Until(() => vm.SelviMexContentItems.Count == 7 ? "" : null);
    });

    /// <summary>
    /// A signed-in user's objet with a social book of seven posts, opened from the objet tab: act runs on the book's page
    /// once its first five posts are shown.
    /// </summary>
    static async Task WithSevenPostSocialBook(Func<Page, PELTAVIASocialBookManagerViewModel, Task> act)
    {
        static string NewGuid() => Guid.NewGuid().ToString().ToUpper();
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "me" };
        var objet = new ObroLixDataEntity(NewGuid(), user.RowKey) { Kind = "TObjet", Title = "my objet" };
        var book = new SelviMexDataEntity(NewGuid(), user.RowKey) { BookKind = "Social" };
        var rows = new List<Azure.Data.Tables.ITableEntity> { objet, book, new ObroLixItemDataEntity(NewGuid(), objet.RowKey) { Kind = "SelviMex", SelviMexGuid = book.RowKey } };
        // Post i is stamped i minutes before now, so "post 0" is the newest and "post 6" the
        // oldest, which is the newest-first order the scroll test expects.
        rows.AddRange(Enumerable.Range(0, 7).Select(i => new SelviMexDataItemEntity(NewGuid(), book.RowKey)
        {
            RecordTimestamp = DateTimeOffset.UtcNow.AddMinutes(-i), Section = "BlockSection", Kind = "SocialFeedData", Data = JsonDataController.GetJSONStringFromData(AppFeedTests.NewPost("post " + i)),
        }));
        foreach (var row in rows)
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync((dynamic)row));
        var signedIn = GlobalParameters.Instance.UserEntity;
        try
        {
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-socialbook-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                await OpenTabSignedIn<ObroLixMainPageViewModel>(shell, user, "//MainTab/ObroLixCollection");
                await Tap(GlobalParameters.Instance.GetObroLixManagerView(objet), "OpenSocialStoryContainer");
                await AppChattingTests.Location(shell, "//PELTAVIASocialBookManager");
                var page = AppChattingTests.Shown(shell);
                var vm = (PELTAVIASocialBookManagerViewModel)page.BindingContext;
                // act runs only once five items are shown and IsBusy is false. The first page load
                // is therefore complete before a test refreshes or scrolls, and both tests rely on
                // starting from exactly five.
                await Until(() => vm.SelviMexContentItems.Count == 5 && !vm.IsBusy ? "" : null);
                await act(page, vm);
            });
        }
        finally
        {
            // Restores the earlier user and deletes the objet, book, link item and all seven story
            // rows, even if act failed.
            GlobalParameters.Instance.UserEntity = signedIn;
            foreach (var row in rows)
                await ObroLixServiceManager.Instance.DeleteTableDataAsync((dynamic)row);
        }
    }

    /// <summary>
    /// Objet A's social book of six posts and those of B, which A follows (five shown, two waiting), shows B's post and
    /// not that of C, which follows A (the book read the links the wrong way round: it showed the objets that follow A);
    /// it is left for the objet tab; objet B's book then shows B's one post alone (the page stays: A's shown and waiting
    /// posts were kept and shown with B's).
    /// </summary>
    [Fact]
    public async Task AnotherObjetsSocialBook_ShowsOnlyItsOwnPosts()
    {
        static string NewGuid() => Guid.NewGuid().ToString().ToUpper();
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "me" };
        var rows = new List<Azure.Data.Tables.ITableEntity>();
        // Adds an objet, its Social book, the link item from objet to book, and `posts` story rows
        // with texts "name 0", "name 1", …, each one minute older than the one before. It returns
        // the objet so the caller can link objets and open their panels.
        ObroLixDataEntity Objet(string name, int posts)
        {
            var objet = new ObroLixDataEntity(NewGuid(), user.RowKey) { Kind = "TObjet", Title = name };
            var book = new SelviMexDataEntity(NewGuid(), user.RowKey) { BookKind = "Social" };
            rows.AddRange([objet, book, new ObroLixItemDataEntity(NewGuid(), objet.RowKey) { Kind = "SelviMex", SelviMexGuid = book.RowKey }]);
            rows.AddRange(Enumerable.Range(0, posts).Select(i => new SelviMexDataItemEntity(NewGuid(), book.RowKey)
            {
                RecordTimestamp = DateTimeOffset.UtcNow.AddMinutes(-i), Section = "BlockSection", Kind = "SocialFeedData", Data = JsonDataController.GetJSONStringFromData(AppFeedTests.NewPost(name + " " + i)),
            }));
            return objet;
        }
        // A gets six posts, and B and C one each, so A's book has seven candidate posts once B's
        // is included, and five show on the first load.
        var (a, b, c) = (Objet("a", 6), Objet("b", 1), Objet("c", 1));
        // The two link rows differ only in which objet's key comes first. The book has to tell
        // these apart: B's post must appear in A's book, and C's must not.
        rows.AddRange([new ObroLixLinkDataEntity(b.RowKey, a.RowKey), new ObroLixLinkDataEntity(a.RowKey, c.RowKey)]);
        foreach (var row in rows)
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync((dynamic)row));
        var signedIn = GlobalParameters.Instance.UserEntity;
        List<string> shown = null;
        try
        {
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-socialbook-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                await OpenTabSignedIn<ObroLixMainPageViewModel>(shell, user, "//MainTab/ObroLixCollection");
                await Tap(GlobalParameters.Instance.GetObroLixManagerView(a), "OpenSocialStoryContainer");
                await AppChattingTests.Location(shell, "//PELTAVIASocialBookManager");
                var vm = (PELTAVIASocialBookManagerViewModel)AppChattingTests.Shown(shell).BindingContext;
                // With a0…a5 stamped 0…5 minutes ago and b0 at about 0 minutes ago, the first five
                // are a0, b0, a1, a2 and a3 in some order. "b 0" is therefore among them whenever
                // B's posts are read at all.
                var first = await Until(() => vm.SelviMexContentItems.Count == 5 && !vm.IsBusy
                    ? vm.SelviMexContentItems.Select(e => DataItemHelper.GetString(e.Data, "Block.Text")).ToList() : null);
                Assert.Contains("b 0", first);
                Assert.DoesNotContain("c 0", first);

                // vm is still the view model taken from A's book, so this wait depends on the same
                // page and view model being shown again for B. It finishes once "b 0" is present,
                // "a 0" is gone and nothing is loading.
                await shell.GoToAsync("//MainTab/ObroLixCollection");
                await Tap(GlobalParameters.Instance.GetObroLixManagerView(b), "OpenSocialStoryContainer");
                await AppChattingTests.Location(shell, "//PELTAVIASocialBookManager");
                shown = await Until(() => vm.SelviMexContentItems.Any(e => DataItemHelper.GetString(e.Data, "Block.Text") == "b 0")
                    && !vm.SelviMexContentItems.Any(e => DataItemHelper.GetString(e.Data, "Block.Text") == "a 0") && !vm.IsBusy
                    ? vm.SelviMexContentItems.Select(e => DataItemHelper.GetString(e.Data, "Block.Text")).ToList() : null);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            foreach (var row in rows)
                await ObroLixServiceManager.Instance.DeleteTableDataAsync((dynamic)row);
        }
        // Checked after cleanup. No link row makes B follow another objet, so B's book must hold
        // exactly its one post.
        Assert.Equal(["b 0"], shown);
    }

    /// <summary>
    /// The feed's posting popup, a picture picked from the album: a tap on its tile selects it and the tile's ✕ takes it
    /// out of the post (both sent no parameter, the names the tile binds standing nowhere on its view model).
    /// </summary>
    [Fact]
    public async Task ThePostingPopupsTile_IsSelectedByATap_AndRemovedByItsCross()
    {
        // Only a signed-in user is needed here. The finally block deletes no table rows, just the
        // temp image.
        var user = new PELTAVIAPlatformUserSignInItemEntity(Guid.NewGuid().ToString().ToUpper(), "PELTAVIAPlatformUser") { UserName = "me" };
        var image = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".png");
        // Writes a blank 8×8 bitmap as a PNG (quality 100) to a temp file. Its path is the album
        // pick's answer given through host.Dialogs.Answer.
        using (var bitmap = new SkiaSharp.SKBitmap(8, 8))
            File.WriteAllBytes(image, bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).ToArray());
        var signedIn = GlobalParameters.Instance.UserEntity;
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-posttile-" + Guid.NewGuid().ToString("N")));
        try
        {
            Run(host, async shell =>
            {
                await OpenTabSignedIn<ObroLixSocialFeedManagerViewModel>(shell, user, "//MainTab/ObroLixFeed");
                // The path runs: the feed's PostPublicSocialFeed, the editor popup,
                // AddSocialImageData, the image-kind popup's SelectAlbumn, then the file dialog
                // answered with the image path. The picked picture then appears as the first entry
                // of the editor's PELTAVIASocialFeedDataItemList.
                await Tap(AppChattingTests.Shown(shell), "PostPublicSocialFeed");
                var editor = await Popup<SelviMexObjetSocialContentEditorPopup>(shell);
                var post = (SelviMexContentEditorViewModel)editor.BindingContext;
                await Tap(editor, "AddSocialImageData");
                await Tap(await Popup<ImageKindSelectorPopup>(shell), "SelectAlbumn");
                await host.Dialogs.Answer(image);
                var item = await Until(() => post.PELTAVIASocialFeedDataItemList.FirstOrDefault());
                // The tile is made from the editor's first CollectionView template and bound by
                // hand to the picked item, so its behaviors resolve their bindings against that
                // item as they would inside the list.
                var tile = (View)editor.GetVisualTreeDescendants().OfType<CollectionView>().First().ItemTemplate.CreateContent();
                tile.BindingContext = item;
                // Single requires exactly one TouchBehavior on the tile itself (the tap) and
                // exactly one among all its Borders (the ✕). Either call throws if the template
                // gains another.
                var (tap, cross) = (tile.Behaviors.OfType<TouchBehavior>().Single(), tile.GetVisualTreeDescendants().OfType<Border>().SelectMany(b => b.Behaviors.OfType<TouchBehavior>()).Single());
                // Each command runs with the CommandParameter its binding actually produced rather
                // than a value made up here, so the test checks what the template really supplies.
                tap.Command.Execute(tap.CommandParameter);
                Assert.True(item.IsSelected);
                cross.Command.Execute(cross.CommandParameter);
                Assert.Empty(post.PELTAVIASocialFeedDataItemList);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            // Restores the earlier user and deletes the temp PNG. This test saves no table rows.
            File.Delete(image);
        }
    }
}
