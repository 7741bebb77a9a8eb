/*
 * Drives the running app in a hosted shell to check that its item templates render real items. The
 * first test covers the objet chat panel's item template. The second covers the text, image list,
 * PDF and file blocks of a story, chosen through the story page's template selector. Each test
 * does its app work inside AppHost.Run and keeps the views it needs in locals, then asserts on
 * them after the run returns. Global state the first test changes, the signed-in user and the
 * active objet manager views, is put back in a finally block so the tests that follow start as
 * before.
 */
using CommunityToolkit.Maui.Behaviors;
using DravaRen.Helpers;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.SelviMex;
using RensaTix.Views.SelviMexEditor;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The first commit's generated item templates in the running app (the host stand-in): the objet chat
/// panel's chat item (ObroLixResourceDictionary); a story's blocks through the story page's template selector
/// (SelviMexResourceDictionary).
/// </summary>
public class AppTemplatesTests
{
    /// <summary>
    /// Uppercase GUID text, used as row keys for the test's user and objet and to make temp file
    /// names unique.
    /// </summary>
    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    /// <summary>The texts a template's view shows: its labels' texts and their spans' texts.</summary>
    static List<string> Texts(Element view) => view.GetVisualTreeDescendants().OfType<Label>()
        .SelectMany(l => l.FormattedText?.Spans.Select(s => s.Text) ?? [l.Text]).Where(t => t != null).ToList();

