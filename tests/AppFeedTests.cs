using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Storage;
using RensaTix.ViewModel;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The social feed tab (ObroLixSocialFeedManagerViewModel): a public post stored the way the tab's
/// "PostPublicSocialFeed" stores it, with the user's feed row the agent writes for it, shows up in
/// the feed's list once the feed's table read (LoadRecent, run when the agent reports new content)
/// and the list update after it have run; a story linked in a post opens through the feed when tapped.
/// </summary>
public class AppFeedTests
{
    sealed class NoPlatform : IPlatformApplication
    {
        public IServiceProvider Services { get; } = new ServiceCollection().BuildServiceProvider();
        public IApplication Application => null!;
    }

    sealed class TempFileSystem(string folder) : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(folder, "data")).FullName;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
    }

    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    /// <summary>
    /// Stores the post as PostPublicSocialFeed stores it and the user's feed row the agent writes
    /// for it, then runs the feed's load as LoadSocialFeedData joins it once the agent reports new
    /// content (LoadRecent, then the list update).
    /// </summary>
    static async Task<(ObroLixSocialFeedManagerViewModel vm, SelviMexDataItemEntity post, AXIOSMFeedItemDataEntity feedrow)> PostAndLoadFeed(DataItem data)
    {
        IPlatformApplication.Current ??= new NoPlatform();
        // Essentials' own hook for the file system (the feed keeps its preload cache there).
        typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
            .Invoke(null, [new TempFileSystem(Path.Combine(Path.GetTempPath(), "feedtests", NewGuid()))]);
        var user = GlobalParameters.Instance.UserEntity!;
        var post = new SelviMexDataItemEntity(NewGuid(), "PublicObroLixFeed")
        {
            RecordTimestamp = DateTimeOffset.UtcNow,
            Section = "BlockSection",
            Kind = "SocialFeedData",
            Data = JsonDataController.GetJSONStringFromData(data),
            DataMode = "Social",
            Author = user.RowKey,
        };
        var feedrow = new AXIOSMFeedItemDataEntity(post.RowKey, user.RowKey) { Kind = "PublicFeedItem", Status = "Active" };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(post));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(feedrow));

        var vm = new ObroLixSocialFeedManagerViewModel();
        var flags = BindingFlags.Instance | BindingFlags.NonPublic;
        await (Task)typeof(ObroLixSocialFeedManagerViewModel).GetMethod("LoadRecent", flags)!.Invoke(vm, [await vm.PreLoadingData()])!;
        typeof(ObroLixSocialFeedManagerViewModel).GetMethod("UpdateCollectionViewItems", flags)!.Invoke(vm, null);
        return (vm, post, feedrow);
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
        var signedIn = GlobalParameters.Instance.UserEntity;
        GlobalParameters.Instance.UserEntity = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "me" };
        var data = NewPost("hello feed");
        var (vm, post, feedrow) = await PostAndLoadFeed(data);
        try
        {
            var shown = Assert.Single(vm.SelviMexContentItems);
            Assert.Equal(data.Guid, shown.Data.Guid);
            Assert.Equal("hello feed", DataItemHelper.GetString(shown.Data, "Block.Text"));
            Assert.Equal(("BlockSection", "SocialFeedData"), (shown.Name, shown.Kind));
            Assert.Equal(post.RowKey, shown.CurrentSelviMexDataItemEntity.RowKey);
            Assert.Equal(post.RowKey, shown.ObjetLinkGuid);
            Assert.Equal("공개", shown.AuthMode);
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(feedrow);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(post);
        }
    }

    [Fact]
    public async Task TappingAStoryInAPost_OpensItThroughTheFeed_AndRecordsItInTheReadingHistory()
    {
        var signedIn = GlobalParameters.Instance.UserEntity;
        GlobalParameters.Instance.UserEntity = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "me" };
        var book = new SelviMexDataEntity(NewGuid(), NewGuid()) { BookKind = "Social" };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(book));
        // A post holding a link to a story, as the editor stores its items.
        var data = NewPost("read this");
        var link = DataItemHelper.BuildDefaultDataItem(NewGuid(), "SocialFeedData");
        DataItemHelper.SetString(link, "SocialFeedData.Kind", "ObroLix");
        DataItemHelper.SetString(link, "SocialFeedData.ObroLixKind", "SelviMex");
        DataItemHelper.SetString(link, "SocialFeedData.ObroLixGuid", book.RowKey);
        data.Items = [link];
        var (vm, post, feedrow) = await PostAndLoadFeed(data);
        try
        {
            // The post's own load (its view's Loaded), then a tap on its story item.
            var shown = Assert.Single(vm.SelviMexContentItems);
            await shown.LoadedCommand.ExecuteAsync(null);
            var item = Assert.Single(shown.PELTAVIASocialFeedDataItemList!);
            item.Command.Execute(item.CommandParam);

            // The feed opens the story: it looks the book up and records the reading first.
            var history = LocalStorageController.Instance.GetDataItem(LocalStorageController.Instance.GetHistoryDataItem(), "SelviMexHistoryCollection");
            for (int i = 0; i < 50 && history.Items.FirstOrDefault()?.Guid != book.RowKey; i++)
                await Task.Delay(100);
            Assert.Equal(book.RowKey, history.Items.First().Guid);
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(feedrow);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(post);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(book);
        }
    }
}
