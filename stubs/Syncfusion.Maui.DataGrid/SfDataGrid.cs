// Stands in for the vendor's SfDataGrid: rows of ItemsSource with one column per public property, keeping the SelectedItem.
using System.Collections;
using System.Reflection;

namespace Syncfusion.Maui.DataGrid
{
    public partial class SfDataGrid : ContentView
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfDataGrid), null, propertyChanged: (b, o, n) => ((SfDataGrid)b).OnItemsSourceChanged((IEnumerable)n));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfDataGrid), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfDataGrid)b).list.SelectedItem = n);

        readonly CollectionView list = new CollectionView { SelectionMode = SelectionMode.Single };
        PropertyInfo[] columns = Array.Empty<PropertyInfo>();

        public SfDataGrid()
        {
            list.SelectionChanged += (s, e) =>
            {
                var item = e.CurrentSelection.FirstOrDefault();
                if (Equals(item, SelectedItem))
                {
                    return;
                }

                var args = new DataGridGestureEventArgs(item, e.PreviousSelection.FirstOrDefault());
                SelectionChanging?.Invoke(this, args);
                if (args.Cancel)
                {
                    list.SelectedItem = SelectedItem;
                    return;
                }

                SelectedItem = item;
            };
            Content = list;
        }

        /// <summary>Raised before a row is selected; Cancel keeps the current selection.</summary>
        public event EventHandler<DataGridGestureEventArgs> SelectionChanging;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        void OnItemsSourceChanged(IEnumerable source)
        {
            var first = source?.Cast<object>().FirstOrDefault();
            // Columns come from the public non-indexed properties of the first item's type, each
            // bound by name into a star-sized cell, and no header row is drawn, unlike the
            // vendor's grid, which shows a header row for its columns.
            columns = first?.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.GetIndexParameters().Length == 0).ToArray() ?? Array.Empty<PropertyInfo>();
            list.ItemTemplate = new DataTemplate(() =>
            {
                var row = new Grid { Padding = new Thickness(4), ColumnSpacing = 8 };
                for (var i = 0; i < columns.Length; i++)
                {
                    row.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
                    var cell = new Label { LineBreakMode = LineBreakMode.TailTruncation };
                    cell.SetBinding(Label.TextProperty, columns[i].Name);
                    row.Add(cell, i, 0);
                }

                return row;
            });
            list.ItemsSource = source;
        }
    }

    /// <summary>The row a tap or selection gesture is about.</summary>
    public partial class DataGridGestureEventArgs : EventArgs
    {
        public DataGridGestureEventArgs(object rowData, object previousRowData)
        {
            RowData = rowData;
            PreviousRowData = previousRowData;
        }

        public object RowData { get; }

        public object PreviousRowData { get; }

        public bool Cancel { get; set; }
    }
}
