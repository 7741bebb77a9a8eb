namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Specifies event arguments that provide data for <see cref="SfTreeView.Loaded"/> event.
    /// </summary>
    public sealed class TreeViewLoadedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a loaded event args
        /// </summary>
        public TreeViewLoadedEventArgs()
        {
        }
    }
}
