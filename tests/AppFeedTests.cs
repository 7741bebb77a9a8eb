using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Maui;
using RensaTix.Host.Platform;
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
/// row for it and reports new content, the feed reads its rows); a story linked in a post opens through the
/// feed when tapped.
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
    static async Task WithPostInFeed(DataItem data, Func<Shell, ObroLixSocialFeedManagerViewModel, SelviMexContentViewItemViewModel, SelviMexDataItemEntity, Task> script)
    {
        var signedIn = GlobalParameters.Instance.UserEntity;
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "me" };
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
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-feed-" + Guid.NewGuid().ToString("N"))), async shell =>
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
            await foreach (var row in ObroLixServiceManager.Instance.GetTableDataAsync<AXIOSMFeedItemDataEntity>(e => e.PartitionKey == user.RowKey))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(row);
        }
    }

    static DataItem NewPost(string text)
    {
        DataItem data = DataItemHelper.BuildDefaultDataItem(NewGuid(), "SocialFeedData");
        DataItemHelper.SetString(data, "Document.EditingMode", "Social");
        DataItemHelper.SetString(data, "Block.Text", text);
        return data;
    }

    [Fact]
    public async Task PublicPost_ShowsUpInTheFeedList_AfterTheFeedLoads()
    {
        var data = NewPost("hello feed");
        await WithPostInFeed(data, async (shell, vm, shown, post) =>
        {
            Assert.Equal("hello feed", DataItemHelper.GetString(shown.Data, "Block.Text"));
            Assert.Equal(("BlockSection", "SocialFeedData"), (shown.Name, shown.Kind));
            Assert.Equal(post.RowKey, shown.CurrentSelviMexDataItemEntity.RowKey);
            Assert.Equal(post.RowKey, shown.ObjetLinkGuid);
            Assert.Equal("공개", shown.AuthMode);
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
                // The post's own load (its view's Loaded), then a tap on its story item.
                await shown.LoadedCommand.ExecuteAsync(null);
                var item = Assert.Single(shown.PELTAVIASocialFeedDataItemList!);
                item.Command.Execute(item.CommandParam);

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
}
