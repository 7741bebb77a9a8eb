using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Manages the table selection grid for inserting tables with specified rows and columns.
    /// </summary>
    internal class TableSelectionGrid : Grid, ITouchListener
    {
        /// <summary>
        /// Label at the bottom showing the selected dimensions.
        /// </summary>
        private Label dimensionLabel;
        /// <summary>
        /// Maximum number of rows to display in the selection grid.
        /// </summary>
        const int MaxRows = 3;
        /// <summary>
        /// Maximum number of columns to display in the selection grid.
        /// </summary>
        const int MaxColumns = 10;
        /// <summary>
        /// Width of each cell in the grid.
        /// </summary>
        const int CellWidth = 18;
        /// <summary>
        /// Height of each cell in the grid.
        /// </summary>
        const int CellHeight = 18;

        /// <summary>
        /// All cells in the grid.
        /// </summary>
        private List<TableSelectionCell> cells = new List<TableSelectionCell>();
        /// <summary>
        /// Currently selected number of rows (mouse hover extent).
        /// </summary>
        private int selectedRows = 1;
        /// <summary>
        /// Currently selected number of columns (mouse hover extent).
        /// </summary>
        private int selectedColumns = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableSelectionGrid"/> class.
        /// </summary>
        internal TableSelectionGrid()
        {
            this.AddTouchListener(this);
        }

        /// <summary>
        /// Sets the cell boxes for the grid.
        /// </summary>
        /// <param name="cellBoxes">All cell boxes.</param>
        internal void SetCells(List<TableSelectionCell> cellBoxes)
        {
            // The list is used as given, not copied, so later changes by the caller affect hit
            // testing and highlighting.
            this.cells = cellBoxes;
        }

        /// <summary>
        /// Sets the dimension label for the grid.
        /// </summary>
        /// <param name="label">The dimension label.</param>
        internal void SetDimensionLabel(Label label)
        {
            this.dimensionLabel = label;
        }

        /// <summary>
        /// Handles pointer events from the grid, including movement, enter and exit.
        /// </summary>
        /// <param name="e">Event arguments.</param>
        public void OnTouch(Syncfusion.Maui.Core.Internals.PointerEventArgs e)
        {
            // Both movement and release update the selection, so a tap without prior hover still
            // chooses a size.
            if (e.Action == Syncfusion.Maui.Core.Internals.PointerActions.Moved || 
                e.Action == Syncfusion.Maui.Core.Internals.PointerActions.Released)
            {
                var position = e.GetPosition(this);
                if (position != null)
                {
                    var cell = FindCellAtPosition(position.Value.X, position.Value.Y);
                    // The binding context is expected to hold the row and column counts this cell
                    // represents; cells without that tuple are ignored and leave the selection
                    // unchanged.
                    if (cell != null && cell.BindingContext is Tuple<int, int> bindingData)
                    {
                        selectedRows = bindingData.Item1;
                        selectedColumns = bindingData.Item2;
                        UpdateCellHighlights();
                    }
                }
            }
            else if (e.Action == Syncfusion.Maui.Core.Internals.PointerActions.Entered || 
                     e.Action == Syncfusion.Maui.Core.Internals.PointerActions.Exited)
            {
                // Entering and leaving both reset to one row by one column, so a new hover always
                // starts from the default state.
                ClearAllHighlights();
            }
        }

        /// <summary>
        /// Finds the cell box at the given position within the grid.
        /// </summary>
        /// <param name="x">X coordinate relative to grid.</param>
        /// <param name="y">Y coordinate relative to grid.</param>
        /// <returns>The cell at the position or null if not found.</returns>
        private TableSelectionCell FindCellAtPosition(double x, double y)
        {
            // Integer division maps a position to a cell index; for example x = 40 gives column 2
            // (40 / 18 = 2.2) and y = 20 gives row 1.
            int row = (int)(y / CellHeight);
            int col = (int)(x / CellWidth);

            // Positions outside the 3 × 10 area return null, so moving past the edge keeps the
            // last selection instead of clearing it.
            if (row < 0 || row >= MaxRows || col < 0 || col >= MaxColumns)
                return null;

            return cells.FirstOrDefault(c => 
                Microsoft.Maui.Controls.Grid.GetRow(c) == row && 
                Microsoft.Maui.Controls.Grid.GetColumn(c) == col);
        }

        /// <summary>
        /// Updates highlighting for all cells based on hover position.
        /// </summary>
        internal void UpdateCellHighlights()
        {
            foreach (var cell in cells)
            {
                if (cell.BindingContext is Tuple<int, int> bindingData)
                {
                    // A cell is lit when its counts do not exceed the selection, so every cell
                    // from the top-left corner to the pointer forms a filled rectangle.
                    bool shouldHighlight = bindingData.Item1 <= selectedRows && 
                                          bindingData.Item2 <= selectedColumns;
                    cell.IsHighlighted = shouldHighlight;
                }
            }
            
            if (dimensionLabel != null)
            {
                dimensionLabel.Text = $"{selectedRows} × {selectedColumns} {SfRichTextEditorResources.GetLocalizedString("TableDimensions")}";
            }
        }

        /// <summary>
        /// Clears all highlights and resets to default (1 row × 1 column).
        /// </summary>
        internal void ClearAllHighlights()
        {
            foreach (var cell in this.cells)
            {
                cell.IsHighlighted = false;
            }
            
            // The top-left cell is found by its grid position rather than its binding data, so it
            // stays lit even when its tuple is absent.
            var firstCell = cells.FirstOrDefault(c => 
                Microsoft.Maui.Controls.Grid.GetRow(c) == 0 && 
                Microsoft.Maui.Controls.Grid.GetColumn(c) == 0);
            if (firstCell != null)
            {
                firstCell.IsHighlighted = true;
            }
            
            // Reset dimension label
            if (dimensionLabel != null)
            {
                // The reset text is fixed at 1 × 1, and the selected row and column counts are
                // left at their previous values.
                dimensionLabel.Text = "1 × 1 " + SfRichTextEditorResources.GetLocalizedString("TableDimensions");
            }
        }
    }
}
