using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Xml;

namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// A view over a source collection. Its records follow the source order, sorted by the sort
    /// descriptions (in turn, stable); the properties of the items are read through the view's
    /// property access provider (XML attributes for XmlElement items, CLR properties otherwise).
    /// </summary>
    public class CollectionViewAdv : ICollectionViewAdv, IDisposable
    {
        private ItemPropertiesProvider propertiesProvider;

        public CollectionViewAdv(IEnumerable source)
        {
            this.SourceCollection = source;
            this.SortDescriptions = new ObservableCollection<SortDescription>();
            this.SortDescriptions.CollectionChanged += (s, e) => this.Refresh();
            this.Refresh();
        }

        public IEnumerable SourceCollection { get; private set; }

        public IRecordsList Records { get; protected set; }

        public ObservableCollection<SortDescription> SortDescriptions { get; private set; }

        public ItemPropertiesProvider GetPropertyAccessProvider()
        {
            // Kept only once the source has a first item to decide by; items added later may be XmlElements.
            if (propertiesProvider == null && SourceCollection?.Cast<object>().Any() != true)
            {
                return this.CreateItemPropertiesProvider();
            }

            return propertiesProvider ??= this.CreateItemPropertiesProvider();
        }

        /// <summary>Builds the records again from the source and the sort descriptions.</summary>
        public virtual void Refresh()
        {
            Records?.Dispose();
            Records = new RecordsList(this.GetSortedItems(), this);
        }

        protected virtual ItemPropertiesProvider CreateItemPropertiesProvider()
        {
            return SourceCollection?.Cast<object>().FirstOrDefault() is XmlElement
                ? new XMLAttributesProvider(this)
                : new ItemPropertiesProvider();
        }

        /// <summary>Gets the source items in view order.</summary>
        protected internal List<object> GetSortedItems()
        {
            var items = SourceCollection == null ? new List<object>() : SourceCollection.Cast<object>().ToList();
            if (SortDescriptions.Count == 0)
            {
                return items;
            }

            var provider = this.GetPropertyAccessProvider();
            IOrderedEnumerable<object> sorted = null;
            foreach (var sort in SortDescriptions)
            {
                Func<object, object> key = item => provider.GetValue(item, sort.PropertyName);
                var descending = sort.Direction == ListSortDirection.Descending;
                sorted = sorted == null
                    ? (descending ? items.OrderByDescending(key, Comparer<object>.Default) : items.OrderBy(key, Comparer<object>.Default))
                    : (descending ? sorted.ThenByDescending(key, Comparer<object>.Default) : sorted.ThenBy(key, Comparer<object>.Default));
            }

            return sorted.ToList();
        }

        public void Dispose()
        {
            Records?.Dispose();
            propertiesProvider?.Dispose();
        }
    }
}
