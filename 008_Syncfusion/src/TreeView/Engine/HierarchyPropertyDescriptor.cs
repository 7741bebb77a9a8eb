using System;
using System.Collections.ObjectModel;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Names, for data items of one type, the property that holds their child items.
    /// </summary>
    public sealed class HierarchyPropertyDescriptor
    {
        /// <summary>
        /// Gets or sets the type of data item the descriptor applies to (an exact match).
        /// </summary>
        public Type TargetType { get; set; }

        /// <summary>
        /// Gets or sets the name of the property holding the child items.
        /// </summary>
        public string ChildPropertyName { get; set; }
    }

    /// <summary>
    /// The hierarchy descriptors of a tree view.
    /// </summary>
    public sealed class HierarchyPropertyDescriptors : ObservableCollection<HierarchyPropertyDescriptor>
    {
    }
}
