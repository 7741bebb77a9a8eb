using System;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Provides data for the table change events.
    /// </summary>
    /// <seealso cref="EventArgs" />
    public class TableChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets the type of the action performed on the table.
        /// </summary>
        /// <value>
        /// The type of the action.
        /// </value>
        public TableChangedAction Action { get; internal set; }

        /// <summary>
        /// Gets or sets the count of rows.
        /// </summary>
        /// <value>
        /// The count of rows.
        /// </value>
        public int RowCount { get; internal set; }

        /// <summary>
        /// Gets or sets the count of columns.
        /// </summary>
        /// <value>
        /// The count of columns.
        /// </value>
        public int ColumnCount { get; internal set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableChangedEventArgs"/> class.
        /// </summary>
        /// <param name="action">The action.</param>
        /// <param name="rowCount">The row count.</param>
        /// <param name="columnCount">The column count.</param>
        public TableChangedEventArgs(TableChangedAction action, int rowCount = 0, int columnCount = 0)
        {
            // Row and column counts default to zero for actions that carry no table size.
            Action = action;
            RowCount = rowCount;
            ColumnCount = columnCount;
        }
    }
}
