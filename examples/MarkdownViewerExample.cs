using Syncfusion.Maui.MarkdownViewer;

// Part 012: an SfMarkdownViewer shows a markdown text; prints the HTML it renders and the plain text GetText returns.
static class MarkdownViewerExample
{
    public static void Run()
    {
        const string markdown = """
            # Objet 42

            A **rare** object from the *north* shelf, see [the catalogue](https://catalogue.example/42).

            | Field | Value |
            |-------|-------|
            | Shelf | N-3   |

            - [x] indexed
            - [ ] photographed

            ```mermaid
            graph TD; A-->B;
            ```
            """;
        var viewer = new SfMarkdownViewer { Source = markdown };
        Console.WriteLine("Markdown:\n" + viewer.GetMarkdownText());
        Console.WriteLine("\nHTML:\n" + viewer.GetHtmlText());
        Console.WriteLine("\nGetText:\n" + viewer.GetText());
    }
}
