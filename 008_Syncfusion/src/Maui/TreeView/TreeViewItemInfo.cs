namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Represents a class for storing the item information about tree view item.
    /// </summary>
    public sealed class TreeViewItemInfo : TreeViewItemInfoBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TreeViewItemInfo"/> class.
        /// </summary>
        public TreeViewItemInfo()
        {
            // A new item has no node content view yet, so it starts flagged for the view to be
            // loaded.
            this.NeedToReloadNodeView = true;
        }
    }
}
