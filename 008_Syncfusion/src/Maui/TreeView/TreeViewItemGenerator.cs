/*
 * Builds the row pieces for the tree view and refits reused rows. A node row is a TreeViewItem
 * holding a TreeNodeView, and an empty-view row is a TreeViewEmptyViewItem holding whatever the
 * EmptyView resolves to. Each path records the row's line in ItemIndex and ends by setting
 * IsEnsured. The create methods link the item info and its element to each other before filling
 * content, and the empty-view create path calls its update path so both fill content the same way.
 */
using Syncfusion.TreeView.Engine;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Creates the rows of the tree view (item, node view and content) and fits reused rows to new nodes.
    /// </summary>
    internal sealed class TreeViewItemGenerator
    {
        /// <summary>
        /// The owning tree view; its settings (dragging, templates, empty view) are read on every
        /// call, so rows follow the current values.
        /// </summary>
        private readonly SfTreeView treeView;

        internal TreeViewItemGenerator(SfTreeView treeView)
        {
            this.treeView = treeView;
        }

        internal TreeViewItemInfo CreateNodeItem(int index, TreeViewNode node)
        {
            var itemInfo = new TreeViewItemInfo { TreeView = this.treeView, Node = node, ItemType = TreeViewItemType.Item };
            var element = new TreeViewItem { TreeViewItemInfo = itemInfo };
            itemInfo.Element = element;
            itemInfo.TreeNodeView = new TreeNodeView(itemInfo);
            element.AddChild(itemInfo.TreeNodeView);
            element.UpdateDragGesture(this.treeView.AllowDragging);
            itemInfo.ItemIndex = index;
            // Selection is copied before UpdateBackground because the background is picked from
            // IsSelectedItem.
            itemInfo.IsSelectedItem = node.IsSelected;
            element.UpdateBackground();
            itemInfo.IsEnsured = true;
            return itemInfo;
        }

        internal void UpdateNodeItem(TreeViewItemInfoBase itemInfo, int index, TreeViewNode node)
        {
            if (itemInfo.Node != node)
            {
                itemInfo.Node = node;
                // Only a DataTemplateSelector can pick a different template for a new node, so
                // only then is the node view flagged; with a plain template the flag becomes
                // false, overwriting any earlier value.
                itemInfo.NeedToReloadNodeView = this.treeView.ItemTemplate is DataTemplateSelector;
            }

            itemInfo.TreeNodeView?.UpdateColumns();
            itemInfo.TreeNodeView?.UpdateContent();
            itemInfo.Element?.UpdateDragGesture(this.treeView.AllowDragging);
            itemInfo.ItemIndex = index;
            itemInfo.IsSelectedItem = node.IsSelected;
            itemInfo.Element?.UpdateBackground();
            // The new node may sit at another level, so the row is remeasured to recompute its
            // indentation.
            itemInfo.Element?.InvalidateMeasure();
            itemInfo.IsEnsured = true;
        }

        internal TreeViewItemInfo CreateEmptyViewItem(int index)
        {
            var itemInfo = new TreeViewItemInfo { TreeView = this.treeView, ItemType = TreeViewItemType.EmptyView, NeedToReloadNodeView = false };
            var element = new TreeViewEmptyViewItem { TreeViewItemInfo = itemInfo };
            itemInfo.Element = element;
            this.UpdateEmptyViewItem(itemInfo, index);
            return itemInfo;
        }

        /// <summary>
        /// The empty view is shown as is when it is a view, as a label when it is text, and through
        /// the empty view template otherwise.
        /// </summary>
        internal void UpdateEmptyViewItem(TreeViewItemInfoBase itemInfo, int index)
        {
            var element = itemInfo.Element;
            var emptyView = this.treeView.EmptyView;
            if (emptyView is View view)
            {
                element.Content = view;
            }
            else if (this.treeView.ShowEmptyViewTemplate())
            {
                // A template whose content is not a View yields null content here.
                var content = this.treeView.EmptyViewTemplate.CreateContent() as View;
                if (content != null)
                {
                    content.BindingContext = emptyView;
                }

                element.Content = content;
            }
            else
            {
                element.Content = new EmptyViewLabel(element) { Text = emptyView?.ToString() };
            }

            itemInfo.ItemIndex = index;
            itemInfo.IsEnsured = true;
        }
    }
}
