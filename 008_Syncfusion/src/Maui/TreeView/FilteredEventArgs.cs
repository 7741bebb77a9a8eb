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
        internal TreeViewFilterMode FilterMode
        {
            set
            {
                this.filterMode = value;
            }
        }

        /// <summary>
        /// Gets the filter text of applied filtering.
        /// </summary>
        internal string FilterText
        {
            set
            {
                this.text = value;
            }
        }

        /// <summary>
        /// Gets the match count of applied filtering.
        /// </summary>
        internal int MatchCount
        {
            // Number of matches the applied filter produced, assigned only inside the assembly.
            set
            {
                this.matchCount = value;
            }
        }
    }
}
