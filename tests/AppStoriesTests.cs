/*
 * Exercises the story tab end to end against the table and blob store reached through
 * ObroLixServiceManager and the agent API. WithStoryTab saves one Story book for a new user,
 * starts the app on a fresh folder, opens the tab signed in, waits for that book's card, and hands
 * the script the host, shell, page, card and book. Each test acts through the controls the tab and
 * its popups bind, records what it sees into locals, deletes the extra rows it saved, and makes
 * most of its assertions after the run returns. ItemView, OpenCardMenu and AddStory are shared
 * steps: an item view built from a list's own template, the card menu opened by long press, and a
 * new story added through the kind picker.
 */
using CommunityToolkit.Maui.Behaviors;
using DravaRen.Helpers;
using PELTAVIAAgent.PELTAVIAData;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.SelviMex;
using Syncfusion.Maui.Core;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The story tab (SelviMexManagerPage over SelviMexManagerViewModel) in the running app (the host stand-in,
/// the storage emulator): the signed-in user's stories, stored as the app stores them (partition = the
/// user's row key), those linked into the user's collection and those shared with the user as a collaborator,
/// fill the tab's list when it shows; a card opens its story on the story page; a story added through the tab's kind picker is created by the agent
/// API (its stand-in) and shows as a card; the card menu's entries (long press) edit, set the sharing level,
/// delete and add collaborators. Each step goes through the control the tab or its popup binds.
/// </summary>
public class AppStoriesTests
{
    /// <summary>
    /// Upper-case Guid strings, used for row keys, partitions and user keys throughout this file.
    /// </summary>
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    /// <summary>
    /// Stores a story of a new signed-in user, starts the app, goes to the story tab once the start has
    /// reached the sign-in page and runs the script on the UI thread with the tab's page and its card.
    /// </summary>
    static async Task WithStoryTab(PELTAVIAPlatformUserSignInItemEntity user, Func<HostPlatform, Shell, SelviMexManagerPage, ObroLixCoverViewModel, SelviMexDataEntity, Task> script)
    {
        // Keeps the earlier signed-in user for finally. The book ("my story", Story kinds, created
        // now) is saved before the app starts, so the tab's first load includes it. finally
        // deletes only this book row, and each test cleans up its own extra rows.
        var signedIn = GlobalParameters.Instance.UserEntity;
        var book = new SelviMexDataEntity(NewGuid(), user.RowKey) { TitleText = "my story", BookKind = "Story", MDXKind = "Story", DocumentCreationTimeStamp = DateTimeOffset.UtcNow };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(book));
        try
        {
            var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-stories-" + Guid.NewGuid().ToString("N")));
            Run(host, async shell =>
            {
                var vm = await OpenTabSignedIn<SelviMexManagerViewModel>(shell, user, "//MainTab/SelviMex");
                // The card is matched by Guid == book.RowKey. The view model's list property name
                // is used exactly as it stands.
                var card = await Until(() => vm.FilteredContentltems.FirstOrDefault(c => c.Guid == book.RowKey));
                // The script receives shell.CurrentPage cast to SelviMexManagerPage, so it assumes
                // the story tab is still the shown page when the card turns up.
                await script(host, shell, (SelviMexManagerPage)shell.CurrentPage, card, book);
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(book);
        }
    }

    /// <summary>The list's item view for the item, made from the list's own template.</summary>
    static View ItemView(Element root, object item)
    {
        // Takes the first ItemsView in visual-tree order. On a page or popup with several lists,
        // that first one is the list whose template is used.
        var view = (View)root.GetVisualTreeDescendants().OfType<ItemsView>().First().ItemTemplate.CreateContent();
        view.BindingContext = item;
        return view;
    }

    /// <summary>Long-presses the story's card: the tab's card menu shows.</summary>
    static void OpenCardMenu(SelviMexManagerPage page, ObroLixCoverViewModel card)
    {
        // Single requires the card's item view to carry exactly one TouchBehavior. Its long-press
        // command runs with its own bound parameter, as a real long press would.
        var touch = ItemView(page, card).Behaviors.OfType<TouchBehavior>().Single();
        touch.LongPressCommand.Execute(touch.LongPressCommandParameter);
    }

    /// <summary>Adds a story through the tab's add button and kind picker (the first kind, no cover, the title typed); its card.</summary>
    static async Task<ObroLixCoverViewModel> AddStory(Shell shell, SelviMexManagerPage page, string title)
    {
        // Opens the kind picker and waits for a kind that is already selected before pressing
        // GoNext. Without a selected kind, the next steps would have nothing to create.
        await Tap(page, "AddSelviMex");
        var popup = await Popup<SelviMexKindSelectorPopup>(shell);
        await Until(() => ((SelviMexKindSelectorPopupViewModel)popup.BindingContext).SelviMexKindltems.FirstOrDefault(e => e.IsSelected));
        await Tap(popup, "GoNext");
        // The second GoNext passes the cover step with no cover chosen. The title is then typed
        // into the popup's first Editor, and a third GoNext creates the story.
        await Tap(popup, "GoNext");
        popup.GetVisualTreeDescendants().OfType<Editor>().First().Text = title;
        await Tap(popup, "GoNext");
        // The new card is found by title. Callers pass a title carrying a fresh Guid, so the match
        // cannot pick up another story.
        return await Until(() => ((SelviMexManagerViewModel)page.BindingContext).FilteredContentltems.FirstOrDefault(c => c.TitleText == title));
    }

    /// <summary>
    /// The cards show, and a tapped card opens its story; the story then shows in the reader's 최근 본 스토리 as read just now
    /// (not as made years ago), also once its card's cover has come.
    /// </summary>
    [Fact]
    public async Task TheUsersStoriesShowInTheStoryTab_AndTappingACardOpensItsStory_ShownInTheReadingHistoryAsReadJustNow()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" };
        // Another user's story, linked into this user's list as the tab's code entry stores it.
        var other = new SelviMexDataEntity(NewGuid(), NewGuid()) { TitleText = "their story", BookKind = "Story" };
        // The link row is partitioned under the reader's row key and points at the other story by
        // ItemGuid. The linked card is later expected with class LinkedSelviMex and SelviMexGuid
        // equal to this link's RowKey, not the story's.
        var link = new ObroLixMyCollectionDataEntity(Guid.NewGuid().ToString(), user.RowKey) { Kind = "SelviMex", ItemGuid = other.RowKey };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(other));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(link));
        ObroLixCoverViewModel shown = null, linked = null;
        Page opened = null;
        ObroLixObservationDataEntity read = null;
        string readAt = null;
        await WithStoryTab(user, async (host, shell, page, card, book) =>
        {
            shown = card;
            // The story was made years ago and has a cover, loaded after its history card shows.
            (book.DocumentCreationTimeStamp, book.CoverImage) = (new DateTimeOffset(2020, 3, 1, 0, 0, 0, TimeSpan.Zero), NewGuid() + ".png");
            Assert.True(await ObroLixServiceManager.Instance.UploadStringToContainerAsync("x", book.CoverImage, ObroLixServiceManager.SelviMexDataContainer));
            Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(book));
            linked = await Until(() => ((SelviMexManagerViewModel)page.BindingContext).FilteredContentltems.FirstOrDefault(c => c.Guid == other.RowKey));
            // The first TapGestureRecognizer that has a Command is taken from the card view.
            // Running it with its own parameter opens the story as a real tap would.
            var tap = ItemView(page, card).GestureRecognizers.OfType<TapGestureRecognizer>().First(g => g.Command != null);
            tap.Command.Execute(tap.CommandParameter);
            opened = await Until(() => shell.CurrentPage as SelviMexContentManager);
            // Waits until the story page has loaded its entity, so the read and the reading
            // history below refer to an opened story.
            await Until(() => ((SelviMexContentViewModel)opened.BindingContext).CurrentSelviMexDataEntity);
            // The opened story's read is counted, as its card's view count reads it.
            for (var i = 0; i < 100 && read == null; i++, await Task.Delay(100))
                read = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixObservationDataEntity>(e => e.PartitionKey == card.Guid && e.Kind == "SelviMexRead");
            await Tap(opened, "SelectReadingSelviMexPanel");
            var history = await Popup<SelviMexHistoryManagerPopup>(shell);
            // Waits until the history item for this story has its CoverImage, so the time label is
            // read after the cover has arrived as well as before it.
            var item = await Until(() => ((SelviMexHistoryManagerViewModel)history.BindingContext).SelviMexHistoryltems.FirstOrDefault(i => i.Guid == card.Guid && i.CoverImage != null));
            readAt = item.TimeStamp;
        });

        // The link and the other story are deleted after the run and before the asserts, so a
        // failing assert leaves no rows behind.
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(link);
        await ObroLixServiceManager.Instance.DeleteTableDataAsync(other);

        Assert.Equal(("my story", "SelviMex"), (shown.TitleText, shown.SelviMexClass));
        Assert.Equal(("their story", "LinkedSelviMex", link.RowKey), (linked.TitleText, linked.SelviMexClass, linked.SelviMexGuid));
        Assert.Equal(shown.Guid, ((SelviMexContentViewModel)opened.BindingContext).CurrentSelviMexDataEntity.RowKey);
        // One open of the story counts as one read, so IndexData is 1.
        Assert.Equal(1, read.IndexData);
        Assert.Equal("방금", readAt);
    }

    /// <summary>
    /// The tab's 검색, by code on its keypad, finds another user's story only when it is shared, as the tab's code entry does;
    /// by title in its search bar, it finds the user's own story though another user's private story, found first, has its title.
    /// </summary>
    [Fact]
    public async Task TheTabsSearch_FindsAnotherUsersStoryOnlyWhenItIsShared()
    {
        // Random 11-digit codes (10_000_000_000 up to, but not including, 99_999_999_999), so each
        // run searches for codes no earlier run stored.
        static string NewCode() => Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString();
        // Both stories belong to random other users. Only the second sets AccessLevel to
        // PublicShareAuth; the first keeps whatever its default is.
        var hidden = new SelviMexDataEntity(NewGuid(), NewGuid()) { TitleText = "their private story", BookKind = "Story", ObroLixCode = NewCode() };
        var shared = new SelviMexDataEntity(NewGuid(), NewGuid()) { TitleText = "their shared story", BookKind = "Story", ObroLixCode = NewCode(), AccessLevel = "PublicShareAuth" };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(hidden));
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(shared));
        // Its partition sorts before the reader's, so the store lists it first.
        var twin = new SelviMexDataEntity(NewGuid(), "00000000" + NewGuid()[8..]) { TitleText = "my story", BookKind = "Story" };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(twin));
        var found = new List<string[]>();
        string own = null;
        try
        {
            await WithStoryTab(new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "reader" }, async (host, shell, page, card, book) =>
            {
                own = book.RowKey;
                // Runs three searches in this order: the private story's code, the shared story's
                // code, then the own story's title. found[0], found[1] and found[2] hold their
                // results in the same order.
                foreach (var text in new[] { hidden.ObroLixCode, shared.ObroLixCode, book.TitleText })
                {
                    await Tap(page, "Search");
                    var popup = await Popup<RensaTix.Views.ObroLix.ObroLixSearchManagerPopup>(shell);
                    var search = (ObroLixSearchManagerViewModel)popup.BindingContext;
                    // The title goes through the search bar's search button. Codes go through the
                    // QueryObjetIndex control and the keypad, as the tab's code entry does.
                    if (text == book.TitleText)
                    {
                        var bar = popup.GetVisualTreeDescendants().OfType<SearchBar>().Single();
                        bar.Text = text;
                        ((ISearchBarController)bar).OnSearchButtonPressed();
                    }
                    else
                    {
                        await Tap(popup, "QueryObjetIndex");
                        await TypeOnKeypad(shell, text);
                    }
                    // Waits until SearchText equals this round's query and the popup is no longer
                    // busy, so the results read next belong to this query and not the previous
                    // one.
                    await Until(() => search.SearchText == text && !search.IsBusy ? "" : null);
                    found.Add(search.ObroLixSearchResultItems.Select(r => r.Guid).ToArray());
                    await Tap(popup, "ExitPage");
                    // Waits for an empty modal stack before the next round, so the next Popup call
                    // finds a new search popup and not the one being closed.
                    await Until(() => shell.Navigation.ModalStack.Count == 0 ? "" : null);
                }
            });
        }
        finally
        {
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(hidden);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(shared);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(twin);
        }

        Assert.Empty(found[0]);
        Assert.Equal(new[] { shared.RowKey }, found[1]);
        // Own-title search: only the reader's story key, although the twin with the same title
        // comes first in the store.
        Assert.Equal(new[] { own }, found[2]);
    }

    [Fact]
    public async Task EditingAStoryFromItsCardMenu_ClosesTheMenuAndOpensTheStoryForEditing()
    {
        // Starts as true, so the assert below fails if the script never got far enough to read the
        // flag.
        bool menuOpenAfter = true;
        SelviMexContentViewModel opened = null;
        await WithStoryTab(new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" }, async (host, shell, page, card, book) =>
        {
            OpenCardMenu(page, card);
            await Tap(page, "EditSelviMex");
            opened = await Until(() => (shell.CurrentPage as SelviMexContentManager)?.BindingContext as SelviMexContentViewModel);
            await Until(() => opened.CurrentSelviMexDataEntity);
            // Read after the story page has loaded its entity, so the menu flag is checked once
            // the edit has fully opened.
            menuOpenAfter = ((SelviMexManagerViewModel)page.BindingContext).IsSheetSelviMexMenuVisible;
        });

        Assert.False(menuOpenAfter);
        Assert.True(opened.IsEditorMode);
    }

    [Fact]
    public async Task AStoryAddedThroughTheKindPicker_IsCreatedByTheAgentAndShowsAsACard()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" };
        var title = "added " + NewGuid();
        ObroLixCoverViewModel added = null;
        // The script only adds the story. Its card is taken outside the run, once WithStoryTab has
        // finished.
        await WithStoryTab(user, async (host, shell, page, card, book) => added = await AddStory(shell, page, title));

        // Looks up the new story by the user's partition and the unique title. If found, it is
        // removed together with all its items, which also covers rows the agent created.
        var stored = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.PartitionKey == user.RowKey && e.TitleText == title);
        if (stored != null)
            await ObroLixServiceManager.Instance.DeleteSelviMexAllDataItemEntityAsync(stored);

        // Compares the card with the stored row. If nothing was stored, stored?.RowKey is null and
        // the Guid comparison fails.
        Assert.Equal((stored?.RowKey, "SelviMex", "Story"), (added.Guid, added.SelviMexClass, added.SelviMexKind));
    }

    [Fact]
    public async Task TheSharingChipPickedInACardsSettings_IsStoredAsTheStorysAccessLevel()
    {
        SelviMexDataEntity stored = null;
        string shownLevel = null;
        await WithStoryTab(new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" }, async (host, shell, page, card, book) =>
        {
            OpenCardMenu(page, card);
            await Tap(page, "EditSelviMexProperties");
            var popup = await Popup<SelviMexSettingPopup>(shell);
            // Clicks the chip whose text is "공개". The loop then reads the stored story up to 100
            // times, 50 ms apart, until its AccessLevel is PublicShareAuth.
            popup.GetVisualTreeDescendants().OfType<SfChip>().First(c => c.Text == "공개").SendClicked();
            for (int i = 0; i < 100 && stored?.AccessLevel != "PublicShareAuth"; i++, await Task.Delay(50))
                stored = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == book.RowKey);
            // The popup's AccessControlText must also become non-empty, and it is expected to read
            // "공개", the chip that was picked.
            shownLevel = await Until(() => ((SelviMexSettingViewModel)popup.BindingContext).AccessControlText is { Length: > 0 } text ? text : null);
        });

        Assert.Equal(("PublicShareAuth", "공개"), (stored?.AccessLevel, shownLevel));
    }

    [Fact]
    public async Task TheCodeMadeInACardsSettings_IsTheStorysIndexCodeAndShows()
    {
        // The global fuel entity is replaced during the run with one for this user. finally
        // restores it and deletes whichever fuel entity is global at the end.
        var fuel = GlobalParameters.Instance.ObroLixFuelDataEntity;
        HostDialog asked = null;
        string shown = null;
        SelviMexDataEntity stored = null;
        ObroLixIndexingDataEntity index = null;
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" };
        try
        {
            await WithStoryTab(user, async (host, shell, page, card, book) =>
            {
                // The fuel entity is set inside the script, after sign-in, so it is in place when
                // MakeObroLixCode checks it.
                GlobalParameters.Instance.ObroLixFuelDataEntity = new ObroLixFuelDataEntity(user.RowKey, NewGuid()) { CurrentLevel = 1500 };
                OpenCardMenu(page, card);
                await Tap(page, "EditSelviMexProperties");
                var popup = await Popup<SelviMexSettingPopup>(shell);
                await Tap(popup, "MakeObroLixCode");
                // Answers the confirmation with "예". The returned dialog is checked later to be an
                // alert titled "알림".
                asked = await host.Dialogs.Answer("예");
                shown = await Until(() => ((SelviMexSettingViewModel)popup.BindingContext).ObroLixCode is { Length: > 0 } code ? code : null);
                stored = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == book.RowKey);
                // The index row is looked up under the user's partition. The asserts need its code
                // to match the shown code, its ObroLixGuid to be the story's key, and its status
                // to be Assign and Paid.
                index = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixIndexingDataEntity>(e => e.PartitionKey == user.RowKey);
            });
        }
        finally
        {
            var level = GlobalParameters.Instance.ObroLixFuelDataEntity;
            GlobalParameters.Instance.ObroLixFuelDataEntity = fuel;
            // The index row and the fuel entity are deleted only if they exist, because either can
            // be missing if the run stopped early.
            if (index != null)
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(index);
            if (level != null)
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(level);
        }

        Assert.Equal(("alert", "알림"), (asked.Kind, asked.Title));
        Assert.Equal(shown, stored?.ObroLixCode);
        Assert.Equal((shown, stored?.RowKey, "Assign", "Paid"), (index?.ObroLixCode, index?.ObroLixGuid, index?.Status, index?.PaymentStatus));
    }

    [Fact]
    public async Task DeletingAStoryFromItsCardMenu_AfterTheConfirmation_RemovesItsRowAndItsCard()
    {
        HostDialog asked = null;
        // linked is the key of a second story that is never saved as a book. Its only row is an
        // item in its own partition, which must survive the delete.
        string book = null, linked = NewGuid();
        ObroLixMyCollectionDataEntity link = null;
        // Starts as true, so the IsBusy check fails if the script never reached it.
        bool busyAfter = true;
        await WithStoryTab(new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" }, async (host, shell, page, card, stored) =>
        {
            var vm = (SelviMexManagerViewModel)page.BindingContext;
            book = stored.RowKey;
            // One of the story's item rows, and another user's collection link to it: the delete takes both.
            Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(new SelviMexDataItemEntity(NewGuid(), book)));
            link = new ObroLixMyCollectionDataEntity(NewGuid(), NewGuid()) { Kind = "SelviMex", ItemGuid = book };
            Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(link));
            // A link block to another story (its row keyed by that story's key): that story keeps its own block.
            Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(new SelviMexDataItemEntity(linked, book) { Kind = "SelviMexLink" }));
            Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(new SelviMexDataItemEntity(NewGuid(), linked)));
            OpenCardMenu(page, card);
            await Tap(page, "RemoveSelviMex");
            // Answers with the confirm button. The dialog must be an alert titled "확인" with the
            // buttons "예, 삭제합니다." and "아니요", and its message must contain the story's title.
            asked = await host.Dialogs.Answer("예, 삭제합니다.");
            // Waits until the card has left the filtered list. Only then is IsBusy read, and it
            // must be false once the delete is done.
            await Until(() => vm.FilteredContentltems.Any(c => c.Guid == book) ? null : "");
            busyAfter = vm.IsBusy;
        });

        Assert.Equal(("alert", "확인", "예, 삭제합니다.|아니요"), (asked.Kind, asked.Title, string.Join("|", asked.Buttons)));
        Assert.Contains("my story", asked.Message);
        Assert.Null(await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.RowKey == book));
        Assert.Empty(await ObroLixServiceManager.Instance.GetSelviMexDataItemEntityAsync(book));
        Assert.Single(await ObroLixServiceManager.Instance.GetSelviMexDataItemEntityAsync(linked));
        // Another user's collection link to the deleted story must be gone as well.
        Assert.Null(await ObroLixServiceManager.Instance.GetObroLixMyCollectionDataEntityAsync(link.RowKey));
        Assert.False(busyAfter);
    }

    [Fact]
    public async Task ADeleteTheAgentAnswersNothingTo_KeepsTheCardAndLetsTheTabReload()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" };
        var later = new SelviMexDataEntity(NewGuid(), user.RowKey) { TitleText = "later story", BookKind = "Story" };
        // Points the agent at endpoint + "gone/" during the run, a path that by this test's name
        // answers nothing, and restores the original endpoint in finally.
        var endpoint = PELTAVIAAgentManager.AgentEndpoint;
        bool kept = false;
        try
        {
            await WithStoryTab(user, async (host, shell, page, card, book) =>
            {
                var vm = (SelviMexManagerViewModel)page.BindingContext;
                PELTAVIAAgentManager.AgentEndpoint = endpoint + "gone/";
                OpenCardMenu(page, card);
                await Tap(page, "RemoveSelviMex");
                await host.Dialogs.Answer("예, 삭제합니다.");
                // This story is saved after the failed delete. Seeing it on the list proves the
                // tab really loaded again, not that it kept its old list.
                Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(later));
                // The user leaves the tab and comes back: the tab loads its list again.
                await Until(() =>
                {
                    ((IPageController)page).SendDisappearing();
                    ((IPageController)page).SendAppearing();
                    // Each try sends Disappearing then Appearing, as if the user left the tab and
                    // came back, until the reload lists the later story.
                    return vm.FilteredContentltems.FirstOrDefault(c => c.Guid == later.RowKey);
                });
                // Contains compares with the card object the run started with, which must still be
                // on the list after the delete the agent never confirmed.
                kept = vm.FilteredContentltems.Contains(card);
            });
        }
        finally
        {
            PELTAVIAAgentManager.AgentEndpoint = endpoint;
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(later);
        }

        Assert.True(kept);
    }

    [Fact]
    public async Task AFriendAddedAsCollaboratorFromTheCardMenu_IsStoredAsTheStorysEditor_AndSigningInAfterTheOwnersSignOutSeesTheStoryOnTheirTabAndEditsIt()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" };
        var friend = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "a friend" };
        // The friendship row is partitioned under the owner with the friend as row key and Status
        // "Accepted", so the friend can appear in the owner's friend picker.
        var friendship = new PELTAVIARensaTixObjetFriendDataEntity(user.RowKey, friend.RowKey) { Status = "Accepted" };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(friend));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(friendship));
        SelviMexUserDataEntity member = null;
        SelviMexDataEntity shared = null;
        string sharedClass = null, opened = null, inviteKind = null;
        bool editing = false;
        try
        {
            await WithStoryTab(user, async (host, shell, page, card, book) =>
            {
                // Private, as a new story is: only its owner and its members may edit it.
                book.AccessLevel = "PrivateAuth";
                Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(book));
                // Keeps the book after the AccessLevel change, so after the run the opened story
                // can be matched against its key.
                shared = book;
                OpenCardMenu(page, card);
                // The route is: card menu, EditSelviMexCollabUser, the collaborators popup,
                // AddMyFriends, then the friend picker.
                await Tap(page, "EditSelviMexCollabUser");
                var collaborators = await Popup<SelviMexCollabUsersManager>(shell);
                await Tap(collaborators, "AddMyFriends");
                var picker = await Popup<RensaTixObjetFriendsManager>(shell);
                var item = await Until(() => ((RensaTixObjetFriendsManagerViewModel)picker.BindingContext).CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == friend.RowKey));
                // The friend's row is built from the picker's template and its TouchBehavior
                // command is run to select it. Save then sends the choice back to the
                // collaborators list.
                var touch = ItemView(picker, item).Behaviors.OfType<TouchBehavior>().Single();
                touch.Command.Execute(touch.CommandParameter);
                await Tap(picker, "Save");
                var added = await Until(() => ((SelviMexCollabUsersManagerViewModel)collaborators.BindingContext).CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == friend.RowKey));
                // The friend's row in the collaborators list must show a Label reading "Editor".
                // The stored member row, partitioned under the book and keyed by the friend, must
                // carry the same role.
                Assert.Contains(ItemView(collaborators, added).GetVisualTreeDescendants().OfType<Label>(), l => l.Text == "Editor");
                member = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexUserDataEntity>(e => e.PartitionKey == book.RowKey && e.RowKey == friend.RowKey);
                // The collaborators popup is closed before signing out, so no modal is left open
                // when the shell changes tabs.
                await collaborators.CloseAsync();

                // The owner signs out and the friend signs in on the same phone: the story shows on their tab as a shared
                // card (not the owner's card kept from before), and its card menu's 편집하기 opens it for editing.
                await shell.GoToAsync("//MyData");
                await Tap(await Until(() => shell.CurrentPage as MyPage), "LogOut");
                // Confirms the sign-out with "예". OpenTabSignedIn then signs the friend in on the
                // same shell.
                await host.Dialogs.Answer("예");
                var tab = await OpenTabSignedIn<SelviMexManagerViewModel>(shell, friend, "//MainTab/SelviMex");
                // Waits for the story's card in its PeerSelviMex form. A card with the same Guid
                // in another class, such as one left from the owner's session, does not satisfy
                // the wait.
                var peer = await Until(() => tab.FilteredContentltems.FirstOrDefault(c => c.Guid == book.RowKey && c.SelviMexClass == "PeerSelviMex"));
                sharedClass = peer.SelviMexClass;
                var tabPage = (SelviMexManagerPage)shell.CurrentPage;
                OpenCardMenu(tabPage, peer);
                await Tap(tabPage, "EditSelviMex");
                var story = (SelviMexContentViewModel)(await Until(() => shell.CurrentPage as SelviMexContentManager)).BindingContext;
                opened = (await Until(() => story.CurrentSelviMexDataEntity)).RowKey;
                editing = story.IsEditorMode;

                // The invite 추가 sent is in the friend's messages tab as a received message, and a tap on it opens it.
                await shell.GoToAsync("//PELTAVIAMessage");
                var inbox = shell.CurrentPage;
                // Tapping the inbox's OnAppearing control makes the messages page load its list.
                // The invite is then found by Sender equal to the owner's key.
                await Tap(inbox, "OnAppearing");
                var invite = await Until(() => ((PELTAVIAMessageManagerViewModel)inbox.BindingContext).PELTAVIAMessageList.FirstOrDefault(r => r.Entity.Sender == user.RowKey));
                inviteKind = invite.MsgKind;
                // Taps the invite's row with its own CommandParam, which must open the message
                // viewer page.
                await Tap(ItemView(inbox, invite), invite.CommandParam);
                await Until(() => shell.CurrentPage as RensaTix.Views.PELTAVIAMessage.PELTAVIAMessageViewer);
            });
        }
        finally
        {
            // The member row is deleted only if the run got far enough to read it.
            if (member != null)
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(member);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(friendship);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(friend);
            // Deletes every message sent to the friend, including the collaborator invite.
            await foreach (var message in ObroLixServiceManager.Instance.GetTableDataAsync<PELTAVIAMessageDataItemEntity>(e => e.Receiver == friend.RowKey))
                await ObroLixServiceManager.Instance.DeleteTableDataAsync(message);
        }

        Assert.Equal(("PELTAVIAPlatformUser", "Editor"), (member?.UserKind, member?.Role));
        Assert.Equal("PeerSelviMex", sharedClass);
        Assert.Equal(shared.RowKey, opened);
        Assert.True(editing);
        Assert.Equal("받은메세지", inviteKind);
    }

    /// <summary>In the friend picker the story's 공동 작성자 → 추가 opens, a friend's row (no book role) shows no empty role pill.</summary>
    [Fact]
    public async Task AFriendsRowInTheCollaboratorsFriendPicker_ShowsNoEmptyRolePill()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" };
        var friend = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "a friend" };
        var friendship = new PELTAVIARensaTixObjetFriendDataEntity(user.RowKey, friend.RowKey) { Status = "Accepted" };
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(friend));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(friendship));
        View row = null;
        try
        {
            await WithStoryTab(user, async (host, shell, page, card, book) =>
            {
                OpenCardMenu(page, card);
                await Tap(page, "EditSelviMexCollabUser");
                var collaborators = await Popup<SelviMexCollabUsersManager>(shell);
                await Tap(collaborators, "AddMyFriends");
                var picker = await Popup<RensaTixObjetFriendsManager>(shell);
                // The friend's row is built from the picker's own template and bound to the
                // friend's item. Both popups are then closed, so the row can be inspected after
                // the run.
                row = ItemView(picker, await Until(() => ((RensaTixObjetFriendsManagerViewModel)picker.BindingContext).CollabPELTAVIAUserltems.FirstOrDefault(u => u.Guid == friend.RowKey)));
                await picker.CloseAsync();
                await collaborators.CloseAsync();
            });
        }
        finally
        {
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(friendship);
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(friend);
        }

        // Fails if any Label shown inside a Border has null or empty text, which is how an empty
        // role pill would look for a friend with no book role.
        Assert.DoesNotContain(row.GetVisualTreeDescendants().OfType<Label>(), l => string.IsNullOrEmpty(l.Text) && l.Parent is Border && Shown(l));
    }

    [Fact]
    public async Task AStoryCopiedFromItsCardMenu_ForAUserJustSignedUp_IsCopiedByTheAgentAndShowsAsACard_AndOpensWithItsBlocks()
    {
        // A user just signed up: its row has not been read back, so it has no Timestamp.
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" };
        var title = "copied " + NewGuid();
        ObroLixCoverViewModel added = null, copy = null;
        await WithStoryTab(user, async (host, shell, page, card, book) =>
        {
            // AddStory creates the story, so its blocks can be edited before it is copied.
            added = await AddStory(shell, page, title);
            // A text block added on the story page, opened from the card.
            added.Command.Execute(added.CommandParam);
            var story = (SelviMexContentViewModel)(await Until(() => shell.CurrentPage as SelviMexContentManager)).BindingContext;
            await Until(() => story.SelviMexContentItems.Count > 0 ? "" : null);
            await story.ExecuteCommandBCommand.ExecuteAsync("AddTextMDXItem");
            // Goes back to the story tab so the card menu's copy entry can be used on the same
            // page object the script was given.
            await shell.GoToAsync("//MainTab/SelviMex");
            OpenCardMenu(page, added);
            await Tap(page, "CopySelviMex");
            var popup = await Popup<SelviMexCopyManagerPopup>(shell);
            // Save is pressed only once the signed-in user appears in the copy popup's selected
            // list, so the copy is made for this user.
            await Until(() => ((SelviMexCopyManagerViewModel)popup.BindingContext).SelectedCollabPELTAVIAUserltemsList.FirstOrDefault(u => u.Guid == user.RowKey));
            await Tap(popup, "Save");
            // The copy is the first card that is neither WithStoryTab's book nor the added story.
            copy = await Until(() => ((SelviMexManagerViewModel)page.BindingContext).FilteredContentltems.FirstOrDefault(c => c.Guid != book.RowKey && c != added));
            copy.Command.Execute(copy.CommandParam);
            // Waits for a story page whose loaded entity key equals the copy's Guid, so the page
            // still open for the original story does not satisfy the wait.
            var opened = await Until(() => (shell.CurrentPage as SelviMexContentManager)?.BindingContext is SelviMexContentViewModel { CurrentSelviMexDataEntity.RowKey: var key } vm && key == copy.Guid ? vm : null);
            // The copy opens with the original's block.
            await Until(() => opened.SelviMexContentItems.FirstOrDefault(i => i.Kind == "Text"));
        });

        // Both the original and the copy are deleted along with all their items, whichever of them
        // were stored.
        var stored = await ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataEntity>(e => e.RowKey == added.Guid || e.RowKey == copy.Guid).ToListAsync();
        foreach (var story in stored)
            await ObroLixServiceManager.Instance.DeleteSelviMexAllDataItemEntityAsync(story);

        // The copy's title is the original title followed by " - 복사본", and it is stored in the
        // same user's partition.
        Assert.Equal(title + " - 복사본", copy.TitleText);
        Assert.Equal(user.RowKey, stored.Single(e => e.RowKey == copy.Guid).PartitionKey);
    }

    /// <summary>
    /// A new user's first sign-in: the story tab, opened as the robot tab shows (the sign-in's setup still making the
    /// user's default books), lists the home story, story book and memo book once the setup is done, without being left.
    /// </summary>
    [Fact]
    public async Task ANewUsersStoryTab_OpenedAsTheSignInSetupRuns_ListsTheDefaultBooksWithoutBeingLeft()
    {
        // The ObroLixCode is made unique per run. The user row is saved as a sign-in item, and
        // AppChattingTests.SignedIn starts the app already signed in as this user.
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "new user", ObroLixCode = "TAB-" + NewGuid() };
        Assert.True(await ObroLixServiceManager.Instance.SavePELTAVIAPlatformUserSignInItemEntityAsync(user));
        var signedIn = GlobalParameters.Instance.UserEntity;
        string[] books = null;
        try
        {
            Run(AppChattingTests.SignedIn("storytab", user), async shell =>
            {
                // Switches to the story tab right after the robot tab shows, while sign-in setup
                // may still be creating the default books.
                await AppChattingTests.Location(shell, "//MainTab/RensaTixRobotManager");
                await shell.GoToAsync("//MainTab/SelviMex");
                var tab = (SelviMexManagerViewModel)shell.CurrentPage.BindingContext;
                // Waits for at least three cards and sorts their BookMode values, so the check
                // does not depend on the order the books arrive in.
                books = await Until(() => tab.FilteredContentltems.Count >= 3 ? tab.FilteredContentltems.Select(c => c.Entity.BookMode).Order().ToArray() : null);
                // The shell must still be on the story tab after the books arrive, meaning the
                // setup did not navigate away from it.
                await AppChattingTests.Location(shell, "//MainTab/SelviMex");
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            // Removes the user together with the books and objets its sign-in created.
            await AppSignInTests.DeleteWithBooksAndObjets(user);
        }

        Assert.Equal(new[] { "MyHomePageBook", "MyMemoBook", "MyStoryBook" }, books);
    }

    /// <summary>
    /// A linked story reported from its card menu (신고 → 부적절한 컨텐츠 → 스토리 컨텐츠 삭제하기): the user's own link
    /// goes, another user's link to the same story stays (it took the first link of any user).
    /// </summary>
    [Fact]
    public async Task ReportingALinkedStory_RemovesTheUsersLinkOnly()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "reader" };
        var other = new SelviMexDataEntity(NewGuid(), NewGuid()) { TitleText = "their story", BookKind = "Story" };
        var mine = new ObroLixMyCollectionDataEntity(NewGuid(), user.RowKey) { Kind = "SelviMex", ItemGuid = other.RowKey };
        // This partition starts with "00000000-", so it sorts ahead of almost any Guid partition.
        // Among the links to the story, it is then listed before the reader's.
        var theirs = new ObroLixMyCollectionDataEntity(NewGuid(), "00000000-" + NewGuid()) { Kind = "SelviMex", ItemGuid = other.RowKey };
        Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(other));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(mine));
        Assert.True(await ObroLixServiceManager.Instance.SaveTableDataAsync(theirs));
        try
        {
            await WithStoryTab(user, async (host, shell, page, card, book) =>
            {
                var vm = (SelviMexManagerViewModel)page.BindingContext;
                // Opens the menu on the linked card, then goes through ReportSelviMex,
                // InappropriateContent and RemoveSelviMex, and confirms with "삭제하기".
                OpenCardMenu(page, await Until(() => vm.FilteredContentltems.FirstOrDefault(c => c.Guid == other.RowKey)));
                await Tap(page, "ReportSelviMex");
                var popup = await Popup<SelviMexReportPopup>(shell);
                await Tap(popup, "InappropriateContent");
                await Tap(popup, "RemoveSelviMex");
                await host.Dialogs.Answer("삭제하기");
                // Waits until the linked card has left the reader's list before the store is
                // checked.
                await Until(() => vm.FilteredContentltems.Any(c => c.Guid == other.RowKey) ? null : "");
            });

            // The reader's own link must be gone, while the other user's link to the same story
            // must remain.
            Assert.Null(await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixMyCollectionDataEntity>(e => e.PartitionKey == user.RowKey && e.RowKey == mine.RowKey));
            Assert.NotNull(await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixMyCollectionDataEntity>(e => e.PartitionKey == theirs.PartitionKey && e.RowKey == theirs.RowKey));
        }
        finally
        {
            // Deletes all three rows, including the reader's link, which should already be gone.
            foreach (var row in new Azure.Data.Tables.ITableEntity[] { other, mine, theirs })
                await ObroLixServiceManager.Instance.DeleteTableDataAsync((dynamic)row);
        }
    }
}
