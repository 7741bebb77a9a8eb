// Stands in for the vendor's list view helper extensions.
namespace Syncfusion.Maui.ListView.Helpers
{
    public static partial class ListViewHelper
    {
        /// <summary>The container that holds the list view's rows and their scroll state.</summary>
        public static VisualContainer GetVisualContainer(this SfListView listView) => listView.visualContainer;
    }
}
