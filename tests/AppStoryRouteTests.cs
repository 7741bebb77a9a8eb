using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.SelviMex;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;

namespace RensaTix.Tests;

/// <summary>
/// The story list opens a story by the route "SelviMexViewrManager" with its ShellShareData: over the running app,
/// the story page comes up with its view model (which the query is handed to).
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
}
