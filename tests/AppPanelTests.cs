/*
 * Tests the objet panel's view model and views against table and blob storage through
 * ObroLixServiceManager. The first test builds the view model without running the app. The other
 * tests go through WithObjet, which saves a new objet, starts the app on a fresh host directory,
 * opens the objet tab signed in as a new user, runs the scenario, then restores GlobalParameters'
 * signed-in user and deletes the objet. Each scenario saves its own rows and deletes them after
 * WithObjet returns. Values asserted after cleanup are captured inside the script into locals
 * declared outside it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using DravaRen.Helpers;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.ObroLix;
using RensaTix.Views.PELTAVIATalk;
using RensaTix.Views.SelviMex;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The objet panel (ObroLixManagerViewPanelViewModel): its item list shows the objets registered on
/// the objet (item rows in the local storage emulator), one card each, however often it reloads;
/// in the running app, its story card's menu and the objet's own pages over it.
/// </summary>
public class AppPanelTests
{
    /// <summary>
    /// Lets IPlatformApplication.Current be set when no app is running: its Services is built from
    /// an empty collection, so it resolves nothing, and Application is null.
    /// </summary>
    sealed class NoPlatform : IPlatformApplication
    {
        public IServiceProvider Services { get; } = new ServiceCollection().BuildServiceProvider();
        public IApplication Application => null!;
    }

    [Fact]
    public async Task ObjetPanel_ItemReload_ShowsEachRegisteredObjetOnce()
    {
        // The ??= keeps any platform already set in this process, for example by an app run in
        // another test.
        IPlatformApplication.Current ??= new NoPlatform();
        var owner = Guid.NewGuid().ToString().ToUpper();
        // The current user is captured here and restored in finally; a user keyed by owner is set
        // only when none is signed in.
        var signedIn = GlobalParameters.Instance.UserEntity;
        GlobalParameters.Instance.UserEntity ??= new PELTAVIAPlatformUserSignInItemEntity { RowKey = owner, PartitionKey = owner };

        var objet = new ObroLixDataEntity(Guid.NewGuid().ToString().ToUpper(), owner) { Title = "panel" };
        var linked = new ObroLixDataEntity(Guid.NewGuid().ToString().ToUpper(), owner) { Title = "linked" };
        // The link row is partitioned by objet's RowKey and points at linked through SelviMexGuid,
        // so the panel's one card should carry linked's key and title.
        var item = new ObroLixItemDataEntity(Guid.NewGuid().ToString().ToUpper(), objet.RowKey) { Kind = "ObroLix", SelviMexGuid = linked.RowKey, ActiveStatus = "Active" };
        // Each save must succeed before the try block starts.
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(objet));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(linked));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(item));
        try
        {
            var vm = new ObroLixManagerViewPanelViewModel(objet);
            // Loading twice checks that a reload does not append: one item row must still give
            // exactly one card after the second load.
            await vm.LoadObroLixItems();
            await vm.LoadObroLixItems();

            // Assert.Single checks that the count is 1 and returns that card for the checks below.
            var card = Assert.Single(vm.ObroLixItems);
            Assert.Equal(linked.RowKey, card.Guid);
            Assert.Equal("linked", card.TitleText);
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            // The link row is deleted before the two objets it joins.
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(item);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(linked);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(objet);
        }
    }

    /// <summary>
    /// An upper-case GUID string, used for row keys and partition keys.
    /// </summary>
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    /// <summary>Starts the app signed in as a new user owning a new objet and runs the script; then deletes the rows.</summary>
    static async Task WithObjet(Func<Shell, PELTAVIAPlatformUserSignInItemEntity, ObroLixDataEntity, Task> script)
    {
        // Only the objet row is saved here; the user entity is only passed to the sign-in and to
        // the script.
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "me" };
        var objet = new ObroLixDataEntity(NewGuid(), user.RowKey) { Kind = "TObjet", Title = "my objet" };
        Assert.True(await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(objet));
        var signedIn = GlobalParameters.Instance.UserEntity;
        try
        {
            // The host directory name ends in a GUID in "N" format, 32 hex digits with no dashes,
            // so runs never share host files.
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-panel-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                // The script starts with the objet collection tab open and the user signed in.
                await OpenTabSignedIn<ObroLixMainPageViewModel>(shell, user, "//MainTab/ObroLixCollection");
                await script(shell, user, objet);
            });
        }
        finally
        {
            // Runs even when the script throws. Rows the script creates are left for the caller to
            // delete.
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(objet);
        }
    }

    /// <summary>A story registered on the objet, edited from its card's menu in the objet's panel, opens for editing.</summary>
    [Fact]
    public async Task AStoryEditedFromItsCardMenuInThePanel_Opens()
    {
        // Declared outside the lambda so the cleanup and the assertion after WithObjet can reach
        // them.
        SelviMexDataEntity book = null;
        ObroLixItemDataEntity link = null;
        string opened = null;
        await WithObjet(async (shell, user, objet) =>
        {
            (book, link, var vm, var panel) = await PanelWithStory(user, objet);
            var card = Assert.Single(vm.ObroLixItems);
            // The card's command runs with its long-press parameter before the panel's
            // EditSelviMex entry is tapped.
            card.Command.Execute(card.LongPressCommandParam);

            await Tap(panel, "EditSelviMex");

            // Each Until is given a lambda that returns null until the awaited state holds; its
            // result is the first non-null value.
            var story = await Until(() => (shell.CurrentPage as SelviMexContentManager)?.BindingContext as SelviMexContentViewModel);
            opened = (await Until(() => story.CurrentSelviMexDataEntity)).RowKey;
        });
        // The assertion comes after both deletions, so a wrong key does not leave the rows behind.
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(link);
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(book);
        Assert.Equal(book.RowKey, opened);
    }

    /// <summary>The user's story registered on the objet (its row and link row stored), and the objet's panel loaded.</summary>
    static async Task<(SelviMexDataEntity, ObroLixItemDataEntity, ObroLixManagerViewPanelViewModel, ObroLixManagerViewPanel)> PanelWithStory(PELTAVIAPlatformUserSignInItemEntity user, ObroLixDataEntity objet)
    {
        var book = new SelviMexDataEntity(NewGuid(), user.RowKey) { TitleText = "panel story", BookKind = "Story", MDXKind = "Story", DocumentCreationTimeStamp = DateTimeOffset.UtcNow };
        var link = new ObroLixItemDataEntity(NewGuid(), objet.RowKey) { Kind = "SelviMex", SelviMexGuid = book.RowKey, ActiveStatus = "Active" };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(book));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(link));
        var vm = new ObroLixManagerViewPanelViewModel(objet);
        // The panel is built around the view model before the items load.
        var panel = new ObroLixManagerViewPanel(vm);
        await vm.LoadObroLixItems();
        return (book, link, vm, panel);
    }

    /// <summary>A story registered on the objet shows, on its card in the objet's panel, its author's name and picture.</summary>
    [Fact]
    public async Task AStorysCardInThePanel_ShowsItsAuthor()
    {
        SelviMexDataEntity book = null;
        ObroLixItemDataEntity link = null;
        ObroLixCoverViewModel item = null;
        View card = null;
        await WithObjet(async (shell, user, objet) =>
        {
            // The thumbnail name gets a one-character blob in RensatixDataContainer, and the user
            // row is saved so the card has an author to show.
            user.UserPhotoThumbnail = NewGuid() + ".png";
            Assert.True(await ObroLixServiceManager.Instance.UploadStringToContainerAsync("x", user.UserPhotoThumbnail, ObroLixServiceManager.RensatixDataContainer));
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(user));
            (book, link, var vm, var panel) = await PanelWithStory(user, objet);
            item = Assert.Single(vm.ObroLixItems);
            // The card is built from the item template of the panel's CollectionView bound to
            // vm.ObroLixItems. It is then bound to the item, so its labels and images can be
            // checked without scrolling.
            card = (View)panel.GetVisualTreeDescendants().OfType<CollectionView>().Single(c => c.ItemsSource == vm.ObroLixItems).ItemTemplate.CreateContent();
            card.BindingContext = item;
            // The user row is deleted once the card is bound; the checks below read only the card
            // and the item.
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(user);
        });
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(link);
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(book);

        // Only labels that Shown accepts are searched. Labels with no FormattedText contribute no
        // spans, through ?? [].
        Assert.Contains("me", card.GetVisualTreeDescendants().OfType<Label>().Where(Shown).SelectMany(l => l.FormattedText?.Spans ?? []).Select(s => s.Text));
        Assert.NotNull(item.UserTImage);
        // The card's image must use the item's UserTImage object itself as its source.
        Assert.Contains(card.GetVisualTreeDescendants().OfType<Image>(), i => i.Source == item.UserTImage);
    }

    /// <summary>
    /// The objet's item page and manager page (modal, over the panel's view model): each one's followers button opens the
    /// objet's followers; the manager page's close button closes it.
    /// </summary>
    [Fact]
    public async Task TheObjetPages_FollowersButtonOpensTheFollowers_TheManagerPagesCloseButtonClosesIt()
    {
        await WithObjet(async (shell, user, objet) =>
        {
            // Each page gets its own view model over the same objet.
            var itemPage = new ObroLixItemManagerPage(new ObroLixManagerViewPanelViewModel(objet));
            var managerPage = new ObroLixManagerPage(new ObroLixManagerViewPanelViewModel(objet));
            foreach (var page in new ContentPage[] { itemPage, managerPage })
            {
                await shell.Navigation.PushModalAsync(page);
                // The followers button is tapped only once the page's view model holds
                // CurrentObroLixViewModel.
                await Until(() => ((ObroLixManagerViewPanelViewModel)page.BindingContext).CurrentObroLixViewModel);
                await Tap(page, "FollowersMenu");
                await Tap(await Popup<ObroLixFollowManagerPoup>(shell), "ExitPage");
                // An empty string serves as the non-null value that ends the wait once the page is
                // back on top of the modal stack.
                await Until(() => shell.Navigation.ModalStack.LastOrDefault() == page ? "" : null);
            }

            // The manager page was pushed last, so it sits above the item page; the item page
            // coming back on top shows that it closed.
            await Tap(managerPage, "ExitPELTAVIAChatPanel");

            await Until(() => shell.Navigation.ModalStack.LastOrDefault() == itemPage ? "" : null);
        });
    }

    /// <summary>The objet's panel, its 스토리 등록 and then 오브제: the objet picker it opens.</summary>
    static async Task<ObroLixItemSelector> ObjetPicker(Shell shell, ObroLixDataEntity objet)
    {
        // The panel is hosted in a modal ContentPage. RegisterSelviMex is tapped, SelectObroLix is
        // chosen in the kind popup, and the picker is returned once it is the top modal page.
        var vm = new ObroLixManagerViewPanelViewModel(objet);
        var page = new ContentPage { Content = new ObroLixManagerViewPanel(vm) };
        await shell.Navigation.PushModalAsync(page);
        await Until(() => vm.CurrentObroLixViewModel);
        await Tap(page, "RegisterSelviMex");
        await Tap(await Popup<ObroLixKindSelectorPopup>(shell), "SelectObroLix");
        return await Until(() => shell.Navigation.ModalStack.LastOrDefault() as ObroLixItemSelector);
    }

    /// <summary>The objet picker the panel's 스토리 등록 opens for 오브제: an objet tapped there shows its check mark.</summary>
    [Fact]
    public async Task AnObjetTappedInThePanelsObjetPicker_ShowsItsCheckMark()
    {
        ObroLixDataEntity other = null;
        bool checkShown = false;
        await WithObjet(async (shell, user, objet) =>
        {
            other = new ObroLixDataEntity(NewGuid(), user.RowKey) { Kind = "TObjet", Title = "picked objet" };
            Assert.True(await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(other));
            var picker = await ObjetPicker(shell, objet);
            var item = await Until(() => ((ObroLixItemSelectorViewModel)picker.BindingContext).FilteredContentltems.FirstOrDefault(i => i.Guid == other.RowKey));
            // The picker holds a single CollectionView; its template builds a card bound to the
            // other objet's item.
            var card = (View)picker.GetVisualTreeDescendants().OfType<CollectionView>().Single().ItemTemplate.CreateContent();
            card.BindingContext = item;

            // The card is tapped through the control whose command parameter is the item's
            // CommandParam.
            await Tap(card, item.CommandParam);

            await Until(() => item.IsSelected ? "" : null);
            // The check mark is taken to be the last input-transparent Border in the card.
            checkShown = card.GetVisualTreeDescendants().OfType<Border>().Last(b => b.InputTransparent).IsVisible;
        });
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(other);
        Assert.True(checkShown);
    }

    /// <summary>The panel's objet picker pulled down reloads: an objet registered since it opened is listed, and the spinner stops.</summary>
    [Fact]
    public async Task ThePanelsObjetPickerPulledDown_ListsANewObjetAndStopsRefreshing()
    {
        ObroLixDataEntity added = null;
        (bool Listed, bool Refreshing) after = default;
        await WithObjet(async (shell, user, objet) =>
        {
            var picker = await ObjetPicker(shell, objet);
            var list = (ObroLixItemSelectorViewModel)picker.BindingContext;
            await Until(() => list.FilteredContentltems.FirstOrDefault(i => i.Guid == objet.RowKey));
            added = new ObroLixDataEntity(NewGuid(), user.RowKey) { Kind = "TObjet", Title = "added objet" };
            Assert.True(await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(added));

            // Setting IsRefreshing on the RefreshView starts the reload the way a pull-down does.
            picker.GetVisualTreeDescendants().OfType<RefreshView>().Single().IsRefreshing = true;

            // Waits at most 150 × 100 ms = 15 s for refreshing to stop and the added objet to
            // appear. Both values are read after the loop whether or not it timed out, so a
            // failure shows which one was wrong.
            for (var i = 0; i < 150 && (list.IsRefreshing || !list.FilteredContentltems.Any(c => c.Guid == added.RowKey)); i++)
                await Task.Delay(100);
            after = (list.FilteredContentltems.Any(c => c.Guid == added.RowKey), list.IsRefreshing);
        });
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(added);
        Assert.Equal((true, false), after);
    }

    /// <summary>The panel's objet picker pulled down keeps the pick: a friend's objet, and a linked objet, tapped stay picked.</summary>
    [Fact]
    public async Task ThePanelsObjetPickerPulledDown_KeepsAPickedFriendsOrLinkedObjet()
    {
        // The friend is only a GUID with no user row; its objet's kind is "RensaTix". The linked
        // objet belongs to another fresh GUID. Both are saved before the picker loads.
        var friend = NewGuid();
        var friendsObjet = new ObroLixDataEntity(NewGuid(), friend) { Kind = "RensaTix", Title = "friend's objet" };
        var linked = new ObroLixDataEntity(NewGuid(), NewGuid()) { Kind = "TObjet", Title = "linked objet" };
        Assert.True(await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(friendsObjet));
        Assert.True(await ObroLixServiceManager.Instance.SaveObroLixDataEntityAsync(linked));
        PELTAVIARensaTixObjetFriendDataEntity friendRow = null;
        ObroLixMyCollectionDataEntity linkRow = null;
        var kept = new List<bool>();
        await WithObjet(async (shell, user, objet) =>
        {
            // An accepted friend row, partitioned by the user, and a collection row of the user
            // pointing at linked.
            friendRow = new PELTAVIARensaTixObjetFriendDataEntity(user.RowKey, friend) { Ack = "Request", Status = "Accepted" };
            linkRow = new ObroLixMyCollectionDataEntity(NewGuid(), user.RowKey) { Kind = "ObroLix", ItemGuid = linked.RowKey };
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(friendRow));
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(linkRow));
            var picker = await ObjetPicker(shell, objet);
            var list = (ObroLixItemSelectorViewModel)picker.BindingContext;
            foreach (var guid in new[] { friendsObjet.RowKey, linked.RowKey })
            {
                var item = await Until(() => list.FilteredContentltems.FirstOrDefault(i => i.Guid == guid));
                // The pick runs the item's command with its parameter, as a tap would.
                item.Command.Execute(item.CommandParam);
                await Until(() => item.IsSelected ? "" : null);

                picker.GetVisualTreeDescendants().OfType<RefreshView>().Single().IsRefreshing = true;

                // The 200 ms pause lets the refresh begin, so the next wait does not see
                // IsRefreshing still false from before it started.
                await Task.Delay(200);
                await Until(() => list.IsRefreshing ? null : "");
                // The item is looked up again by Guid after the refresh instead of reusing the one
                // picked before it.
                kept.Add(list.FilteredContentltems.FirstOrDefault(i => i.Guid == guid)?.IsSelected == true);
            }
        });
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(friendRow);
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(linkRow);
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(friendsObjet);
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(linked);
        Assert.Equal([true, true], kept);
    }

    /// <summary>
    /// The objet panel's 에어링크 (marker menu) shows the address of the host's position, from the geocoder; 설정 stores the
    /// objet's air link there (GCStatus Active and its centre). A user starting the app elsewhere gets the other place.
    /// </summary>
    [Fact]
    public async Task TheAirLink_ShowsTheAddressOfThePosition_AndIsStoredThere()
    {
        try
        {
            // Two positions, each run in its own app start with its own objet.
            foreach (var (lat, lng) in new[] { (37.5665, 126.978), (35.1796, 129.0756) })
            {
                // Invariant formatting keeps a dot as the decimal separator; for example, the
                // first run sets "37.5665,126.978".
                Environment.SetEnvironmentVariable(HostGeolocation.Setting, FormattableString.Invariant($"{lat},{lng}"));
                ObroLixDataEntity saved = null;
                await WithObjet(async (shell, user, objet) =>
                {
                    var vm = new ObroLixManagerViewPanelViewModel(objet);
                    var page = new ContentPage { Content = new ObroLixManagerViewPanel(vm) };
                    await shell.Navigation.PushModalAsync(page);
                    await Until(() => vm.CurrentObroLixViewModel);
                    await Tap(page, "GoObjetMarkerMenu");
                    await Tap(page, "MakeAIRLink");
                    var popup = await Popup<AIRLinkManagerPopup>(shell);
                    // The popup's address span must hold the same invariant-formatted latitude and
                    // longitude.
                    var address = FormattableString.Invariant($"위도 {lat}, 경도 {lng}");
                    await Until(() => popup.GetVisualTreeDescendants().OfType<Label>().SelectMany(l => l.FormattedText?.Spans ?? []).FirstOrDefault(s => s.Text == address));
                    await Tap(popup, "MakeAIRLink");
                    // Rereads the objet up to 100 times, 100 ms apart, until its GCStatus is
                    // Active; the delay runs as the loop's step.
                    for (var i = 0; i < 100 && saved?.GCStatus != "Active"; i++, await Task.Delay(100))
                        saved = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixDataEntity>(e => e.RowKey == objet.RowKey);
                });
                // The casts to double? make the expected tuple's types match the nullable centre
                // values.
                Assert.Equal(("Active", (double?)lat, (double?)lng), (saved?.GCStatus, saved?.CenterLat, saved?.CenterLng));
            }
        }
        finally
        {
            // Clears the setting so tests that run later use no fixed position.
            Environment.SetEnvironmentVariable(HostGeolocation.Setting, null);
        }
    }
}
