using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// A collection view shown a page at a time: its records are the items of the current page
    /// (PageSize items; all items when PageSize is 0). Moving to another page raises PageChanging,
    /// which can cancel the move, and then PageChanged.
    /// </summary>
    public class PagedCollectionView : CollectionViewAdv, IPagedCollectionView
    {
        private IList internalList = new List<object>();
        private int pageSize;
        private int pageIndex;

        public PagedCollectionView(IEnumerable source)
            : base(source)
        {
        }

        public event PageChangingEventHandler PageChanging;

        public event PageChangedEventHandler PageChanged;

        /// <summary>Gets all items of the view, sorted, over all pages.</summary>
        internal IList InternalList
        {
            get { return internalList; }
        }

        public int ItemCount
        {
            get { return internalList.Count; }
        }

        public int PageIndex
        {
            get { return pageIndex; }
        }

        public int PageCount
        {
            get { return pageSize > 0 ? Math.Max(1, (ItemCount + pageSize - 1) / pageSize) : 1; }
        }

        public int PageSize
        {
            get { return pageSize; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(PageSize));
                }

                var oldPageIndex = pageIndex;
                pageSize = value;
                pageIndex = 0;
                this.RefreshPage(oldPageIndex);
            }
        }

        public override void Refresh()
        {
            this.RefreshPage(pageIndex);
        }

        // Sorts the items again and fills the page, kept within the page count; a page other than oldPageIndex
        // raises PageChanged.
        private void RefreshPage(int oldPageIndex)
        {
            internalList = this.GetSortedItems();
            pageIndex = Math.Min(pageIndex, PageCount - 1);
            this.PopulatePage();
            if (pageIndex != oldPageIndex)
            {
                PageChanged?.Invoke(this, new PageChangedEventArgs { NewPageIndex = pageIndex });
            }
        }

        public bool MoveToFirstPage()
        {
            return this.MoveToPage(0);
        }

        public bool MoveToLastPage()
        {
            return this.MoveToPage(PageCount - 1);
        }

        public bool MoveToNextPage()
        {
            return this.MoveToPage(pageIndex + 1);
        }

        public bool MoveToPreviousPage()
        {
            return this.MoveToPage(pageIndex - 1);
        }

        public bool MoveToPage(int newPageIndex)
        {
            if (newPageIndex < 0 || newPageIndex >= PageCount)
            {
                return false;
            }

            var changing = new PageChangingEventArgs { NewPageIndex = newPageIndex };
            PageChanging?.Invoke(this, changing);
            if (changing.Cancel)
            {
                return false;
            }

            pageIndex = newPageIndex;
            this.PopulatePage();
            PageChanged?.Invoke(this, new PageChangedEventArgs { NewPageIndex = newPageIndex });
            return true;
        }

        private void PopulatePage()
        {
            var items = internalList.Cast<object>();
            if (pageSize > 0)
            {
                items = items.Skip(pageIndex * pageSize).Take(pageSize);
            }

            Records?.Dispose();
            Records = new PagedCollectionRecordsList(items.ToList(), this);
        }
    }
}
