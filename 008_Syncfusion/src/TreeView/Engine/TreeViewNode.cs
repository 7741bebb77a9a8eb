using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Called when a property of a node, or of the data item it holds, changes.
    /// </summary>
    internal delegate void TreeViewNodePropertyChangedEventHandler(TreeViewNode node, PropertyChangeNotificationSource notificationSource, PropertyChangedEventArgs e);

    /// <summary>
    /// Called when the child nodes of a node change; count is the number of rows involved, or -1.
    /// </summary>
    internal delegate void TreeViewNodeChildNodesCollectionChangedEventHandler(TreeViewNode node, int count, NotifyCollectionChangedEventArgs e);

    /// <summary>
    /// Represents one node of the tree: a data item (Content), its place in the hierarchy and its
    /// expanded, checked and selected state.
    /// </summary>
    public partial class TreeViewNode : INotifyPropertyChanged, IDisposable
    {
        private object content;
        private int level;
        private bool isExpanded;
        private bool? isChecked = false;
        private bool hasChildNodes;
        private bool isSelected;
        private TreeViewNode parentNode;
        private TreeViewNodeCollection childNodes;
        private int yAmountCache = -1;
        private bool isDirty = true;
        private INotifyPropertyChanged subscribedContent;
        internal IEnumerable childItemSource;

        /// <summary>
        /// Initializes a new node that is not bound to data (its children are added by hand).
        /// </summary>
        public TreeViewNode()
        {
            this.childNodes = new TreeViewNodeCollection(this);
        }

        /// <summary>
        /// Initializes a node for a data item at the given level; index is the item's position in its source.
        /// </summary>
        internal TreeViewNode(object content, int level, bool hasChildItemsSet, TreeViewNode parentNode, int index)
            : this()
        {
            this.content = content;
            this.level = level;
            this.parentNode = parentNode;
            this.Order = index;
        }

        /// <inheritdoc/>
        public event PropertyChangedEventHandler PropertyChanged;

        internal event TreeViewNodePropertyChangedEventHandler TreeViewNodePropertyChanged;

        internal event TreeViewNodeChildNodesCollectionChangedEventHandler TreeViewNodeChildNodesCollectionChanged;

        /// <summary>
        /// Gets or sets the data item (bound mode) or the object shown for the node (unbound mode).
        /// </summary>
        public object Content
        {
            get { return this.content; }
            set
            {
                if (this.content == value)
                    return;
                bool subscribed = this.subscribedContent != null;
                this.UnSubscribeContentPropertyChange();
                this.content = value;
                if (subscribed)
                    this.SubscribeContentPropertyChange();
                this.RaisePropertyChanged(nameof(Content));
            }
        }

        /// <summary>
        /// Gets the depth of the node: 0 for root nodes.
        /// </summary>
        public int Level
        {
            get { return this.level; }
            internal set
            {
                if (this.level == value)
                    return;
                this.level = value;
                foreach (var child in this.childNodes)
                    child.Level = value + 1;
                this.RaisePropertyChanged(nameof(Level));
            }
        }

        /// <summary>
        /// Gets the parent node, or null for a root node.
        /// </summary>
        public TreeViewNode ParentNode
        {
            get { return this.parentNode; }
            internal set
            {
                this.parentNode = value;
                this.Level = value == null ? 0 : value.Level + 1;
            }
        }

        /// <summary>
        /// Gets the child nodes.
        /// </summary>
        public TreeViewNodeCollection ChildNodes
        {
            get { return this.childNodes; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the node has (or can load) child nodes.
        /// </summary>
        public bool HasChildNodes
        {
            get { return this.hasChildNodes; }
            set
            {
                if (this.hasChildNodes == value)
                    return;
                this.hasChildNodes = value;
                this.RaisePropertyChanged(nameof(HasChildNodes));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the child nodes are shown.
        /// </summary>
        public bool IsExpanded
        {
            get { return this.isExpanded; }
            set
            {
                if (this.isExpanded == value)
                    return;
                this.isExpanded = value;
                this.SetDirtyOnExpandOrCollapse();
                this.RaisePropertyChanged(nameof(IsExpanded));
            }
        }

        /// <summary>
        /// Gets or sets the check state: true, false, or null for indeterminate.
        /// </summary>
        public bool? IsChecked
        {
            get { return this.isChecked; }
            set { this.SetIsChecked(value, true); }
        }

        /// <summary>
        /// Gets a value indicating whether the node is selected.
        /// </summary>
        public bool IsSelected
        {
            get { return this.isSelected; }
            internal set
            {
                if (this.isSelected == value)
                    return;
                this.isSelected = value;
                this.RaisePropertyChanged(nameof(IsSelected));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether a filter hides the node.
        /// </summary>
        internal bool IsFilteredOut { get; set; }

        /// <summary>
        /// Gets or sets the position of the node in its source, which restores the order when sorting is cleared.
        /// </summary>
        internal int Order { get; set; } = -1;

        /// <summary>
        /// Gets a value indicating whether the last check state was set for the node and its branch
        /// (so children created later take it), rather than copied from the checked items.
        /// </summary>
        internal bool ShouldUpdateChildNodes { get; private set; } = true;

        /// <summary>
        /// Gets or sets the child items to build the child nodes from.
        /// </summary>
        internal IEnumerable ChildItemSource
        {
            get { return this.childItemSource; }
            set
            {
                this.childItemSource = value;
                this.RaisePropertyChanged(nameof(ChildItemSource));
            }
        }

        /// <summary>
        /// Sets the check state; shouldUpdateChildNodes tells whether children created later follow it.
        /// </summary>
        internal void SetIsChecked(bool? value, bool shouldUpdateChildNodes)
        {
            this.ShouldUpdateChildNodes = shouldUpdateChildNodes;
            if (this.isChecked == value)
                return;
            this.isChecked = value;
            this.RaisePropertyChanged(nameof(IsChecked));
        }

        /// <summary>
        /// Marks the row count of the node as stale.
        /// </summary>
        internal void SetDirty()
        {
            this.isDirty = true;
        }

        /// <summary>
        /// Marks the row counts of the node and all its ancestors as stale.
        /// </summary>
        internal void SetDirtyOnExpandOrCollapse()
        {
            var node = this;
            while (node != null)
            {
                node.isDirty = true;
                node = node.ParentNode;
            }
        }

        /// <summary>
        /// Gets the number of rows the node takes in the view: its own row (unless filtered out)
        /// plus the rows of its children while it is expanded.
        /// </summary>
        internal int GetYAmountCache()
        {
            if (this.isDirty || this.yAmountCache < 0)
            {
                int count = this.IsFilteredOut ? 0 : 1;
                if (this.IsExpanded)
                {
                    foreach (var child in this.childNodes)
                        count += child.GetYAmountCache();
                }

                this.yAmountCache = count;
                this.isDirty = false;
            }

            return this.yAmountCache;
        }

        /// <summary>
        /// Gets the deepest level shown below (and including) the node.
        /// </summary>
        internal int GetMaxLevel()
        {
            int max = this.Level;
            if (this.IsExpanded)
            {
                foreach (var child in this.childNodes)
                    max = Math.Max(max, child.GetMaxLevel());
            }

            return max;
        }

        /// <summary>
        /// Listens to property changes of the content; returns false when the content does not raise them.
        /// </summary>
        internal bool SubscribeContentPropertyChange()
        {
            if (this.content is INotifyPropertyChanged notifier)
            {
                if (this.subscribedContent == null)
                {
                    notifier.PropertyChanged += this.Content_PropertyChanged;
                    this.subscribedContent = notifier;
                }

                return true;
            }

            return false;
        }

        internal void UnSubscribeContentPropertyChange()
        {
            if (this.subscribedContent != null)
            {
                this.subscribedContent.PropertyChanged -= this.Content_PropertyChanged;
                this.subscribedContent = null;
            }
        }

        /// <summary>
        /// Raised on a root node for a change in the child nodes of any node of its branch.
        /// </summary>
        internal void NotifyCollectionChangedToRootNode(TreeViewNode node, int count, NotifyCollectionChangedEventArgs args)
        {
            this.TreeViewNodeChildNodesCollectionChanged?.Invoke(node, count, args);
        }

        /// <inheritdoc/>
        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return this.content?.ToString() ?? base.ToString();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.UnSubscribeContentPropertyChange();
                this.childNodes?.Dispose();
                this.parentNode = null;
            }
        }

        private void Content_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.NotifyPropertyChangedToRootNode(PropertyChangeNotificationSource.Content, e);
        }

        private void RaisePropertyChanged([CallerMemberName] string propertyName = null)
        {
            var args = new PropertyChangedEventArgs(propertyName);
            this.PropertyChanged?.Invoke(this, args);
            this.NotifyPropertyChangedToRootNode(PropertyChangeNotificationSource.TreeViewNodeProperty, args);
        }

        /// <summary>
        /// Node property changes reach the tree through the root node of the branch, whose events
        /// the root collection listens to.
        /// </summary>
        private void NotifyPropertyChangedToRootNode(PropertyChangeNotificationSource source, PropertyChangedEventArgs e)
        {
            var root = this;
            while (root.ParentNode != null)
                root = root.ParentNode;
            root.TreeViewNodePropertyChanged?.Invoke(this, source, e);
        }
    }

    /// <summary>
    /// Tells whether a node property change came from the node itself or from its content.
    /// </summary>
    internal enum PropertyChangeNotificationSource
    {
        TreeViewNodeProperty,
        Content,
    }
}
