using System;
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Provides the default implementation for sorting nodes in tree view.
    /// </summary>
    internal sealed class TreeViewNodeComparerBase : IComparer<TreeViewNode>
    {
        /// <summary>
        /// Gets or sets the sort descriptor to sort nodes.
        /// </summary>
        protected readonly SortDescriptor sortDescriptor;

        /// <summary>
        /// A flag to check whether the model is bound to tree view.
        /// </summary>
        protected readonly bool? isBoundMode;

        /// <summary>
        /// Initialize a new instance of <see cref="TreeViewNodeComparerBase"/> class.
        /// </summary>
        /// <param name="sortDescriptor">Gets or sets the sort descriptor.</param>
        /// <param name="isBoundMode">Indicates whether the tree view node is bound with model or not.</param>
        internal TreeViewNodeComparerBase(SortDescriptor sortDescriptor, bool? isBoundMode)
        {
            this.sortDescriptor = sortDescriptor;
            this.isBoundMode = isBoundMode;
        }

        /// <summary>
        /// Compare two tree view nodes based on sort descriptors.
        /// </summary>
        /// <param name="node1">Gets or sets left node.</param>
        /// <param name="node2">Gets or sets right node.</param>
        /// <returns>Returns a negative integer if node1 &lt; node2, 
        /// returns a positive integer if node 1 &gt; node2, 
        /// returns 0 if node 1 == node2.</returns>
        public int Compare(TreeViewNode node1, TreeViewNode node2)
        {
            if (node1 == null && node2 == null)
            {
                return 0;
            }

            if (node1 == null)
            {
                return -1;
            }

            if (node2 == null)
            {
                return 1;
            }

            // A node without content sorts before one with content; two content-less nodes are
            // equal.
            if (node1.Content == null && node2.Content == null)
            {
                return 0;
            }
            
            if (node1.Content == null)
            {
                return -1;
            }

            if (node2.Content == null)
            {
                return 1;
            }

            return CompareNodes(node1, node2, sortDescriptor);
        }

        /// <summary>
        /// Precedence: a custom comparer wins, then a property name, otherwise every pair compares
        /// equal and the order is kept as is.
        /// </summary>
        private int CompareNodes(TreeViewNode node1, TreeViewNode node2, SortDescriptor sortDescriptor)
        {
            if (sortDescriptor.Comparer != null)
            {
                int customResult = sortDescriptor.Comparer.Compare(node1.Content, node2.Content);
                // Descending negates the result, so a comparer returning int.MinValue would stay
                // negative.
                return sortDescriptor.Direction == SortDirection.Ascending ?
                    customResult : -customResult;
            }

            if (string.IsNullOrEmpty(sortDescriptor.PropertyName))
            {
                return 0;
            }

            object value1 = null, value2 = null;
            // A null flag means no binding mode is known, so nodes fall back to their Order value
            // instead of a property.
            if (this.isBoundMode.HasValue)
            {
                // Bound mode reads the property from the bound item, unbound mode from the node
                // itself.
                var content1 = isBoundMode.GetValueOrDefault() ? node1.Content : node1;
                var content2 = isBoundMode.GetValueOrDefault() ? node2.Content : node2;
                value1 = GetPropertyValueSafe(content1, sortDescriptor.PropertyName);
                value2 = GetPropertyValueSafe(content2, sortDescriptor.PropertyName);

                if (value1 == null && value2 == null)
                {
                    return 0;
                }

                // Missing property values sort before present ones, mirroring the null-content
                // rule above.
                if (value1 == null)
                {
                    return -1;
                }

                if (value2 == null)
                {
                    return 1;
                }
            }
            else
            {
                value1 = node1.Order;
                value2 = node2.Order;
            }

            // Only value1 must be comparable; value2 is passed as is, so mixed types can make
            // CompareTo throw.
            if (value1 is IComparable comparable)
            {
                int comparisionResult = comparable.CompareTo(value2);
                return sortDescriptor.Direction == SortDirection.Ascending ?
                    comparisionResult : -comparisionResult;
            }
            else
            {
                // Non-comparable values fall back to their ToString text, with null treated as an
                // empty string.
                var value1Str = value1 != null ? value1.ToString() : null;
                if (value1Str == null)
                {
                    value1Str = string.Empty;
                }
                var value2Str = value2 != null ? value2.ToString() : null;
                if (value2Str == null)
                {
                    value2Str = string.Empty;
                }
                int comparisonResult = string.Compare(value1Str, value2Str);
                return sortDescriptor.Direction == SortDirection.Ascending ?
                    comparisonResult : -comparisonResult;
            }
        }

        /// <summary>
        /// Tries to get the property value of an object safely.
        /// </summary>
        private object GetPropertyValueSafe(object obj, string propertyName)
        {
            if (obj == null || string.IsNullOrEmpty(propertyName))
            {
                return obj;
            }

            // Support for nested property paths (e.g., "Object.Name")
            var propertyPath = propertyName.Split('.');
            object currentValue = obj;

            foreach (var prop in propertyPath)
            {
                if (currentValue == null)
                {
                    return null;
                }

                var propInfo = currentValue.GetType().GetProperty(prop);
                // A segment that names no property is skipped and the current value is carried on
                // unchanged.
                if (propInfo != null)
                {
                    var getter = propInfo.GetGetMethod();
                    if (getter == null)
                    {
                        return null;
                    }

                    // Static getters are invoked with no target instance.
                    currentValue = getter.IsStatic
                        ? getter.Invoke(null, null)
                        : getter.Invoke(currentValue, null);
                }
            }
            return currentValue;
        }
    }
}
