using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using DravaRen.Data;
using DravaRen.Helpers;
using Microsoft.Maui.Storage;
using RensaTix.ViewModel;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The robot tab's chat room list (RensaTixRobotManagerViewModel.LoadChattingItemList) against the
/// storage emulator, with the local chat store in a temporary folder.
/// </summary>
public class RobotTests
{
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    sealed class TempFileSystem(string folder) : IFileSystem
    {
        public string CacheDirectory => Directory.CreateDirectory(Path.Combine(folder, "cache")).FullName;
        public string AppDataDirectory => Directory.CreateDirectory(Path.Combine(folder, "data")).FullName;
        public Task<Stream> OpenAppPackageFileAsync(string filename) => throw new FileNotFoundException(filename);
        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(false);
    }

    [Fact]
    public async Task ChatList_ListsTheUsersObjetRoom_AndOnReloadItsNewestMessage()
    {
        // Essentials' own hook for the file system (what a platform installs at start).
        typeof(FileSystem).GetMethod("SetCurrent", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
            .Invoke(null, [new TempFileSystem(Path.Combine(Path.GetTempPath(), "robottests", NewGuid()))]);
        var storage = ObroLixServiceManager.Instance;

        var owner = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "owner" };
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "me" };
        var objet = new ObroLixDataEntity(NewGuid(), owner.RowKey) { Kind = "TObjet", Title = "objet title" };
        var chat = new ObroLixChatDataEntity(NewGuid(), objet.RowKey) { ObjetKind = "ObroLix", ObjetCreatorGuid = owner.RowKey };
        var membership = new ObroLixChatUserDataEntity(user.RowKey, chat.RowKey) { LastAccessTimestamp = DateTimeOffset.UtcNow.AddHours(-1) };
        Assert.True(await storage.SaveTableDataAsync(owner));
        Assert.True(await storage.SaveTableDataAsync(objet));
        Assert.True(await storage.SaveTableDataAsync(chat));
        Assert.True(await storage.SaveTableDataAsync(membership));
        GlobalParameters.Instance.UserEntity = user;

        var viewModel = new RensaTixRobotManagerViewModel();
        await viewModel.LoadChattingItemList();

        var row = Assert.Single(viewModel.ChattingItemViewModelList);
        Assert.Equal(("objet title", "오브제", "owner", chat.RowKey), (row.TitleText, row.KindText, row.UserName, row.CommandParam));
        Assert.Null(row.LastMessageText);

        // A message posted to the room after the user's last visit: the next load brings it into
        // the room's local group, so the row shows it as its last message and counts it unread.
        var message = DataItemUtility.NewDataItem(NewGuid(), "ChatItem");
        message.Properties.Set<string>("ChatMessageText", "hello");
        message.Properties.Set<string>("TimeStamp", DateTimeOffset.UtcNow.ToString("O"));
        Assert.True(await storage.SaveTableDataAsync(new ObroLixChatItemDataEntity(NewGuid(), chat.RowKey) { JsonData = JsonDataController.GetJSONStringFromData(message) }));

        await viewModel.LoadChattingItemList();

        Assert.Same(row, viewModel.ChattingItemViewModelList.Single());
        Assert.Equal(("hello", 1), (row.LastMessageText, row.UnreadCount));
    }
}
