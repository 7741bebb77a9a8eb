using System.Collections.Generic;

namespace DravaRen.Data
{
    /// <summary>
    /// Reordering of the item lists a DataItem keeps.
    /// </summary>
    public static class ListMoveExtensions
    {
        /// <summary>
        /// Moves the element at oldIndex to newIndex; the elements between shift by one.
        /// </summary>
        public static void MoveTo<T>(this List<T> list, int oldIndex, int newIndex)
        {
            if (oldIndex == newIndex)
            {
                return;
            }
            var item = list[oldIndex];
            list.RemoveAt(oldIndex);
            list.Insert(newIndex, item);
        }
    }
}
