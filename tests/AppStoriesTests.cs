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
/// The story tab (SelviMexManagerPage over SelviMexManagerViewModel) in the running app (the host stand-in,
/// the storage emulator): the signed-in user's stories, stored as the app stores them (partition = the
/// user's row key) and those linked into the user's collection, fill the tab's list when it shows; a card
/// opens its story on the story page; a story added through the tab's kind picker is created by the agent
/// API (its stand-in) and shows as a card.
/// </summary>
public class AppStoriesTests
{
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    /// <summary>
    /// Stores a story of a new signed-in user, starts the app, goes to the story tab once the start has
    /// reached the sign-in page and runs the script on the UI thread with the tab's view model and its card.
    /// </summary>
    static async Task WithStoryTab(PELTAVIAPlatformUserSignInItemEntity user, Func<Shell, SelviMexManagerViewModel, ObroLixCoverViewModel, SelviMexDataEntity, Task> script)
    {
        var signedIn = GlobalParameters.Instance.UserEntity;
        var book = new SelviMexDataEntity(NewGuid(), user.RowKey) { TitleText = "my story", BookKind = "Story", MDXKind = "Story", DocumentCreationTimeStamp = DateTimeOffset.UtcNow };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(book));
        try
        {
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-stories-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                var vm = await OpenTabSignedIn<SelviMexManagerViewModel>(shell, user, "//MainTab/SelviMex");
                var card = await Until(() => vm.FilteredContentltems.FirstOrDefault(c => c.Guid == book.RowKey));
                await script(shell, vm, card, book);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(book);
        }
    }

    [Fact]
    public async Task TheUsersStoriesShowInTheStoryTab_AndTappingACardOpensItsStory()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" };
        // Another user's story, linked into this user's list as the tab's code entry stores it.
        var other = new SelviMexDataEntity(NewGuid(), NewGuid()) { TitleText = "their story", BookKind = "Story" };
        var link = new ObroLixMyCollectionDataEntity(Guid.NewGuid().ToString(), user.RowKey) { Kind = "SelviMex", ItemGuid = other.RowKey };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(other));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(link));
        ObroLixCoverViewModel shown = null, linked = null;
        Page opened = null;
        await WithStoryTab(user, async (shell, vm, card, book) =>
        {
            shown = card;
            linked = await Until(() => vm.FilteredContentltems.FirstOrDefault(c => c.Guid == other.RowKey));
            card.Command.Execute(card.CommandParam);
            opened = await Until(() => shell.CurrentPage as SelviMexContentManager);
            await Until(() => ((SelviMexContentViewModel)opened.BindingContext).CurrentSelviMexDataEntity);
        });

        await ObroLixServiceManager.Instance.DeleteTableDataAsync(link);
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(other);

        Assert.Equal(("my story", "SelviMex"), (shown.TitleText, shown.SelviMexClass));
        Assert.Equal(("their story", "LinkedSelviMex", link.RowKey), (linked.TitleText, linked.SelviMexClass, linked.SelviMexGuid));
        Assert.Equal(shown.Guid, ((SelviMexContentViewModel)opened.BindingContext).CurrentSelviMexDataEntity.RowKey);
    }

    [Fact]
    public async Task EditingAStoryFromItsCardMenu_ClosesTheMenuAndOpensTheStoryForEditing()
    {
        bool menuOpened = false, menuOpenAfter = true;
        SelviMexContentViewModel opened = null;
        await WithStoryTab(new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" }, async (shell, vm, card, book) =>
        {
            card.Command.Execute(card.LongPressCommandParam);
            await Until(() => vm.IsSheetSelviMexMenuVisible ? "" : null);
            menuOpened = true;
            vm.NavigateCommandCommand.Execute("EditSelviMex");
            opened = await Until(() => (shell.CurrentPage as SelviMexContentManager)?.BindingContext as SelviMexContentViewModel);
            await Until(() => opened.CurrentSelviMexDataEntity);
            menuOpenAfter = vm.IsSheetSelviMexMenuVisible;
        });

        Assert.True(menuOpened);
        Assert.False(menuOpenAfter);
        Assert.True(opened.IsEditorMode);
    }

    [Fact]
    public async Task AStoryAddedThroughTheKindPicker_IsCreatedByTheAgentAndShowsAsACard()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" };
        var title = "added " + NewGuid();
        ObroLixCoverViewModel added = null;
        await WithStoryTab(user, async (shell, vm, card, book) =>
        {
            // The tab's "AddSelviMex": the kind picker opens; the first kind is picked, titled and confirmed.
            vm.NavigateCommandCommand.Execute("AddSelviMex");
            var popup = await Until(() => shell.Navigation.ModalStack.LastOrDefault()?.GetVisualTreeDescendants().OfType<SelviMexKindSelectorPopup>().FirstOrDefault());
            var picker = (SelviMexKindSelectorPopupViewModel)popup.BindingContext;
            await Until(() => picker.SelviMexKindltems.FirstOrDefault(e => e.IsSelected));
            picker.TitleText = title;
            for (int i = 0; i < 3; i++)
                picker.NavigateCommand.Execute("GoNext");
            added = await Until(() => vm.FilteredContentltems.FirstOrDefault(c => c.TitleText == title));
        });

        var stored = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.PartitionKey == user.RowKey && e.TitleText == title);
        if (stored != null)
            await ObroLixServiceManager.Instance.DeleteSelviMexAllDataItemEntityAsync(stored);

        Assert.Equal((stored?.RowKey, "SelviMex", "Story"), (added.Guid, added.SelviMexClass, added.SelviMexKind));
    }
}
