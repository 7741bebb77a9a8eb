using Microsoft.Maui.Layouts;
using Syncfusion.Maui.GridCommon.ScrollAxis;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// The scrolled panel of the tree view. It holds the rows in view, one per visible line of its
    /// scroll axis, and is as tall as all rows together.
    /// </summary>
    internal sealed class TreeNodeContainer : Layout
    {
        internal TreeNodeContainer(SfTreeView treeView)
        {
            this.TreeView = treeView;
            this.ScrollRows = new PixelScrollAxis(new LineSizeCollection());
        }

        internal SfTreeView TreeView { get; }

        internal PixelScrollAxis ScrollRows { get; }

        internal int RowCount
        {
            get { return this.ScrollRows.LineCount; }
            set { this.ScrollRows.LineCount = value; }
        }

        protected override ILayoutManager CreateLayoutManager()
        {
            return new ContainerLayoutManager(this);
        }

        private sealed class ContainerLayoutManager : ILayoutManager
        {
            private readonly TreeNodeContainer container;

            internal ContainerLayoutManager(TreeNodeContainer container)
            {
                this.container = container;
            }

            public Size Measure(double widthConstraint, double heightConstraint)
            {
                var treeView = this.container.TreeView;
                var layout = treeView.LayoutManager;
                if (layout == null)
                {
                    return Size.Zero;
                }

                treeView.AvailableWidth = Math.Max(0, double.IsInfinity(widthConstraint) ? treeView.Width : widthConstraint);
                layout.UpdateRowCount();
                this.container.ScrollRows.ViewSize = treeView.ViewportHeight;
                layout.EnsureItems(layout.GetVisibleLines());
                layout.MeasureChildren();
                // Dynamic rows are measured above, which changes the line sizes and so the lines in view.
                layout.EnsureItems(layout.GetVisibleLines());
                double width = double.IsInfinity(widthConstraint) ? treeView.AvailableWidth : widthConstraint;
                return new Size(width, this.container.ScrollRows.TotalExtent);
            }

            public Size ArrangeChildren(Rect bounds)
            {
                this.container.TreeView.LayoutManager?.ArrangeItems(bounds.Size);
                return bounds.Size;
            }
        }
    }
}
