namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A utility class for working with list.
    /// </summary>
    internal sealed class CollectionUtils
    {
        /// <summary>
        /// Compares two lists and extracts differences to populate two lists with new items in the first list and removed items in the second list.
        /// </summary>
        /// <param name="oldList">The old list.</param>
        /// <param name="newList">The new list.</param>
        /// <param name="addedList">A list to be populated with new items from the first list.</param>
        /// <param name="removedList">A list to be populated with removed items in the second list.</param>
        internal static void CompareLists(List<int>? oldList, List<int>? newList, out List<int>? addedList, out List<int>? removedList)
        {
            // A null output means nothing in that direction; when one input list is null the other
            // is copied in full.
            addedList = null;
            removedList = null;

            if (oldList == null && newList == null)
            {
                return;
            }

            if (oldList == null && newList != null)
            {
                addedList = new List<int>(newList);
                return;
            }

            if (oldList != null && newList == null)
            {
                removedList = new List<int>(oldList);
                return;
            }

            if (oldList is not null && newList is not null)
            {
                // Uses Contains per item, so cost grows with the product of list sizes; duplicates
                // in a list are each kept in the result.
                removedList = oldList.Where(s => !newList.Contains(s)).ToList();
                addedList = newList.Where(t => !oldList.Contains(t)).ToList();
            }
        }
    }
}
