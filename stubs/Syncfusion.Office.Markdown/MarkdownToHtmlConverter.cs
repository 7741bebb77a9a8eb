// Stands for the vendor's markdown-to-HTML converter used by SfMarkdownViewer; Markdig does the conversion.
using Markdig;

namespace Syncfusion.Office.Markdown
{
    /// <summary>Converts markdown text (CommonMark with tables, task lists, emphasis extras, auto links and footnotes) to HTML.</summary>
    public partial class MarkdownToHtmlConverter
    {
        // Fenced code stays <pre><code class="language-x">, which the viewer looks for to find mermaid diagrams.
        static readonly MarkdownPipeline Pipeline = new MarkdownPipelineBuilder()
            .UsePipeTables()
            .UseGridTables()
            .UseEmphasisExtras()
            .UseTaskLists()
            .UseAutoLinks()
            .UseListExtras()
            .UseFootnotes()
            .Build();

        public string ToHtml(string markdown)
        {
            return Markdig.Markdown.ToHtml(markdown ?? string.Empty, Pipeline);
        }
    }
}
