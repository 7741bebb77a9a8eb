// Stands in for the vendor's DataSource: the view of a list's items in display order that list controls keep in step with their ItemsSource.
using System.Collections;
using System.Collections.Specialized;

namespace Syncfusion.Maui.DataSource
{
    public partial class DataSource : IDisposable
    {
        readonly List<object> displayItems = new List<object>();
        IEnumerable source;

        public DataSource()
        {
        }

        public DataSource(IEnumerable source)
        {
            Source = source;
        }

        /// <summary>Raised after DisplayItems was rebuilt.</summary>
        public event EventHandler DisplayItemsChanged;

        /// <summary>The items as shown, in order.</summary>
        public IList<object> DisplayItems => displayItems;

        public IEnumerable Source
        {
            get => source;
            set
            {
                if (source is INotifyCollectionChanged oldCollection)
                {
                    oldCollection.CollectionChanged -= OnCollectionChanged;
                }

                source = value;
                if (source is INotifyCollectionChanged newCollection)
                {
                    newCollection.CollectionChanged += OnCollectionChanged;
                }

                Refresh();
            }
        }

        /// <summary>Rebuilds DisplayItems from the source.</summary>
        public void Refresh()
        {
            displayItems.Clear();
            if (source != null)
            {
                displayItems.AddRange(source.Cast<object>());
            }

            DisplayItemsChanged?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            Source = null;
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Refresh();
    }
}
