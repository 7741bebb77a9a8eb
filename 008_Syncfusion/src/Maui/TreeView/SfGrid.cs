namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Represents the sf grid.
    /// </summary>
    internal class SfGrid : Grid
    {
        /// <summary>
        /// Initializes the new instance of the <see cref="SfGrid"/> class.
        /// </summary>
        public SfGrid()
        {
            // An explicit type-keyed style stops implicit Grid styles from applying to this grid.
            this.Style = new Style(typeof(SfGrid));
        }
    }
}
