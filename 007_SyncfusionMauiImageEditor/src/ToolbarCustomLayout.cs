using System.Linq;
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.ImageEditor
{
    #region ToolbarCustomLayout
    /// <summary>
    /// Lays out toolbar groups in a single row or column. In a row, the groups are centred when the
    /// total content is narrower than the bounds.
    /// </summary>
    internal sealed class ToolbarCustomLayout : Core.SfView
    {
        private double contentSize;

        //// Indicate whether this is horizontal or vertical layout. If set as true, it is horizontal layout. Otherwise false.
        private bool isHorizontal;

        public ToolbarCustomLayout(bool isHorizontal)
        {
            this.IgnoreSafeArea = true;
            this.isHorizontal = isHorizontal;
        }

        /// <summary>
        /// Measures the toolbar children views.
        /// </summary>
        /// <param name="widthConstraint">The width of the view.</param>
        /// <param name="heightConstraint">The height of the view.</param>
        /// <returns><see cref="Size"/> of this view.</returns>
        protected override sealed Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // Reset on every pass, because contentSize accumulates across the children below and
            // ArrangeContent reads it.
            this.contentSize = 0;
            var availableWidth = widthConstraint;
            var availableheight = heightConstraint;
            var size = new Size();
            int i = 0;
            int stackEndIndex = 0;

            // With exactly two children, the child that is not a toolbar with more than two items
            // is measured first with the full space. The remaining child then gets what is left.
            if (this.Children.Count == 2)
            {
                //checking if first child is undo-redo-reset typeof toolbar
                if (this.Children[0] is SfToolbar undoRedoToolbar && undoRedoToolbar.Items?.Count > 2)
                {
                    size = this.Children[1].Measure(widthConstraint, heightConstraint);

                    //Means child1 is close toolbah typeof toolbar
                    stackEndIndex = 0;
                    // With i and stackEndIndex both 0, the loop below measures only child 0, using
                    // the leftover space.
                    i = 0;
                }
                else
                {
                    //Means child1 is undo-redo-reset typeof toolbar
                    size = this.Children[0].Measure(widthConstraint, heightConstraint);

                    stackEndIndex = 1;
                    // The loop below measures from the last child down to child 1, each getting
                    // the space still left after the ones before it.
                    i = this.Children.Count - 1;
                }
            }
            else
            {
                // Child 0 is always read, so this layout needs at least one child.
                size = this.Children[0].Measure(widthConstraint, heightConstraint);
                stackEndIndex = 1;
                i = this.Children.Count - 1;
            }

            if (this.isHorizontal)
            {
                this.contentSize += size.Width;
                // Remaining space is clamped at zero, so later children are measured with 0 rather
                // than a negative constraint.
                availableWidth = Math.Max(0, availableWidth - size.Width);
            }
            else
            {
                this.contentSize += size.Height;
                availableheight = Math.Max(0, availableheight - size.Height);
            }

            for (; i >= stackEndIndex; --i)
            {
                var child = this.Children[i];

                // Hidden children in the loop add nothing to contentSize. The first measured child
                // is counted whether or not it is visible.
                if (child != null && ((View)child).IsVisible)
                {
                    if (this.isHorizontal)
                    {
                        size = child.Measure(availableWidth, heightConstraint);

                        this.contentSize += size.Width;

                        availableWidth = Math.Max(0, availableWidth - size.Width);
                    }
                    else
                    {
                        size = child.Measure(widthConstraint, availableheight);

                        this.contentSize += size.Height;

                        availableheight = Math.Max(0, availableheight - size.Height);
                    }
                }
            }

            // The layout always claims the full constraints, whatever its content needs.
            return new Size(widthConstraint, heightConstraint);
        }

        /// <summary>
        /// Arranges the toolbar children views.
        /// </summary>
        /// <param name="bounds">The bounds of the view.</param>
        /// <returns><see cref="Size"/> of the view.</returns>
        protected override sealed Size ArrangeContent(Rect bounds)
        {
            if (this.isHorizontal)
            {
                var x = 0.0;

                if (bounds.Width > this.contentSize)
                {
                    // Centring uses bounds.Center.X, which includes bounds.X. For example, bounds
                    // of 0 to 400 with content 300 give x = 200 − 150 = 50.
                    x = bounds.Center.X - (this.contentSize / 2);
                }

                // Children are placed in collection order, not in the order they were measured.
                // Hidden children are arranged with zero width and take no space in the row.
                foreach (var child in this.Children)
                {
                    var childWidth = ((View)child).IsVisible ? child.DesiredSize.Width : 0;
                    var arrangeRect = new Rect(x, bounds.Y, childWidth, child.DesiredSize.Height);
                    child.Arrange(arrangeRect);
                    x += childWidth;
                }
            }
            else
            {
                // Columns are never centred; they always stack from y = 0.
                var y = 0.0;
                foreach (var child in this.Children)
                {
                    var arrangeRect = new Rect(bounds.X, y, child.DesiredSize.Width, child.DesiredSize.Height);

                    child.Arrange(arrangeRect);

                    y += child.DesiredSize.Height;
                }
            }

            return bounds.Size;
        }
    }
    #endregion
}
