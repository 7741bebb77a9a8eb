namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// Pairs a sort description with its position among the active sorts.
    /// </summary>
    public class SortDescriptionIndex
    {
        /// <summary>
        /// Gets or sets the index.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Gets or sets the sort description.
        /// </summary>
        public SortDescription SortDescription { get; set; }
    }
}
