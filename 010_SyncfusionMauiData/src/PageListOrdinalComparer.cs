/*
 * Orders objects with an optional comparer, breaking ties by the first object's position in the
 * full list, measured from a stored index.
 */
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.Maui.Data
{
    internal class PageListOrdinalComparer : IComparer<object>
    {
        private IList records;
        private IComparer<object> comparer;
        private int index;

        internal PageListOrdinalComparer(IList ilFull, IComparer<object> comparer, int removeAtIndex)
        {
            this.records = ilFull;
            this.comparer = comparer;
            this.index = removeAtIndex;
        }

        public int Compare(object obj1, object obj2)
        {
            if (comparer != null)
            {
                int c = comparer.Compare(obj1, obj2);
                if (c == 0)
                {
                    // For example, obj1 at position 5 with index 3 gives 2; obj2's position is not
                    // consulted.
                    return (records.IndexOf(obj1) - index);
                }

                return c;
            }

            // Without a comparer, equal objects give 0; otherwise obj1's offset from index
            // decides.
            return ((Equals(obj1, obj2) ? index : records.IndexOf(obj1)) - index);
        }
    }
}
