namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// A row of the tree view as events report it: the node it shows and its place.
    /// </summary>
    public interface ITreeItemView
    {
        /// <summary>Gets the node of the row.</summary>
        Syncfusion.TreeView.Engine.TreeViewNode Node { get; }

        /// <summary>Gets a value indicating whether the row is selected.</summary>
        bool IsSelectedItem { get; }
    }
}
