using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Represents an empty view item in the tree view when there are no valid nodes to display.
    /// </summary>
    internal sealed class TreeViewEmptyViewItem : TreeViewItem
    {
        /// <summary>
        /// Initializes a new instance of the TreeViewEmptyViewItem class.
        /// </summary>
        public TreeViewEmptyViewItem()
        {            
        }
    }
}
