/*
 * Virtualizes the tree view's rows on the container's scroll axis. UpdateRowCount sets the row
 * count and default line sizes, EnsureItems matches the lines in view to rows, and MeasureChildren
 * and ArrangeItems size and place only the rows EnsureItems left shown. Rows live in one list for
 * their whole life; a hidden row has ItemIndex -1 and waits to be reused. The needsRefresh flag,
 * set by RefreshTreeViewItems, makes the next EnsureItems refit every row in view even when its
 * line did not change. When the empty view shows, all rows are hidden and one separate empty-view
 * row fills a single line.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Syncfusion.Maui.GridCommon.ScrollAxis;
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Lays the rows out one under another. Only the rows of the lines in view exist; rows that
    /// scroll out are hidden and reused for the lines that scroll in.
    /// </summary>
    internal sealed class TreeViewLinearLayout : LayoutBase
    {
        /// <summary>
        /// Every row created, shown or hidden; rows leave this list only through
        /// ResetTreeViewItems.
        /// </summary>
        private readonly List<TreeViewItemInfoBase> items = new List<TreeViewItemInfoBase>();
        private TreeViewItemInfoBase emptyViewItem;
        private bool needsRefresh;
        /// <summary>
        /// True while MeasureInvalidated of the rows is handled, so rows created later are hooked
        /// too.
        /// </summary>
        private bool measureHooked;

        internal TreeViewLinearLayout(SfTreeView treeView)
        {
            this.TreeView = treeView;
        }

        private TreeNodeContainer Container => this.TreeView?.TreeNodeContainer;

        /// <summary>
        /// Rows that show a line: they have a line index and are visible. Hidden rows keep their
        /// old node but are excluded.
        /// </summary>
        private IEnumerable<TreeViewItemInfoBase> ShownItems => this.items.Where(i => i.ItemIndex >= 0 && i.Element.CheckItemVisibility());

        internal override void UpdateRowCount()
        {
            var container = this.Container;
            if (container == null)
                return;

            var lineSizes = container.ScrollRows.LineSizes;
            lineSizes.DefaultLineSize = this.TreeView.ItemHeight;
            // In fixed mode with no size query, stored line heights are dropped so every line
            // falls back to ItemHeight.
            if (this.TreeView.NodeSizeMode == TreeViewNodeSizeMode.Fixed && !this.TreeView.CanQueryNodeSize())
                lineSizes.ResetSizes();

            if (this.TreeView.ShowEmptyView())
            {
                container.RowCount = 1;
                var viewport = this.TreeView.ViewportHeight;
                lineSizes[0] = viewport > 0 && !double.IsInfinity(viewport) ? viewport : this.TreeView.ItemHeight;
            }
            else
            {
                container.RowCount = this.TreeView.View?.RootNode?.Count ?? 0;
            }
        }

        internal override void EnsureItems(VisibleLinesCollection visibleLines)
        {
            var container = this.Container;
            if (container == null || visibleLines == null)
                return;

            if (this.TreeView.ShowEmptyView())
            {
                // Rows are hidden, not removed, so they can be reused once items come back.
                foreach (var item in this.items)
                {
                    item.ItemIndex = -1;
                    item.Element.SetItemVisibility(false);
                }

                if (this.emptyViewItem == null)
                {
                    this.emptyViewItem = this.CreateTreeViewItem(0, TreeViewItemType.EmptyView, null);
                    container.Children.Add(this.emptyViewItem.Element);
                }
                else if (this.needsRefresh)
                {
                    this.UpdateTreeViewItem(this.emptyViewItem, 0, TreeViewItemType.EmptyView, null);
                }

                this.needsRefresh = false;
                return;
            }

            // Leaving empty-view mode removes the empty-view row entirely.
            this.ResetTreeViewItems(TreeViewItemType.EmptyView, true);
            var rootNode = this.TreeView.View?.RootNode;
            var used = new HashSet<TreeViewItemInfoBase>();
            var pending = new List<(int Index, TreeViewNode Node)>();
            foreach (var line in visibleLines)
            {
                var node = rootNode?[line.LineIndex];
                if (node == null)
                    continue;

                // First pass: a row already showing this node keeps it; the used set stops one row
                // from serving two lines.
                var existing = this.items.FirstOrDefault(i => i.Node == node && !used.Contains(i));
                if (existing != null)
                {
                    used.Add(existing);
                    // The row is refitted only when a refresh is pending, its size was flagged
                    // dirty, its line moved, or it was hidden; otherwise it stays as is.
                    if (this.needsRefresh || existing.IsDirty || existing.ItemIndex != line.LineIndex || !existing.Element.CheckItemVisibility())
                    {
                        this.UpdateTreeViewItem(existing, line.LineIndex, TreeViewItemType.Item, node);
                        existing.IsDirty = false;
                    }

                    existing.Element.SetItemVisibility(true);
                }
                else
                {
                    pending.Add((line.LineIndex, node));
                }
            }

            // Second pass: lines with no matching row take the rows the first pass left unclaimed,
            // in list order, and new rows are made only when those run out. For example, scrolling
            // ten shown rows by two lines keeps eight rows on their nodes and moves the two rows
            // that left view to the two new lines.
            var free = new Queue<TreeViewItemInfoBase>(this.items.Where(i => !used.Contains(i)));
            foreach (var (index, node) in pending)
            {
                TreeViewItemInfoBase itemInfo;
                if (free.Count > 0)
                {
                    itemInfo = free.Dequeue();
                    this.UpdateTreeViewItem(itemInfo, index, TreeViewItemType.Item, node);
                }
                else
                {
                    itemInfo = this.CreateTreeViewItem(index, TreeViewItemType.Item, node);
                    this.items.Add(itemInfo);
                    container.Children.Add(itemInfo.Element);
                    // Without this, a row made after WireMeasureInvalidateEvent would not report
                    // changes in its content size.
                    if (this.measureHooked)
                        itemInfo.Element.MeasureInvalidated += this.OnItemMeasureInvalidated;
                }

                itemInfo.Element.SetItemVisibility(true);
                used.Add(itemInfo);
            }

            // Rows still unclaimed are hidden and unlinked from any line.
            while (free.Count > 0)
            {
                var itemInfo = free.Dequeue();
                itemInfo.ItemIndex = -1;
                itemInfo.Element.SetItemVisibility(false);
            }

            if (this.TreeView.NodeSizeMode == TreeViewNodeSizeMode.Fixed)
            {
                foreach (var itemInfo in this.ShownItems)
                {
                    double height = this.TreeView.ItemHeight;
                    // In fixed mode the size query can override a row's height line by line; when
                    // it returns false the line keeps its size.
                    if (this.QueryNodeSize(itemInfo.ItemIndex, ref height, (TreeViewItemInfo)itemInfo))
                        container.ScrollRows.LineSizes[itemInfo.ItemIndex] = height;
                }
            }

            this.needsRefresh = false;
        }

        /// <summary>
        /// Measures the rows in view; in dynamic mode each row's height comes from its content.
        /// </summary>
        internal override void MeasureChildren()
        {
            var container = this.Container;
            if (container == null)
                return;

            double width = this.TreeView.AvailableWidth;
            if (this.emptyViewItem != null && this.TreeView.ShowEmptyView())
            {
                ((IView)this.emptyViewItem.Element).Measure(width, container.ScrollRows.LineSizes[0]);
                return;
            }

            // Dynamic mode measures with unbounded height and stores the result as the line's
            // size, and a zero height falls back to ItemHeight. Fixed mode measures each row
            // inside its line's stored height.
            foreach (var itemInfo in this.ShownItems)
            {
                var lineSizes = container.ScrollRows.LineSizes;
                if (this.TreeView.NodeSizeMode == TreeViewNodeSizeMode.Dynamic)
                {
                    var size = ((IView)itemInfo.Element).Measure(width, double.PositiveInfinity);
                    lineSizes[itemInfo.ItemIndex] = size.Height > 0 ? size.Height : this.TreeView.ItemHeight;
                }
                else
                {
                    ((IView)itemInfo.Element).Measure(width, lineSizes[itemInfo.ItemIndex]);
                }
            }
        }

        internal override void ArrangeItems(Size availableSize)
        {
            var container = this.Container;
            if (container == null)
                return;

            var lineSizes = container.ScrollRows.LineSizes;
            if (this.emptyViewItem != null && this.TreeView.ShowEmptyView())
            {
                ((IView)this.emptyViewItem.Element).Arrange(new Rect(0, 0, availableSize.Width, lineSizes[0]));
                return;
            }

            // Each row is placed at the origin the line sizes give for its line, at full width.
            foreach (var itemInfo in this.ShownItems)
            {
                ((IView)itemInfo.Element).Arrange(new Rect(0, lineSizes.GetOrigin(itemInfo.ItemIndex), availableSize.Width, lineSizes[itemInfo.ItemIndex]));
            }

            this.ValidateAndScroll();
        }

        internal override void ProcessCollectionChanged(NotifyCollectionChangedAction action, int oldIndex, int newIndex)
        {
            // The action and indexes are not used: any collection change refits every row in view
            // on the next EnsureItems.
            this.RefreshTreeViewItems();
        }

        internal override void UpdateTreeViewItemSize(TreeViewItemInfoBase item)
        {
            // Marking the row dirty makes the next EnsureItems refit it even if its line is
            // unchanged.
            item.IsDirty = true;
            this.Container?.InvalidateMeasure();
        }

        internal override void WireMeasureInvalidateEvent()
        {
            // The flag keeps a row from being hooked twice.
            if (this.measureHooked)
                return;
            this.measureHooked = true;
            foreach (var item in this.items)
                item.Element.MeasureInvalidated += this.OnItemMeasureInvalidated;
        }

        internal override void UnWireMeasureInvalidateEvent()
        {
            if (!this.measureHooked)
                return;
            this.measureHooked = false;
            foreach (var item in this.items)
                item.Element.MeasureInvalidated -= this.OnItemMeasureInvalidated;
        }

        /// <summary>
        /// startIndex is not used; the refresh waits for the next EnsureItems through needsRefresh.
        /// </summary>
        internal override void RefreshTreeViewItems(int startIndex = -1)
        {
            this.needsRefresh = true;
            this.Container?.InvalidateMeasure();
        }

        internal override TreeViewItemInfoBase GetItemInfo(object node)
        {
            if (node is TreeViewNode treeViewNode)
                return this.GetItemInfo(treeViewNode);
            // Anything else is compared with Equals against the data item of each shown row;
            // hidden rows are never returned.
            return this.ShownItems.FirstOrDefault(i => i.Node != null && Equals(i.Node.Content, node));
        }

        internal override TreeViewItemInfoBase GetItemInfo(TreeViewNode node)
        {
            return this.ShownItems.FirstOrDefault(i => i.Node == node);
        }

        /// <summary>
        /// Gets the position, among the rows that exist, of the row showing the given line (-1 when
        /// it is not in view); itemCount is the number of rows that exist.
        /// </summary>
        internal override int GetItemIndex(int index, out int itemCount)
        {
            itemCount = this.items.Count;
            return this.items.FindIndex(i => i.ItemIndex == index && i.Element.CheckItemVisibility());
        }

        internal override void RefreshTreeViewItem(object node, TreeViewItemInfoBase itemInfo = null)
        {
            var info = itemInfo ?? this.GetItemInfo(node);
            if (info != null && info.Node != null)
            {
                this.UpdateTreeViewItem(info, info.ItemIndex, TreeViewItemType.Item, info.Node);
            }
        }

        internal override void ResetTreeViewItems()
        {
            foreach (var item in this.items)
            {
                // Handlers are removed before rows leave the container so the removed rows stop
                // invalidating the layout.
                if (this.measureHooked)
                    item.Element.MeasureInvalidated -= this.OnItemMeasureInvalidated;
                this.Container?.Children.Remove(item.Element);
            }

            this.items.Clear();
            this.ResetTreeViewItems(TreeViewItemType.EmptyView, true);
            this.Container?.InvalidateMeasure();
        }

        internal override void ResetTreeViewItems(TreeViewItemType itemType, bool canReset = false)
        {
            // Nothing is dropped unless canReset is true; for the empty-view type only the
            // empty-view row goes, and for any other type every row goes.
            if (itemType == TreeViewItemType.EmptyView)
            {
                if (this.emptyViewItem != null && canReset)
                {
                    this.Container?.Children.Remove(this.emptyViewItem.Element);
                    this.emptyViewItem = null;
                }
            }
            else if (canReset)
            {
                this.ResetTreeViewItems();
            }
        }

        internal override void ResetContentViewItems()
        {
            // Hidden rows are flagged too, so they rebuild their node view when reused.
            foreach (var item in this.items)
                item.NeedToReloadNodeView = true;
            this.RefreshTreeViewItems();
        }

        internal override void UpdateSelectedItems()
        {
            // Selection is copied to every row with a node, hidden ones included.
            foreach (var item in this.items)
            {
                if (item.Node != null)
                    item.IsSelectedItem = item.Node.IsSelected;
            }
        }

        internal override void UpdateFocusBorderItems()
        {
            foreach (var item in this.items)
                item.IsBorderSelected = false;
        }

        private void OnItemMeasureInvalidated(object sender, EventArgs e)
        {
            // In fixed mode row heights do not depend on content, so content changes need no new
            // layout.
            if (this.TreeView.NodeSizeMode == TreeViewNodeSizeMode.Dynamic)
                this.Container?.InvalidateMeasure();
        }
    }
}
