// Stands in for the vendor's DropDownListBase: a drop-down entry that lists ItemsSource and keeps the selected item(s).
using System.Collections;
using System.Reflection;

namespace Syncfusion.Maui.Inputs.DropDownControls
{
    public partial class DropDownListBase : SfDropdownEntry
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(DropDownListBase), null, propertyChanged: (b, o, n) => ((DropDownListBase)b).OnItemsSourceChanged());
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(DropDownListBase), null, propertyChanged: (b, o, n) => ((DropDownListBase)b).UpdateTemplate());
        public static readonly BindableProperty DisplayMemberPathProperty = BindableProperty.Create(nameof(DisplayMemberPath), typeof(string), typeof(DropDownListBase), string.Empty, propertyChanged: (b, o, n) => ((DropDownListBase)b).UpdateTemplate());
        public static readonly BindableProperty TextMemberPathProperty = BindableProperty.Create(nameof(TextMemberPath), typeof(string), typeof(DropDownListBase), string.Empty, propertyChanged: (b, o, n) => ((DropDownListBase)b).UpdateSelectionText());
        public static readonly BindableProperty SelectedValuePathProperty = BindableProperty.Create(nameof(SelectedValuePath), typeof(string), typeof(DropDownListBase), string.Empty);
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(DropDownListBase), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((DropDownListBase)b).OnSelectedItemChanged(o, n));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(DropDownListBase), -1, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((DropDownListBase)b).OnSelectedIndexChanged((int)n));
        public static readonly BindableProperty SelectedItemsProperty = BindableProperty.Create(nameof(SelectedItems), typeof(IList), typeof(DropDownListBase), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((DropDownListBase)b).OnSelectedItemsChanged((IList)o, (IList)n));
        public static readonly BindableProperty SelectedValueProperty = BindableProperty.Create(nameof(SelectedValue), typeof(object), typeof(DropDownListBase), null, BindingMode.TwoWay);
        public static readonly BindableProperty DropDownItemHeightProperty = BindableProperty.Create(nameof(DropDownItemHeight), typeof(double), typeof(DropDownListBase), 40d, propertyChanged: (b, o, n) => ((DropDownListBase)b).UpdateTemplate());
        public static readonly BindableProperty DropDownItemFontSizeProperty = BindableProperty.Create(nameof(DropDownItemFontSize), typeof(double), typeof(DropDownListBase), 14d, propertyChanged: (b, o, n) => ((DropDownListBase)b).UpdateTemplate());

        internal readonly CollectionView list = new CollectionView { SelectionMode = SelectionMode.Single };
        bool syncing;

        public DropDownListBase()
        {
            dropDown.Content = list;
            list.SelectionChanged += (s, e) =>
            {
                if (syncing || e.CurrentSelection.Count == 0)
                {
                    return;
                }

                var picked = e.CurrentSelection[0];
                // The stub treats a non-null SelectedItems as multiple selection and toggles the
                // tapped item in it, while the CollectionView itself stays in single selection;
                // the vendor control chooses between single and multiple selection through its own
                // selection-mode setting instead.
                if (SelectedItems != null)
                {
                    // With a list of selected items, a pick toggles the item in that list.
                    var items = new List<object>(SelectedItems.Cast<object>());
                    if (!items.Remove(picked))
                    {
                        items.Add(picked);
                    }

                    SelectedItems = items;
                }
                else
                {
                    SelectedItem = picked;
                    IsDropDownOpen = false;
                }
            };
            UpdateTemplate();
        }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public string DisplayMemberPath { get => (string)GetValue(DisplayMemberPathProperty); set => SetValue(DisplayMemberPathProperty, value); }
        public string TextMemberPath { get => (string)GetValue(TextMemberPathProperty); set => SetValue(TextMemberPathProperty, value); }
        public string SelectedValuePath { get => (string)GetValue(SelectedValuePathProperty); set => SetValue(SelectedValuePathProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public IList SelectedItems { get => (IList)GetValue(SelectedItemsProperty); set => SetValue(SelectedItemsProperty, value); }
        public object SelectedValue { get => GetValue(SelectedValueProperty); set => SetValue(SelectedValueProperty, value); }
        public double DropDownItemHeight { get => (double)GetValue(DropDownItemHeightProperty); set => SetValue(DropDownItemHeightProperty, value); }
        public double DropDownItemFontSize { get => (double)GetValue(DropDownItemFontSizeProperty); set => SetValue(DropDownItemFontSizeProperty, value); }

        public override void Clear()
        {
            SelectedItem = null;
            if (SelectedItems != null && SelectedItems.Count > 0)
            {
                SelectedItems = new List<object>();
            }

            base.Clear();
        }

        internal List<object> Items => ItemsSource?.Cast<object>().ToList() ?? new List<object>();

        internal static object GetMember(object item, string path)
        {
            if (item == null || string.IsNullOrEmpty(path))
            {
                return item;
            }

            object value = item;
            foreach (var name in path.Split('.'))
            {
                var property = value?.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.Instance);
                value = property?.GetValue(value);
            }

            return value;
        }

        internal string GetText(object item)
        {
            var path = string.IsNullOrEmpty(TextMemberPath) ? DisplayMemberPath : TextMemberPath;
            return GetMember(item, path)?.ToString() ?? string.Empty;
        }

        void OnItemsSourceChanged()
        {
            list.ItemsSource = ItemsSource;
            if (SelectedIndex >= 0 && SelectedItem == null)
            {
                OnSelectedIndexChanged(SelectedIndex);
            }
            else if (SelectedItem != null)
            {
                syncing = true;
                SelectedIndex = Items.IndexOf(SelectedItem);
                syncing = false;
            }
        }

        void UpdateTemplate()
        {
            list.ItemTemplate = ItemTemplate ?? new DataTemplate(() =>
            {
                var label = new Label { VerticalTextAlignment = TextAlignment.Center, Padding = new Thickness(8, 0), HeightRequest = DropDownItemHeight, FontSize = DropDownItemFontSize };
                label.SetBinding(Label.TextProperty, string.IsNullOrEmpty(DisplayMemberPath) ? "." : DisplayMemberPath);
                return label;
            });
        }

        void OnSelectedItemChanged(object oldItem, object newItem)
        {
            SelectedValue = string.IsNullOrEmpty(SelectedValuePath) ? newItem : GetMember(newItem, SelectedValuePath);
            if (!syncing)
            {
                syncing = true;
                SelectedIndex = newItem == null ? -1 : Items.IndexOf(newItem);
                list.SelectedItem = newItem;
                syncing = false;
            }

            UpdateSelectionText();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(
                newItem == null ? new List<object>() : new List<object> { newItem },
                oldItem == null ? new List<object>() : new List<object> { oldItem }));
        }

        void OnSelectedIndexChanged(int index)
        {
            if (syncing)
            {
                return;
            }

            var items = Items;
            if (index >= 0 && index < items.Count)
            {
                SelectedItem = items[index];
            }
            else if (index < 0)
            {
                SelectedItem = null;
            }
        }

        void OnSelectedItemsChanged(IList oldItems, IList newItems)
        {
            var before = oldItems?.Cast<object>().ToList() ?? new List<object>();
            var after = newItems?.Cast<object>().ToList() ?? new List<object>();
            UpdateSelectionText();
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(after.Except(before).ToList(), before.Except(after).ToList()));
        }

        void UpdateSelectionText()
        {
            if (SelectedItems != null && SelectedItems.Count > 0)
            {
                SetDisplayText(string.Join(", ", SelectedItems.Cast<object>().Select(GetText)));
            }
            else
            {
                SetDisplayText(SelectedItem == null ? string.Empty : GetText(SelectedItem));
            }
        }
    }
}
