using System;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>How a node's check box state relates to its parent and children.</summary>
    public enum TreeNodeCheckBoxMode
    {
        /// <summary>No check boxes.</summary>
        None,
        /// <summary>Each node is checked on its own.</summary>
        Individual,
        /// <summary>Checking a node checks its branch, and parents follow their children.</summary>
        Recursive,
    }

    /// <summary>Which changes of the bound data the tree view listens to.</summary>
    [Flags]
    public enum TreeViewNotificationSubscriptionMode
    {
        /// <summary>Nothing.</summary>
        None = 0,
        /// <summary>Collection changes of the item sources.</summary>
        CollectionChange = 1,
        /// <summary>Property changes of the data items.</summary>
        PropertyChange = 2,
    }

    /// <summary>When child nodes are created.</summary>
    public enum TreeNodePopulationMode
    {
        /// <summary>When a node is expanded.</summary>
        OnDemand,
        /// <summary>All at once, when the tree is built.</summary>
        Instant,
    }

    /// <summary>Which nodes are expanded when the tree is built.</summary>
    public enum TreeViewAutoExpandMode
    {
        /// <summary>None.</summary>
        None,
        /// <summary>The root nodes.</summary>
        RootNodesExpanded,
        /// <summary>All nodes.</summary>
        AllNodesExpanded,
    }

    /// <summary>How a node view refreshes.</summary>
    internal enum TreeViewRefreshMode
    {
        None,
        DeferRefresh,
    }

    /// <summary>Sort direction of a <see cref="SortDescriptor"/>.</summary>
    public enum TreeViewSortDirection
    {
        /// <summary>Smallest first.</summary>
        Ascending,
        /// <summary>Largest first.</summary>
        Descending,
    }

    /// <summary>What a tap expands or collapses.</summary>
    public enum ExpandActionTarget
    {
        /// <summary>A tap on the expander.</summary>
        Expander,
        /// <summary>A tap anywhere on the node.</summary>
        Node,
        /// <summary>Nothing expands on tap.</summary>
        None,
    }
}
