// Stands in for the vendor's ListViewItem: the row container around one item of a list view (styled and tapped as a whole).
namespace Syncfusion.Maui.ListView
{
    public partial class ListViewItem : ContentView
    {
        internal ListViewItem(SfListView owner)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => owner.OnItemTapped(BindingContext, e.GetPosition(this) ?? Point.Zero);
            GestureRecognizers.Add(tap);
        }
    }
}
