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
        Assert.Contains("<div class=\"mermaid\">A--&gt;B</div>", html);
        Assert.Equal("Objet\n\nA rare link.\n\nA-->B", viewer.GetText().ReplaceLineEndings("\n"));
    }
}
