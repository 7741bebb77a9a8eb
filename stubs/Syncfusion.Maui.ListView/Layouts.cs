// Stands in for the vendor's list view layouts: one item per row (LinearLayout) or SpanCount items per row (GridLayout).
namespace Syncfusion.Maui.ListView
{
    public abstract partial class ListViewLayout : BindableObject
    {
        internal abstract IItemsLayout ToItemsLayout();
    }

    public partial class LinearLayout : ListViewLayout
    {
        public double ItemSpacing { get; set; }

        internal override IItemsLayout ToItemsLayout() => new LinearItemsLayout(ItemsLayoutOrientation.Vertical) { ItemSpacing = ItemSpacing };
    }

    public partial class GridLayout : ListViewLayout
    {
        public int SpanCount { get; set; } = 2;

        internal override IItemsLayout ToItemsLayout() => new GridItemsLayout(Math.Max(1, SpanCount), ItemsLayoutOrientation.Vertical);
    }
}
