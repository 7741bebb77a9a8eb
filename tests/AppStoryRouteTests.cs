using DravaRen.Data;
using DravaRen.Helpers;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.SelviMex;
using RensaTix.Views.SelviMex.Viewer;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The story list opens a story by the route "SelviMexViewrManager" with its ShellShareData: over the running app,
/// the story page comes up with its view model (which the query is handed to); a story opened from a post's story tile
/// (at its own root route) is left by its 나가기 back to the feed; the story reader's viewers save and share their item.
/// </summary>
public class AppStoryRouteTests
{
    [Fact]
    public void OpeningAStoryByItsRoute_ShowsTheStoryPageWithItsViewModel()
    {
        var book = new SelviMexDataEntity(Guid.NewGuid().ToString().ToUpper(), Guid.NewGuid().ToString().ToUpper()) { TitleText = "route test" };
        Page shown = null;
        AppHost.Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-route-" + Guid.NewGuid().ToString("N"))), async shell =>
        {
            var data = new ShellShareData { Guid = book.RowKey, Kind = "OpenSelviMex", Data = book, Option = "//MainTab/SelviMex" };
            await shell.GoToAsync("SelviMexViewrManager", true, new ShellNavigationQueryParameters { { "CurrentShellShareData", data } });
            shown = shell.CurrentPage;
        });

