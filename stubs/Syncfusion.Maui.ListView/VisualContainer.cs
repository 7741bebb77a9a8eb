// Stands in for the vendor's list view VisualContainer: exposes the rows' scroll position.
namespace Syncfusion.Maui.ListView
{
    public partial class VisualContainer
    {
        public ScrollAxis ScrollRows { get; } = new ScrollAxis();
    }

    public partial class ScrollAxis
    {
        public ScrollAxisBar ScrollBar { get; } = new ScrollAxisBar();
    }

    public partial class ScrollAxisBar
    {
        /// <summary>Current scroll offset.</summary>
        public double Value { get; set; }
    }
}
