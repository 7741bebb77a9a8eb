using DravaRen.Helpers;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The app's dialogs shown and answered through the host (host.Dialogs), as a user answers them.
/// </summary>
public class HostDialogTests
{
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    [Fact]
    public async Task RemovingALinkedStoryFromItsCardMenu_AsksFirst_AndTheYesAnswerDeletesTheLink()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" };
        var story = new SelviMexDataEntity(NewGuid(), NewGuid()) { TitleText = "their story", BookKind = "Story" };
        var link = new ObroLixMyCollectionDataEntity(Guid.NewGuid().ToString(), user.RowKey) { Kind = "SelviMex", ItemGuid = story.RowKey };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(story));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(link));
        var signedIn = GlobalParameters.Instance.UserEntity;
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-dialogs-" + Guid.NewGuid().ToString("N")));
        HostDialog asked = null;
        try
        {
            Run(host, async shell =>
            {
                var vm = await OpenTabSignedIn<SelviMexManagerViewModel>(shell, user, "//MainTab/SelviMex");
                var card = await Until(() => vm.FilteredContentltems.FirstOrDefault(c => c.Guid == story.RowKey));
                card.Command.Execute(card.LongPressCommandParam);
                vm.NavigateCommandCommand.Execute("RemoveSelviMex");
                asked = await host.Dialogs.Answer("예, 삭제합니다.");
                await Until(() => vm.FilteredContentltems.Contains(card) ? null : "");
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(story);
        }

        Assert.Equal(("alert", "확인", "예, 삭제합니다.|아니요"), (asked.Kind, asked.Title, string.Join("|", asked.Buttons)));
        Assert.Contains("their story", asked.Message);
        Assert.Null(await ObroLixServiceManager.Instance.GetObroLixMyCollectionDataEntityAsync(link.RowKey));
    }
}
