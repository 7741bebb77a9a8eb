// Stand-in for the vendor's tab view: the index of the tab an item-selected event reports (read by the app's search popup).
namespace Syncfusion.Maui.TabView
{
    public partial class TabItemSelectedEventArgs
    {
        public int Index { get; set; }
    }
}
