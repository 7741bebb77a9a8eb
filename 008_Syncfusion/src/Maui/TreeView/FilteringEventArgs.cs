using System.Collections.Generic;
using System.ComponentModel;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Specifies event arguments that provide data for <see cref="SfTreeView.Filtering"/> event.
    /// </summary>
    public sealed class FilteringEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Derives from CancelEventArgs, so a handler can stop the filter request before it runs.
        /// </summary>
        private TreeViewFilterMode filterMode;

        private string text;

        private string path;

        /// <summary>
        /// Path holds a single filter path and paths holds several, so one request can target one
        /// path or a list.
        /// </summary>
        private IList<string> paths;

        /// <summary>
        /// Creates a filtering event args.
        /// </summary>
        public FilteringEventArgs()
        {
        }

        /// <summary>
        /// Gets the filtering mode of filter request.
        /// </summary>
        public TreeViewFilterMode FilterMode
        {
            get
            {
                return this.filterMode;
            }

            // Filter mode, text and paths can only be assigned inside the assembly.
            internal set
            {
                this.filterMode = value;
            }
        }

        /// <summary>
        /// Get the filtering text of filter request.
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
        /// Gets the path of specific node/path of specific filter request.
        /// </summary>
        public string FilterPath
        {
            get
            {
                return this.path;
            }

            internal set
            {
                this.path = value;
            }
        }

        /// <summary>
        /// Gets the paths of specific nodes/paths of filter requests.
        /// </summary>
        public IList<string> FilterPaths
        {
            get
            {
                return this.paths;
            }

            internal set
            {
                this.paths = value;
            }
        }
    }
}
