using System;
using System.Linq;
using System.Threading.Tasks;
using DravaRen.Helpers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using RensaTix.ViewModel;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The objet panel (ObroLixManagerViewPanelViewModel): its item list shows the objets registered on
/// the objet (item rows in the local storage emulator), one card each, however often it reloads.
/// </summary>
public class AppPanelTests
{
    sealed class NoPlatform : IPlatformApplication
    {
        public IServiceProvider Services { get; } = new ServiceCollection().BuildServiceProvider();
        public IApplication Application => null!;
    }

    [Fact]
    public async Task ObjetPanel_ItemReload_ShowsEachRegisteredObjetOnce()
    {
        IPlatformApplication.Current ??= new NoPlatform();
        var owner = Guid.NewGuid().ToString().ToUpper();
        var signedIn = GlobalParameters.Instance.UserEntity;
        GlobalParameters.Instance.UserEntity ??= new PELTAVIAPlatformUserSignInItemEntity { RowKey = owner, PartitionKey = owner };

        var objet = new ObroLixDataEntity(Guid.NewGuid().ToString().ToUpper(), owner) { Title = "panel" };
        var linked = new ObroLixDataEntity(Guid.NewGuid().ToString().ToUpper(), owner) { Title = "linked" };
        var item = new ObroLixItemDataEntity(Guid.NewGuid().ToString().ToUpper(), objet.RowKey) { Kind = "ObroLix", SelviMexGuid = linked.RowKey, ActiveStatus = "Active" };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(objet));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(linked));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(item));
        try
        {
            var vm = new ObroLixManagerViewPanelViewModel(objet);
            await vm.LoadObroLixItems();
            await vm.LoadObroLixItems();

            var card = Assert.Single(vm.ObroLixItems);
            Assert.Equal(linked.RowKey, card.Guid);
            Assert.Equal("linked", card.TitleText);
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(item);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(linked);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(objet);
        }
    }
}
