using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Maui;
using PELTAVIAAgent.PELTAVIAData;
using RensaTix.Host.Platform;
using RensaTix.Views.Common;
using RensaTix.ViewModel;
using RensaTix.Views.SelviMex;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The social feed tab (ObroLixSocialFeedManagerViewModel) in the running app (the host stand-in, the
/// storage emulator, the agent API stand-in): a public post stored the way the tab's "PostPublicSocialFeed"
/// stores it shows up in the feed's list once the tab's own load has run (the agent writes the user's feed
/// row for it and reports new content, the feed reads its rows), and again after the menu's reset and the bar's refresh; a story linked in a post opens through the
/// feed when tapped; the feed's "+" posts a text through its editor popup; a post of an objet's social book
/// takes a reaction and a comment through its band's buttons and is reported from its menu; a post's video plays in the
/// media viewer, leaving the viewer by the back key stops it and its 나가기 goes back to the feed.
/// </summary>
public class AppFeedTests
{
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    /// <summary>
    /// Stores the post as PostPublicSocialFeed stores it, starts the app, signs a new user in once the start
    /// has reached the sign-in page, goes to the feed tab (its NavigatedTo runs the feed's load) and runs the
    /// script with the tab's view model and the post's item once it shows; then removes the post and the
    /// user's feed rows.
    /// </summary>
    static async Task WithPostInFeed(DataItem data, Func<Shell, ObroLixSocialFeedManagerViewModel, SelviMexContentViewItemViewModel, SelviMexDataItemEntity, Task> script,
        PELTAVIAPlatformUserSignInItemEntity user = null, HostPlatform host = null)
    {
        var signedIn = GlobalParameters.Instance.UserEntity;
        user ??= NewUser();
        var post = new SelviMexDataItemEntity(NewGuid(), "PublicObroLixFeed")
        {
            RecordTimestamp = DateTimeOffset.UtcNow,
            Section = "BlockSection",
            Kind = "SocialFeedData",
            Data = JsonDataController.GetJSONStringFromData(data),
            DataMode = "Social",
            Author = user.RowKey,
        };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(post));
        try
        {
            Run(host ?? NewHost(), async shell =>
            {
                var vm = await OpenTabSignedIn<ObroLixSocialFeedManagerViewModel>(shell, user, "//MainTab/ObroLixFeed");
                var shown = await Until(() => vm.SelviMexContentItems.FirstOrDefault(e => e.Data?.Guid == data.Guid));
                await script(shell, vm, shown, post);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(post);
            await DeleteFeedRows(user);
        }
    }

    static PELTAVIAPlatformUserSignInItemEntity NewUser() => new(NewGuid(), "PELTAVIAPlatformUser") { UserName = "me" };

    static HostPlatform NewHost() => new(Path.Combine(Path.GetTempPath(), "rensatix-feed-" + Guid.NewGuid().ToString("N")));

    static async Task DeleteFeedRows(PELTAVIAPlatformUserSignInItemEntity user)
    {
        await foreach (var row in ObroLixServiceManager.Instance.GetTableDataAsync<AXIOSMFeedItemDataEntity>(e => e.PartitionKey == user.RowKey))
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(row);
    }

    /// <summary>The rows of the table the filter finds, once there is one (waits up to 15 s).</summary>
    internal static async Task<List<T>> Rows<T>(System.Linq.Expressions.Expression<Func<T, bool>> filter) where T : class, Azure.Data.Tables.ITableEntity, new()
    {
        var rows = new List<T>();
        for (var i = 0; i < 150 && rows.Count == 0; i++, await Task.Delay(100))
            await foreach (var row in ObroLixServiceManager.Instance.GetTableDataAsync(filter))
                rows.Add(row);
        return rows;
    }

    internal static Task Closed(Shell shell) => Until(() => shell.Navigation.ModalStack.Count == 0 ? "" : null);

    /// <summary>The post's card as the feed list (or a social book's) builds it, after the post's own load (its view's Loaded) has set its buttons.</summary>
    internal static async Task<View> Card(Shell shell, SelviMexContentViewItemViewModel shown)
    {
        await shown.LoadedCommand.ExecuteAsync(null);
        // Its buttons' parameters are set once the post's author has loaded.
        await Until(() => shown.TimeLineMenuCommandParamData);
        var card = (View)AppChattingTests.Shown(shell).FindByName<CollectionView>("collectionMainView").ItemTemplate.CreateContent();
        card.BindingContext = shown;
        return card;
    }

    static string Text(View card) => card.GetVisualTreeDescendants().OfType<Label>().First().FormattedText?.ToString();

    internal static DataItem NewPost(string text)
    {
        DataItem data = DataItemHelper.BuildDefaultDataItem(NewGuid(), "SocialFeedData");
        DataItemHelper.SetString(data, "Document.EditingMode", "Social");
        DataItemHelper.SetString(data, "Block.Text", text);
        return data;
    }

    [Fact]
    public async Task PublicPost_ShowsUpInTheFeedList_AfterTheFeedLoads_AndAgainAfterTheMenusResetAndTheBarsRefresh()
    {
        var data = NewPost("hello feed");
        await WithPostInFeed(data, async (shell, vm, shown, post) =>
        {
            Assert.Equal("hello feed", DataItemHelper.GetString(shown.Data, "Block.Text"));
            Assert.Equal(("BlockSection", "SocialFeedData"), (shown.Name, shown.Kind));
            Assert.Equal(post.RowKey, shown.CurrentSelviMexDataItemEntity.RowKey);
            Assert.Equal((post.RowKey, post.Author), (shown.ObjetLinkGuid, shown.ObjetGuid));
            Assert.Equal("공개", shown.AuthMode);
            Assert.Equal("hello feed", Text(await Card(shell, shown)));

            await Tap(shell.CurrentPage, "GoMenu");
            await Tap(shell.CurrentPage, "ResetSocialFeed");
            var reset = await Until(() => vm.SelviMexContentItems.FirstOrDefault(e => e.Data?.Guid == data.Guid && e != shown));

            await Tap(shell.CurrentPage, "Refresh");
            await Until(() => vm.SelviMexContentItems.FirstOrDefault(e => e.Data?.Guid == data.Guid && e != shown && e != reset));
        });
    }

    [Fact]
    public async Task TappingAStoryInAPost_OpensItThroughTheFeed_AndRecordsItInTheReadingHistory()
    {
        var book = new SelviMexDataEntity(NewGuid(), NewGuid()) { BookKind = "Social" };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(book));
        // A post holding a link to a story, as the editor stores its items.
        var data = NewPost("read this");
        var link = DataItemHelper.BuildDefaultDataItem(NewGuid(), "SocialFeedData");
        DataItemHelper.SetString(link, "SocialFeedData.Kind", "ObroLix");
        DataItemHelper.SetString(link, "SocialFeedData.ObroLixKind", "SelviMex");
        DataItemHelper.SetString(link, "SocialFeedData.ObroLixGuid", book.RowKey);
        data.Items = [link];
        try
        {
            await WithPostInFeed(data, async (shell, vm, shown, post) =>
            {
                // A tap on the post's story tile.
                var card = await Card(shell, shown);
                await Tap(card, Assert.Single(shown.PELTAVIASocialFeedDataItemList!).CommandParam);

                // The feed opens the story: it looks the book up and records the reading first.
                var history = LocalStorageController.Instance.GetDataItem(LocalStorageController.Instance.GetHistoryDataItem(), "SelviMexHistoryCollection");
                for (int i = 0; i < 50 && history.Items.FirstOrDefault()?.Guid != book.RowKey; i++)
                    await Task.Delay(100);
                Assert.Equal(book.RowKey, history.Items.First().Guid);
            });
        }
        finally
        {
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(book);
        }
    }

    [Fact]
    public async Task ThePlusButton_PostsTheTypedTextAPictureAndALink_ThePostShowsThemAndItsBand_ItsPictureShowsIsSharedAndSavedInTheMediaViewer_AndItsAuthorIsBlockedFromItsMenu()
    {
        var user = NewUser();
        var host = NewHost();
        var signedIn = GlobalParameters.Instance.UserEntity;
        System.Linq.Expressions.Expression<Func<SelviMexDataItemEntity, bool>> mine = e => e.PartitionKey == "PublicObroLixFeed" && e.Author == user.RowKey;
        var image = Path.Combine(Path.GetTempPath(), NewGuid() + ".png");
        using (var bitmap = new SkiaSharp.SKBitmap(8, 8))
            File.WriteAllBytes(image, bitmap.Encode(SkiaSharp.SKEncodedImageFormat.Png, 100).ToArray());
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(user));
        var (stdout, shared) = (Console.Out, new StringWriter());
        Console.SetOut(TextWriter.Synchronized(shared));
        try
        {
            Run(host, async shell =>
            {
                var vm = await OpenTabSignedIn<ObroLixSocialFeedManagerViewModel>(shell, user, "//MainTab/ObroLixFeed");
                var page = AppChattingTests.Shown(shell);
                await Tap(page, "PostPublicSocialFeed");
                await Tap(await Popup<SelviMexObjetSocialContentEditorPopup>(shell), "ExitPage");
                await Closed(shell);

                // The popup's 사진, then 그리기: the drawing page, left with its 뒤로, gives the popup its buttons back.
                await Tap(page, "PostPublicSocialFeed");
                var editor = await Popup<SelviMexObjetSocialContentEditorPopup>(shell);
                await Tap(editor, "AddSocialImageData");
                await Tap(await Popup<ImageKindSelectorPopup>(shell), "CreateInkPhoto");
                await Tap(await Until(() => shell.Navigation.ModalStack.LastOrDefault() as InkDesigner), "GoBackward");

                // The popup's text, a picture from the album, and a web link with its picture.
                editor.GetVisualTreeDescendants().OfType<Editor>().Single().Text = "my first post";
                await Tap(editor, "AddSocialImageData");
                await Tap(await Popup<ImageKindSelectorPopup>(shell), "SelectAlbumn");
                Assert.Equal("pick", (await host.Dialogs.Answer(image)).Kind);
                await Until(() => ((SelviMexContentEditorViewModel)editor.BindingContext).PELTAVIASocialFeedDataItemVisibleItemList.SingleOrDefault());
                await Tap(editor, "AddSocialWebpageData");
                var entries = editor.GetVisualTreeDescendants().OfType<Entry>().ToList();
                entries.Single(e => e.Placeholder == "URL").Text = "https://example.org/news";
                entries.Single(e => e.Placeholder == "제목").Text = "the news";
                await Tap(editor, "AddWebUrlImage");
                Assert.Equal("pick", (await host.Dialogs.Answer(image)).Kind);
                await Tap(editor, "SaveWebUrl");
                await Tap(editor, "Save");

                var post = Assert.Single(await Rows(mine));
                Assert.Equal("my first post", DataItemHelper.GetString(JsonDataController.LoadDataFromJSON<DataItem>(post.Data), "Block.Text"));

                // The post in the feed: its text, its picture and its link, its band and its author.
                var shown = await Until(() => vm.SelviMexContentItems.FirstOrDefault(e => e.CurrentSelviMexDataItemEntity?.RowKey == post.RowKey));
                var card = await Card(shell, shown);
                Assert.Equal("my first post", Text(card));
                var items = shown.PELTAVIASocialFeedDataItemList!;
                Assert.Equal(["Image", "WebUrl"], items.Select(i => i.Kind));
                Assert.All(items, i => Assert.NotNull(i.Coverimage));
                Assert.Equal(("https://example.org/news", "the news"), (items[1].UrlText, items[1].TitleText));
                await Until(() => card.GetVisualTreeDescendants().OfType<SelviMexBottomBandView>().Single().IsVisible && shown.UserGuid == user.RowKey ? "" : null);

                // Its picture in the media viewer: the stored picture is read from its address, which 공유하기 shares.
                await Tap(card, items[0].CommandParam);
                var viewer = await Until(() => shell.CurrentPage as MediaViewerManager);
                var address = Assert.Single(((MediaViewerManagerViewModel)viewer.BindingContext).ImageList);
                using (var client = new HttpClient())
                    Assert.Equal(File.ReadAllBytes(image), await client.GetByteArrayAsync(address));
                await Tap(viewer, "GoMenu");
                await Tap(viewer, "Share");
                await Until(() => shared.ToString().Contains("link " + address) ? "" : null);
                // 저장하기 saves it to the album.
                await Tap(viewer, "GoMenu");
                await Tap(viewer, "SaveOn");
                await Until(() => File.Exists(Path.Combine(Album, Path.GetFileName(new Uri(address).LocalPath))) ? "" : null);
                shell.SendBackButtonPressed();
                await Until(() => shell.CurrentPage is MediaViewerManager ? null : "");
                await shell.GoToAsync("//MainTab/ObroLixFeed");

                // Its menu blocks its author: the post leaves the feed and its feed row is blocked.
                await Tap(card, shown.TimeLineMenuCommandParamData);
                await Tap(page, "ProfileClose");
                await host.Dialogs.Answer("차단하기");
                await host.Dialogs.Answer("확인");
                Assert.DoesNotContain(shown, vm.SelviMexContentItems);
                Assert.Equal("Blocked", Assert.Single(await Rows<AXIOSMFeedItemDataEntity>(e => e.PartitionKey == user.RowKey && e.RowKey == post.RowKey)).Status);
            });
        }
        finally
        {
            Console.SetOut(stdout);
            GlobalParameters.Instance.UserEntity = signedIn;
            await foreach (var post in ObroLixServiceManager.Instance.GetTableDataAsync(mine))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(post);
            await DeleteFeedRows(user);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(user);
            File.Delete(image);
            await foreach (var friend in ObroLixServiceManager.Instance.GetTableDataAsync<PELTAVIARensaTixObjetFriendDataEntity>(e => e.PartitionKey == user.RowKey))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(friend);
        }
    }

    /// <summary>
    /// The story picker of the plus button's post popup: a story changed after the picker listed it is shown again,
    /// changed and with its cover, when the picker opens again.
    /// </summary>
    [Fact]
    public async Task AStoryChangedAfterThePostsStoryPickerListedIt_ShowsWithItsCoverWhenThePickerOpensAgain()
    {
        var user = NewUser();
        var host = NewHost();
        var signedIn = GlobalParameters.Instance.UserEntity;
        var book = new SelviMexDataEntity(NewGuid(), user.RowKey) { TitleText = "my story", BookKind = "Story", MDXKind = "Story", DocumentCreationTimeStamp = DateTimeOffset.UtcNow, CoverImage = NewGuid() + ".png" };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(user));
        Assert.True(await ObroLixServiceManager.Instance.UploadStringToContainerAsync("x", book.CoverImage, ObroLixServiceManager.SelviMexDataContainer));
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(book));
        ObroLixCoverViewModel first = null, again = null;
        try
        {
            Run(host, async shell =>
            {
                await OpenTabSignedIn<ObroLixSocialFeedManagerViewModel>(shell, user, "//MainTab/ObroLixFeed");
                await Tap(AppChattingTests.Shown(shell), "PostPublicSocialFeed");
                var editor = await Popup<SelviMexObjetSocialContentEditorPopup>(shell);
                await Tap(editor, "AddSocialSelviMexData");
                var selector = await Popup<SelviMexItemSelector>(shell);
                var picker = (SelviMexSelectorViewModel)selector.BindingContext;
                first = await Until(() => picker.FilteredContentltems.FirstOrDefault(c => c.Guid == book.RowKey && c.CoverImage != null && !picker.IsBusy));
                await Tap(selector, "ExitPage");
                book.TitleText = "my story, changed";
                Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(book));
                await Tap(editor, "AddSocialSelviMexData");
                selector = await Popup<SelviMexItemSelector>(shell);
                again = await Until(() => picker.FilteredContentltems.FirstOrDefault(c => c.Guid == book.RowKey && c.TitleText == book.TitleText && !picker.IsBusy));
                await Tap(selector, "ExitPage");
                await Tap(editor, "ExitPage");
                await Closed(shell);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(book);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(user);
        }

        Assert.Same(first, again);
        Assert.NotNull(again.CoverImage);
    }

    [Fact]
    public async Task APostOfAnObjetsSocialBook_ShowsItsText_CountsAReactionAndAComment_IsSharedFromItsMenuAndBand_AndIsReportedAndRemoved()
    {
        var user = NewUser();
        var host = NewHost();
        var book = new SelviMexDataEntity(NewGuid(), user.RowKey) { BookKind = "Social" };
        var data = NewPost("objet news");
        DataItemHelper.SetString(data, "Comment.HasComment", "True");
        var post = new SelviMexDataItemEntity(NewGuid(), book.RowKey)
        {
            RecordTimestamp = DateTimeOffset.UtcNow, Section = "BlockSection", Kind = "SocialFeedData",
            Data = JsonDataController.GetJSONStringFromData(data), DataMode = "Social", Author = user.RowKey,
        };
        // The user's feed row for a post of their own objet's social book.
        var row = new AXIOSMFeedItemDataEntity(post.RowKey, user.RowKey)
        {
            Kind = "MyObjet", Status = "Active", RecordTimestamp = post.RecordTimestamp, ObjetGuid = NewGuid(), ItemLinkGuid = book.RowKey,
        };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(book));
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(post));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(row));
        var mailEndpoint = SendEmailUsingNaverCloudService.MailEndpoint;
        SendEmailUsingNaverCloudService.MailEndpoint = PELTAVIAAgentManager.AgentEndpoint + "mail";
        var (stdout, shared) = (Console.Out, new StringWriter());
        Console.SetOut(TextWriter.Synchronized(shared));
        try
        {
            await WithPostInFeed(NewPost("public news"), async (shell, vm, _, _) =>
            {
                var shown = await Until(() => vm.SelviMexContentItems.FirstOrDefault(e => e.Data?.Guid == data.Guid));
                var card = await Card(shell, shown);
                Assert.Equal("objet news", Text(card));

                await ReactAndComment(shell, card, shown, book.RowKey);

                // Shared from the post's menu, then from its band: the host's share sheet gets the post's link twice.
                await Tap(card, shown.TimeLineMenuCommandParamData);
                await Tap(AppChattingTests.Shown(shell), "Share");
                await Tap(card, shown.ShareCommandParamData);
                await Until(() => shared.ToString().Split("itemguid=" + post.RowKey).Length == 3 ? "" : null);

                // The post's menu: its report popup records the reason, then removes the post from the feed.
                await Tap(card, shown.TimeLineMenuCommandParamData);
                await Tap(AppChattingTests.Shown(shell), "ReportFeed");
                var report = await Popup<ObroLixSocialPostReportPopup>(shell);
                await Tap(report, "Spam");
                var logged = Assert.Single(await Rows<LogItemEntity>(e => e.UserGuid == user.RowKey && e.Action == "SocialReport"));
                Assert.Contains(post.RowKey, logged.Content);
                await Tap(report, "RemoveSocialObroLix");
                await host.Dialogs.Answer("삭제하기");
                await Until(() => vm.SelviMexContentItems.Contains(shown) ? null : "");
            }, user, host);
        }
        finally
        {
            SendEmailUsingNaverCloudService.MailEndpoint = mailEndpoint;
            Console.SetOut(stdout);
            foreach (var entity in new Azure.Data.Tables.ITableEntity[] { book, post, row })
                await ObroLixServiceManager.Instance.DeleteTableDataAsync((dynamic)entity);
            await foreach (var remark in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixCommentDataEntity>(e => e.PartitionKey == book.RowKey))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(remark);
        }
    }

    /// <summary>The author's post of their objet's social book: its menu's 삭제하기 takes it off the feed and out of storage.</summary>
    [Fact]
    public async Task TheAuthorsPostOfTheirObjetsSocialBook_IsDeletedFromItsMenu()
    {
        var user = NewUser();
        var book = new SelviMexDataEntity(NewGuid(), user.RowKey) { BookKind = "Social" };
        var data = NewPost("objet news");
        var post = new SelviMexDataItemEntity(NewGuid(), book.RowKey)
        {
            RecordTimestamp = DateTimeOffset.UtcNow, Section = "BlockSection", Kind = "SocialFeedData",
            Data = JsonDataController.GetJSONStringFromData(data), DataMode = "Social", Author = user.RowKey,
        };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(book));
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(post));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(new AXIOSMFeedItemDataEntity(post.RowKey, user.RowKey)
        {
            Kind = "MyObjet", Status = "Active", RecordTimestamp = post.RecordTimestamp, ObjetGuid = NewGuid(), ItemLinkGuid = book.RowKey,
        }));
        try
        {
            await WithPostInFeed(NewPost("public news"), async (shell, vm, _, _) =>
            {
                var shown = await Until(() => vm.SelviMexContentItems.FirstOrDefault(e => e.Data?.Guid == data.Guid));
                await Tap(await Card(shell, shown), shown.TimeLineMenuCommandParamData);
                await Tap(AppChattingTests.Shown(shell), "RemoveFeed");
                await Until(() => vm.SelviMexContentItems.Contains(shown) ? null : "");
            }, user);
            Assert.Null(await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.RowKey == post.RowKey));
        }
        finally
        {
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(book);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(post);
        }
    }

    /// <summary>
    /// Reacts to and comments on the post from its card's band, as the signed-in user: each is stored under the
    /// partition given and the band counts both.
    /// </summary>
    internal static async Task ReactAndComment(Shell shell, View card, SelviMexContentViewItemViewModel shown, string partition)
    {
        await Tap(card, shown.InterestCommandParamData);
        await Tap(await Popup<SelviMexReactionsManagerPopup>(shell), "LikeIt");
        var user = GlobalParameters.Instance.UserEntity.RowKey;
        Assert.Equal("LikeIt", Assert.Single(await Rows<ObroLixCommentDataEntity>(e => e.PartitionKey == partition && e.ItemGuid == shown.Guid && e.Kind == "Reaction" && e.OwnerGuid == user)).Data);
        await Closed(shell);
        await Tap(card, shown.CommentCommandParamData);
        var comments = await Popup<SelviMexCommentManagerPopup>(shell);
        comments.GetVisualTreeDescendants().OfType<Editor>().Single().Text = "nice one";
        await Tap(comments, "WriteComment");
        Assert.Single(await Rows<ObroLixCommentDataEntity>(e => e.PartitionKey == partition && e.ItemGuid == shown.Guid && e.Kind == "Comment" && e.OwnerGuid == user));
        await Tap(comments, "ExitPage");
        await Closed(shell);
        await Until(() => (shown.InterestUsersCount, shown.CommentCount) == ("1", "1") ? "" : null);
    }

    /// <summary>
    /// A signs out and B signs in: B's feed holds none of the posts only A's feed held (a post of A's objet's
    /// social book), and B reacts to and comments on A's public post (stored under the post's own row).
    /// </summary>
    [Fact]
    public async Task AfterASignOut_TheNextUsersFeedHoldsNoneOfThePreviousUsersPosts_AndTheyReactToAndCommentOnAPublicPost()
    {
        var (a, b, host) = (NewUser(), NewUser(), NewHost());
        var own = NewPost("only in a's feed");
        var post = new SelviMexDataItemEntity(NewGuid(), NewGuid())
        {
            RecordTimestamp = DateTimeOffset.UtcNow, Section = "BlockSection", Kind = "SocialFeedData", Data = JsonDataController.GetJSONStringFromData(own), Author = a.RowKey,
        };
        var row = new AXIOSMFeedItemDataEntity(post.RowKey, a.RowKey) { Kind = "MyObjet", Status = "Active", RecordTimestamp = post.RecordTimestamp, ItemLinkGuid = post.PartitionKey };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(post));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(row));
        var data = NewPost("public news");
        DataItemHelper.SetString(data, "Comment.HasComment", "True");
        string partition = null;
        try
        {
            await WithPostInFeed(data, async (shell, vm, toA, publicPost) =>
            {
                partition = publicPost.RowKey;
                await Until(() => vm.SelviMexContentItems.FirstOrDefault(e => e.Data?.Guid == own.Guid));
                await shell.GoToAsync("//MyData");
                await Tap(await Until(() => shell.CurrentPage as MyPage), "LogOut");
                await host.Dialogs.Answer("예");
                await OpenTabSignedIn<ObroLixSocialFeedManagerViewModel>(shell, b, "//MainTab/ObroLixFeed");
                var shown = await Until(() => vm.SelviMexContentItems.FirstOrDefault(e => e.Data?.Guid == data.Guid && e != toA));
                Assert.DoesNotContain(vm.SelviMexContentItems, e => e.Data?.Guid == own.Guid);

                await ReactAndComment(shell, await Card(shell, shown), shown, publicPost.RowKey);
            }, a, host);
        }
        finally
        {
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(post);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(row);
            await DeleteFeedRows(b);
            await foreach (var remark in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixCommentDataEntity>(e => e.PartitionKey == partition))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(remark);
        }
    }

    /// <summary>
    /// Two public posts arrive while the feed shows an older one, whose card the user then views (its load); the user's own
    /// post through the "+" loads them all: the feed stays newest first, as after a refresh (each new post went before the
    /// newest shown, the oldest ending on top; then below the viewed card, as its load had reset its time).
    /// </summary>
    [Fact]
    public async Task PostsArrivingWithTheUsersOwnPost_ShowNewestFirst()
    {
        SelviMexDataItemEntity[] others = [];
        var user = NewUser();
        string[] shown = null;
        try
        {
            await WithPostInFeed(NewPost("first"), async (shell, vm, first, _) =>
            {
                // Posted by others after the shown one, before the user's own.
                others = new[] { "second", "third" }.Select((text, i) => new SelviMexDataItemEntity(NewGuid(), "PublicObroLixFeed")
                {
                    RecordTimestamp = DateTimeOffset.UtcNow.AddMilliseconds(i - 2), Section = "BlockSection", Kind = "SocialFeedData",
                    Data = JsonDataController.GetJSONStringFromData(NewPost(text)), DataMode = "Social", Author = NewGuid(),
                }).ToArray();
                foreach (var post in others)
                    Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(post));
                await Card(shell, first);
                await Tap(AppChattingTests.Shown(shell), "PostPublicSocialFeed");
                var editor = await Popup<SelviMexObjetSocialContentEditorPopup>(shell);
                editor.GetVisualTreeDescendants().OfType<Editor>().Single().Text = "mine";
                await Tap(editor, "Save");
                string[] Texts() => vm.SelviMexContentItems.Select(e => DataItemHelper.GetString(e.Data, "Block.Text")).Where(t => t is "first" or "second" or "third" or "mine").ToArray();
                shown = await Until(() => Texts() is { Length: 4 } texts ? texts : null);
            }, user);
        }
        finally
        {
            foreach (var post in others)
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(post);
            await foreach (var post in ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataItemEntity>(e => e.PartitionKey == "PublicObroLixFeed" && e.Author == user.RowKey))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(post);
        }
        Assert.Equal(["mine", "third", "second", "first"], shown);
    }

    /// <summary>
    /// A feed of seven posts shows five; the menu's 피드 새로 받기 shows the newest five again and a fling to the last
    /// of them the other two (the two still waiting from the first load were shown first, the oldest on top).
    /// </summary>
    [Fact]
    public async Task TheMenusReset_ShowsTheFeedNewestFirst_WithPostsStillWaiting()
    {
        var author = NewGuid();
        var posts = Enumerable.Range(1, 6).Select(i => new SelviMexDataItemEntity(NewGuid(), "PublicObroLixFeed")
        {
            RecordTimestamp = DateTimeOffset.UtcNow.AddMinutes(-i), Section = "BlockSection", Kind = "SocialFeedData",
            Data = JsonDataController.GetJSONStringFromData(NewPost("post " + i)), DataMode = "Social", Author = author,
        }).ToArray();
        foreach (var post in posts)
            Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(post));
        string[] reset = null, scrolled = null;
        try
        {
            await WithPostInFeed(NewPost("post 0"), async (shell, vm, _, _) =>
            {
                string[] Texts() => vm.SelviMexContentItems.Select(e => DataItemHelper.GetString(e.Data, "Block.Text")).Where(t => t?.StartsWith("post ") == true).ToArray();
                await Until(() => vm.SelviMexContentItems.Count == 5 ? "" : null);
                await Tap(shell.CurrentPage, "GoMenu");
                await Tap(shell.CurrentPage, "ResetSocialFeed");
                reset = await Until(() => vm.IsBusy || vm.SelviMexContentItems.Count < 5 ? null : Texts());
                var list = AppChattingTests.Shown(shell).FindByName<CollectionView>("collectionMainView");
                list.SendScrolled(new ItemsViewScrolledEventArgs { LastVisibleItemIndex = 4, CenterItemIndex = -1 });
                scrolled = await Until(() => vm.SelviMexContentItems.Count == 7 ? Texts() : null);
            });
        }
        finally
        {
            foreach (var post in posts)
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(post);
        }
        Assert.Equal(Enumerable.Range(0, 5).Select(i => "post " + i), reset);
        Assert.Equal(Enumerable.Range(0, 7).Select(i => "post " + i), scrolled);
    }

    /// <summary>
    /// A post's video plays in the media viewer and the back key stops it; opened again, the viewer's 나가기 goes back to
    /// the feed (the feed handed the viewer the story tab's route).
    /// </summary>
    [Fact]
    public async Task AVideoOfAPost_PlaysInTheMediaViewer_LeavingItByTheBackKeyStopsIt_AndItsExitGoesBackToTheFeed()
    {
        var data = NewPost("watch this");
        var video = DataItemHelper.BuildDefaultDataItem(NewGuid(), "SocialFeedData");
        DataItemHelper.SetString(video, "SocialFeedData.Kind", "Video");
        DataItemHelper.SetString(video, "SocialFeedData.Source", "https://example.org/clip.mp4");
        data.Items = [video];
        await WithPostInFeed(data, async (shell, vm, shown, post) =>
        {
            var card = await Card(shell, shown);
            await Tap(card, Assert.Single(shown.PELTAVIASocialFeedDataItemList!).CommandParam);
            var player = (await Until(() => shell.CurrentPage as MediaViewerManager)).FindByName<CommunityToolkit.Maui.Views.MediaElement>("mediaElement");
            await Until(() => player.CurrentState == CommunityToolkit.Maui.Core.MediaElementState.Playing ? "" : null);

            shell.SendBackButtonPressed();
            await Until(() => shell.CurrentPage is MediaViewerManager ? null : "");
            await Task.Delay(200);
            Assert.Equal(CommunityToolkit.Maui.Core.MediaElementState.Stopped, player.CurrentState);

            await Tap(card, shown.PELTAVIASocialFeedDataItemList[0].CommandParam);
            await Tap(await Until(() => shell.CurrentPage as MediaViewerManager), "ExitPage");
            await AppChattingTests.Location(shell, "//MainTab/ObroLixFeed");
        });
    }

    /// <summary>
    /// A followed post whose book was deleted, newer than a public post in the user's feed: the feed's load skips it and
    /// still shows the public post.
    /// </summary>
    [Fact]
    public async Task AFollowedPostWhoseBookIsGone_IsSkipped_AndTheFeedStillShowsTheOlderPost()
    {
        var user = NewUser();
        var orphan = NewPost("of a deleted book");
        var post = new SelviMexDataItemEntity(NewGuid(), NewGuid())
        {
            RecordTimestamp = DateTimeOffset.UtcNow.AddMinutes(1), Section = "BlockSection", Kind = "SocialFeedData",
            Data = JsonDataController.GetJSONStringFromData(orphan), DataMode = "Social", Author = NewGuid(),
        };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(post));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(new AXIOSMFeedItemDataEntity(post.RowKey, user.RowKey)
        {
            Kind = "FollowObjet", Status = "Active", RecordTimestamp = post.RecordTimestamp, ObjetGuid = NewGuid(), ItemLinkGuid = post.PartitionKey,
        }));
        var listed = true;
        try
        {
            await WithPostInFeed(NewPost("public news"), async (shell, vm, _, _) =>
                listed = vm.SelviMexContentItems.Any(e => e.Data?.Guid == orphan.Guid), user);
        }
        finally
        {
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(post);
        }
        Assert.False(listed);
    }
}
