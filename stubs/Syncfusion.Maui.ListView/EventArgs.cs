// Stands in for the vendor's list view event arguments and enums: taps, long presses, selection, scrolling, swiping.
namespace Syncfusion.Maui.ListView
{
    public enum AutoFitMode { None, Height, DynamicHeight }

    public enum SelectionMode { None, Single, SingleDeselect, Multiple, Extended }

    public enum TouchGesture { Tap, DoubleTap, LongPress }

    public enum ScrollState { Idle, Dragging, Fling, Programmatic }

    public enum CachingStrategy { RecycleTemplate, CreateNewTemplate }

    public enum ItemsSourceChangeCachingStrategy { RecycleItems, ClearItems }

    public enum ItemType { Record, Header, Footer, GroupHeader, LoadMore }

    public partial class ItemTappedEventArgs : EventArgs
    {
        public ItemTappedEventArgs(object dataItem, int itemIndex, Point position)
        {
            DataItem = dataItem;
            ItemIndex = itemIndex;
            Position = position;
        }

        public object DataItem { get; }

        public int ItemIndex { get; }

        public Point Position { get; }

        /// <summary>
        /// Always Record in this stub, whereas the vendor list view reports Header, Footer or
        /// GroupHeader here when one of those rows is tapped.
        /// </summary>
        public ItemType ItemType { get; } = ItemType.Record;
    }

    public partial class ItemLongPressEventArgs : EventArgs
    {
        public ItemLongPressEventArgs(object dataItem, int itemIndex, Point position)
        {
            DataItem = dataItem;
            ItemIndex = itemIndex;
            Position = position;
        }

        public object DataItem { get; }

        public int ItemIndex { get; }

        public Point Position { get; }
    }

    public partial class ItemSelectionChangedEventArgs : EventArgs
    {
        public ItemSelectionChangedEventArgs(object source, IList<object> addedItems, IList<object> removedItems)
        {
            Source = source;
            AddedItems = addedItems;
            RemovedItems = removedItems;
        }

        public object Source { get; }

        public IList<object> AddedItems { get; }

        public IList<object> RemovedItems { get; }
    }

    public partial class ScrollStateChangedEventArgs : EventArgs
    {
        public ScrollStateChangedEventArgs(ScrollState scrollState)
        {
            ScrollState = scrollState;
        }

        public ScrollState ScrollState { get; }
    }

    public partial class SwipeStartingEventArgs : EventArgs
    {
        public object DataItem { get; set; }

        public int ItemIndex { get; set; }

        public bool Cancel { get; set; }
    }

    public partial class SwipingEventArgs : EventArgs
    {
        public object DataItem { get; set; }

        public int ItemIndex { get; set; }

        public double SwipeOffset { get; set; }

        public bool IsCancel { get; set; }
    }
}
