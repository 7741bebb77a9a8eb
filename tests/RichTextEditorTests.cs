using RensaTix.Host.Platform;
using Syncfusion.Maui.RichTextEditor;
using Xunit;

namespace RensaTix.Tests;

public class RichTextEditorTests
{
    [Fact]
    public void History_UndoesAndRedoesFormatSteps_BatchesTyping_AndHyperlinksAreValidated()
    {
        using var history = new BatchedUndoRedoManager();
        history.RecordAction(new EditorAction(ActionType.FormatChange, "<p>a b</p>", "<p><b>a</b> b</p>", 0, 1, "bold"));
        history.RecordAction(new EditorAction(ActionType.TextInsert, "<p><b>a</b> b</p>", "<p><b>a</b> bc</p>", 3, 4, null));
        history.RecordAction(new EditorAction(ActionType.TextInsert, "<p><b>a</b> bc</p>", "<p><b>a</b> bcd</p>", 4, 5, null));

        // The two keystrokes are one step: undo goes back over both at once.
        var typing = history.Undo();
        Assert.Equal(ActionType.TextInsert, typing.PrimaryActionType);
        Assert.Equal(2, typing.ActionCount);
        Assert.Equal("<p><b>a</b> b</p>", typing.CreateBatchAction().BeforeContent);

        var bold = history.Undo();
        Assert.Equal("<p>a b</p>", bold.CreateBatchAction().BeforeContent);
        Assert.False(history.CanUndo);
        Assert.Null(history.Undo());

        Assert.Equal("<p><b>a</b> b</p>", history.Redo().CreateBatchAction().AfterContent);
        Assert.True(history.CanRedo);

        // A new action after an undo drops what could have been redone.
        history.RecordAction(new EditorAction(ActionType.FormatChange, "<p><b>a</b> b</p>", "<p><b>a</b> <i>b</i></p>", 2, 3, "italic"));
        Assert.False(history.CanRedo);
        Assert.Equal("italic", history.Undo().Data);

        Assert.True(HyperlinkManager.ValidateUrl("https://example.com/path?q=1"));
        Assert.True(HyperlinkManager.ValidateUrl("www.example.com"));
        Assert.True(HyperlinkManager.ValidateUrl("mailto:someone@example.com"));
        Assert.False(HyperlinkManager.ValidateUrl("javascript:alert(1)"));
        Assert.False(HyperlinkManager.ValidateUrl("two words"));
        Assert.False(HyperlinkManager.ValidateUrl("   "));
        Assert.False(HyperlinkManager.ValidateUrl("http://"));
    }

    [Fact]
    public void FontFamilies_TakesAnyListOfFonts()
    {
        // The editor is made on a UI thread, as on the phone (its toolbar's bindings need a dispatcher).
        Microsoft.Maui.Dispatching.DispatcherProvider.SetCurrent(new RensaTix.Host.Platform.HostDispatcher());
        var editor = new SfRichTextEditor();
        var bound = new System.Collections.ObjectModel.ObservableCollection<RichTextEditorFontStyle> { new("Georgia", "") };
        editor.FontFamilies = bound;
        Assert.Same(bound, editor.FontFamilies);

        var list = new List<RichTextEditorFontStyle> { new("Verdana", ""), new("Tahoma", "") };
        editor.FontFamilies = list;
        Assert.Same(list, editor.FontFamilies);
    }

    // On a page of the app, the editor's web view answers scripts as its page does; the caller edits a link by its text
    // and old address: the page is asked to replace the old address with the new one.
    [Fact]
    public void EditHyperlink_AsksThePageToReplaceTheOldUrlWithTheNew()
    {
        AppHost.Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-rte-" + Guid.NewGuid().ToString("N"))), async shell =>
        {
            var (editor, page) = await ShowOnAPage(shell);
            editor.EditHyperlink("Docs", "https://old.example", "https://new.example");
            var script = await AppHost.Until(() => page.Ran("replaceHyperlinkByTextOrUrl"));
            Assert.Contains(@"replaceHyperlinkByTextOrUrl(\'Docs\', \'https://old.example\',\'https://new.example\')", script);
        });
    }

    /// <summary>An editor shown on a page of the app, its web view answered by the page's stand-in, once the page has loaded.</summary>
    static async Task<(SfRichTextEditor, EditorPage)> ShowOnAPage(Shell shell)
    {
        var editor = new SfRichTextEditor();
        var page = new EditorPage();
        editor.GetVisualTreeDescendants().OfType<WebView>().Single().Handler = page;
        await shell.Navigation.PushModalAsync(new ContentPage { Content = editor });
        await AppHost.Until(() => page.Ran("changeQuotationAndCodeBlockStyleTheme"));
        return (editor, page);
    }

    /// <summary>The editor page's stand-in as the web view's platform side: keeps each script it is given and answers true
    /// (getPlainText: the page's PlainText, as a JSON string).</summary>
    sealed class EditorPage : IViewHandler
    {
        readonly List<string> scripts = new();
        public string PlainText = "true";
        public string Ran(string name) { lock (scripts) return scripts.FirstOrDefault(s => s.Contains(name)); }
        public void Invoke(string command, object args = null)
        {
            if (args is EvaluateJavaScriptAsyncRequest request) { lock (scripts) scripts.Add(request.Script); request.SetResult(request.Script.Contains("getPlainText") ? "\"" + PlainText + "\"" : "true"); }
        }
        public bool HasContainer { get; set; }
        public object ContainerView => null;
        public object PlatformView => null;
        public IView VirtualView { get; private set; }
        IElement IElementHandler.VirtualView => VirtualView;
        public IMauiContext MauiContext => null;
        public Size GetDesiredSize(double widthConstraint, double heightConstraint) => Size.Zero;
        public void PlatformArrange(Rect frame) { }
        public void SetMauiContext(IMauiContext mauiContext) { }
        public void SetVirtualView(IElement view) => VirtualView = (IView)view;
        public void UpdateValue(string property) { }
        public void DisconnectHandler() { }
    }

    // The user types, then deletes all the content: the page reports each change, and Text and TextChanged follow it,
    // to empty at the end.
    [Fact]
    public void DeletingAllContent_EmptiesTextAndRaisesTextChanged()
    {
        AppHost.Run(new HostPlatform(Path.Combine(Path.GetTempPath(), "rensatix-rte-" + Guid.NewGuid().ToString("N"))), async shell =>
        {
            var (editor, page) = await ShowOnAPage(shell);
            var changes = new List<string>();
            editor.TextChanged += (s, e) => changes.Add(e.NewText);
            // The bridge takes the page's messages as the platform hands them over.
            var bridge = ((RichTextEditorManager)typeof(SfRichTextEditor).GetField("_manager", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.GetValue(editor)!).JavaScriptBridge;
            void PageChanged(string plainText)
            {
                page.PlainText = plainText;
                typeof(JavaScriptBridge).GetMethod("ProcessMessage", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)!.Invoke(bridge, ["{\"type\":\"contentChanged\"}"]);
            }

            PageChanged("Hello");
            await AppHost.Until(() => changes.Count == 1 ? "" : null);
            PageChanged("");
            await AppHost.Until(() => changes.Count == 2 ? "" : null);
            Assert.Equal(["Hello", ""], changes);
            Assert.Equal("", editor.Text);
        });
    }
}
