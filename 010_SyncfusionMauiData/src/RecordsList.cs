using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// The records of a collection view: one <see cref="RecordEntry"/> per source item, in view order.
    /// Adding or removing records raises CollectionChanged.
    /// </summary>
    public class RecordsList : ObservableCollection<RecordEntry>, IRecordsList
    {
        private readonly List<SummaryRecordEntry> tableSummaries = new List<SummaryRecordEntry>();

        public RecordsList(IEnumerable source, CollectionViewAdv view)
        {
            this.View = view;
            this.PopulateRecords(source, view);
        }

        /// <summary>Gets the view the records belong to.</summary>
        public CollectionViewAdv View { get; private set; }

        public IList<SummaryRecordEntry> TableSummaries
        {
            get { return tableSummaries; }
        }

        /// <summary>Creates one record per item of the source, in order.</summary>
        protected internal virtual void PopulateRecords(IEnumerable source, CollectionViewAdv view)
        {
            foreach (var item in source)
            {
                Add(this.CreateRecord(item));
            }
        }

        /// <summary>Gets the items the records were made from.</summary>
        public virtual List<object> GetSource()
        {
            var source = new List<object>();
            foreach (var record in this)
            {
                source.Add(record.Data);
            }

            return source;
        }

        public object GetItemAt(int recordIndex)
        {
            return this[recordIndex].Data;
        }

        public virtual RecordEntry CreateRecord(object data)
        {
            return new RecordEntry(data);
        }

        public void RemoveAll()
        {
            Clear();
            tableSummaries.Clear();
        }

        public void Dispose()
        {
            RemoveAll();
            View = null;
        }
    }
}
