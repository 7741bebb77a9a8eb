using System.ComponentModel;

namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// Sorts a collection view by one property of its items.
    /// </summary>
    public class SortDescription
    {
        public SortDescription()
        {
        }

        public SortDescription(string propertyName, ListSortDirection direction)
        {
            this.PropertyName = propertyName;
            this.Direction = direction;
        }

        public string PropertyName { get; set; }

        public ListSortDirection Direction { get; set; }
    }
}
