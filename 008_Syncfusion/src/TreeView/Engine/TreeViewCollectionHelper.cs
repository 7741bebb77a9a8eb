using System;
using System.Collections.Concurrent;

namespace Syncfusion.TreeView.Engine
{
    /// <summary>
    /// Reads property values (a name or a dotted path) from data items, keeping one property table per type.
    /// </summary>
    internal static class TreeViewCollectionHelper
    {
        private static readonly ConcurrentDictionary<Type, PropertyInfoCollection> properties = new ConcurrentDictionary<Type, PropertyInfoCollection>();

        internal static object GetValue(object item, string propertyName)
        {
            if (item == null || string.IsNullOrEmpty(propertyName))
                return null;
            return properties.GetOrAdd(item.GetType(), type => new PropertyInfoCollection(type)).GetValue(item, propertyName);
        }
    }
}
