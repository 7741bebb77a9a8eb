/*
 * Extends the record-entry list into a disposable, change-notifying list of RecordEntry items,
 * adding index lookup, record creation, bulk removal and table summaries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Exception = System.Exception;

namespace Syncfusion.Maui.Data
{
    public interface IRecordsList : IRecordsEntryList, IList<RecordEntry>, INotifyCollectionChanged, IDisposable
    {
        object GetItemAt(int recordIndex);

        RecordEntry CreateRecord(object data);

        void RemoveAll();

        IList<SummaryRecordEntry> TableSummaries { get; }
    }
}