    /// <summary>
    /// The card is made from the popup list's ItemTemplate and bound to the panel's item by hand.
    /// The check therefore covers the template's bindings without needing the list to realize a
    /// cell.
    /// </summary>
    [Fact]
    public async Task TheObjetListsChatPanel_ShowsAnOpenObjetThroughTheChatItemTemplate()
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "objet owner" };
        // The objet's second constructor argument is the user's RowKey, which ties it to the user
        // signed in below.
        var objet = new ObroLixDataEntity(NewGuid(), user.RowKey) { Title = "open objet", Description = "its chat" };
        // Kept so the finally block can restore whoever was signed in, since signing in changes
        // process-wide state.
        var signedIn = GlobalParameters.Instance.UserEntity;
        // Set inside the run and asserted after it; stays null if the run fails before the
        // template is made.
        View card = null;
        try
        {
            // Each run gives the host platform a new, uniquely named folder under the temp path.
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-templates-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                // Signs the test user in and opens the objet collection tab, because the taps that
                // follow act on shell.CurrentPage.
                await OpenTabSignedIn<ObroLixMainPageViewModel>(shell, user, "//MainTab/ObroLixCollection");
                // Opens a manager view for the objet in the global parameters; the finally block
                // removes its entry from the active list by RowKey.
                GlobalParameters.Instance.GetObroLixManagerView(objet);
                await Tap(shell.CurrentPage, "GoMenu");
                // This tap only works once the menu tap before it has run.
                await Tap(shell.CurrentPage, "SelectObroLixChatPanel");
                var popup = await Popup<ObroLixChatManager>(shell);
                // Polls until the panel's items include the objet, matched by RowKey, since the
                // list can fill after the popup shows.
                var item = await Until(() => popup.ObroLixChatItems.FirstOrDefault(i => i.Guid == objet.RowKey));
                card = (View)popup.FindByName<CollectionView>("ObroLixCollectionView").ItemTemplate.CreateContent();
                card.BindingContext = item;
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            // Runs even if the run failed, so no active view for this objet is left behind.
            GlobalParameters.Instance.GetActiveObroLixManagerViewlList().Remove(objet.RowKey);
        }

        // Texts collects both label texts and span texts, so these match whether the template
        // binds Text or FormattedText spans.
        Assert.Contains("open objet", Texts(card));
        Assert.Contains("its chat", Texts(card));
    }

    /// <summary>Opens the story from its card in the story tab; the story page's view model once it has loaded.</summary>
    static async Task<(SelviMexContentManager, SelviMexContentViewModel)> OpenStory(Shell shell, SelviMexManagerViewModel tab, string title)
    {
        // Finds the story's card by title in the tab's filtered list, then runs the card's own
        // command as a tap would.
        var card = await Until(() => tab.FilteredContentltems.FirstOrDefault(c => c.TitleText == title));
        card.Command.Execute(card.CommandParam);
        var page = await Until(() => shell.CurrentPage as SelviMexContentManager);
        var vm = (SelviMexContentViewModel)page.BindingContext;
        // The empty string is the "done" value and null means "keep waiting", so this returns once
        // the story has at least one block.
        await Until(() => vm.SelviMexContentItems.Count > 0 ? "" : null);
        return (page, vm);
    }

    [Fact]
    public async Task AStorysTextImageListPdfAndFileBlocks_AddedOnTheStoryPageWithTheirFilesPicked_ShowThroughTheSelectorsTemplatesWhenReopened()
    {
        // Keyed by block kind; each entry keeps the template the selector chose and the view made
        // from it, for the asserts after the run.
        var shown = new Dictionary<string, (DataTemplate Template, View View)>();
        SelviMexItemDataTemplateSelector selector = null;
        Page filesPage = null;
        // A text file and, under the same name with .pdf, a one-page PDF; they are picked later in
        // the file and PDF block editors.
        var file = Path.Combine(Path.GetTempPath(), "story-file-" + NewGuid() + ".txt");
        File.WriteAllText(file, "a story's file");
        var pdf = Path.ChangeExtension(file, ".pdf");
        // A blank 200 by 200 page is enough to give the PDF editor a valid document to load.
        var builder = new UglyToad.PdfPig.Writer.PdfDocumentBuilder();
        builder.AddPage(200, 200);
        File.WriteAllBytes(pdf, builder.Build());
        // Kept in a local because its Dialogs answer the file pickers inside the run.
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-templates-" + Guid.NewGuid().ToString("N")));
        try
        {
            // A story added through the story tab's kind picker (the first kind), as the user adds one.
            await AppContentTests.WithNewStory(host, async (shell, tab, card) =>
            {
                var (_, story) = await OpenStory(shell, tab, card.TitleText);
                // Image and text blocks need no file, so their commands alone add them.
                foreach (var add in new[] { "AddImageMDXItem", "AddTextMDXItem" })
                    await story.ExecuteCommandBCommand.ExecuteAsync(add);
                // A PDF block and a file block, each with its file picked and saved in the block's editor (the new block is the selected one).
                foreach (var (add, pick, path) in new[] { ("AddPDFMDXItem", "AddPdfFile", pdf), ("AddFilesMDXItem", "AddFile", file) })
                {
                    await story.ExecuteCommandBCommand.ExecuteAsync(add);
                    // Not awaited yet: the edit command stays pending while its modal editor is
                    // open, and completes after GoNext closes it.
                    var editing = story.ExecuteCommandBCommand.ExecuteAsync("EditTitleContent");
                    // One lookup serves both loop passes: it takes whichever PDF or file editor
                    // view is on the top modal page.
                    var editor = await Until(() => shell.Navigation.ModalStack.LastOrDefault()?.GetVisualTreeDescendants().OfType<ContentView>().FirstOrDefault(e => e is SELVIMEXPDFBlockEditorView or SELVIMEXFileContainerBlockEditorView));
                    await Tap(editor, pick);
                    // Supplies the picked path to the file dialog that the pick tap opened.
                    await host.Dialogs.Answer(path);
                    var vm = (SelviMexContentEditorViewModel)editor.BindingContext;
                    // Waits until the pick has loaded: a PDF stream for the PDF block, or a first
                    // file entry for the file block. The cast to object lets ?? join the two
                    // types.
                    await Until(() => vm.PdfDocumentStream ?? (object)vm.FileInfoList.FirstOrDefault());
                    await Tap(shell.Navigation.ModalStack.Last(), "GoNext");
                    await editing;
                }
                // Leaving for the tab means the reopen below loads the blocks anew instead of
                // reusing the open page.
                await shell.GoToAsync("//MainTab/SelviMex");

                var (page, reopened) = await OpenStory(shell, tab, card.TitleText);
                var list = page.FindByName<CollectionView>("collectionView");
                // The list's ItemTemplate is the selector; the cast lets its named templates be
                // compared with the ones it picks.
                selector = (SelviMexItemDataTemplateSelector)list.ItemTemplate;
                foreach (var kind in new[] { "Text", "ImageList", "PDFDocument", "FileContainer" })
                {
                    var item = await Until(() => reopened.SelviMexContentItems.FirstOrDefault(i => i.Kind == kind));
                    // Asks the selector directly, with the list as container, for the template it
                    // gives that item.
                    var template = selector.SelectTemplate(item, list);
                    var view = (View)template.CreateContent();
                    view.BindingContext = item;
                    // The host shows no views, so what the template's Loaded behavior runs is run here.
                    foreach (var loaded in view.GetVisualTreeDescendants().OfType<VisualElement>().SelectMany(e => e.Behaviors).OfType<EventToCommandBehavior>().Where(b => b.EventName == "Loaded"))
                        loaded.Command?.Execute(loaded.CommandParameter);
                    shown[kind] = (template, view);
                }
                // The text block's placeholder can appear only after the Loaded commands run, so
                // it is polled for rather than read once.
                await Until(() => Texts(shown["Text"].View).Contains("새로운 문장을 입력하세요") ? "" : null);
                // The file block lists the picked file by its name only, without the folder.
                await Until(() => Texts(shown["FileContainer"].View).Contains(Path.GetFileName(file)) ? "" : null);
                // The reader's tap on the file block opens its files page.
                await AppContentTests.TapBlock(page, (SelviMexContentViewItemViewModel)shown["FileContainer"].View.BindingContext, "MDXContentTapped");
                // The file block's tap is expected to push its files page as a modal; polling
                // reads it off the top of the modal stack.
                filesPage = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as RensaTix.Views.SelviMex.Viewer.FileContainerViewPage);
            });
        }
        finally
        {
            // Both files are removed whether or not the run failed.
            File.Delete(file);
            File.Delete(pdf);
        }

        // Assert.Same checks that the selector handed out its own template instance for each kind.
        Assert.Same(selector.TextBlockDataTemplate, shown["Text"].Template);
        Assert.Contains("새로운 문장을 입력하세요", Texts(shown["Text"].View));
        Assert.Same(selector.ImageListBlockDataTemplate, shown["ImageList"].Template);
        Assert.Contains("여기를 클릭해서 사진(들)을 추가하세요", Texts(shown["ImageList"].View));
        // PDF blocks use the common template; they are told apart by their PDF icon and a block
        // source ending in .pdf.
        Assert.Same(selector.CommonBlockDataTemplate, shown["PDFDocument"].Template);
        Assert.Contains(shown["PDFDocument"].View.GetVisualTreeDescendants().OfType<Image>(), i => (i.Source as FileImageSource)?.File == "pdf_w_64.png");
        Assert.EndsWith(".pdf", DravaRen.Data.DataItemHelper.GetString(((SelviMexContentViewItemViewModel)shown["PDFDocument"].View.BindingContext).Data, "Block.Source"));
        Assert.Same(selector.FileContainerDataTemplate, shown["FileContainer"].Template);
        Assert.IsType<VerticalStackLayout>(shown["FileContainer"].View);
        Assert.Contains(Path.GetFileName(file), Texts(shown["FileContainer"].View));
        // Null here means the file block's tap never opened the files page during the run.
        Assert.NotNull(filesPage);
    }
}