        var page = Assert.IsType<SelviMexContentManager>(shown);
        Assert.IsType<SelviMexContentViewModel>(page.BindingContext);
    }

    [Fact]
    public async Task AStoryOpenedFromAPostsStoryTile_IsLeftByItsExitBackToTheFeed()
    {
        static string NewGuid() => Guid.NewGuid().ToString().ToUpper();
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "reader" };
        var book = new SelviMexDataEntity(NewGuid(), NewGuid()) { BookKind = "Social" };
        // A public post holding a story tile, as the feed's editor stores it.
        var data = DataItemHelper.BuildDefaultDataItem(NewGuid(), "SocialFeedData");
        DataItemHelper.SetString(data, "Document.EditingMode", "Social");
        var tile = DataItemHelper.BuildDefaultDataItem(NewGuid(), "SocialFeedData");
        DataItemHelper.SetString(tile, "SocialFeedData.Kind", "ObroLix");
        DataItemHelper.SetString(tile, "SocialFeedData.ObroLixKind", "SelviMex");
        DataItemHelper.SetString(tile, "SocialFeedData.ObroLixGuid", book.RowKey);
        data.Items = [tile];
        var post = new SelviMexDataItemEntity(NewGuid(), "PublicObroLixFeed")
        {
            RecordTimestamp = DateTimeOffset.UtcNow, Section = "BlockSection", Kind = "SocialFeedData", DataMode = "Social", Author = user.RowKey,
            Data = JsonDataController.GetJSONStringFromData(data),
        };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(book));
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(post));
        var signedIn = GlobalParameters.Instance.UserEntity;
        Page story = null, back = null;
        try
        {
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-route-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                var feed = await OpenTabSignedIn<ObroLixSocialFeedManagerViewModel>(shell, user, "//MainTab/ObroLixFeed");
                var shown = await Until(() => feed.SelviMexContentItems.FirstOrDefault(e => e.Data?.Guid == data.Guid));
                await shown.LoadedCommand.ExecuteAsync(null);
                await Until(() => shown.TimeLineMenuCommandParamData);
                var card = (View)AppChattingTests.Shown(shell).FindByName<CollectionView>("collectionMainView").ItemTemplate.CreateContent();
                card.BindingContext = shown;
                await Tap(card, Assert.Single(shown.PELTAVIASocialFeedDataItemList!).CommandParam);
                // The story's own root route (its page is made on demand).
                story = await Until(() => AppChattingTests.Shown(shell) as SelviMexContentManager);
                await Until(() => ((SelviMexContentViewModel)story.BindingContext).CurrentSelviMexDataEntity);
                await Tap(story, "ExitPage");
                await AppChattingTests.Location(shell, "//MainTab/ObroLixFeed");
                back = shell.CurrentPage;
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(post);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(book);
            await foreach (var row in ObroLixServiceManager.Instance.GetTableDataAsync<AXIOSMFeedItemDataEntity>(e => e.PartitionKey == user.RowKey))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(row);
        }

        Assert.Equal(book.RowKey, ((SelviMexContentViewModel)story.BindingContext).CurrentSelviMexDataEntity.RowKey);
        Assert.IsType<ObroLixSocialFeedManager>(back);
    }

    /// <summary>
    /// The reader's viewers, opened as the story opens them (modal, over the shell) for blocks as the editor stores
    /// them: ⋯ → 저장하기 saves the video, and the file a tap on its row selected, to the album and leaves the viewer
    /// open; 공유하기 shares the selected file's address, and the map's place (its address and coordinates).
    /// </summary>
    [Fact]
    public async Task TheReadersViewers_SaveTheVideoAndTheTappedFile_ShareThatFile_AndShareTheMapsPlace()
    {
        static string NewGuid() => Guid.NewGuid().ToString().ToUpper();
        var (video, doc, local) = (NewGuid() + ".mp4", NewGuid() + ".txt", Path.GetTempFileName());
        foreach (var blob in new[] { video, doc })
        {
            File.WriteAllText(local, blob);
            Assert.True(await ObroLixServiceManager.Instance.UploadFileToContainerAsync(local, blob, ObroLixServiceManager.SelviMexDataContainer, null));
        }
        var videoBlock = DataItemHelper.BuildDefaultDataItem(NewGuid(), "Video");
        videoBlock.SetString("Block.Source", video);
        var fileBlock = DataItemHelper.BuildDefaultDataItem(NewGuid(), "FileContainer");
        var fileRow = new DataItem { Guid = NewGuid(), Name = "FileListItem" };
        fileRow.SetString("File.FileName", "notes.txt");
        fileRow.SetString("File.FileSource", doc);
        fileBlock.Items = [fileRow];
        var mapBlock = DataItemHelper.BuildDefaultDataItem(NewGuid(), "MapContainer");
        mapBlock.SetString("Block.MapAddress", "서울 중구 세종대로 110");
        mapBlock.SetString("Block.MapGPSX", "37.5663");
        mapBlock.SetString("Block.MapGPSY", "126.9779");
        var (stdout, shared) = (Console.Out, new StringWriter());
        Console.SetOut(TextWriter.Synchronized(shared));
        try
        {
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-route-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                async Task Menu(Page viewer, string item)
                {
                    await Tap(viewer, "GoMenu");
                    await Tap(viewer, item);
                }

                // The start's own navigation to its first page clears the modals pushed before it.
                await AppChattingTests.Location(shell, "//RensaTixSignInManager");
                var player = new VideoViewPage(new SelviMexVideoViewerViewModel(videoBlock));
                await shell.Navigation.PushModalAsync(player);
                await Menu(player, "SaveOn");
                await Until(() => File.Exists(Path.Combine(Album, video)) ? "" : null);
                Assert.Same(player, shell.Navigation.ModalStack.Last());

                var files = new FileContainerViewPage(new SelviMexFileViewerViewModel(fileBlock));
                await shell.Navigation.PushModalAsync(files);
                var row = Assert.Single(((SelviMexFileViewerViewModel)files.BindingContext).FileInfoList);
                var rowView = (View)files.GetVisualTreeDescendants().OfType<Syncfusion.Maui.ListView.SfListView>().Single().ItemTemplate.CreateContent();
                rowView.BindingContext = row;
                await Tap(rowView, row);
                Assert.True(row.IsSelected);
                await Menu(files, "Share");
                await Until(() => shared.ToString().Contains("/" + doc + "?") ? "" : null);
                // While the file is saved the page shows its busy indicator, and hides it once saved.
                var busy = files.GetVisualTreeDescendants().OfType<ActivityIndicator>().Single();
                var busyShown = false;
                busy.PropertyChanged += (s, e) => busyShown |= e.PropertyName == nameof(ActivityIndicator.IsVisible) && busy.IsVisible;
                await Menu(files, "SaveOn");
                await Until(() => File.Exists(Path.Combine(Album, doc)) ? "" : null);
                await Until(() => busy.IsVisible ? null : "");
                Assert.True(busyShown);
                Assert.Same(files, shell.Navigation.ModalStack.Last());

                var map = new MapPageView(new SelviMexMapViewerViewModel(mapBlock));
                await shell.Navigation.PushModalAsync(map);
                await Menu(map, "Share");
                await Until(() => shared.ToString().Contains("text \"서울 중구 세종대로 110\"") && shared.ToString().Contains("37.5663,126.9779") ? "" : null);
            });
        }
        finally
        {
            Console.SetOut(stdout);
            File.Delete(local);
        }
    }
}
