/*
 * Builds table scripts with integer arguments, runs them through the bridge and counts a reply of
 * true as success. On success it reports the change to the editor, held through a weak reference,
 * with row and column counts. Those counts come from the requested size for an insert, from a
 * fresh table query for row and column edits, and are zero for a delete. When the page asks for
 * the table menu, the bridge event is handled on the main thread by one menu that is created on
 * first use. Without a bridge, every script yields null, so every command returns false.
 */
using System;
using System.Text.Json;
using System.Threading.Tasks;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// The table at the cursor: its size and the cell the cursor is in (indexes from 0).
    /// </summary>
    internal class TableInfo
    {
        internal int Rows { get; set; }

        internal int Columns { get; set; }

        internal int CurrentRow { get; set; }

        internal int CurrentColumn { get; set; }
    }

    /// <summary>
    /// Inserts and edits tables in the editor page, and opens the table menu the page asks for.
    /// </summary>
    internal class TableManager
    {
        /// <summary>
        /// May be null; ExecuteScriptAsync then returns null and each command reports failure.
        /// </summary>
        private readonly JavaScriptBridge? _javaScriptBridge;
        /// <summary>
        /// Created on the first menu request and reused for later ones.
        /// </summary>
        private TableOperationsContextMenu? _contextMenu;

        /// <summary>
        /// The editor the tables belong to; set by <see cref="SetEditor"/>.
        /// </summary>
        internal WeakReference<SfRichTextEditor>? _editorRef;

        internal TableManager(JavaScriptBridge? javaScriptBridge)
        {
            _javaScriptBridge = javaScriptBridge;
            if (_javaScriptBridge != null)
            {
                _javaScriptBridge.TableContextMenuRequested += OnTableContextMenuRequested;
            }
        }

        /// <summary>
        /// Sets the editor whose table events are raised and over which the table menu opens.
        /// </summary>
        internal void SetEditor(SfRichTextEditor editor)
        {
            // A weak reference keeps the manager from holding the editor alive; passing null stops
            // all table change events.
            _editorRef = editor == null ? null : new WeakReference<SfRichTextEditor>(editor);
        }

        /// <summary>
        /// Runs a script in the page.
        /// </summary>
        internal async Task<string?> ExecuteScriptAsync(string script)
        {
            return _javaScriptBridge == null ? null : await _javaScriptBridge.ExecuteScriptAsync(script);
        }

        internal async Task<bool> InsertTableAsync(int rows, int columns)
        {
            // Non-positive sizes are rejected before the page is called; for example, 0 rows and 3
            // columns returns false.
            if (rows < 1 || columns < 1)
            {
                return false;
            }

            // The requested size is passed along, so the event reports 3 rows and 4 columns for
            // insertTable(3, 4) without querying the page again.
            return await RunAsync($"insertTable({rows}, {columns})", TableChangedAction.Inserted, new TableInfo { Rows = rows, Columns = columns });
        }

        /// <summary>
        /// The index goes into the script unchecked; how it is read, and whether it is in range, is
        /// left to the page.
        /// </summary>
        internal Task<bool> AddRowAsync(int index) => RunAsync($"addTableRow({index})", TableChangedAction.RowInserted);

        internal Task<bool> RemoveRowAsync(int index) => RunAsync($"removeTableRow({index})", TableChangedAction.RowDeleted);

        internal Task<bool> AddColumnAsync(int index) => RunAsync($"addTableColumn({index})", TableChangedAction.ColumnInserted);

        internal Task<bool> RemoveColumnAsync(int index) => RunAsync($"removeTableColumn({index})", TableChangedAction.ColumnDeleted);

        internal Task<bool> DeleteTableAsync() => RunAsync("deleteTable()", TableChangedAction.Deleted);

        /// <summary>
        /// Gets the table at the cursor, or null when the cursor is in no table.
        /// </summary>
        internal async Task<TableInfo?> GetTableInfoAsync()
        {
            string? result = await ExecuteScriptAsync("getTableInfo()");
            // A blank reply or the literal null means the cursor is in no table.
            if (string.IsNullOrWhiteSpace(result) || result.Trim() == "null")
            {
                return null;
            }

            string json = result.Trim();
            // The reply may be a JSON string that wraps the object text, so one quoted layer is
            // unwrapped before parsing.
            if (json.StartsWith("\""))
            {
                json = JsonSerializer.Deserialize<string>(json) ?? string.Empty;
            }

            try
            {
                using JsonDocument document = JsonDocument.Parse(json);
                JsonElement root = document.RootElement;
                // A valid JSON value that is not an object, such as an array or a number, is
                // treated as no table.
                if (root.ValueKind != JsonValueKind.Object)
                {
                    return null;
                }

                return new TableInfo
                {
                    Rows = root.GetProperty("rows").GetInt32(),
                    Columns = root.GetProperty("columns").GetInt32(),
                    CurrentRow = root.GetProperty("currentRow").GetInt32(),
                    CurrentColumn = root.GetProperty("currentColumn").GetInt32(),
                };
            }
            catch (Exception ex) when (ex is JsonException or InvalidOperationException or System.Collections.Generic.KeyNotFoundException)
            {
                // Malformed JSON, a missing property, or a non-integer value gives null rather
                // than an exception.
                return null;
            }
        }

        private async Task<bool> RunAsync(string script, TableChangedAction action, TableInfo? size = null)
        {
            string? result = await ExecuteScriptAsync(script);
            bool success = !string.IsNullOrWhiteSpace(result) && bool.TryParse(result.Trim(), out bool value) && value;
            // The event is raised only for a successful command, and only while the editor is
            // still alive.
            if (success && _editorRef != null && _editorRef.TryGetTarget(out SfRichTextEditor? editor))
            {
                // A delete reports 0 by 0; for other edits the table is queried again, and if that
                // query fails, the counts fall back to 0.
                TableInfo? info = size ?? (action == TableChangedAction.Deleted ? null : await GetTableInfoAsync());
                editor.OnTableChanged(new TableChangedEventArgs(action, info?.Rows ?? 0, info?.Columns ?? 0));
            }

            return success;
        }

        private void OnTableContextMenuRequested(object? sender, TableContextMenuEventArgs e)
        {
            // The menu is built and shown through the main-thread queue, so the UI work runs on
            // the main thread whichever thread raised the bridge event.
            MainThread.BeginInvokeOnMainThread(() =>
            {
                _contextMenu ??= new TableOperationsContextMenu(this);
                _contextMenu.ShowAtPosition(e.X, e.Y);
            });
        }
    }
}
