using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.RichTextEditor;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Represents a single cell in the table selection grid for table insertion.
    /// </summary>
    internal class TableSelectionCell : GraphicsView
    {
        /// <summary>
        /// Bindable property to track if this cell is highlighted based on hover selection.
        /// </summary>
        internal static readonly BindableProperty IsHighlightedProperty =
            BindableProperty.Create(
                nameof(IsHighlighted),
                typeof(bool),
                typeof(TableSelectionCell),
                false,
                propertyChanged: OnIsHighlightedChanged);

        /// <summary>
        /// Gets or sets a value indicating whether this cell is highlighted.
        /// </summary>
        internal bool IsHighlighted
        {
            get => (bool)GetValue(IsHighlightedProperty);
            set => SetValue(IsHighlightedProperty, value);
        }
        /// <summary>
        /// Bindable property for the highlighted cell background color.
        /// </summary>
        internal static readonly BindableProperty HighlightedCellColorProperty =
            BindableProperty.Create(
                nameof(HighlightedCellColor),
                typeof(Color),
                typeof(TableSelectionCell),
                Color.FromArgb("#6750A4"),
                propertyChanged: OnHighlightedCellColorChanged);

        /// <summary>
        /// Gets or sets the fill color of the rectangle when highlighted.
        /// </summary>
        internal Color HighlightedCellColor
        {
            get => (Color)GetValue(HighlightedCellColorProperty);
            set => SetValue(HighlightedCellColorProperty, value);
        }

        /// <summary>
        /// Bindable property for the normal cell background color.
        /// </summary>
        internal static readonly BindableProperty NormalCellColorProperty =
            BindableProperty.Create(
                nameof(NormalCellColor),
                typeof(Color),
                typeof(TableSelectionCell),
                Color.FromArgb("#CAC4D0"),
                propertyChanged: OnNormalCellColorChanged);

        /// <summary>
        /// Gets or sets the fill color of the rectangle when not highlighted.
        /// </summary>
        internal Color NormalCellColor
        {
            get => (Color)GetValue(NormalCellColorProperty);
            set => SetValue(NormalCellColorProperty, value);
        }

        /// <summary>
        /// Handles <see cref="HighlightedCellColor"/> property changes.
        /// </summary>
        private static void OnHighlightedCellColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TableSelectionCell cell)
            {
                // Redraw so the outline picks up the new color.
                cell.Invalidate();
            }
        }

        /// <summary>
        /// Handles <see cref="NormalCellColor"/> property changes.
        /// </summary>
        private static void OnNormalCellColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is TableSelectionCell cell)
            {
                cell.Invalidate();
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TableSelectionCell"/> class.
        /// </summary>
        internal TableSelectionCell()
        {
            // The drawable keeps a reference to this cell and reads its bindable properties on
            // every draw, so the cell must exist before the drawable is created.
            Drawable = new TableCellBoxDrawable(this);
            // The cell is 16 units square while the grid divides the pointer position by 18, which
            // leaves a 2-unit gap per step that still maps to the nearest preceding cell.
            WidthRequest = 16;
            HeightRequest = 16;
            Margin = new Thickness(0);
        }

        /// <summary>
        /// Handles <see cref="IsHighlighted"/> property changes.
        /// </summary>
        private static void OnIsHighlightedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // Each highlight change repaints only this cell; the grid sets the flag on every cell
            // in turn.
            if (bindable is TableSelectionCell cell)
            {
                cell.Invalidate();
            }
        }
    }

    /// <summary>
    /// Drawable implementation for rendering a single cell box.
    /// </summary>
    internal class TableCellBoxDrawable : IDrawable
    {
        /// <summary>
        /// The cell box this drawable renders.
        /// </summary>
        private readonly TableSelectionCell _box;

        /// <summary>
        /// Initializes a new instance of the <see cref="TableCellBoxDrawable"/> class.
        /// </summary>
        /// <param name="box">The cell box instance.</param>
        internal TableCellBoxDrawable(TableSelectionCell box)
        {
            _box = box;
        }

        /// <summary>
        /// Draws the cell box with appropriate color based on highlight state.
        /// </summary>
        /// <param name="canvas">Canvas to draw on.</param>
        /// <param name="dirtyRect">The rectangular area to draw within.</param>
        public void Draw(ICanvas canvas, RectF dirtyRect)
        {
            // The color is read at draw time, so any change to the highlight state or either color
            // takes effect only after the cell is invalidated.
            Color box_color = _box.IsHighlighted 
                ? _box.HighlightedCellColor 
                : _box.NormalCellColor;

            // Clearing to transparent first keeps a previous outline from showing through when the
            // cell is redrawn in the other color.
            canvas.FillColor = Colors.Transparent;
            canvas.FillRectangle(0, 0, dirtyRect.Width, dirtyRect.Height);
            canvas.StrokeColor = box_color;
            canvas.StrokeSize = 1;
            // The stroke is centred on the path, so drawing a 1-unit line at 0.5 with size reduced
            // by 1 keeps the whole outline inside the bounds; for a 16 × 16 cell the rectangle
            // runs from 0.5 to 15.5 on each axis.
            if (dirtyRect.Width > 1 && dirtyRect.Height > 1)
                canvas.DrawRectangle(0.5f, 0.5f, dirtyRect.Width - 1, dirtyRect.Height - 1);
        }
    }
}
