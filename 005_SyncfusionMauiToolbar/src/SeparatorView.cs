/*
 * Draws a separator item as a filled bar. Its thickness runs along the toolbar and its length, at
 * most 28, runs across it. Measure asks for thickness by 28, arrange accepts any slot, and OnDraw
 * centers the bar in the dirty rectangle. Orientation is read through the toolbar reference on
 * each call. After Dispose both references are null, so measure falls back to thickness 1 and
 * drawing stops.
 */
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Toolbar
{
    /// <summary>
    /// Draws a <see cref="SeparatorToolbarItem"/>: a line across the toolbar, 28 long, centered in
    /// the item's slot.
    /// </summary>
    internal sealed class SeparatorView : SfView
    {
        private const double SeparatorLength = 28;
        private SeparatorToolbarItem? item;
        private IToolbarView? toolbar;

        internal SeparatorView(SeparatorToolbarItem item, IToolbarView toolbar)
        {
            this.item = item;
            this.toolbar = toolbar;
            this.DrawingOrder = DrawingOrder.BelowContent;
            this.IgnoreSafeArea = true;
        }

        internal void Dispose()
        {
            this.item = null;
            this.toolbar = null;
        }

        protected sealed override Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            var thickness = this.item?.StrokeThickness ?? 1;
            return this.IsHorizontal ? new Size(thickness, SeparatorLength) : new Size(SeparatorLength, thickness);
        }

        protected sealed override Size ArrangeContent(Rect bounds)
        {
            return bounds.Size;
        }

        protected sealed override void OnDraw(ICanvas canvas, RectF dirtyRect)
        {
            if (this.item is null)
            {
                return;
            }

            canvas.SaveState();
            canvas.FillColor = this.item.Stroke;
            var thickness = (float)this.item.StrokeThickness;
            // Example: in a horizontal toolbar with a 20-high slot, length is min(28, 20) = 20, so
            // the bar stays inside the slot.
            var length = (float)Math.Min(SeparatorLength, this.IsHorizontal ? dirtyRect.Height : dirtyRect.Width);
            if (this.IsHorizontal)
            {
                canvas.FillRectangle(dirtyRect.Center.X - (thickness / 2), dirtyRect.Center.Y - (length / 2), thickness, length);
            }
            else
            {
                canvas.FillRectangle(dirtyRect.Center.X - (length / 2), dirtyRect.Center.Y - (thickness / 2), length, thickness);
            }

            canvas.RestoreState();
        }

        /// <summary>
        /// Anything but Vertical, including a null toolbar after Dispose, counts as horizontal.
        /// </summary>
        private bool IsHorizontal => this.toolbar?.Orientation != ToolbarOrientation.Vertical;
    }
}
