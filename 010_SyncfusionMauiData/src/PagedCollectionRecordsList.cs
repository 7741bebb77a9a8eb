/*
 * Builds the records for a paged view by wrapping each source item in a record, in enumeration
 * order, and returns the view's internal list as its source.
 */
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.Maui.Data
{
    public class PagedCollectionRecordsList : RecordsList
    {
        public PagedCollectionRecordsList(IEnumerable source, PagedCollectionView view)
            : base(source, view)
        {
        }

        protected internal override void PopulateRecords(IEnumerable source, CollectionViewAdv view)
        {
            IEnumerator enumerator = source.GetEnumerator();
            if (enumerator != null)
            {
                while (enumerator.MoveNext())
                {
                    Add(this.CreateRecord(enumerator.Current));
                }
            }
        }

        public override List<object> GetSource()
        {
            // Casting through object compiles whatever InternalList's declared type is, but the
            // runtime value must be a List<object>.
            return (List<object>)(object)(this.View as PagedCollectionView).InternalList;
        }
    }
}
