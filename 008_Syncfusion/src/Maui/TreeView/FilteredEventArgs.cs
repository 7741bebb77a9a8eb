namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Specifies event arguments that provide data for <see cref="SfTreeView.Filtered"/> event.
    /// </summary>
    public sealed class FilteredEventArgs : EventArgs
    {
        /// <summary>
        /// Raised after filtering, with no Cancel flag. It reports the mode, text and number of
        /// matches.
        /// </summary>
        private TreeViewFilterMode filterMode;

        private string text;

        private int matchCount;

        /// <summary>
        /// Creates a filtered event args.
        /// </summary>
        public FilteredEventArgs()
        {
        }

        /// <summary>
        /// Gets the filter mode of applied filtering.
        /// </summary>
        public TreeViewFilterMode FilterMode
        {
            get
            {
                return this.filterMode;
            }

            internal set
            {
                this.filterMode = value;
            }
        }

        /// <summary>
        /// Gets the filter text of applied filtering.
        /// </summary>
        public string FilterText
        {
            get
            {
                return this.text;
            }

            internal set
            {
                this.text = value;
            }
        }

        /// <summary>
        /// Gets the match count of applied filtering.
        /// </summary>
        public int MatchCount
        {
            get
            {
                return this.matchCount;
            }

            // Number of matches the applied filter produced, assigned only inside the assembly.
            internal set
            {
                this.matchCount = value;
            }
        }
    }
}
