/*
 * Sends alignment and indent commands to the editor page as scripts through the bridge and counts
 * a reply of true as success. After a successful command it asks the page for the paragraph status
 * and raises ParagraphFormatChanged with it. The page reports that status as
 * "alignment:indentLevel" text, which is parsed into a ParagraphFormattingStatus. Once disposed,
 * commands return false without reaching the page.
 */
using System;
using System.Threading.Tasks;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Aligns and indents the paragraphs at the selection of the editor page.
    /// </summary>
    internal class ParagraphManager : IDisposable
    {
        private readonly JavaScriptBridge _javaScriptBridge;
        private bool _disposed;

        /// <summary>
        /// Occurs after a paragraph command, with the paragraph formatting it left.
        /// </summary>
        internal event EventHandler<ParagraphFormattingStatus>? ParagraphFormatChanged;

        internal ParagraphManager(JavaScriptBridge javaScriptBridge)
        {
            _javaScriptBridge = javaScriptBridge ?? throw new ArgumentNullException(nameof(javaScriptBridge));
        }

        internal Task<bool> AlignLeftAsync() => RunAsync("window.RichTextEditorParagraph.setAlignment('left')");

        internal Task<bool> AlignCenterAsync() => RunAsync("window.RichTextEditorParagraph.setAlignment('center')");

        internal Task<bool> AlignRightAsync() => RunAsync("window.RichTextEditorParagraph.setAlignment('right')");

        internal Task<bool> AlignJustifyAsync() => RunAsync("window.RichTextEditorParagraph.setAlignment('justify')");

        internal Task<bool> IncreaseIndentAsync() => RunAsync("window.RichTextEditorParagraph.indent()");

        internal Task<bool> DecreaseIndentAsync() => RunAsync("window.RichTextEditorParagraph.outdent()");

        /// <summary>
        /// Gets the paragraph formatting at the selection.
        /// </summary>
        internal async Task<ParagraphFormattingStatus> GetParagraphStatusAsync()
        {
            string? result = await _javaScriptBridge.ExecuteScriptAsync("window.RichTextEditorParagraph.getParagraphStatus()");
            return ParseParagraphStatus(result);
        }

        private async Task<bool> RunAsync(string script)
        {
            if (_disposed)
            {
                return false;
            }

            string? result = await _javaScriptBridge.ExecuteScriptAsync(script);
            // Only a reply that reads as true after trimming counts as success, so " true "
            // succeeds while null, blank, "false" or any other text fails.
            bool success = !string.IsNullOrWhiteSpace(result) && bool.TryParse(result.Trim(), out bool value) && value;
            if (success)
            {
                // The status is fetched only after the command has run, so the event carries the
                // formatting the command left behind; this costs a second script call for each
                // successful command.
                ParagraphFormatChanged?.Invoke(this, await GetParagraphStatusAsync());
            }

            return success;
        }

        /// <summary>
        /// Parses "alignment:indentLevel" as the page reports it.
        /// </summary>
        private static ParagraphFormattingStatus ParseParagraphStatus(string? result)
        {
            // A blank or missing reply gives the default status: Left alignment, because it is the
            // enum's first value, and indent level 0.
            var status = new ParagraphFormattingStatus();
            if (string.IsNullOrWhiteSpace(result))
            {
                return status;
            }

            // The outer quotes are trimmed because the reply may come back as a quoted string; for
            // example "\"center:2\"" splits into "center" and "2", which gives Center and indent
            // 2.
            string[] parts = result.Trim().Trim('"').Split(':');
            // The name is matched without regard to case, and any name not listed, including
            // "left", falls back to Left.
            status.Alignment = parts[0].ToLowerInvariant() switch
            {
                "center" => SfTextAlignment.Center,
                "right" => SfTextAlignment.Right,
                "justify" => SfTextAlignment.Justify,
                _ => SfTextAlignment.Left,
            };
            if (parts.Length > 1 && int.TryParse(parts[1], out int indent))
            {
                // A negative indent is clamped to 0, and a missing or non-numeric second part
                // leaves the indent at 0.
                status.IndentLevel = Math.Max(0, indent);
            }

            return status;
        }

        public void Dispose()
        {
            ParagraphFormatChanged = null;
            _disposed = true;
        }
    }
}
