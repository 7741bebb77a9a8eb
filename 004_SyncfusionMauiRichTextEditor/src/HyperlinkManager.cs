using System;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace Syncfusion.Maui.RichTextEditor;

/// <summary>
/// Manages hyperlink operations for the RichTextEditor control.
/// Handles insertion, editing, removal, and detection of hyperlinks.
/// </summary>
internal class HyperlinkManager : IDisposable
{
    #region Fields

    private readonly JavaScriptBridge? _javaScriptBridge;
    private bool _disposed;

    #endregion

    #region Events

    /// <summary>
    /// Event raised when hyperlink formatting changes occur.
    /// </summary>
    internal event EventHandler<RichTextEditorFormatChangedEventArgs>? HyperlinkFormatChanged;

    #endregion

    #region Constructor

    /// <summary>
    /// Initializes a new instance of the HyperlinkManager class.
    /// </summary>
    /// <param name="javaScriptBridge">The JavaScript bridge for content synchronization.</param>
    internal HyperlinkManager(JavaScriptBridge? javaScriptBridge)
    {
        // Null is rejected here even though the parameter is declared nullable, so later uses of
        // the bridge can assume it is set.
        _javaScriptBridge = javaScriptBridge ?? throw new ArgumentNullException(nameof(javaScriptBridge));
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Inserts a hyperlink at the current selection.
    /// </summary>
    /// <param name="url">The hyperlink URL.</param>
    /// <param name="text">The display text for the hyperlink.</param>
    /// <param name="title">The hyperlink title (tooltip text).</param>
    /// <returns>True if the hyperlink was inserted successfully, false otherwise.</returns>
    internal async Task<bool> InsertHyperlinkAsync(string url, string text, string? title = null)
    {
        // Whitespace-only input is rejected as well as null and empty, and this throws instead of
        // returning false.
        if (string.IsNullOrWhiteSpace(url))
            throw new ArgumentException("URL cannot be null or empty.", nameof(url));
        if (string.IsNullOrWhiteSpace(text))
            throw new ArgumentException("Text cannot be null or empty.", nameof(text));

        var hyperlinkInfo = new HyperlinkInfo(url, text, title);

        // This runs before the script so the edit can be recorded ahead of the change; in the code
        // shown it only awaits a completed task.
        await RecordHyperlinkChangeAsync();
        // Execute JavaScript to insert hyperlink using the dedicated hyperlink system
        var escapedUrl = hyperlinkInfo.GetEscapedUrl();
        var escapedText = hyperlinkInfo.GetEscapedText();
        var escapedTitle = hyperlinkInfo.GetEscapedTitle();

        // The title argument is left out of the script entirely when it escapes to empty, so the
        // script side receives two arguments rather than an empty third one.
        var script = string.IsNullOrEmpty(escapedTitle)
            ? $"window.RichTextEditorHyperlink.insertHyperlink('{escapedUrl}', '{escapedText}')"
            : $"window.RichTextEditorHyperlink.insertHyperlink('{escapedUrl}', '{escapedText}', '{escapedTitle}')";

        var result = await _javaScriptBridge!.ExecuteScriptAsync(script);

        // Only a reply that parses as true counts as success; null, empty or any other text gives
        // false.
        bool success = ParseBooleanResult(result);

        // The notification is raised only when the script reports success, so failed edits leave
        // subscribers untouched.
        if (success)
            // Trigger format change notification
            await TriggerHyperlinkChangeNotificationAsync();

        return success;
    }

    /// <summary>
    /// Edits an existing hyperlink.
    /// </summary>
    /// <param name="text">The display text of the hyperlink.</param>
    /// <param name="newUrl">The new URL.</param>
    /// <param name="oldUrl">The URL of the hyperlink to replace.</param>
    /// <param name="title">The new hyperlink title.</param>
    /// <returns>True if the hyperlink was edited successfully, false otherwise.</returns>
    internal async Task<bool> EditHyperlinkAsync(string text, string newUrl, string? oldUrl = null, string? title = null)
    {
        if (string.IsNullOrWhiteSpace(newUrl))
            throw new ArgumentException("URL cannot be null or empty.", nameof(newUrl));
        if (string.IsNullOrWhiteSpace(text))
            throw new ArgumentException("Text cannot be null or empty.", nameof(text));

        // A null or empty old URL selects editing at the current selection; otherwise the link is
        // located by its text or old URL and replaced.
        var hyperlinkInfo = oldUrl == null || oldUrl == string.Empty
            ? new HyperlinkInfo(newUrl, text, title)
            : new HyperlinkInfo(text, newUrl, oldUrl, title);

        await RecordHyperlinkChangeAsync();
        // Execute JavaScript to edit hyperlink using the dedicated hyperlink system
        var escapedNewUrl = hyperlinkInfo.GetEscapedNewUrl();
        var escapedOldUrl = hyperlinkInfo.GetEscapedOldUrl();
        var escapedText = hyperlinkInfo.GetEscapedText();
        var escapedTitle = hyperlinkInfo.GetEscapedTitle();

        // The title is escaped above but is not passed in either script, so it has no effect on
        // the edit.
        var script = oldUrl == null || oldUrl == string.Empty
            ? $"window.RichTextEditorHyperlink.editHyperlink('{escapedNewUrl}', '{escapedText}')"
            : $"window.RichTextEditorHyperlink.replaceHyperlinkByTextOrUrl('{escapedText}', '{escapedOldUrl}','{escapedNewUrl}')";

        var result = await _javaScriptBridge!.ExecuteScriptAsync(script);

        bool success = ParseBooleanResult(result);

        if (success)
            // Trigger format change notification
            await TriggerHyperlinkChangeNotificationAsync();

        return success;
    }

    /// <summary>
    /// Removes a hyperlink from the current selection.
    /// </summary>
    /// <returns>True if the hyperlink was removed successfully, false otherwise.</returns>
    internal async Task<bool> RemoveHyperlinkAsync(string? text = null, string? Url = null)
    {
        // Unlike insert and edit, this takes no argument checks; both text and URL must be
        // non-empty to target a specific link, and otherwise the link at the selection is removed.
        await RecordHyperlinkChangeAsync();
        var script = string.Empty;
        // Execute JavaScript to remove hyperlink using the dedicated hyperlink system
        if (!string.IsNullOrEmpty(text) && !string.IsNullOrEmpty(Url))
        {
            var hyperlinkInfo = new HyperlinkInfo(Url, text);
            var escapedUrl = hyperlinkInfo.GetEscapedUrl();
            var escapedText = hyperlinkInfo.GetEscapedText();
            script = $"window.RichTextEditorHyperlink.removeHyperlinkByTextOrUrl('{escapedText}','{escapedUrl}')";
        }
        else
        {
            script = "window.RichTextEditorHyperlink.removeHyperlink()";
        }
        var result = await _javaScriptBridge!.ExecuteScriptAsync(script);

        bool success = ParseBooleanResult(result);

        if (success)
            // Trigger format change notification
            await TriggerHyperlinkChangeNotificationAsync();

        return success;
    }

    /// <summary>
    /// Gets information about the hyperlink at the current selection.
    /// </summary>
    /// <returns>HyperlinkInfo if a hyperlink is found, null otherwise.</returns>
    internal async Task<HyperlinkInfo?> GetHyperlinkInfoAsync()
    {
        // Execute JavaScript to get hyperlink information using the dedicated hyperlink system
        var result = await _javaScriptBridge!.ExecuteScriptAsync("window.RichTextEditorHyperlink.getHyperlinkInfo()");

        // Returns null when the selection holds no link or the reply has no URL.
        return ParseHyperlinkInfo(result);
    }

    /// <summary>
    /// Validates if the given URL is a valid hyperlink URL.
    /// </summary>
    /// <param name="url">The URL to validate.</param>
    /// <returns>True if the URL is valid, false otherwise.</returns>
    internal static bool ValidateUrl(string url)
    {
        return HyperlinkInfo.ValidateUrl(url);
    }

    /// <summary>
    /// Notifies that hyperlink formatting has changed.
    /// </summary>
    /// <param name="hyperlinkData">The hyperlink data that changed.</param>
    internal void OnHyperlinkFormatChanged(string hyperlinkData)
    {
        // Blank data raises nothing, whereas data that parses to no link still raises an event
        // with IsHyperlink left false.
        if (string.IsNullOrWhiteSpace(hyperlinkData))
            return;

        var hyperlinkInfo = ParseHyperlinkInfo(hyperlinkData);
        var formatType = new RichTextEditorFormatType();

        if (hyperlinkInfo != null)
        {
            formatType.IsHyperlink = true;
            formatType.HyperlinkInfo = hyperlinkInfo;
        }

        var eventArgs = new RichTextEditorFormatChangedEventArgs(formatType, null);
        HyperlinkFormatChanged?.Invoke(this, eventArgs);
    }

    #endregion

    #region Private Methods

    /// <summary>
    /// Parses a boolean result from JavaScript.
    /// </summary>
    /// <param name="result">The JavaScript result.</param>
    /// <returns>True if the result indicates success, false otherwise.</returns>
    private static bool ParseBooleanResult(string? result)
    {
        if (string.IsNullOrWhiteSpace(result))
            return false;

        // Trim allows surrounding whitespace or newlines in the reply, such as " true\n".
        return bool.TryParse(result.Trim(), out bool success) && success;
    }

    /// <summary>
    /// Parses hyperlink information from a JSON string.
    /// </summary>
    /// <param name="result">The JavaScript result containing hyperlink data.</param>
    /// <returns>HyperlinkInfo object, or null if no hyperlink is found.</returns>
    private static HyperlinkInfo? ParseHyperlinkInfo(string? result)
    {
        // The script may return the literal text null when no link is selected.
        if (string.IsNullOrWhiteSpace(result) || result.Trim() == "null")
            return null;

        // First, try to parse as JSON string
        string jsonString = result;

        // If the result is quoted, it might be a JSON string that was double-encoded
        if (result.StartsWith("\"") && result.EndsWith("\""))
        {
            // Deserialize the outer JSON string
            jsonString = JsonSerializer.Deserialize<string>(result) ?? result;
        }

        // Check if it's actually empty or null
        if (jsonString == "null" || string.IsNullOrWhiteSpace(jsonString))
            return null;

        var hyperlinkInfo = new HyperlinkInfo();

        // Parse URL
        var urlMatch = Regex.Match(jsonString, @"\\""url\\"":\\""([^""]*)\\""");
        // The patterns expect backslash-escaped quotes, such as \"url\":\"x\", so they match the
        // JSON only while it is still escaped; values containing a quote are not captured.
        if (urlMatch.Success)
        {
            // Values may arrive HTML-encoded, for example &amp;, so they are decoded before being
            // stored.
            hyperlinkInfo.Url = HttpUtility.HtmlDecode(urlMatch.Groups[1].Value);
        }

        // Parse Text
        var textMatch = Regex.Match(jsonString, @"\\""text\\"":\\""([^""]*)\\""");
        if (textMatch.Success)
        {
            hyperlinkInfo.Text = HttpUtility.HtmlDecode(textMatch.Groups[1].Value);
        }

        // Parse Title
        var titleMatch = Regex.Match(jsonString, @"\\""title\\"":\\""([^""]*)\\""");
        // An empty title is left unset instead of being stored as an empty string.
        if (titleMatch.Success && !string.IsNullOrEmpty(titleMatch.Groups[1].Value))
        {
            hyperlinkInfo.Title = HttpUtility.HtmlDecode(titleMatch.Groups[1].Value);
        }

        // A URL is required; a match with text alone still counts as no hyperlink.
        return string.IsNullOrEmpty(hyperlinkInfo.Url) ? null : hyperlinkInfo;
    }

    /// <summary>
    /// Records hyperlink change for undo/redo operations.
    /// </summary>
    private async Task RecordHyperlinkChangeAsync()
    {
        if (_javaScriptBridge == null)
            return;

        await Task.CompletedTask;
    }

    /// <summary>
    /// Triggers hyperlink change notification to update UI.
    /// </summary>
    private async Task TriggerHyperlinkChangeNotificationAsync()
    {
        // Give the JavaScript time to process changes
        await Task.Delay(50);

        // The link state is read back after the delay, so subscribers see what the editor now
        // holds and not the arguments passed in.
        var hyperlinkInfo = await GetHyperlinkInfoAsync();
        var formatType = new RichTextEditorFormatType();

        if (hyperlinkInfo != null)
        {
            formatType.IsHyperlink = true;
            formatType.HyperlinkInfo = hyperlinkInfo;
        }

        var eventArgs = new RichTextEditorFormatChangedEventArgs(formatType, null);
        HyperlinkFormatChanged?.Invoke(this, eventArgs);
    }

    #endregion

    #region IDisposable Implementation

    /// <summary>
    /// Releases all resources used by the HyperlinkManager.
    /// </summary>
    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Releases the unmanaged resources used by the HyperlinkManager and optionally releases the managed resources.
    /// </summary>
    /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
    protected virtual void Dispose(bool disposing)
    {
        // Guards against repeated disposal; the finalizer path with disposing set to false clears
        // nothing but still marks the instance disposed.
        if (!_disposed)
        {
            if (disposing)
                // Clear event subscriptions
                HyperlinkFormatChanged = null;

            _disposed = true;
        }
    }

    #endregion
}
