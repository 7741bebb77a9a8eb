/*
 * Checks what the markdown viewer makes of each Source: the HTML it renders and the plain text
 * GetText returns, with markup, link targets and fences removed. One viewer is reused, and each
 * new Source replaces the last. The second test sets a URL whose fetch fails, then shows that the
 * view empties and that a later Source, or null, still applies. Html reads the page from the
 * viewer's single WebView.
 */
using Syncfusion.Maui.MarkdownViewer;
using Xunit;

namespace RensaTix.Tests;

public class MarkdownViewerTests
{
    [Fact]
    public void Source_RendersHtmlWithMermaidDivsAndPlainText()
    {
        var viewer = new SfMarkdownViewer { Source = "# Objet\n\nA **rare** [link](https://x.example).\n\n```mermaid\nA-->B\n```\n" };

        var html = viewer.GetHtmlText();
        Assert.Contains("<h1>Objet</h1>", html);
        Assert.Contains("<strong>rare</strong>", html);
        // The mermaid fence becomes a div whose text is HTML-escaped, so "-->" reads "--&gt;".
        Assert.Contains("<div class=\"mermaid\">A--&gt;B</div>", html);
        Assert.Equal("Objet\n\nA rare link.\n\nA-->B", viewer.GetText().ReplaceLineEndings("\n"));

        viewer.Source = "## **Carrots**\n> Sow *thinly*.\n- `Nantes` [seed](https://x.example)\n1. Cover _lightly_.";
        Assert.Equal("Carrots\n\nSow thinly.\nNantes seed\nCover lightly.", viewer.GetText().ReplaceLineEndings("\n"));

        viewer.Source = "## studio_b_mic\n> Log to studio_b_mic, _thank-you_.\n- file_name_v2 __now__";
        // Underscores inside words stay; only the _..._ and __...__ pairs around whole words are
        // dropped.
        Assert.Equal("studio_b_mic\n\nLog to studio_b_mic, thank-you.\nfile_name_v2 now", viewer.GetText().ReplaceLineEndings("\n"));

        viewer.Source = "Run:\n~~~\nset_seat *12A* <b>\n~~~";
        // Text inside a tilde fence is kept as written, asterisks and tag included.
        Assert.Equal("Run:\nset_seat *12A* <b>", viewer.GetText().ReplaceLineEndings("\n"));

        // A rule for a selector the viewer already styles keeps a declaration whose value holds a colon.
        viewer.Settings = new MarkdownStyleSettings { CssStyleRules = "body { background: url(https://x.example/bg.png) }" };
        Assert.Contains("background: url(https://x.example/bg.png)", Html(viewer));
    }

    [Fact]
    public void Source_TakesTheNextValueAfterAnUnreachableUrl_AndNullEmptiesTheView()
    {
        var viewer = new SfMarkdownViewer { Source = "# Tickets\n\n```mermaid\nA-->B\n```\n" };

        // Nothing listens on this address: the fetch fails, the view empties (no diagram script left) and the next Source is taken.
        viewer.Source = "http://127.0.0.1:1/notes.md";
        Assert.DoesNotContain("Tickets", Html(viewer));
        Assert.DoesNotContain("mermaid.min.js", Html(viewer));
        viewer.Source = "# Doors";
        Assert.Equal("# Doors", viewer.Source);
        Assert.Contains("<h1>Doors</h1>", Html(viewer));

        viewer.Source = null;
        Assert.DoesNotContain("Doors", Html(viewer));
    }

    private static string Html(SfMarkdownViewer viewer) => (viewer.Children.OfType<WebView>().Single().Source as HtmlWebViewSource)?.Html ?? "";
}
