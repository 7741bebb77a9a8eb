using System;
using System.Threading.Tasks;
using RensaTix.ViewModel;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using ChipSelection = Syncfusion.Maui.Core.Chips.SelectionChangedEventArgs;

namespace RensaTix.Tests;

/// <summary>
/// The story tab's setting popup (SelviMexSettingPopup over SelviMexSettingViewModel): picking a
/// sharing chip saves the story's access level through the storage manager (the local emulator).
/// </summary>
public class AppNavigateTests
{
    [Fact]
    public async Task StorySetting_SharingChip_SavesTheStoryAccessLevel()
    {
        var book = new SelviMexDataEntity(Guid.NewGuid().ToString().ToUpper(), Guid.NewGuid().ToString().ToUpper())
        {
            TitleText = "title",
            AccessLevel = "PrivateAuth",
            DocumentCreationTimeStamp = DateTimeOffset.UtcNow,
        };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(book));

        var vm = new SelviMexSettingViewModel(book);
        Assert.Equal("PrivateAuth", vm.SelectedAuthMode.Kind);
        var shared = vm.AuthModeList[3];
        var previous = vm.SelectedAuthMode;
        vm.SelectedAuthMode = shared; // the chip group's two-way selection binding, then its event
        vm.AuthModeSelectionChangedCommand.Execute(new ChipSelection(shared, previous));

        SelviMexDataEntity? read = null;
        for (var i = 0; i < 100 && read?.AccessLevel != "PublicShareAuth"; i++)
        {
            await Task.Delay(100);
            read = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == book.RowKey);
        }
        Assert.Equal("PublicShareAuth", read?.AccessLevel);
        Assert.Equal("공개", vm.AccessControlText);

        await ObroLixServiceManager.Instance.DeleteTableDataAsync(read);
    }
}
