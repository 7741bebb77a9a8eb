using System;
using System.Threading.Tasks;

namespace Syncfusion.Maui.RichTextEditor;

/// <summary>
/// Manages heading formatting operations for the RichTextEditor.
/// Handles H1, H2, H3, H4, paragraph, quotation and code block formatting.
/// </summary>
internal class HeadingManager : IDisposable
{
    #region Fields

    private readonly JavaScriptBridge? _javaScriptBridge;
    private bool _disposed;

    #endregion

    #region Events

    /// <summary>
    /// Event raised when block formatting changes occur.
    /// </summary>
    internal event EventHandler<BlockFormattingStatus>? BlockFormatChanged;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the HeadingManager class.
    /// </summary>
    /// <param name="javaScriptBridge">The JavaScript bridge for content synchronization.</param>
    internal HeadingManager(JavaScriptBridge? javaScriptBridge)
    {
        // The parameter is declared nullable but null is rejected here, so every later use of the
        // bridge relies on this check.
        _javaScriptBridge = javaScriptBridge ?? throw new ArgumentNullException(nameof(javaScriptBridge));
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Applies heading formatting to the specified level (1-4).
    /// </summary>
    /// <param name="level">Heading level (1, 2, 3, or 4).</param>
    internal async Task FormatHeadingAsync(int level)
    {
        // Once disposed, every formatting call is silently ignored rather than throwing, so
        // callers need no disposal checks.
        if (_disposed)
            return;

        // Validate heading level
        level = Math.Max(1, Math.Min(4, level));

        // Execute JavaScript to format heading
        await _javaScriptBridge!.ExecuteScriptAsync($"formatHeading({level})");

        // Trigger format change notification
        await TriggerFormatChangeNotificationAsync();
    }

    /// <summary>
    /// Formats the current block as a normal paragraph.
    /// </summary>
    internal async Task FormatParagraphAsync()
    {
        if (_disposed)
            return;

        // Execute JavaScript to format as paragraph
        await _javaScriptBridge!.ExecuteScriptAsync("formatParagraph()");

        // Trigger format change notification
        await TriggerFormatChangeNotificationAsync();
    }

    /// <summary>
    /// Formats the current block as a quotation.
    /// </summary>
    internal async Task FormatQuotationAsync()
    {
        if (_disposed)
            return;

        // Execute JavaScript to format as quotation
        await _javaScriptBridge!.ExecuteScriptAsync("formatQuotation()");

        // Trigger format change notification
        await TriggerFormatChangeNotificationAsync();
    }

    /// <summary>
    /// Formats the current block as a code block.
    /// </summary>
    internal async Task FormatCodeBlockAsync()
    {
        if (_disposed)
            return;

        // Execute JavaScript to format as code block
        await _javaScriptBridge!.ExecuteScriptAsync("formatCodeBlock()");

        // Trigger format change notification
        await TriggerFormatChangeNotificationAsync();
    }

    /// <summary>
    /// Gets the current block formatting status.
    /// </summary>
    internal async Task<BlockFormattingStatus> GetCurrentBlockFormatAsync()
    {
        if (_disposed)
            return new BlockFormattingStatus();

        // The script is expected to return a colon-separated string; an empty or short reply
        // yields a default status rather than an error.
        var result = await _javaScriptBridge!.ExecuteScriptAsync("getCurrentBlockFormat()");
        return ParseBlockFormattingStatus(result);
    }

    /// <summary>
    /// Notifies that block formatting has changed.
    /// </summary>
    /// <param name="status">The new block formatting status.</param>
    internal void OnBlockFormatChanged(BlockFormattingStatus status)
    {
        BlockFormatChanged?.Invoke(this, status);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Parses the result from JavaScript getCurrentBlockFormat() function.
    /// Expected format: "blockType:headingLevel:isQuotation:isCodeBlock:hasMixed"
    /// </summary>
    /// <param name="result">The result from JavaScript.</param>
    /// <returns>Parsed block formatting status.</returns>
    private static BlockFormattingStatus ParseBlockFormattingStatus(string result)
    {
        // Any input that cannot be parsed returns this default instance, never null.
        var status = new BlockFormattingStatus();

        if (string.IsNullOrWhiteSpace(result))
            return status;

        // Parse the colon-separated result
        var parts = result.Split(':');

        // Fewer than five fields leaves every property at its default; extra fields are ignored.
        if (parts.Length >= 5)
        {
            status.BlockType = parts[0];
            // A level outside 0..4 is clamped, so "7" becomes 4 and "-2" becomes 0; text that is
            // not a number gives 0, which is distinct from the 1..4 range used when applying a
            // heading.
            status.HeadingLevel = int.TryParse(parts[1], out var level) ? Math.Max(0, Math.Min(4, level)) : 0;
            // bool.TryParse accepts "true" or "True" but not "1", so anything else reads as false.
            status.IsQuotation = bool.TryParse(parts[2], out var isQuote) && isQuote;
            status.IsCodeBlock = bool.TryParse(parts[3], out var isCode) && isCode;
            status.HasMixedBlocks = bool.TryParse(parts[4], out var hasMixed) && hasMixed;
        }

        return status;
    }

    /// <summary>
    /// Triggers a format change notification to update the UI.
    /// </summary>
    private async Task TriggerFormatChangeNotificationAsync()
    {
        // Call the formatting notification system
        await _javaScriptBridge!.ExecuteScriptAsync("window.RichTextEditorFormatting.notifyFormatChange()");
    }

    #endregion

    #region IDisposable Implementation

    /// <summary>
    /// Releases all resources used by the HeadingManager.
    /// </summary>
    public void Dispose()
    {
        // Dispose can be called repeatedly; only the first call clears subscribers and sets the
        // flag.
        if (!_disposed)
        {
            // Dropping subscribers here means that OnBlockFormatChanged raises nothing after
            // disposal.
            BlockFormatChanged = null;
            _disposed = true;
        }
    }

    #endregion
}
