using System.Text.Encodings.Web;
using System.Text.Json;
using Syncfusion.Maui.RichTextEditor;

// Part 004: the editor's parts that run without a web view. Formatting actions, as the editor
// page reports them, go into the batched undo history and are undone and redone; then hyperlink
// addresses are validated and a link reported by the page is read through the hyperlink manager.
static class RichTextEditorExample
{
    public static void Run()
    {
        using var history = new BatchedUndoRedoManager();
        history.StateChanged += (s, e) => Console.WriteLine($"  state: CanUndo={history.CanUndo} CanRedo={history.CanRedo}");

        var steps = new[]
        {
            (ActionType.FormatChange, "<p>Hello world</p>", "<p><b>Hello</b> world</p>", "bold"),
            (ActionType.FormatChange, "<p><b>Hello</b> world</p>", "<p><b>Hello</b> <i>world</i></p>", "italic"),
            (ActionType.FormatChange, "<p><b>Hello</b> <i>world</i></p>", "<h1><b>Hello</b> <i>world</i></h1>", "heading1"),
        };
        foreach (var (type, before, after, data) in steps)
        {
            Console.WriteLine($"Record {type} ({data}): {before} -> {after}");
            history.RecordAction(new EditorAction(type, before, after, 0, 11, data));
        }

        // Typing arrives keystroke by keystroke and is batched into one undo step.
        string text = "<h1><b>Hello</b> <i>world</i></h1>";
        for (int i = 1; i <= 3; i++)
        {
            string typed = text.Replace("</h1>", new string('!', i) + "</h1>");
            history.RecordAction(new EditorAction(ActionType.TextInsert, text.Replace("</h1>", new string('!', i - 1) + "</h1>"), typed, 10 + i, 11 + i, null));
        }

        Console.WriteLine("Recorded 3 keystrokes (batched into one step)");

        for (int i = 0; i < 3; i++)
        {
            var batch = history.Undo();
            var action = batch.CreateBatchAction();
            Console.WriteLine($"Undo {batch.PrimaryActionType} ({batch.ActionCount} action(s), {action.Data ?? "typing"}): content back to {action.BeforeContent}");
        }

        for (int i = 0; i < 2; i++)
        {
            var batch = history.Redo();
            Console.WriteLine($"Redo {batch.PrimaryActionType} ({batch.Data}): content now {batch.CreateBatchAction().AfterContent}");
        }

        Console.WriteLine();
        foreach (var url in new[] { "https://example.com/page?id=1", "www.example.org", "mailto:team@example.com", "javascript:alert(1)", "not a url", "ftp://", "example" })
        {
            Console.WriteLine($"ValidateUrl({url}) = {HyperlinkManager.ValidateUrl(url)}");
        }

        // The page reports the link at the cursor as JSON text inside a JSON string, the form
        // script results come back in; the manager reads it and raises its format change.
        using var hyperlinks = new HyperlinkManager(new JavaScriptBridge());
        hyperlinks.HyperlinkFormatChanged += (s, e) =>
            Console.WriteLine($"HyperlinkFormatChanged: IsHyperlink={e.NewFormat.IsHyperlink} Url={e.NewFormat.HyperlinkInfo?.Url} Text={e.NewFormat.HyperlinkInfo?.Text} Title={e.NewFormat.HyperlinkInfo?.Title}");
        hyperlinks.OnHyperlinkFormatChanged(AsPageSends(new { url = "https://example.com/a?x=1&amp;y=2", text = "Example", title = "Docs" }));
        hyperlinks.OnHyperlinkFormatChanged(AsPageSends("null"));
    }

    // The "data" of a hyperlinkFormatChanged message as the page writes it: JSON.stringify of the link's JSON text.
    static string AsPageSends(object link)
    {
        var options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
        string json = link as string ?? JsonSerializer.Serialize(link, options);
        return JsonSerializer.Serialize(JsonSerializer.Serialize(json, options), options);
    }
}
