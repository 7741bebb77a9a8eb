using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.GridCommon.ScrollAxis;
using Syncfusion.TreeView.Engine;
using System.Collections.Specialized;

#if GTK
using MThickness = Syncfusion.Maui.TreeView.NativeThickness;
using MRect = Syncfusion.Maui.TreeView.NativeRectangle;
#else
using MRect = Microsoft.Maui.Graphics.Rect;
using MThickness = Microsoft.Maui.Thickness;
#endif

namespace Syncfusion.Maui.TreeView
{
    internal abstract class LayoutBase
    {
        internal SfTreeView TreeView { get; set; }

        internal int ScrollIndex = -1;
        internal TreeViewNode NodeInAnimation { get; set; } = null;

        internal ScrollToPosition ScrollToPosition = ScrollToPosition.MakeVisible;

        internal VisibleLineInfo GetVisibleLineInfo(int bodyIndex)
        {
            return this.TreeView?.TreeNodeContainer?.ScrollRows?.GetVisibleLineAtLineIndex(bodyIndex);
        }

        internal VisibleLinesCollection GetVisibleLines()
        {
            return this.TreeView?.TreeNodeContainer?.ScrollRows?.GetVisibleLines();
        }

        internal TreeViewItemInfo CreateTreeViewItem(int index, TreeViewItemType itemType, TreeViewNode node)
        {
            var itemInfo = default(TreeViewItemInfo);

            if (this.TreeView != null && this.TreeView.ItemGenerator != null)
            {
                if (itemType == TreeViewItemType.EmptyView)
                {
                    itemInfo = this.TreeView.ItemGenerator.CreateEmptyViewItem(index);
                }
                else
                {
                    itemInfo = this.TreeView.ItemGenerator.CreateNodeItem(index, node);
                }
            }

            return itemInfo;
        }

        internal void UpdateTreeViewItem(TreeViewItemInfoBase item, int index, TreeViewItemType treeViewItemType, TreeViewNode node)
        {
            if (this.TreeView != null && this.TreeView.ItemGenerator != null)
            {
                if(treeViewItemType == TreeViewItemType.EmptyView)
                {
                    this.TreeView.ItemGenerator.UpdateEmptyViewItem(item, index);
                    return;
                }

                this.TreeView.ItemGenerator.UpdateNodeItem(item, index, node);
            }
        }

        internal bool QueryNodeSize(int bodyIndex, ref double rowHeight,  TreeViewItemInfo itemInfo)
        {
            if (!this.TreeView.CanQueryNodeSize())
            {
                return false;
            }

            var eventArgs = new QueryNodeSizeEventArgs()
            {
                Node = itemInfo.Node,
                Height = rowHeight,
                TreeNodeInfo = itemInfo
            };

            this.TreeView.RaiseQueryNodeSize(eventArgs);
            if (eventArgs.Handled)
            {
                rowHeight = eventArgs.Height;
            }

            return true;
        }

        internal abstract void ProcessCollectionChanged(NotifyCollectionChangedAction action, int oldIndex, int newIndex);

        internal abstract void UpdateTreeViewItemSize(TreeViewItemInfoBase item);

        internal abstract void EnsureItems(VisibleLinesCollection visibleLines);

        internal abstract void ArrangeItems(Size availableSize);

        internal abstract void WireMeasureInvalidateEvent();

        internal abstract void UnWireMeasureInvalidateEvent();

        internal void ValidateAndScroll()
        { if (this.TreeView == null)
                return;

            if (ScrollIndex != -1)
            {
                VisibleLineInfo lastBodyVisibleLine = null;
                {
                    lastBodyVisibleLine = this.TreeView.TreeNodeContainer.ScrollRows.LastBodyVisibleLine;
                }

                var nodeContainer = this.TreeView.TreeNodeContainer;
                var visibleLines = nodeContainer.ScrollRows.GetVisibleLines();

                if (visibleLines.Count > 0)
                {
                    int firstBodyIndex = visibleLines[visibleLines.FirstBodyVisibleIndex].LineIndex;
                    int lastBodyIndex = visibleLines[visibleLines.LastBodyVisibleIndex].LineIndex;

                    if ((ScrollIndex < firstBodyIndex) || ((ScrollIndex > lastBodyIndex && lastBodyIndex != nodeContainer.RowCount - 1) || (lastBodyVisibleLine != null && lastBodyVisibleLine.LineIndex == ScrollIndex && (int)lastBodyVisibleLine.ClippedCornerExtent > 0)))
                    {
                        this.TreeView.BringIntoView(ScrollIndex, ScrollToPosition, true, false);
                    }
                    else if (ScrollIndex != -1 && this.TreeView.NodeSizeMode == TreeViewNodeSizeMode.Dynamic)
                    {
                        this.TreeView.BringIntoView(ScrollIndex, ScrollToPosition, true, false);
                        ScrollIndex = -1;
                    }
                    else
                    {
                        ScrollIndex = -1;
                    }
                }
            }
        }

        internal abstract void UpdateRowCount();

        internal abstract void RefreshTreeViewItems(int startIndex = -1);

        internal abstract TreeViewItemInfoBase GetItemInfo(object node);

        internal abstract TreeViewItemInfoBase GetItemInfo(TreeViewNode node);

        internal abstract int GetItemIndex(int index, out int itemCount);

        internal abstract void RefreshTreeViewItem(
            object node, TreeViewItemInfoBase itemInfo = null);

        internal abstract void ResetTreeViewItems();

        internal abstract void ResetTreeViewItems(TreeViewItemType itemType, bool canReset = false);

        internal abstract void ResetContentViewItems();

        internal virtual void MeasureChildren() { }

        internal abstract void UpdateSelectedItems();

        internal abstract void UpdateFocusBorderItems();

    }
}
