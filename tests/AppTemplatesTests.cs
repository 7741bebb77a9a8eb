using DravaRen.Helpers;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The first commit's generated item templates in the running app (the host stand-in): the objet chat
/// panel's chat item (ObroLixResourceDictionary).
/// </summary>
public class AppTemplatesTests
{
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    /// <summary>The texts a template's view shows: its labels' texts and their spans' texts.</summary>
    static List<string> Texts(Element view) => view.GetVisualTreeDescendants().OfType<Label>()
        .SelectMany(l => l.FormattedText?.Spans.Select(s => s.Text) ?? [l.Text]).Where(t => t != null).ToList();

    [Fact]
    public async Task TheObjetListsChatPanel_ShowsAnOpenObjetThroughTheChatItemTemplate()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "objet owner" };
        var objet = new ObroLixDataEntity(NewGuid(), user.RowKey) { Title = "open objet", Description = "its chat" };
        var signedIn = GlobalParameters.Instance.UserEntity;
        View card = null;
        try
        {
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-templates-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                var vm = await OpenTabSignedIn<ObroLixMainPageViewModel>(shell, user, "//MainTab/ObroLixCollection");
                GlobalParameters.Instance.GetObroLixManagerView(objet);
                vm.NavigateCommand.Execute("SelectObroLixChatPanel");
                var popup = await Until(() => shell.Navigation.ModalStack.LastOrDefault()?.GetVisualTreeDescendants().OfType<ObroLixChatManager>().FirstOrDefault());
                var item = await Until(() => popup.ObroLixChatItems.FirstOrDefault(i => i.Guid == objet.RowKey));
                card = (View)popup.FindByName<CollectionView>("ObroLixCollectionView").ItemTemplate.CreateContent();
                card.BindingContext = item;
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            GlobalParameters.Instance.GetActiveObroLixManagerViewlList().Remove(objet.RowKey);
        }

        Assert.Contains("open objet", Texts(card));
        Assert.Contains("its chat", Texts(card));
    }
}
