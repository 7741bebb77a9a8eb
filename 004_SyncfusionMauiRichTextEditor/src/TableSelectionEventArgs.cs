using System;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Event args for table selection updates.
    /// </summary>
    internal class TableSelectionEventArgs : EventArgs
    {
        public int Rows { get; }
        public int Columns { get; }
        public TableSelectionEventArgs(int rows, int columns)
        {
            // The counts are stored unchanged, with no range checks.
            Rows = rows;
            Columns = columns;
        }
    }
}
