using System;
using System.IO;
using System.Threading.Tasks;
using CommunityToolkit.Maui.Behaviors;
using CommunityToolkit.Mvvm.Messaging;
using DravaRen.Data;
using DravaRen.Helpers;
using Newtonsoft.Json.Linq;
using RensaTix.Host.Platform;
using RensaTix.ViewModel;
using RensaTix.Views.Common;
using RensaTix.Views.SelviMex;
using RensaTix.Views.SelviMexEditor;
using SkiaSharp;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;
using Xunit;
using static RensaTix.Tests.AppHost;

namespace RensaTix.Tests;

/// <summary>
/// The story page: its editing bar (editor mode), its bar's edit room (a chat text written into the story), its blocks' taps, comments; the book (read from its local file when not in memory) is handed to the editor as one JSON file (header without the
/// book/author keys, then its blocks), with the selected block's Guid.
/// </summary>
public class AppContentTests
{
    [Fact]
    public async Task OpenItemPanel_SendsTheBookAsJsonToTheEditorChannel()
    {
        var book = new DataItem { Guid = "ROOT", Name = "TitleSection" };
        book.SetString("Title.Text", "My book");
        book.SetString("SelviMexID", "S-7");
        book.SetString("author", "someone");
        var block = new DataItem { Guid = "B-1", Name = "BlockSection" };
        block.SetString("Block.Text", "hello");
        book.Items.Add(block);
        // Not in memory yet: the page reads the book from its local JSON file.
        var file = Path.Combine(Path.GetTempPath(), $"appcontent_{Guid.NewGuid():N}.json");
        File.WriteAllText(file, JSONDataController.GetJSONStringFromData(book));
        var entity = new SelviMexDataEntity { RowKey = "BOOK1", PartitionKey = "U1", SelviMexID = "S-7", JSONDataFile = file };
        var viewmodel = new SelviMexContentViewModel(entity);

        var row = new SelviMexContentViewItemViewModel("default", "BlockSection", "Text", block, null, "View", "selvimexdata");
        row.IsItemSelected = true;
        viewmodel.SelviMexContentItems.Add(row);

        var received = new TaskCompletionSource<RensaTix.MessageData>();
        var recipient = new object();
        WeakReferenceMessenger.Default.Register<RensaTix.MessageData, string>(recipient, "BOOK1.Edit", (r, m) => received.TrySetResult(m));

        await viewmodel.ExecuteCommandB("OpenSelviMexItemPanel");
        var message = await received.Task.WaitAsync(TimeSpan.FromSeconds(10));

        Assert.Equal("EditBook", message.Command);
        Assert.Equal("B-1", message.CopyData);
        var sent = Assert.IsType<TextFileTransfer>(message.Data);
        Assert.Equal("S-7.json", sent.FileName);
        var json = JObject.Parse(sent.TextStreamData);
        Assert.Equal("My book", (string?)json["Title.Text"]);
        Assert.Null(json["SelviMexID"]);
        Assert.Null(json["author"]);
        Assert.Equal("hello", (string?)json["Items"]![0]!["Properties"]!["properties"]!["Block.Text"]);

        WeakReferenceMessenger.Default.UnregisterAll(recipient);
    }

    static string NewGuid() => Guid.NewGuid().ToString().ToUpper();

