// Stands in for the vendor's SfListView: shows ItemsSource with ItemTemplate, keeps its selection and raises tap/selection/scroll events.
using System.Collections;
using System.Collections.ObjectModel;
using DataSourceView = global::Syncfusion.Maui.DataSource.DataSource;

namespace Syncfusion.Maui.ListView
{
    public partial class SfListView : Grid, IDisposable
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(SfListView), null, propertyChanged: (b, o, n) => ((SfListView)b).OnItemsSourceChanged((IEnumerable)n));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.Create(nameof(ItemTemplate), typeof(DataTemplate), typeof(SfListView), null, propertyChanged: (b, o, n) => ((SfListView)b).UpdateTemplate());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(SfListView), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfListView)b).OnSelectedItemChanged(o, n));
        public static readonly BindableProperty SelectionModeProperty = BindableProperty.Create(nameof(SelectionMode), typeof(SelectionMode), typeof(SfListView), SelectionMode.Single);
        public static readonly BindableProperty SelectionGestureProperty = BindableProperty.Create(nameof(SelectionGesture), typeof(TouchGesture), typeof(SfListView), TouchGesture.Tap);
        public static readonly BindableProperty SelectionBackgroundProperty = BindableProperty.Create(nameof(SelectionBackground), typeof(Brush), typeof(SfListView), new SolidColorBrush(Color.FromRgba(0, 0, 0, 0.1)), propertyChanged: (b, o, n) => ((SfListView)b).UpdateSelectionVisuals());
        public static readonly BindableProperty AutoFitModeProperty = BindableProperty.Create(nameof(AutoFitMode), typeof(AutoFitMode), typeof(SfListView), AutoFitMode.None, propertyChanged: (b, o, n) => ((SfListView)b).UpdateTemplate());
        public static readonly BindableProperty ItemSizeProperty = BindableProperty.Create(nameof(ItemSize), typeof(double), typeof(SfListView), 48d, propertyChanged: (b, o, n) => ((SfListView)b).UpdateTemplate());
        public static readonly BindableProperty ItemSpacingProperty = BindableProperty.Create(nameof(ItemSpacing), typeof(Thickness), typeof(SfListView), Thickness.Zero, propertyChanged: (b, o, n) => ((SfListView)b).UpdateTemplate());
        public static readonly BindableProperty ItemsLayoutProperty = BindableProperty.Create(nameof(ItemsLayout), typeof(ListViewLayout), typeof(SfListView), null, propertyChanged: (b, o, n) => ((SfListView)b).collectionView.ItemsLayout = ((ListViewLayout)n)?.ToItemsLayout() ?? LinearItemsLayout.Vertical);
        public static readonly BindableProperty ScrollBarVisibilityProperty = BindableProperty.Create(nameof(ScrollBarVisibility), typeof(ScrollBarVisibility), typeof(SfListView), ScrollBarVisibility.Default, propertyChanged: (b, o, n) => ((SfListView)b).collectionView.VerticalScrollBarVisibility = (ScrollBarVisibility)n);
        public static readonly BindableProperty IsStickyHeaderProperty = BindableProperty.Create(nameof(IsStickyHeader), typeof(bool), typeof(SfListView), false);
        /// <summary>
        /// Stored only: setting it to false does not stop scrolling in this stub, unlike the vendor
        /// list view, which then disables scrolling.
        /// </summary>
        public static readonly BindableProperty IsScrollingEnabledProperty = BindableProperty.Create(nameof(IsScrollingEnabled), typeof(bool), typeof(SfListView), true);
        public static readonly BindableProperty CanMaintainScrollPositionProperty = BindableProperty.Create(nameof(CanMaintainScrollPosition), typeof(bool), typeof(SfListView), false);
        public static readonly BindableProperty CachingStrategyProperty = BindableProperty.Create(nameof(CachingStrategy), typeof(CachingStrategy), typeof(SfListView), CachingStrategy.RecycleTemplate);
        public static readonly BindableProperty ItemsSourceChangeCachingStrategyProperty = BindableProperty.Create(nameof(ItemsSourceChangeCachingStrategy), typeof(ItemsSourceChangeCachingStrategy), typeof(SfListView), ItemsSourceChangeCachingStrategy.RecycleItems);

        internal readonly VisualContainer visualContainer = new VisualContainer();
        readonly CollectionView collectionView = new CollectionView { SelectionMode = Microsoft.Maui.Controls.SelectionMode.None };
        readonly List<WeakReference<ListViewItem>> rows = new List<WeakReference<ListViewItem>>();
        readonly ObservableCollection<object> selectedItems = new ObservableCollection<object>();
        bool syncing;

        public SfListView()
        {
            DataSource = new DataSourceView();
            collectionView.Scrolled += (s, e) =>
            {
                // Every Scrolled event reports Dragging, and no state is ever reported back as
                // Idle, unlike the vendor list view, which reports Idle once scrolling stops.
                visualContainer.ScrollRows.ScrollBar.Value = e.VerticalOffset;
                ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(ScrollState.Dragging));
            };
            Children.Add(collectionView);
            UpdateTemplate();
        }

        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        public event EventHandler<ItemLongPressEventArgs> ItemLongPress;

        public event EventHandler<ItemSelectionChangedEventArgs> SelectionChanged;

        public event EventHandler<ScrollStateChangedEventArgs> ScrollStateChanged;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate ItemTemplate { get => (DataTemplate)GetValue(ItemTemplateProperty); set => SetValue(ItemTemplateProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public SelectionMode SelectionMode { get => (SelectionMode)GetValue(SelectionModeProperty); set => SetValue(SelectionModeProperty, value); }
        public TouchGesture SelectionGesture { get => (TouchGesture)GetValue(SelectionGestureProperty); set => SetValue(SelectionGestureProperty, value); }
        public Brush SelectionBackground { get => (Brush)GetValue(SelectionBackgroundProperty); set => SetValue(SelectionBackgroundProperty, value); }
        public AutoFitMode AutoFitMode { get => (AutoFitMode)GetValue(AutoFitModeProperty); set => SetValue(AutoFitModeProperty, value); }
        public double ItemSize { get => (double)GetValue(ItemSizeProperty); set => SetValue(ItemSizeProperty, value); }
        public Thickness ItemSpacing { get => (Thickness)GetValue(ItemSpacingProperty); set => SetValue(ItemSpacingProperty, value); }
        public ListViewLayout ItemsLayout { get => (ListViewLayout)GetValue(ItemsLayoutProperty); set => SetValue(ItemsLayoutProperty, value); }
        public ScrollBarVisibility ScrollBarVisibility { get => (ScrollBarVisibility)GetValue(ScrollBarVisibilityProperty); set => SetValue(ScrollBarVisibilityProperty, value); }
        public bool IsStickyHeader { get => (bool)GetValue(IsStickyHeaderProperty); set => SetValue(IsStickyHeaderProperty, value); }
        public bool IsScrollingEnabled { get => (bool)GetValue(IsScrollingEnabledProperty); set => SetValue(IsScrollingEnabledProperty, value); }
        public bool CanMaintainScrollPosition { get => (bool)GetValue(CanMaintainScrollPositionProperty); set => SetValue(CanMaintainScrollPositionProperty, value); }
        public CachingStrategy CachingStrategy { get => (CachingStrategy)GetValue(CachingStrategyProperty); set => SetValue(CachingStrategyProperty, value); }
        public ItemsSourceChangeCachingStrategy ItemsSourceChangeCachingStrategy { get => (ItemsSourceChangeCachingStrategy)GetValue(ItemsSourceChangeCachingStrategyProperty); set => SetValue(ItemsSourceChangeCachingStrategyProperty, value); }

        /// <summary>Selected items (in the multiple selection modes all of them; otherwise the selected item).</summary>
        public ObservableCollection<object> SelectedItems => selectedItems;

        /// <summary>The items in display order.</summary>
        public DataSourceView DataSource { get; private set; }

        public double MaximumZoomScale { get; set; } = 1;

        public double MinimumZoomScale { get; set; } = 1;

        /// <summary>Scrolls so that the item at the index shows.</summary>
        public void ScrollTo(int index, ScrollToPosition position = ScrollToPosition.MakeVisible, bool animate = false)
        {
            if (index < 0 || index >= DataSource.DisplayItems.Count)
            {
                return;
            }

            collectionView.ScrollTo(index, position: position, animate: animate);
            ScrollStateChanged?.Invoke(this, new ScrollStateChangedEventArgs(ScrollState.Programmatic));
        }

        /// <summary>Re-lays out the rows from startIndex to endIndex (all rows when -1).</summary>
        public void RefreshItem(int startIndex = -1, int endIndex = -1, bool canReload = false)
        {
            foreach (var row in LiveRows())
            {
                var index = DataSource.DisplayItems.IndexOf(row.BindingContext);
                if ((startIndex < 0 || index >= startIndex) && (endIndex < 0 || index <= endIndex))
                {
                    if (canReload)
                    {
                        row.Content = CreateContent(row.BindingContext);
                    }

                    (row as IView).InvalidateMeasure();
                }
            }
        }

        /// <summary>Re-measures the row at the index after its content grew.</summary>
        public void ExpandItem(int index) => RefreshItem(index, index);

        /// <summary>Re-measures the row at the index after its content shrank.</summary>
        public void CollapseItem(int index) => RefreshItem(index, index);

        /// <summary>Starts editing the row at the index: it becomes the selected row and scrolls into view.</summary>
        public void BeginEdit(int index)
        {
            if (index >= 0 && index < DataSource.DisplayItems.Count)
            {
                SelectedItem = DataSource.DisplayItems[index];
                ScrollTo(index);
            }
        }

        public void Dispose()
        {
            DataSource?.Dispose();
            rows.Clear();
        }

        /// <summary>What a tap on a row does: raises ItemTapped, then selects per SelectionMode.</summary>
        internal void OnItemTapped(object item, Point position)
        {
            var index = DataSource.DisplayItems.IndexOf(item);
            ItemTapped?.Invoke(this, new ItemTappedEventArgs(item, index, position));
            // Only Tap and LongPress ever lead to Select, so SelectionGesture set to DoubleTap
            // selects nothing in this stub, unlike the vendor list view, which selects on a double
            // tap when that gesture is set.
            if (SelectionGesture == TouchGesture.Tap)
            {
                Select(item);
            }
        }

        /// <summary>What a long press on a row does: raises ItemLongPress, then selects if that is the selection gesture.</summary>
        internal void OnItemLongPressed(object item, Point position)
        {
            ItemLongPress?.Invoke(this, new ItemLongPressEventArgs(item, DataSource.DisplayItems.IndexOf(item), position));
            if (SelectionGesture == TouchGesture.LongPress)
            {
                Select(item);
            }
        }

        void Select(object item)
        {
            switch (SelectionMode)
            {
                case SelectionMode.None:
                    return;
                case SelectionMode.Single:
                    SelectedItem = item;
                    return;
                case SelectionMode.SingleDeselect:
                    SelectedItem = Equals(SelectedItem, item) ? null : item;
                    return;
                default:
                    syncing = true;
                    var added = new List<object>();
                    var removed = new List<object>();
                    if (selectedItems.Remove(item))
                    {
                        removed.Add(item);
                    }
                    else
                    {
                        selectedItems.Add(item);
                        added.Add(item);
                    }

                    SelectedItem = selectedItems.LastOrDefault();
                    syncing = false;
                    UpdateSelectionVisuals();
                    SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(item, added, removed));
                    return;
            }
        }

        void OnSelectedItemChanged(object oldItem, object newItem)
        {
            if (syncing)
            {
                return;
            }

            var removed = selectedItems.ToList();
            selectedItems.Clear();
            if (newItem != null)
            {
                selectedItems.Add(newItem);
            }

            UpdateSelectionVisuals();
            SelectionChanged?.Invoke(this, new ItemSelectionChangedEventArgs(newItem, newItem == null ? new List<object>() : new List<object> { newItem }, removed));
        }

        void OnItemsSourceChanged(IEnumerable source)
        {
            DataSource.Source = source;
            collectionView.ItemsSource = source;
        }

        View CreateContent(object item)
        {
            var template = ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, this) : ItemTemplate;
            return template?.CreateContent() as View ?? new Label { Text = item?.ToString(), VerticalTextAlignment = TextAlignment.Center };
        }

        void UpdateTemplate()
        {
            collectionView.ItemTemplate = new DataTemplate(() =>
            {
                var row = new ListViewItem(this) { Padding = ItemSpacing };
                if (AutoFitMode == AutoFitMode.None && ItemSize > 0)
                {
                    row.HeightRequest = ItemSize;
                }

                if (ItemTemplate is not DataTemplateSelector)
                {
                    row.Content = CreateContent(null);
                }

                row.BindingContextChanged += (s, e) =>
                {
                    if (ItemTemplate is DataTemplateSelector)
                    {
                        row.Content = CreateContent(row.BindingContext);
                    }

                    UpdateSelectionVisual(row);
                };
                rows.Add(new WeakReference<ListViewItem>(row));
                return row;
            });
        }

        IEnumerable<ListViewItem> LiveRows()
        {
            rows.RemoveAll(r => !r.TryGetTarget(out _));
            foreach (var reference in rows.ToList())
            {
                if (reference.TryGetTarget(out var row))
                {
                    yield return row;
                }
            }
        }

        void UpdateSelectionVisuals()
        {
            foreach (var row in LiveRows())
            {
                UpdateSelectionVisual(row);
            }
        }

        void UpdateSelectionVisual(ListViewItem row)
        {
            row.Background = row.BindingContext != null && selectedItems.Contains(row.BindingContext) ? SelectionBackground : null;
        }
    }
}
