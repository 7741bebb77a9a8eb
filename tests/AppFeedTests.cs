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
/// and the list update after it have run.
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

    [Fact]
    public async Task PublicPost_ShowsUpInTheFeedList_AfterTheFeedLoads()
    {
        IPlatformApplication.Current ??= new NoPlatform();
        // Essentials' own hook for the file system (the feed keeps its preload cache there).
        typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)!
            .Invoke(null, [new TempFileSystem(Path.Combine(Path.GetTempPath(), "feedtests", NewGuid()))]);
        var storage = ObroLixServiceManager.Instance;
        var signedIn = GlobalParameters.Instance.UserEntity;
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "me" };
        GlobalParameters.Instance.UserEntity = user;

        // The post as PostPublicSocialFeed stores it.
        DataItem data = DataItemHelper.BuildDefaultDataItem(NewGuid(), "SocialFeedData");
        DataItemHelper.SetString(data, "Document.EditingMode", "Social");
        DataItemHelper.SetString(data, "Block.Text", "hello feed");
        var post = new SelviMexDataItemEntity(NewGuid(), "PublicObroLixFeed")
        {
            RecordTimestamp = DateTimeOffset.UtcNow,
            Section = "BlockSection",
            Kind = "SocialFeedData",
            Data = JsonDataController.GetJSONStringFromData(data),
            DataMode = "Social",
            Author = user.RowKey,
        };
        // The user's feed row for it (the agent's part).
        var feedrow = new AXIOSMFeedItemDataEntity(post.RowKey, user.RowKey) { Kind = "PublicFeedItem", Status = "Active" };
        Assert.True(await storage.SaveSelviMexDataItemEntityAsync(post));
        Assert.True(await storage.SaveTableDataAsync(feedrow));
        try
        {
            var vm = new ObroLixSocialFeedManagerViewModel();
            var maxdate = await vm.PreLoadingData();
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            await (Task)typeof(ObroLixSocialFeedManagerViewModel).GetMethod("LoadRecent", flags)!.Invoke(vm, [maxdate])!;
            typeof(ObroLixSocialFeedManagerViewModel).GetMethod("UpdateCollectionViewItems", flags)!.Invoke(vm, null);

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
            await storage.DeleteTableDataAsync(feedrow);
            await storage.DeleteTableDataAsync(post);
        }
    }
}
