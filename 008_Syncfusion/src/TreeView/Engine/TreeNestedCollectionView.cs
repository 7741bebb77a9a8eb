/*
 * Builds tree nodes from nested data in which each item exposes its children through a property.
 * For a root request RequestTreeItems takes the tree view's ItemsSource. For a parent item it
 * reads the child collection through the HierarchyPropertyDescriptor whose TargetType equals the
 * item's type, or else through ChildPropertyName, and then hands the result to PopulateTreeNodes.
 * When a load-on-demand command can execute for the parent node, the node is only marked as having
 * children and loading is left to that command.
 */
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using Syncfusion.Maui.TreeView;

namespace Syncfusion.TreeView.Engine
{
	internal sealed class TreeNestedCollectionView : TreeQueryableCollectionView
    {
        public TreeNestedCollectionView(IEnumerable source, ITreeCollectionView treeView) : base(source, treeView)
        {
        }

        internal sealed override void RequestTreeItems(TreeViewRequestTreeItemsEventArgs e)
        {
            // Only a root request or a parent with no child nodes yet goes on, so a populated
            // parent is not rebuilt.
            if ((e.ParentNode != null && !e.ParentNode.ChildNodes.Any()) || e.ParentNode == null)
            {
                HierarchyPropertyDescriptor descriptor = null;
                if (e.ParentItem == null)
                {
                    e.ChildItems = this.treeView?.ItemsSource as IEnumerable;
                }
                else
                {
					if (e.ParentNode is not null && this.treeView?.LoadOnDemandCommand != null)
					{
						// When the command can execute, nothing is populated here and the method
						// returns right away.
						bool canExecute = this.treeView.LoadOnDemandCommand.CanExecute(e.ParentNode);
						if (canExecute)
						{
							e.ParentNode.HasChildNodes = canExecute;
							return;
						}
						else
						{
							if (e.ParentNode.ChildNodes.Any())
								e.ParentNode.HasChildNodes = true;
							else
								e.ParentNode.HasChildNodes = false;
						}
					}
					if (e.ParentNode != null && !e.ParentNode.HasChildNodes)
                    {
                        if (this.treeView?.HierarchyPropertyDescriptors != null)
                        {
                            foreach (HierarchyPropertyDescriptor hierarchyDescriptor in (IEnumerable)this.treeView.HierarchyPropertyDescriptors)
                            {
                                // The type match is exact, so an item of a subclass of TargetType
                                // falls back to ChildPropertyName.
                                if (hierarchyDescriptor.TargetType == e.ParentItem.GetType())
                                {
                                    e.ChildItems = GetChildSource(e.ParentItem, hierarchyDescriptor.ChildPropertyName);
                                    descriptor = hierarchyDescriptor;
                                    break;
                                }
                            }
                        }
                        if (descriptor == null)
                        {
                            e.ChildItems = GetChildSource(e.ParentItem, this.treeView?.ChildPropertyName);
                        }
                        
                        // HasChildNodes is set true only when the child source raises
                        // collection-change notifications. PopulateNodes may reset it later from
                        // the nodes it actually creates.
                        if (e.ChildItems is System.Collections.Specialized.INotifyCollectionChanged)
                        {
                            e.ParentNode.HasChildNodes = true;
                        }
                        else
                        {
                            e.ParentNode.HasChildNodes = false;
                        }
                    }
                }

                if (e.CanAddChildNode)
                {
                    this.PopulateTreeNodes(e);
                    // In Instant mode the new children are requested in turn, so the whole subtree
                    // is built at once.
                    if (this.treeView?.NodePopulationMode == TreeNodePopulationMode.Instant && e.ParentNode != null && e.ParentNode.ChildNodes.Any())
                        RequestTreeItems(e.ParentNode.ChildNodes);
				}
            }
        }
        /// <summary>
        /// The node and flag arguments are not used, and the result is the same as the two-argument
        /// overload.
        /// </summary>
        internal IEnumerable GetChildSource(object item, string propertyName, TreeViewNode node, bool flag = false)
        {
            return GetChildSource(item, propertyName);
        }
        private IEnumerable GetChildSource(object item, string propertyName)
		{
            // A value that is not IEnumerable becomes null.
            return TreeViewCollectionHelper.GetValue(item, propertyName) as IEnumerable;
		}
    }
}