    /// <summary>
    /// Signs a new user in, adds a story through the story tab's kind picker (the first kind, or the one whose option is given) and runs the script with
    /// the tab's view model and the story's card; the story is deleted afterwards.
    /// </summary>
    internal static async Task WithNewStory(HostPlatform host, Func<Shell, SelviMexManagerViewModel, ObroLixCoverViewModel, Task> script, string kind = null)
    {
        var user = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "story owner" };
        var title = "story " + NewGuid();
        var signedIn = GlobalParameters.Instance.UserEntity;
        try
        {
            Run(host, async shell =>
            {
                var tab = await OpenTabSignedIn<SelviMexManagerViewModel>(shell, user, "//MainTab/SelviMex");
                await Tap(shell.CurrentPage, "AddSelviMex");
                var popup = await Popup<SelviMexKindSelectorPopup>(shell);
                var picker = (SelviMexKindSelectorPopupViewModel)popup.BindingContext;
                await Until(() => picker.SelviMexKindltems.FirstOrDefault(e => e.IsSelected));
                if (kind != null)
                {
                    var other = await Until(() => picker.SelviMexKindltems.FirstOrDefault(e => e.Option == kind));
                    other.Command.Execute(other.CommandParam);
                }
                picker.TitleText = title;
                for (int i = 0; i < 3; i++)
                    await Tap(popup, "GoNext");
                await script(shell, tab, await Until(() => tab.FilteredContentltems.FirstOrDefault(c => c.TitleText == title)));
            });
        }
        finally
        {
            GlobalParameters.Instance.UserEntity = signedIn;
            var stored = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.PartitionKey == user.RowKey && e.TitleText == title);
            if (stored != null)
                await ObroLixServiceManager.Instance.DeleteSelviMexAllDataItemEntityAsync(stored);
        }
    }

    /// <summary>Opens the story from its card (for reading) or its card menu's edit entry; the story page once it has loaded.</summary>
    /// <summary>The story's collection opened for reading, then the bar's 편집.</summary>
    static async Task<SelviMexContentManager> EditCollection(Shell shell, ObroLixCoverViewModel card)
    {
        var page = await Open(shell, card, editing: false);
        var vm = (SelviMexContentViewModel)page.BindingContext;
        await TapBlock(page, vm.SelviMexContentItems.First(i => i.Name == "CollectionSection"), "MDXContentTapped");
        await Until(() => vm.SelviMexContentItems.Any(i => i.Name == "CollectionSectionTitle") ? "" : null);
        await Tap(page, "ChangeEditorMode");
        await Until(() => vm.IsEditorMode && !vm.IsBusy && vm.SelviMexContentItems.Any(i => i.Name == "CollectionSectionTitle") ? "" : null);
        return page;
    }

    static async Task<SelviMexContentManager> Open(Shell shell, ObroLixCoverViewModel card, bool editing)
    {
        await shell.GoToAsync("//MainTab/SelviMex");
        var tab = (SelviMexManagerPage)shell.CurrentPage;
        var touch = ItemView(tab.FindByName<CollectionView>("selviMexList"), card).Behaviors.OfType<TouchBehavior>().Single();
        if (editing)
        {
            touch.LongPressCommand.Execute(touch.LongPressCommandParameter);
            await Tap(tab, "EditSelviMex");
        }
        else
            card.Command.Execute(card.CommandParam);
        var page = await Until(() => shell.CurrentPage as SelviMexContentManager);
        var vm = (SelviMexContentViewModel)page.BindingContext;
        await Until(() => vm.SelviMexContentItems.Count > 0 && !vm.IsBusy ? "" : null);
        return page;
    }

    /// <summary>The view the list's template (selector) makes for the item, its Loaded behaviours run (the host shows no views).</summary>
    static View ItemView(ItemsView list, object item)
    {
        var template = list.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : list.ItemTemplate;
        var view = (View)template.CreateContent();
        view.BindingContext = item;
        foreach (var loaded in view.GetVisualTreeDescendants().OfType<VisualElement>().SelectMany(e => e.Behaviors).OfType<EventToCommandBehavior>().Where(b => b.EventName == "Loaded"))
            loaded.Command?.Execute(loaded.CommandParameter);
        return view;
    }

    /// <summary>The story page's block of the kind (waited for).</summary>
    static Task<SelviMexContentViewItemViewModel> Block(SelviMexContentManager page, string kind)
        => Until(() => ((SelviMexContentViewModel)page.BindingContext).SelviMexContentItems.FirstOrDefault(i => i.Kind == kind));

    /// <summary>Taps the block's control that sends the command (the block's tap: "MDXContentTapped", its comment: "Comment").</summary>
    internal static async Task TapBlock(SelviMexContentManager page, SelviMexContentViewItemViewModel block, string command)
    {
        var view = ItemView(page.FindByName<CollectionView>("collectionView"), block);
        var parameter = await Until(() => view.GetVisualTreeDescendants().SelectMany(e => new object[] { e }.Concat(e is View v ? v.Behaviors : []))
            .Select(o => o.GetType().GetProperty("CommandParameter")?.GetValue(o)).OfType<CommandParamData>().FirstOrDefault(p => p.CommandParam == command));
        await Tap(view, parameter);
    }

    [Fact]
    public async Task InEditorMode_BlocksAddedEditedAndDeletedThroughThePagesBar_AreThereWhenTheStoryIsReopened()
    {
        var image = Path.Combine(Path.GetTempPath(), NewGuid() + ".png");
        using (var bitmap = new SKBitmap(8, 8))
        {
            bitmap.Erase(SKColors.Red);
            File.WriteAllBytes(image, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
        }
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        HostDialog asked = null;
        List<string> kinds = null;
        int images = -1;
        string blob = null;
        List<string> viewed = null;
        ImageEditPage cover = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            var vm = (SelviMexContentViewModel)page.BindingContext;
            // The title, selected as the story opens: its editor's 표지 편집 opens the image collection editor with the story's stored cover,
            // which its 편집 opens in the image editor.
            var title = vm.SelviMexContentItems.First(i => i.Name == "TitleSection");
            await ObroLixServiceManager.Instance.UploadFileToContainerAsync(image, title.Data.GetString("Title.CoverImage"), ObroLixServiceManager.SelviMexDataContainer, null);
            await Tap(page, "EditTitleContent");
            await Tap(await Popup<SELVIMEXGenericTitleBlockEditorView>(shell), "EditCoverImage");
            var popup = await Popup<ImageCollectionEditorPopup>(shell);
            var item = await Until(() => ((ImageCollectionEditingViewModel)popup.BindingContext).ImageItems.FirstOrDefault());
            item.Command.Execute(item.CommandParam);
            await Tap(popup, "EditImage");
            cover = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as ImageEditPage);
            await shell.Navigation.PopModalAsync();
            await Tap(popup, "ExitPage");
            await Tap(await Popup<SelviMexQuickContentEditorPopup>(shell), "ExitPage");
            foreach (var (add, kind) in new[] { ("AddTextMDXItem", "Text"), ("AddImageMDXItem", "ImageList"), ("AddPDFMDXItem", "PDFDocument") })
            {
                await Tap(page, add);
                await Block(page, kind);
            }
            // The image block, selected by its tap, edited: an image picked through the host in its image collection editor.
            var imageBlock = await Block(page, "ImageList");
            await TapBlock(page, imageBlock, "MDXContentTapped");
            await Until(() => imageBlock.IsItemSelected ? "" : null);
            await Tap(page, "EditTitleContent");
            var editor = await Popup<SELVIMEXImageBlockEditorView>(shell);
            await Tap(editor, "AddImage");
            await host.Dialogs.Answer(image);
            await Until(() => ((SelviMexContentEditorViewModel)editor.BindingContext).CurrentImageCollectionEditor.ImageItems.FirstOrDefault());
            await Tap(shell.Navigation.ModalStack.Last(), "GoNext");
            await Until(() => imageBlock.Data.Items.Count > 0 && !imageBlock.IsUpdating && !vm.IsContentEditViewEnable ? "" : null);
            // The PDF block, selected by its tap, deleted after the host's confirmation; then the story saved.
            await TapBlock(page, await Block(page, "PDFDocument"), "MDXContentTapped");
            await Tap(page, "DeleteSelectedMDXItem");
            asked = await host.Dialogs.Answer("예");
            await Until(() => vm.SelviMexContentItems.Any(i => i.Kind == "PDFDocument") ? null : "");
            await Tap(page, "SaveOnDBSelectedMDXItem");
            await Until(() => vm.IsBusy ? null : "");

            var reopened = await Open(shell, card, editing: false);
            await Block(reopened, "ImageList");
            kinds = ((SelviMexContentViewModel)reopened.BindingContext).SelviMexContentItems.Select(i => i.Kind).ToList();
            var shown = await Block(reopened, "ImageList");
            images = shown.Data.Items.Count;
            blob = shown.Data.Items[0].Properties.Get("Block.Source") as string;
            // Its tap in the reader shows its image in the media viewer.
            await TapBlock(reopened, shown, "MDXContentTapped");
            viewed = ((MediaViewerManagerViewModel)(await Until(() => shell.CurrentPage as MediaViewerManager)).BindingContext).ImageList.ToList();
        });
        File.Delete(image);

        Assert.Equal(("alert", "확인"), (asked.Kind, asked.Title));
        Assert.Contains("Text", kinds);
        Assert.DoesNotContain("PDFDocument", kinds);
        Assert.Equal(1, images);
        Assert.Contains(blob, Assert.Single(viewed));
        Assert.NotNull(cover);
    }

    /// <summary>In editor mode a tap on the story's title selects the title, not the story's end (both show the story's root).</summary>
    [Fact]
    public async Task InEditorMode_ATapOnTheTitleSelectsTheTitle_NotTheStorysEnd()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        string[] selected = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            var vm = (SelviMexContentViewModel)page.BindingContext;
            await Tap(page, "AddTextMDXItem");
            var text = await Block(page, "Text");
            await TapBlock(page, text, "MDXContentTapped");
            await Until(() => text.IsItemSelected ? "" : null);
            await TapBlock(page, vm.SelviMexContentItems.First(i => i.Name == "TitleSection"), "MDXContentTapped");
            await Until(() => text.IsItemSelected ? null : "");
            selected = vm.SelviMexContentItems.Where(i => i.IsItemSelected).Select(i => i.Name).ToArray();
        });

        Assert.Equal(new[] { "TitleSection" }, selected);
    }

    [Fact]
    public async Task InEditorMode_AYoutubeBlockDeletedThroughThePagesBar_TakesItsCoverImageFromStorage()
    {
        var cover = NewGuid() + ".png";
        var file = Path.Combine(Path.GetTempPath(), cover);
        using (var bitmap = new SKBitmap(8, 8))
        {
            bitmap.Erase(SKColors.Red);
            File.WriteAllBytes(file, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
        }
        var container = ObroLixServiceManager.SelviMexDataContainer;
        Assert.True(await ObroLixServiceManager.Instance.UploadFileToContainerAsync(file, cover, container, null));
        File.Delete(file);
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            var vm = (SelviMexContentViewModel)page.BindingContext;
            await Tap(page, "AddYoutubeMDXItem");
            // The cover the YouTube editor's save stores on the block (it reads the site's image from the web).
            var block = await Block(page, "YoutubeVideo");
            block.Data.SetString("Block.CoverImage", cover);
            await TapBlock(page, block, "MDXContentTapped");
            await Until(() => block.IsItemSelected ? "" : null);
            await Tap(page, "DeleteSelectedMDXItem");
            await host.Dialogs.Answer("예");
            await Until(() => vm.SelviMexContentItems.Contains(block) ? null : "");
        });

        Assert.False(await ObroLixServiceManager.Instance.IsBolbExistsAsync(cover, container));
    }

    [Fact]
    public async Task ForReading_APdfAWebAndACollectionBlockOpenOnTheirTap_AndACommentOnABlockIsStoredAndCounted()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        Page pdf = null, web = null;
        ObroLixCommentDataEntity stored = null;
        string count = null, url = null;
        string[] back = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            await Tap(page, "AddPDFMDXItem");
            // The PDF block takes comments (a new block's are off), stored with the story when the next block is added.
            (await Block(page, "PDFDocument")).Data.SetString("Comment.HasComment", "True");
            await Tap(page, "AddWebsiteMDXItem");
            // The web block's address, typed in its editor.
            var webBlock = await Block(page, "Webpage");
            await TapBlock(page, webBlock, "MDXContentTapped");
            await Until(() => webBlock.IsItemSelected ? "" : null);
            await Tap(page, "EditTitleContent");
            (await Popup<SELVIMEXWebpageBlockEditorView>(shell)).GetVisualTreeDescendants().OfType<Entry>().First().Text = "https://example.com/page";
            await Tap(shell.Navigation.ModalStack.Last(), "GoNext");
            await Until(() => webBlock.Data.Properties.Get("Block.Source") != null && !webBlock.IsUpdating ? "" : null);
            await Tap(page, "AddInnerDocMDXItem");
            await Until(() => ((SelviMexContentViewModel)page.BindingContext).SelviMexContentItems.FirstOrDefault(i => i.Name == "CollectionSection"));
            await Tap(page, "SaveOnDBSelectedMDXItem");

            page = await Open(shell, card, editing: false);
            await TapBlock(page, await Block(page, "PDFDocument"), "MDXContentTapped");
            pdf = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as RensaTix.Views.SelviMex.Viewer.PDFViewPage);
            await shell.Navigation.PopModalAsync();
            await TapBlock(page, await Block(page, "Webpage"), "MDXContentTapped");
            web = await Until(() => shell.CurrentPage as WebViewViewerManager);
            url = ((MediaViewerManagerViewModel)web.BindingContext).UrlText;
            await shell.Navigation.PopAsync();

            var block = await Block(page, "PDFDocument");
            await TapBlock(page, block, "Comment");
            var popup = await Popup<SelviMexCommentManagerPopup>(shell);
            popup.GetVisualTreeDescendants().OfType<Editor>().First().Text = "a comment";
            await Tap(popup, "WriteComment");
            await Until(() => ((SelviMexCommentViewModel)popup.BindingContext).Comments.FirstOrDefault());
            stored = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixCommentDataEntity>(e => e.ItemGuid == block.Guid && e.Kind == "Comment");
            await Tap(popup, "ExitPage");

            var reopened = await Open(shell, card, editing: false);
            var counted = await Block(reopened, "PDFDocument");
            var view = ItemView(reopened.FindByName<CollectionView>("collectionView"), counted);
            count = await Until(() => view.GetVisualTreeDescendants().OfType<Syncfusion.Maui.Buttons.SfButton>().FirstOrDefault(b => b.CommandParameter == counted.CommentCommandParamData && b.Text == "1")?.Text);

            // The collection opened by its tap; 이전 shows the story's blocks again.
            var rvm = (SelviMexContentViewModel)reopened.BindingContext;
            await TapBlock(reopened, rvm.SelviMexContentItems.First(i => i.Name == "CollectionSection"), "MDXContentTapped");
            await Until(() => rvm.SelviMexContentItems.Any(i => i.Name == "CollectionSectionTitle") ? "" : null);
            await Tap(reopened, "GoBackward");
            await Until(() => rvm.SelviMexContentItems?.Any(i => i.Kind == "PDFDocument") == true ? "" : null);
            await Task.Delay(500);
            back = rvm.SelviMexContentItems?.Select(i => i.Name).ToArray();
        });
        if (stored != null)
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(stored);

        Assert.NotNull(pdf);
        Assert.Equal("https://example.com/page", url);
        Assert.Contains("CollectionSection", back);
        Assert.Equal(("a comment", "SelviMex"), (stored?.Data, stored?.ObjetKind));
        Assert.Equal("1", count);
    }

    /// <summary>
    /// In the reader, a collection opened from the table of contents (목차, its row tapped) is left by 이전 back to the story's
    /// top with its title, as after the collection's own tap; its row tapped again then opens it again. A heading on the story's
    /// top, its row tapped from within the collection, is then selected on the story's top with its title.
    /// </summary>
    [Fact]
    public async Task ForReading_ACollectionOpenedFromTheTableOfContents_IsLeftByBackToTheStorysTopWithItsTitle()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        string[] back = null;
        string[] again = null, top = null;
        bool? topBack = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            await Tap(page, "AddHeaderTextMDXItem");
            await Tap(page, "AddInnerDocMDXItem");
            await Until(() => ((SelviMexContentViewModel)page.BindingContext).SelviMexContentItems.FirstOrDefault(i => i.Name == "CollectionSection"));
            await Tap(page, "SaveOnDBSelectedMDXItem");
            await Until(() => ((SelviMexContentViewModel)page.BindingContext).IsBusy ? null : "");

            var reader = await Open(shell, card, editing: false);
            var vm = (SelviMexContentViewModel)reader.BindingContext;
            var tree = reader.FindByName<Syncfusion.Maui.TreeView.SfTreeView>("tocTreeView");
            static IEnumerable<Element> Rows(Element e) => ((IElementController)e).LogicalChildren.SelectMany(c => Rows(c).Prepend(c));
            async Task OpenCollectionFromToC(string name = "문서제목")
            {
                await Tap(reader, "GoToC");
                // The tree laid out as the phone does, the story's entry expanded (its expander) and the collection's row tapped.
                tree.ExpandNode(await Until(() => tree.Nodes.FirstOrDefault()));
                ((IView)tree).Measure(360, 640);
                ((IView)tree).Arrange(new Rect(0, 0, 360, 640));
                var row = await Until(() => Rows(tree).OfType<Syncfusion.Maui.TreeView.TreeViewItem>()
                    .FirstOrDefault(r => (r.TreeViewItemInfo.Node?.Content as SelviMexContentViewModel.TableofContentItem)?.ItemName.StartsWith(name) == true));
                ((IElementController)row.Content).LogicalChildren.OfType<View>().SelectMany(v => v.GestureRecognizers.OfType<TapGestureRecognizer>())
                    .First(g => g.NumberOfTapsRequired == 1 && g.Command != null).Command.Execute(null);
            }
            await OpenCollectionFromToC();
            await Until(() => !vm.IsToCOpen && vm.SelviMexContentItems.Any(i => i.Name == "CollectionSectionTitle") ? "" : null);
            await Tap(reader, "GoBackward");
            back = await Until(() => vm.SelviMexContentItems.Any(i => i.Name == "CollectionSection") ? vm.SelviMexContentItems.Select(i => i.Name).ToArray() : null);
            // The same row tapped again opens the collection again.
            await OpenCollectionFromToC();
            again = await Until(() => !vm.IsToCOpen && vm.SelviMexContentItems.Any(i => i.Name == "CollectionSectionTitle") ? vm.SelviMexContentItems.Select(i => i.Name).ToArray() : null);
            // The heading's row, tapped from within the collection.
            await OpenCollectionFromToC("새로운 제목");
            top = await Until(() => !vm.IsToCOpen && !vm.SelviMexContentItems.Any(i => i.Name == "CollectionSectionTitle") ? vm.SelviMexContentItems.Select(i => i.IsItemSelected ? i.Kind : i.Name).ToArray() : null);
            // Nothing to go back to from the story's top: 이전 is off.
            topBack = reader.GetVisualTreeDescendants().OfType<Button>().First(b => Equals(b.CommandParameter, "GoBackward")).IsEnabled;
        });

        Assert.Equal(new[] { "TitleSection", "BlockSection", "CollectionSection", "EndofDoc" }, back);
        Assert.Equal(new[] { "CollectionSectionTitle", "EndofDoc" }, again);
        Assert.Equal(new[] { "TitleSection", "HeaderText", "CollectionSection", "EndofDoc" }, top);
        Assert.False(topBack);
    }

    /// <summary>
    /// A collection with a collection inside, both added in editor mode: in the outer's 편집, 맨 뒤로 on its first block puts it last on
    /// the page; in the reader, 이전 from the inner shows the outer again.
    /// </summary>
    [Fact]
    public async Task ACollectionInACollection_MoveLastInTheOutersEditorPutsTheBlockLast_AndBackFromTheInnerShowsTheOuter()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        string[] moved = null, back = null;
        static string[] Rows(SelviMexContentViewModel vm) => vm.SelviMexContentItems.Select(i => i.Name == "BlockSection" ? i.Kind : i.Name).ToArray();
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            var vm = (SelviMexContentViewModel)page.BindingContext;
            await Tap(page, "AddInnerDocMDXItem");
            await Until(() => vm.SelviMexContentItems.FirstOrDefault(i => i.Name == "CollectionSection"));
            page = await EditCollection(shell, card);
            vm = (SelviMexContentViewModel)page.BindingContext;
            await Tap(page, "AddTextMDXItem");
            var text = await Block(page, "Text");
            await Tap(page, "AddInnerDocMDXItem");
            await Until(() => vm.SelviMexContentItems.FirstOrDefault(i => i.Name == "CollectionSection"));
            var first = vm.SelviMexContentItems[1];
            await TapBlock(page, first, "MDXContentTapped");
            await Until(() => first.IsItemSelected ? "" : null);
            await Tap(page, "MoveLast");
            await Task.Delay(500);
            await Until(() => vm.IsBusy ? null : "");
            moved = Rows(vm);

            page = await Open(shell, card, editing: false);
            vm = (SelviMexContentViewModel)page.BindingContext;
            await TapBlock(page, vm.SelviMexContentItems.First(i => i.Name == "CollectionSection"), "MDXContentTapped");
            var inner = await Until(() => vm.SelviMexContentItems.FirstOrDefault(i => i.Name == "CollectionSection"));
            await TapBlock(page, inner, "MDXContentTapped");
            await Until(() => vm.SelviMexContentItems.Any(i => i.Name == "CollectionSectionTitle" && i.Data == inner.Data) ? "" : null);
            await Tap(page, "GoBackward");
            await Until(() => vm.SelviMexContentItems.Any(i => i.Kind == "Text" || i.Name == "TitleSection") ? "" : null);
            await Task.Delay(500);
            back = Rows(vm);
        });

        Assert.Equal(new[] { "CollectionSectionTitle", "CollectionSection", "Text", "EndofDoc" }, moved);
        Assert.Equal(moved, back);
    }

    /// <summary>
    /// A comment's like (its row's like button) is stored as a reaction row on the comment and its count shows; deleting
    /// a comment with a reply removes both rows.
    /// </summary>
    [Fact]
    public async Task ForReading_ACommentsLikeIsStoredAndShows_AndDeletingTheCommentRemovesItsReply()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        ObroLixCommentDataEntity like = null;
        string shown = null;
        int left = -1;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            await Tap(page, "AddPDFMDXItem");
            (await Block(page, "PDFDocument")).Data.SetString("Comment.HasComment", "True");
            await Tap(page, "AddWebsiteMDXItem");
            await Block(page, "Webpage");

            page = await Open(shell, card, editing: false);
            var block = await Block(page, "PDFDocument");
            await TapBlock(page, block, "Comment");
            var popup = await Popup<SelviMexCommentManagerPopup>(shell);
            var vm = (SelviMexCommentViewModel)popup.BindingContext;
            var editor = popup.GetVisualTreeDescendants().OfType<Editor>().First();
            View Row(SelviMexCommentViewItemViewModel c) { var v = (View)SelviMexCommentManagerPopup.CommentItemTemplate.CreateContent(); v.BindingContext = c; return v; }
            editor.Text = "a comment";
            await Tap(popup, "WriteComment");
            var comment = await Until(() => vm.Comments.FirstOrDefault());
            await Tap(Row(comment), comment.CommentWriteParam);
            editor.Text = "a reply";
            await Tap(popup, "WriteComment");
            await Until(() => vm.Comments.FirstOrDefault(c => c.Depth == 1));

            await Tap(Row(comment), comment.ReactionCommandParam);
            var liked = await Until(() => vm.Comments.FirstOrDefault(c => c.Guid == comment.Guid && c.LikeCount == "1"));
            shown = Row(liked).GetVisualTreeDescendants().OfType<Syncfusion.Maui.Buttons.SfButton>().Single(b => b.CommandParameter == liked.ReactionCommandParam).Text;
            like = await ObroLixServiceManager.Instance.GetTableDataItemAsync<ObroLixCommentDataEntity>(e => e.ItemGuid == comment.Guid && e.Kind == "Reaction");

            await Tap(Row(liked), liked.CommentDeleteParam);
            await Until(() => vm.Comments.Count == 0 && !vm.IsLoading ? "" : null);
            left = 0;
            await foreach (var row in ObroLixServiceManager.Instance.GetTableDataAsync<ObroLixCommentDataEntity>(e => e.ItemGuid == block.Guid && e.Kind == "Comment"))
                left++;
            await Tap(popup, "ExitPage");
        });
        if (like != null)
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(like);

        Assert.Equal(("LikeIt", "SelviMex"), (like?.Data, like?.ObjetKind));
        Assert.Equal("1", shown);
        Assert.Equal(0, left);
    }

    /// <summary>A reader's 좋아요 (reaction) and comment on a block are counted on the block's band at once, not only once the story is reopened.</summary>
    [Fact]
    public async Task ForReading_AReactionAndACommentOnABlock_AreCountedOnItsBandAtOnce()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        string[] counts = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            await Tap(page, "AddPDFMDXItem");
            (await Block(page, "PDFDocument")).Data.SetString("Comment.HasComment", "True");
            await Tap(page, "AddWebsiteMDXItem");
            await Block(page, "Webpage");

            page = await Open(shell, card, editing: false);
            var block = await Block(page, "PDFDocument");
            await TapBlock(page, block, "Interest");
            await Tap(await Popup<SelviMexReactionsManagerPopup>(shell), "LikeIt");
            await TapBlock(page, block, "Comment");
            var popup = await Popup<SelviMexCommentManagerPopup>(shell);
            popup.GetVisualTreeDescendants().OfType<Editor>().First().Text = "a comment";
            await Tap(popup, "WriteComment");
            await Until(() => ((SelviMexCommentViewModel)popup.BindingContext).Comments.FirstOrDefault());
            await Tap(popup, "ExitPage");
            var band = ItemView(page.FindByName<CollectionView>("collectionView"), block).GetVisualTreeDescendants().OfType<Syncfusion.Maui.Buttons.SfButton>().ToList();
            counts = await Until(() => new[] { block.InterestCommandParamData, block.CommentCommandParamData }.Select(p => band.Single(b => b.CommandParameter == p).Text).ToArray() is var t && t.All(c => c == "1") ? t : null);
        });

        Assert.Equal(new[] { "1", "1" }, counts);
    }

    /// <summary>
    /// Two link blocks, each given its story (B at the top, C in a collection) in its editor's story selector and saved: the story and its collection hold
    /// one link row each, each block opens its story from the reader and from the story's copy, and deleting the copy and both link blocks
    /// removes their link rows and leaves the stories' own blocks.
    /// </summary>
    [Fact]
    public async Task TwoLinkBlocksStoriesPickedInTheirEditors_StoreTheirLinkRows_OpenFromTheReaderAndTheCopy_AndKeepTheirStoriesOnDeletes()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        var others = new List<SelviMexDataEntity>();
        var opened = new List<string>();
        int rows = -1, left = -1;
        int[] kept = null;
        SelviMexDataEntity story = null, copy = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            var vm = (SelviMexContentViewModel)page.BindingContext;
            story = vm.CurrentSelviMexDataEntity;
            async Task EditTheCollection()
            {
                page = await EditCollection(shell, card);
                vm = (SelviMexContentViewModel)page.BindingContext;
            }
            foreach (var title in new[] { "story B", "story C" })
            {
                var other = new SelviMexDataEntity(NewGuid(), GlobalParameters.Instance.UserEntity.RowKey) { TitleText = title, BookKind = "Story", MDXKind = "Story", MicroDocumentGuid = NewGuid() };
                Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(other));
                Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataItemEntityAsync(new SelviMexDataItemEntity(NewGuid(), other.RowKey) { Section = "BlockSection", Kind = "Text" }));
                others.Add(other);
                if (others.Count == 2)
                {
                    // Story C's link block goes into a collection.
                    await Tap(page, "AddInnerDocMDXItem");
                    await EditTheCollection();
                }
                await Tap(page, "AddDocLinkMDXItem");
                var link = await Until(() => vm.SelviMexContentItems.LastOrDefault(i => i.Kind == "SelviMexLink" && others.All(o => o.RowKey != i.Data.Guid)));
                var editor = await EditBlock<SELVIMEXLinkBlockEditorView>(shell, page, link);
                await Tap(editor, "AddSelviMex");
                var selector = await Popup<SelviMexItemSelector>(shell);
                var pick = await Until(() => ((SelviMexSelectorViewModel)selector.BindingContext).FilteredContentltems.FirstOrDefault(c => c.Guid == other.RowKey));
                pick.Command.Execute(pick.CommandParam);
                await Tap(selector, "SelectionComplete");
                await Until(() => ((SelviMexContentEditorViewModel)editor.BindingContext).CurrentSelviMexCoverViewModel);
                await Tap(shell.Navigation.ModalStack.Last(), "GoNext");
                await Until(() => link.Data.Guid == other.RowKey && !link.IsUpdating && !vm.IsContentEditViewEnable ? "" : null);
            }
            var inner = (await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataItemEntity>(e => e.PartitionKey == story.RowKey && e.Section == "CollectionSection")).RowKey;
            async Task<int> LinkRows() => (await ObroLixServiceManager.Instance.GetTableDataAsync<SelviMexDataItemEntity>(e => (e.PartitionKey == story.RowKey || e.PartitionKey == inner) && e.Kind == "SelviMexLink").ToListAsync()).Count;
            rows = await LinkRows();

            // Each link block tapped in the reader (C's in its opened collection): the story it opened.
            async Task OpenLinks(ObroLixCoverViewModel of)
            {
                foreach (var inCollection in new[] { false, true })
                {
                    var reader = await Open(shell, of, editing: false);
                    var rvm = (SelviMexContentViewModel)reader.BindingContext;
                    if (inCollection)
                        await TapBlock(reader, rvm.SelviMexContentItems.First(i => i.Name == "CollectionSection"), "MDXContentTapped");
                    await TapBlock(reader, await Until(() => rvm.SelviMexContentItems.FirstOrDefault(b => b.Kind == "SelviMexLink")), "MDXContentTapped");
                    opened.Add((await Until(() => shell.CurrentPage != reader ? ((shell.CurrentPage as SelviMexContentManager)?.BindingContext as SelviMexContentViewModel)?.CurrentSelviMexDataEntity : null)).RowKey);
                }
            }
            await OpenLinks(card);

            // The story's copy, made from its card menu, opened.
            await shell.GoToAsync("//MainTab/SelviMex");
            var list = (SelviMexManagerPage)shell.CurrentPage;
            var touch = ItemView(list.FindByName<CollectionView>("selviMexList"), card).Behaviors.OfType<TouchBehavior>().Single();
            touch.LongPressCommand.Execute(touch.LongPressCommandParameter);
            await Tap(list, "CopySelviMex");
            var popup = await Popup<SelviMexCopyManagerPopup>(shell);
            await Until(() => ((SelviMexCopyManagerViewModel)popup.BindingContext).SelectedCollabPELTAVIAUserltemsList.FirstOrDefault(u => u.Guid == story.PartitionKey));
            await Tap(popup, "Save");
            var copyCard = await Until(() => tab.FilteredContentltems.FirstOrDefault(c => c.TitleText == card.TitleText + " - 복사본"));
            copy = copyCard.Entity;
            await OpenLinks(copyCard);

            // The copy deleted from its card menu.
            await shell.GoToAsync("//MainTab/SelviMex");
            list = (SelviMexManagerPage)shell.CurrentPage;
            touch = ItemView(list.FindByName<CollectionView>("selviMexList"), copyCard).Behaviors.OfType<TouchBehavior>().Single();
            touch.LongPressCommand.Execute(touch.LongPressCommandParameter);
            await Tap(list, "RemoveSelviMex");
            await host.Dialogs.Answer("예, 삭제합니다.");
            await Until(() => tab.FilteredContentltems.Any(c => c.Guid == copy.RowKey) ? null : "");

            // Deleting the link blocks to story B (at the top) and to story C (in the collection) removes their link rows, not the stories' own blocks.
            async Task Delete(SelviMexDataEntity to)
            {
                var block = await Until(() => vm.SelviMexContentItems.FirstOrDefault(b => b.Data.Guid == to.RowKey));
                await TapBlock(page, block, "MDXContentTapped");
                await Until(() => block.IsItemSelected ? "" : null);
                await Tap(page, "DeleteSelectedMDXItem");
                await host.Dialogs.Answer("예");
                await Until(() => vm.SelviMexContentItems.Contains(block) ? null : "");
            }
            page = await Open(shell, card, editing: true);
            vm = (SelviMexContentViewModel)page.BindingContext;
            await Delete(others[0]);
            await EditTheCollection();
            await Delete(others[1]);
            left = await LinkRows();
            kept = [.. await Task.WhenAll(others.Select(async o => (await ObroLixServiceManager.Instance.GetSelviMexDataItemEntityAsync(o.RowKey)).Count()))];
        });
        foreach (var other in others)
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(other);
        if (copy != null)
            await ObroLixServiceManager.Instance.DeleteSelviMexAllDataItemEntityAsync(copy);

        Assert.Equal((2, 0), (rows, left));
        Assert.Equal(Enumerable.Repeat(others.Select(o => o.RowKey), 2).SelectMany(k => k), opened);
        Assert.Equal([1, 1], kept);
    }

    /// <summary>A map block's 주소검색 with an address typed in its editor ends not busy, the editor at the geocoded place.</summary>
    [Fact]
    public async Task AMapBlocksAddressSearch_EndsNotBusy_AtTheGeocodedPlace()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        SelviMexContentEditorViewModel evm = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            await Tap(page, "AddMapDataMDXItem");
            var map = await Block(page, "MapContainer");
            await TapBlock(page, map, "MDXContentTapped");
            await Until(() => map.IsItemSelected ? "" : null);
            await Tap(page, "EditTitleContent");
            var editor = await Popup<SELVIMEXMapBlockEditorView>(shell);
            evm = (SelviMexContentEditorViewModel)editor.BindingContext;
            editor.FindByName<Entry>("addressExtText").Text = "37.1, 127.2";
            await Tap(editor, "SetAddress");
            await Until(() => evm.IsLastLocationUpdated && !evm.IsBusy ? "" : null);
        });
        Assert.Equal((37.1, 127.2), (evm.LastLocation.Latitude, evm.LastLocation.Longitude));
    }

    /// <summary>Selects the block by its tap and opens its editor from the page's bar; the editor's view of the type.</summary>
    static async Task<T> EditBlock<T>(Shell shell, SelviMexContentManager page, SelviMexContentViewItemViewModel block) where T : Element
    {
        await TapBlock(page, block, "MDXContentTapped");
        await Until(() => block.IsItemSelected ? "" : null);
        await Tap(page, "EditTitleContent");
        return await Popup<T>(shell);
    }

    /// <summary>The image, selected in its block's editor, opened by the editor's 편집 in the image editor.</summary>
    static async Task<ImageEditPage> EditImage(Shell shell, Element editor, ImageEditCollectionData image)
    {
        image.Command.Execute(image.CommandParam);
        await Tap(editor, "EditImage");
        return await Until(() => shell.Navigation.ModalStack.LastOrDefault() as ImageEditPage);
    }

    /// <summary>
    /// A text, an image and a PDF block filled in their editors show their text and image in the reader, not their
    /// placeholder; the image's 제목 and 설명 typed in the image editor are the reader's caption and summary, and its
    /// editor shows them again; the PDF block's page is drawn in the reader's PDF page with nothing thrown on the UI thread.
    /// </summary>
    [Fact]
    public async Task BlocksFilledInTheirEditors_ShowTheirContentInTheReader_AndThePdfsPageIsDrawn()
    {
        var image = Path.Combine(Path.GetTempPath(), NewGuid() + ".png");
        using (var bitmap = new SKBitmap(8, 8))
        {
            bitmap.Erase(SKColors.Red);
            File.WriteAllBytes(image, bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
        }
        var pdf = Path.Combine(Path.GetTempPath(), NewGuid() + ".pdf");
        var builder = new UglyToad.PdfPig.Writer.PdfDocumentBuilder();
        builder.AddPage(300, 400).AddText("a page", 12, new UglyToad.PdfPig.Core.PdfPoint(20, 300), builder.AddStandard14Font(UglyToad.PdfPig.Fonts.Standard14Fonts.Standard14Font.Helvetica));
        File.WriteAllBytes(pdf, builder.Build());
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        List<string> texts = null;
        string shownImage = null, blob = null;
        (string, string) caption = default, titled = default;
        var thrown = new StringWriter();
        var stderr = Console.Error;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            var vm = (SelviMexContentViewModel)page.BindingContext;
            await Tap(page, "AddTextMDXItem");
            var text = await Block(page, "Text");
            (await EditBlock<SELVIMEXTextBlockEditorView>(shell, page, text)).GetVisualTreeDescendants().OfType<Editor>().First().Text = "filled text";
            await Tap(shell.Navigation.ModalStack.Last(), "GoNext");
            await Until(() => text.Data.GetString("Block.Text") == "filled text" && !text.IsUpdating && !vm.IsContentEditViewEnable ? "" : null);
            await Tap(page, "AddImageMDXItem");
            var imageBlock = await Block(page, "ImageList");
            var editor = await EditBlock<SELVIMEXImageBlockEditorView>(shell, page, imageBlock);
            await Tap(editor, "AddImage");
            await host.Dialogs.Answer(image);
            // The image, selected, gets its 제목 and 설명 in the image editor its 편집 opens.
            var picked = await Until(() => ((SelviMexContentEditorViewModel)editor.BindingContext).CurrentImageCollectionEditor.ImageItems.FirstOrDefault());
            var editorPage = shell.Navigation.ModalStack.Last();
            var entries = (await EditImage(shell, editor, picked)).GetVisualTreeDescendants().OfType<Syncfusion.Maui.Core.SfTextInputLayout>().ToDictionary(l => l.Hint, l => (Entry)l.Content);
            (entries["제목"].Text, entries["설명"].Text) = ("a caption", "a description");
            await Tap(shell.Navigation.ModalStack.Last(), "SaveImage");
            await Until(() => shell.Navigation.ModalStack.Last() == editorPage ? "" : null);
            await Tap(editorPage, "GoNext");
            await Until(() => imageBlock.Data.Items.Count > 0 && !imageBlock.IsUpdating && !vm.IsContentEditViewEnable ? "" : null);
            await Tap(page, "AddPDFMDXItem");
            var pdfBlock = await Block(page, "PDFDocument");
            await Tap(await EditBlock<SELVIMEXPDFBlockEditorView>(shell, page, pdfBlock), "AddPdfFile");
            await host.Dialogs.Answer(pdf);
            await Until(() => ((SelviMexContentEditorViewModel)shell.Navigation.ModalStack.Last().GetVisualTreeDescendants().OfType<SELVIMEXPDFBlockEditorView>().Single().BindingContext).PdfDocumentStream);
            await Tap(shell.Navigation.ModalStack.Last(), "GoNext");
            await Until(() => pdfBlock.Data.GetString("Block.Source") != null && !pdfBlock.IsUpdating && !vm.IsContentEditViewEnable ? "" : null);
            await Tap(page, "SaveOnDBSelectedMDXItem");
            await Until(() => vm.IsBusy ? null : "");

            var reader = await Open(shell, card, editing: false);
            var list = reader.FindByName<CollectionView>("collectionView");
            var shown = new List<View>();
            foreach (var kind in new[] { "Text", "ImageList" })
                shown.Add(ItemView(list, await Block(reader, kind)));
            var labels = shown.SelectMany(v => v.GetVisualTreeDescendants().OfType<Label>()).Where(l => Shown(l)).ToList();
            texts = labels.Select(l => l.Text).ToList();
            // The image block's first image, shown once loaded.
            shownImage = await Until(() => shown[1].GetVisualTreeDescendants().OfType<Image>().Where(Shown).Select(i => i.Source).OfType<FileImageSource>().Select(s => Path.GetFileName(s.File)).FirstOrDefault());
            blob = ((SelviMexContentViewItemViewModel)shown[1].BindingContext).Data.Items[0].GetString("Block.Source");
            var image0 = ((SelviMexContentViewItemViewModel)shown[1].BindingContext).ImageListViewDetails[0];
            caption = (image0.CaptionText, image0.AbstractText);

            // The PDF block's tap opens the reader's PDF page, which draws the page.
            Console.SetError(thrown);
            await TapBlock(reader, await Block(reader, "PDFDocument"), "MDXContentTapped");
            var pdfPage = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as RensaTix.Views.SelviMex.Viewer.PDFViewPage);
            await Until(() => pdfPage.GetVisualTreeDescendants().OfType<Syncfusion.Maui.PdfViewer.PdfPageView>().FirstOrDefault(p => p.IsContentRendered));
            Console.SetError(stderr);
            await shell.Navigation.PopModalAsync();

            // The image block's editor, opened again: the image's 편집 shows its 제목 and 설명.
            var again = await Open(shell, card, editing: true);
            var reopened = await EditBlock<SELVIMEXImageBlockEditorView>(shell, again, await Block(again, "ImageList"));
            var stored = await Until(() => ((SelviMexContentEditorViewModel)reopened.BindingContext).CurrentImageCollectionEditor.ImageItems.FirstOrDefault());
            var edit = await EditImage(shell, reopened, stored);
            titled = (edit.TitleText, edit.AbstractText);
        });
        Console.SetError(stderr);
        File.Delete(image);
        File.Delete(pdf);

        Assert.Contains("filled text", texts);
        Assert.DoesNotContain(texts, t => t?.StartsWith("여기를 클릭해서") == true);
        Assert.Equal(blob, shownImage);
        Assert.Equal(("a caption", "a description"), caption);
        Assert.Equal(("a caption", "a description"), titled);
        Assert.Equal("", thrown.ToString());
    }

    /// <summary>A PDF block's caption and description typed in its editor show in the heading of the reader's PDF page.</summary>
    [Fact]
    public async Task APdfBlocksCaptionAndDescription_TypedInItsEditor_ShowInTheReadersPdfPage()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        string[] shown = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            var vm = (SelviMexContentViewModel)page.BindingContext;
            await Tap(page, "AddPDFMDXItem");
            var block = await Block(page, "PDFDocument");
            var editor = await EditBlock<SELVIMEXPDFBlockEditorView>(shell, page, block);
            var editorPage = shell.Navigation.ModalStack.Last();
            await Tap(editor, "EditTitleProperty");
            var popup = await Popup<CommonTextContentEditorPopup>(shell);
            ((Editor)popup.FindByName("titleTextEditor")).Text = "a caption";
            ((Editor)popup.FindByName("descriptionTextEditor")).Text = "a description";
            await Tap(popup, "Save");
            await Tap(editorPage, "GoNext");
            await Until(() => block.Data.GetString("Abstract.Text") == "a description" && !block.IsUpdating && !vm.IsContentEditViewEnable ? "" : null);
            await Tap(page, "SaveOnDBSelectedMDXItem");
            await Until(() => vm.IsBusy ? null : "");

            var reader = await Open(shell, card, editing: false);
            await TapBlock(reader, await Block(reader, "PDFDocument"), "MDXContentTapped");
            var pdf = await Until(() => shell.Navigation.ModalStack.LastOrDefault() as RensaTix.Views.SelviMex.Viewer.PDFViewPage);
            shown = pdf.GetVisualTreeDescendants().OfType<ContentHeadingView>().Single().GetVisualTreeDescendants().OfType<Label>().Where(l => Shown(l)).Select(l => l.Text).ToArray();
            await shell.Navigation.PopModalAsync();
        });

        Assert.Contains("a caption", shown);
        Assert.Contains("a description", shown);
    }

    /// <summary>
    /// A block added through the page's bar (editor mode), filled in its editor and saved with the editor's 저장, the story
    /// saved with the bar's 저장 and opened for reading: the block's visible labels as the reader's list shows it.
    /// With <paramref name="again"/>, the block is then edited again through its editor, saved and read again, and the
    /// second read's labels are added. With <paramref name="editing"/>, the block's visible labels on the editing page
    /// after each 저장 are added to it.
    /// </summary>
    static async Task<List<Label>> ShownInTheReader<T>(string add, string kind, Action<T> fill, Action<T> again = null, List<Label> editing = null) where T : Element
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        var labels = new List<Label>();
        await WithNewStory(host, async (shell, tab, card) =>
        {
            foreach (var edit in new[] { fill, again }.Where(e => e != null))
            {
                var page = await Open(shell, card, editing: true);
                var vm = (SelviMexContentViewModel)page.BindingContext;
                if (edit == fill)
                    await Tap(page, add);
                var block = await Block(page, kind);
                edit(await EditBlock<T>(shell, page, block));
                await Tap(shell.Navigation.ModalStack.Last(), "GoNext");
                await Until(() => vm.IsContentEditViewEnable ? "" : null);
                await Until(() => vm.IsContentEditViewEnable || block.IsUpdating ? null : "");
                editing?.AddRange(ItemView(page.FindByName<CollectionView>("collectionView"), block).GetVisualTreeDescendants().OfType<Label>().Where(l => Shown(l)));
                await Tap(page, "SaveOnDBSelectedMDXItem");
                await Until(() => vm.IsBusy ? null : "");

                var reader = await Open(shell, card, editing: false);
                var view = ItemView(reader.FindByName<CollectionView>("collectionView"), await Block(reader, kind));
                labels.AddRange(view.GetVisualTreeDescendants().OfType<Label>().Where(l => Shown(l)));
            }
        });
        return labels;
    }

    /// <summary>The HTML typed into an HTML block's editor shows, as HTML, in the reader.</summary>
    [Fact]
    public async Task AnHtmlBlockFilledInItsEditor_ShowsItsHtmlInTheReader()
    {
        const string html = "<p>an <b>html</b> block</p><ul><li>one</li></ul>";
        var labels = await ShownInTheReader<SELVIMEXHTMLBlockEditorView>("AddHTMLContent", "HTMLText", editor => editor.GetVisualTreeDescendants().OfType<Editor>().Single().Text = html);

        Assert.Contains(labels, l => l.Text == html && l.TextType == TextType.Html);
    }

    /// <summary>
    /// A 텍스트 block with 굵게 and 밑줄 checked in its editor reads bold and underlined; edited again with only its text
    /// changed, it still reads bold and underlined; its 제목, ticked and unticked before 저장, stays unticked.
    /// </summary>
    [Fact]
    public async Task ATextBlocksBoldAndUnderlineCheckedInItsEditor_ShowInTheReader_AndStayWhenOnlyItsTextIsEditedAgain()
    {
        static CheckBox Box(Element editor, string box)
        {
            var label = editor.GetVisualTreeDescendants().OfType<Label>().Single(l => l.Text == box);
            var row = (Layout)label.Parent;
            return (CheckBox)row[row.IndexOf(label) - 1];
        }
        bool titled = true;
        var labels = await ShownInTheReader<SELVIMEXTextBlockEditorView>("AddTextMDXItem", "Text", editor =>
        {
            Box(editor, "굵게").IsChecked = true;
            Box(editor, "밑줄").IsChecked = true;
            // 제목 ticked and typed, then unticked before 저장.
            Box(editor, "제목").IsChecked = true;
            editor.GetVisualTreeDescendants().OfType<Entry>().First(e => e.Placeholder == "제목").Text = "a title";
            Box(editor, "제목").IsChecked = false;
            editor.GetVisualTreeDescendants().OfType<Editor>().First().Text = "a formatted text";
        }, editor =>
        {
            titled = Box(editor, "제목").IsChecked;
            editor.GetVisualTreeDescendants().OfType<Editor>().First().Text = "a formatted text, edited";
        });

        Assert.Equal(new[] { "a formatted text", "a formatted text, edited" }.Select(t => (t, FontAttributes.Bold, TextDecorations.Underline)),
            labels.Where(l => l.Text?.StartsWith("a formatted text") == true).Select(l => (l.Text, l.FontAttributes, l.TextDecorations)));
        Assert.False(titled);
    }

    /// <summary>The sentence typed into a 꾸밈 block's 꾸미기 문장 shows on the editing page right after 저장, and in the reader.</summary>
    [Fact]
    public async Task ADecoratorBlocksSentenceTypedInItsEditor_ShowsOnTheEditingPageAndInTheReader()
    {
        var editing = new List<Label>();
        var labels = await ShownInTheReader<SELVIMEXDecoratorBlockEditorView>("AddDecordatorDataMDXItem", "Decorator", editor => editor.GetVisualTreeDescendants().OfType<Entry>().Single().Text = "a decorated sentence", editing: editing);

        Assert.Contains("a decorated sentence", editing.Select(l => l.Text));
        Assert.Contains("a decorated sentence", labels.Select(l => l.Text));
    }

    /// <summary>
    /// A story opened for reading: its bar switches it to editor mode and opens its edit room; a text written into the
    /// story from the room's bubble menu is added to the story; back on the story, the bar opens the same room again.
    /// </summary>
    [Fact]
    public async Task ForReading_TheBarOpensTheEditRoomInEditorMode_OnceOnly_AndATextWrittenFromItIsAddedToTheStory()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        string route = null;
        bool same = false;
        int rooms = -1;
        SelviMexContentViewItemViewModel written = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: false);
            var vm = (SelviMexContentViewModel)page.BindingContext;
            route = "//Chat." + vm.CurrentSelviMexDataEntity.RowKey + ".Edit";
            await Tap(page, "ChangeEditorMode");
            await Until(() => vm.IsEditorMode && !vm.IsBusy ? "" : null);
            await Tap(page, "OpenRensaTix");
            await AppChattingTests.Location(shell, route);
            var room = AppChattingTests.Shown(shell);
            var chat = (RensaTixChatViewModel)room.BindingContext;
            await Until(() => chat.IsBusy || !RensaTixWebPubSubManager.Instance.IsGroupConnected(vm.CurrentSelviMexDataEntity.RowKey + ".Edit") ? null : "");
            chat.ChatMessageText = "into the story";
            await Tap(room, "SendMessage");
            var bubble = await Until(() => chat.TalkDataItemViewList.FirstOrDefault(e => e.Data?.GetString("ChatMessageText") == "into the story"));
            bubble.ChatItemCommand.Execute(bubble.MenuCommandParamData);
            bubble.ChatItemCommand.Execute(bubble.LongPressMenuCommandParamData);
            await Tap(room, "WriteToSelviMex");
            written = await Until(() => vm.SelviMexContentItems.FirstOrDefault(e => e.Data?.Properties.Get("Block.Text") as string == "into the story"));

            await Tap(room, "ExitPage");
            await Until(() => shell.CurrentPage == page ? "" : null);
            await Tap(page, "OpenRensaTix");
            await AppChattingTests.Location(shell, route);
            same = AppChattingTests.Shown(shell) == room;
            rooms = shell.Items.Count(e => "//" + e.Route == route || e.Items.SelectMany(s => s.Items).Any(c => "//" + c.Route == route));
        });

        Assert.NotNull(written);
        Assert.True(same);
        Assert.Equal(1, rooms);
    }

    [Fact]
    public async Task AShortStory_OpensInTheShortViewer_WhoseEditingBarAddsABlockForItsAuthor_AndWhoseBarLeavesIt()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        SelviMexContentViewItemViewModel added = null, files = null;
        Page left = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            card.Command.Execute(card.CommandParam);
            var page = await Until(() => shell.CurrentPage as SelviMexShortMediaContentManager);
            var vm = (SelviMexContentViewModel)page.BindingContext;
            // The author's editing bar (a short story is not switched to editor mode).
            await Tap(page, "AddTextMDXItem");
            added = await Until(() => vm.SelviMexContentItems.FirstOrDefault(i => i.Kind == "Text"));
            // The file box button adds a files block.
            await Tap(page, "AddFileBoxContent");
            files = await Until(() => vm.SelviMexContentItems.FirstOrDefault(i => i?.Kind == "FileContainer"));
            await Tap(page, "ExitPage");
            left = await Until(() => shell.CurrentPage as SelviMexManagerPage);
        }, "EditAsPELTAVIAShortStoryBook");

        Assert.NotNull(added);
        Assert.NotNull(files);
        Assert.NotNull(left);
    }

    /// <summary>
    /// A timeline book opened by its author (it is not switched to editor mode): the editing bar adds a post; the post's ⋯
    /// opens the page's menu sheet, whose delete removes the post once confirmed and closes the sheet.
    /// </summary>
    [Fact]
    public async Task ATimelineBook_ItsAuthorsBarAddsAPost_WhoseMenuDeletesIt()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        HostDialog asked = null;
        bool deleted = false, open = true;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: false);
            var vm = (SelviMexContentViewModel)page.BindingContext;
            await Tap(page, "AddImageMDXItem");
            var post = await Block(page, "ImageList");
            // Out of preview, as the post's editor leaves it when saved (a post in preview shows only its preview band).
            post.Data.Properties.Remove("Document.Preview");
            await TapBlock(page, post, "TimeLineMenu");
            var sheet = page.GetVisualTreeDescendants().OfType<Syncfusion.Maui.Toolkit.BottomSheet.SfBottomSheet>().Single();
            await Tap(sheet, "DeleteSelectedMDXItem");
            asked = await host.Dialogs.Answer("예");
            deleted = await Until(() => vm.SelviMexContentItems.Contains(post) ? null : "") != null;
            open = sheet.IsOpen;
        }, "EditAsPELTAVIATimeLineBook");

        Assert.Equal(("alert", "확인"), (asked.Kind, asked.Title));
        Assert.True(deleted);
        Assert.False(open);
    }

    /// <summary>
    /// A private story opened by its route for a member whose role is View: the bar's 편집 leaves the story, and a chapter
    /// of it (checked against the story), out of editor mode, as the refusal names edit or admin rights (View let the
    /// member edit).
    /// </summary>
    [Fact]
    public async Task APrivateStorysViewOnlyMember_IsKeptOutOfEditorMode_InTheStoryAndItsChapter()
    {
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        var viewer = new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "viewer" };
        var modes = new List<bool>();
        SelviMexUserDataEntity member = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var book = await ObroLixServiceManager.Instance.GetTableDataItemAsync<SelviMexDataEntity>(e => e.PartitionKey == GlobalParameters.Instance.UserEntity.RowKey && e.TitleText == card.TitleText);
            book.AccessLevel = "PrivateAuth";
            Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexDataEntityAsync(book));
            member = new SelviMexUserDataEntity(viewer.RowKey, book.RowKey) { UserKind = "PELTAVIAPlatformUser", Status = "Active", Role = "View" };
            Assert.True(await ObroLixServiceManager.Instance.SaveSelviMexUserDataEntityAsync(member));
            var chapter = new SelviMexDataEntity(NewGuid(), book.PartitionKey)
            {
                BookType = "ChapterBook", BookRootGuid = book.RowKey, AccessLevel = book.AccessLevel,
                MicroDocumentGuid = book.MicroDocumentGuid, MicroDocumentBloBName = book.MicroDocumentBloBName,
            };
            GlobalParameters.Instance.UserEntity = viewer;
            foreach (var shown in new[] { book, chapter })
            {
                var data = new ShellShareData { Guid = shown.RowKey, Kind = "OpenSelviMex", Data = shown, Option = "//MainTab/SelviMex" };
                await shell.GoToAsync("SelviMexViewrManager", true, new ShellNavigationQueryParameters { { "CurrentShellShareData", data } });
                var page = await Until(() => (shell.CurrentPage.BindingContext as SelviMexContentViewModel)?.CurrentSelviMexDataEntity == shown ? (SelviMexContentManager)shell.CurrentPage : null);
                var vm = (SelviMexContentViewModel)page.BindingContext;
                await Until(() => vm.SelviMexContentItems.Count > 0 && !vm.IsBusy ? "" : null);
                await Tap(page, "ChangeEditorMode");
                await Until(() => vm.ExecuteCommandBCommand.IsRunning ? null : "");
                modes.Add(vm.IsEditorMode);
            }
        });
        if (member != null)
            await ObroLixServiceManager.Instance.DeleteTableDataAsync(member);

        Assert.Equal([false, false], modes);
    }

    /// <summary>
    /// Blocks of a timeline story stored without an update time: a collection block updated (and its title updated
    /// after it) still takes what follows the time, its audio mark (the time's parse threw out of the update, on the UI
    /// thread), as did a YouTube block refreshed after its load; an image list moved on from its last image wraps to the
    /// first (its position ran past the list).
    /// </summary>
    [Fact]
    public void ATimelineCollectionWithoutItsUpdateTime_StillLoads_AndAnImageListMovedOnFromItsLastImage_WrapsToTheFirst()
    {
        var data = new DataItem { Guid = NewGuid(), Name = "CollectionSection" };
        data.SetString("Document.EditingMode", "TimeLine");
        data.SetString("Collection.Text", "moments");
        data.SetString("Speech.HasSpeechData", "True");
        var collection = new SelviMexContentViewItemViewModel("default", "CollectionSection", null, data, null, "View", ObroLixServiceManager.SelviMexDataContainer);
        var youtubeData = new DataItem { Guid = NewGuid(), Name = "BlockSection" };
        youtubeData.SetString("Document.EditingMode", "TimeLine");
        youtubeData.SetString("Document.ParentEditingMode", "TimeLine");
        var youtube = new SelviMexContentViewItemViewModel("default", "BlockSection", "YoutubeVideo", youtubeData, null, "View", ObroLixServiceManager.SelviMexDataContainer);
        var images = new SelviMexContentViewItemViewModel("default", "BlockSection", "ImageList", new DataItem { Guid = NewGuid(), Name = "BlockSection" }, null, "View", ObroLixServiceManager.SelviMexDataContainer)
        {
            ImageListViewDetails = [new SImageDetailsViewItem(), new SImageDetailsViewItem(), new SImageDetailsViewItem()],
        };
        bool audio = false, titleAudio = false;
        var (stderr, errors) = (Console.Error, new StringWriter());
        Console.SetError(TextWriter.Synchronized(errors));
        bool Thrown() => errors.ToString().Contains("unhandled on the UI thread");
        try
        {
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                collection.UpdateContent(data, collection.Blobcontainer);
                await Until(() => collection.HasAudio || Thrown() ? "" : null);
                audio = collection.HasAudio;
                collection.HasAudio = false;
                await collection.UpdateItem("CollectionSection");
                await Until(() => collection.HasAudio || Thrown() ? "" : null);
                titleAudio = collection.HasAudio;
                // Shown (its Loaded event), then refreshed as the edit bar does once the block is saved.
                await youtube.LoadedCommand.ExecuteAsync(null);
                await Until(() => youtube.IsTimeLineDocument || Thrown() ? "" : null);
                await youtube.UpdateItem(youtube.Kind);
                await Task.Yield();

                images.ImageListPosition = 2;
                images.ImageListSwipeCommand.Execute("Right");
                await Until(() => images.ImageListPosition != 2 || Thrown() ? "" : null);
            });
        }
        finally { Console.SetError(stderr); }

        Assert.DoesNotContain("unhandled on the UI thread", errors.ToString());
        Assert.True(collection.IsTimeLineDocument);
        Assert.True(audio);
        Assert.True(titleAudio);
        Assert.True(youtube.IsTimeLineDocument);
        Assert.Equal(0, images.ImageListPosition);
        Assert.Same(images.ImageListViewDetails[0], images.SelectedSImageDetailsViewItem);
    }

    /// <summary>
    /// An image block whose picked file cannot be read as an image (so neither of its blobs is uploaded): 다음 in its editor
    /// stores no image in the block (the upload's failure was dropped and the block took the blob names as uploaded).
    /// </summary>
    [Fact]
    public async Task AnImageBlockWhoseImageFailsToUpload_StoresNoImage()
    {
        var image = Path.Combine(Path.GetTempPath(), NewGuid() + ".jpg");
        File.WriteAllText(image, "not a picture");
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        int? stored = null;
        await WithNewStory(host, async (shell, tab, card) =>
        {
            var page = await Open(shell, card, editing: true);
            var vm = (SelviMexContentViewModel)page.BindingContext;
            await Tap(page, "AddImageMDXItem");
            var block = await Block(page, "ImageList");
            var editor = await EditBlock<SELVIMEXImageBlockEditorView>(shell, page, block);
            await Tap(editor, "AddImage");
            await host.Dialogs.Answer(image);
            await Until(() => ((SelviMexContentEditorViewModel)editor.BindingContext).CurrentImageCollectionEditor.ImageItems.FirstOrDefault());
            await Tap(shell.Navigation.ModalStack.Last(), "GoNext");
            await Until(() => vm.IsContentEditViewEnable ? "" : null);
            await Until(() => vm.IsContentEditViewEnable || block.IsUpdating ? null : "");
            stored = block.Data.Items.Count;
        });
        File.Delete(image);

        Assert.Equal(0, stored);
    }

    /// <summary>
    /// A photo whose EXIF original time (a local time) is 10:30, picked for a feed post on a phone in Seoul (UTC+9): the
    /// image editor's 다음 fills in its date at 10:30 (the time was taken as UTC and shown at 19:30).
    /// </summary>
    [Fact]
    public void APhotosExifTime_PickedForAPostOnAPhoneInSeoul_FillsInItsDateAsTaken()
    {
        var image = Path.Combine(Path.GetTempPath(), NewGuid() + ".jpg");
        using (var bitmap = new SKBitmap(8, 8))
        {
            var jpeg = bitmap.Encode(SKEncodedImageFormat.Jpeg, 90).ToArray();
            // An EXIF segment (a big-endian TIFF) whose one sub-IFD entry is the original time.
            var exif = Convert.FromHexString("FFE10048457869660000" + "4D4D002A00000008" + "000187690004000000010000001A00000000"
                + "000190030002000000140000002C00000000" + Convert.ToHexString("2024:05:01 10:30:00\0"u8));
            File.WriteAllBytes(image, [.. jpeg[..2], .. exif, .. jpeg[2..]]);
        }
        var host = new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N")));
        var (signedIn, zone) = (GlobalParameters.Instance.UserEntity, Environment.GetEnvironmentVariable("TZ"));
        string shown = null;
        try
        {
            Environment.SetEnvironmentVariable("TZ", "Asia/Seoul");
            TimeZoneInfo.ClearCachedData();
            Run(host, async shell =>
            {
                await OpenTabSignedIn<ObroLixSocialFeedManagerViewModel>(shell, new PELTAVIAPlatformUserSignInItemEntity(NewGuid(), "PELTAVIAPlatformUser") { UserName = "photographer" }, "//MainTab/ObroLixFeed");
                await Tap(AppChattingTests.Shown(shell), "PostPublicSocialFeed");
                var editor = await Popup<SelviMexObjetSocialContentEditorPopup>(shell);
                var vm = (SelviMexContentEditorViewModel)editor.BindingContext;
                await Tap(editor, "AddSocialImageData");
                await Tap(await Popup<ImageKindSelectorPopup>(shell), "SelectAlbumn");
                await host.Dialogs.Answer(image);
                var photo = await Until(() => vm.PELTAVIASocialFeedDataItemVisibleItemList.SingleOrDefault());
                photo.Command.Execute(photo.CommandParam);
                await Tap(new CommonImageEditView { BindingContext = vm }, "NextImageEditor");
                shown = await Until(() => vm.ImageDateText);
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
            GlobalParameters.Instance.UserEntity = signedIn;
            File.Delete(image);
        }

        Assert.Equal("2024.05.01. 10:30", shown);
    }

    /// <summary>A book's three feed posts, stored oldest first, are listed newest first (the third went between the others).</summary>
    [Fact]
    public void FeedPostsStoredOldestFirst_AreListedNewestFirst()
    {
        var book = new DataItem { Guid = NewGuid(), Name = "TitleSection" };
        book.SetString("Title.Text", "feed");
        book.SetString("Document.EditingMode", "Social");
        var view = new DataItem { Guid = book.Guid, Name = "ViewSection" };
        book.Items.Add(view);
        var start = DateTimeOffset.UtcNow.AddHours(-1);
        for (int i = 0; i < 3; i++)
        {
            var post = new DataItem { Guid = NewGuid(), Name = "BlockSection" };
            post.SetString("Block.BlockKind", "SocialFeedData");
            post.SetString("Data.UpdateTimestamp", start.AddMinutes(i).ToString("O"));
            view.Items.Add(post);
        }
        var vm = new SelviMexContentViewModel(new SelviMexDataEntity { RowKey = NewGuid(), PartitionKey = NewGuid(), Data = JSONDataController.GetJSONStringFromData(book) });
        string[] listed = null;
        Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N"))), async shell =>
        {
            await vm.ExecuteCommandB("NavigatedTo");
            listed = vm.SelviMexContentItems.Where(i => i.Kind == "SocialFeedData").Select(i => i.Data.Guid).ToArray();
        });

        Assert.Equal(view.Items.Select(p => p.Guid).Reverse(), listed);
    }

    /// <summary>
    /// A collection three levels down, opened from the table of contents, is left by 이전 a level at a time, each with the
    /// collection on the way selected (the middle level looked for the opened collection instead, selecting nothing).
    /// </summary>
    [Fact]
    public void ACollectionThreeLevelsDownOpenedFromTheTableOfContents_IsLeftByBack_WithTheCollectionOnTheWaySelected()
    {
        var book = new DataItem { Guid = NewGuid(), Name = "TitleSection" };
        book.SetString("Title.Text", "nested");
        var parent = new DataItem { Guid = book.Guid, Name = "ViewSection" };
        book.Items.Add(parent);
        var path = new List<string>();
        for (int i = 0; i < 3; i++)
        {
            var collection = new DataItem { Guid = NewGuid(), Name = "CollectionSection" };
            collection.SetString("Collection.Text", "level " + i);
            parent.Items.Add(collection);
            path.Add(collection.Guid);
            parent = collection;
        }
        var vm = new SelviMexContentViewModel(new SelviMexDataEntity { RowKey = NewGuid(), PartitionKey = NewGuid(), Data = JSONDataController.GetJSONStringFromData(book) });
        var selected = new List<string>();
        Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N"))), async shell =>
        {
            await vm.ExecuteCommandB("NavigatedTo");
            await vm.SelviMexTOCTreeView_ItemTappedAtionAsync(new SelviMexContentViewModel.TableofContentItem("Collection") { Guid = path[2] });
            for (int i = 0; i < 2; i++)
            {
                await vm.ExecuteCommandB("GoBackward");
                selected.Add(vm.SelviMexContentItems.FirstOrDefault(e => e.IsItemSelected)?.Data.Guid);
            }
        });

        Assert.Equal(new[] { path[2], path[1] }, selected);
    }

    /// <summary>A header text block updated for a listed locale takes its padding, alignment and colour from its data (only the default locale did).</summary>
    [Fact]
    public void AHeaderTextBlockUpdatedForAListedLocale_TakesItsFormatFromItsData()
    {
        var data = new DataItem { Guid = NewGuid(), Name = "BlockSection" };
        data.SetString("Block.Text.en-US", "a heading");
        data.SetString("Block.Format.Padding", "12");
        data.SetString("Block.Text.Format.Align", "Center");
        data.SetString("Block.Text.Format.Color", "#FF0000");
        var header = new SelviMexContentViewItemViewModel("en-US", "BlockSection", "HeaderText", data, null, "View", ObroLixServiceManager.SelviMexDataContainer);
        Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N"))), shell => header.UpdateItem("HeaderText"));

        Assert.Equal(("a heading", new Thickness(12), TextAlignment.Center, Colors.Red), (header.Text, header.TextBlockPadding, header.TextBlockAlignment, header.TextBlockTextColor));
    }

    /// <summary>A regular book opened in the story page after a chapter book is no chapter book (the chapter flag stayed set).</summary>
    [Fact]
    public void ARegularBookOpenedAfterAChapterBook_IsNoChapterBook()
    {
        var vm = new SelviMexContentViewModel();
        var chapter = new List<bool>();
        Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N"))), async shell =>
        {
            var page = new SelviMexContentManager(vm);
            foreach (var type in new[] { "ChapterBook", null })
            {
                var book = new SelviMexDataEntity { RowKey = NewGuid(), PartitionKey = NewGuid(), BookType = type };
                page.ApplyQueryAttributes(new Dictionary<string, object> { ["CurrentShellShareData"] = new ShellShareData { Guid = book.RowKey, Kind = "OpenSelviMex", Data = book } });
                await Until(() => vm.CurrentSelviMexDataEntity == book ? "" : null);
                chapter.Add(vm.IsChapterBook);
            }
        });

        Assert.Equal([true, false], chapter);
    }

    /// <summary>A short story's block stored five minutes ago shows so on a phone in Seoul (UTC+9): its local time was taken as UTC.</summary>
    [Fact]
    public void AShortStorysBlockStoredFiveMinutesAgo_ShowsSoInSeoul()
    {
        var data = new DataItem { Guid = NewGuid(), Name = "BlockSection" };
        data.SetString("Document.EditingMode", "ShortStory");
        data.SetString("Document.ParentEditingMode", "ShortStory");
        data.SetString("Data.UpdateTimestamp", DateTimeOffset.UtcNow.AddMinutes(-5).ToString("O"));
        var block = new SelviMexContentViewItemViewModel("default", "BlockSection", "Text", data, null, "View", ObroLixServiceManager.SelviMexDataContainer);
        var (zone, shown) = (Environment.GetEnvironmentVariable("TZ"), (string)null);
        try
        {
            Environment.SetEnvironmentVariable("TZ", "Asia/Seoul");
            TimeZoneInfo.ClearCachedData();
            Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-content-" + Guid.NewGuid().ToString("N"))), async shell =>
            {
                await block.LoadedCommand.ExecuteAsync(null);
                shown = await Until(() => block.TimeStamp != "0000-00-00 00:00:00" ? block.TimeStamp : null);
            });
        }
        finally
        {
            Environment.SetEnvironmentVariable("TZ", zone);
            TimeZoneInfo.ClearCachedData();
        }

        Assert.Equal("5 분전", shown);
    }
}
