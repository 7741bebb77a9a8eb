using DravaRen.Data;
using DravaRen.Helpers;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.SelviMex;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The story list opens a story by the route "SelviMexViewrManager" with its ShellShareData: over the running app,
/// the story page comes up with its view model (which the query is handed to); a story opened from a post's story tile
/// (at its own root route) is left by its 나가기 back to the feed.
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
}
