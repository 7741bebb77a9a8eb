// Stands in for the vendor's SfTabView: a tab bar of SfTabItem headers over the selected item's content; tapping a header switches items.
using System.Collections;
using System.Collections.Specialized;

namespace Syncfusion.Maui.TabView
{
    public enum TabWidthMode { Default, SizeToContent }

    public enum TabIndicatorPlacement { Bottom, Top, Fill }

    public enum IndicatorWidthMode { Fit, Stretch }

    public enum TabBarPlacement { Top, Bottom }

    public enum TabBarDisplayMode { Default, Image, Text }

    public partial class TabSelectionChangedEventArgs : EventArgs
    {
        public TabSelectionChangedEventArgs(int oldIndex, int newIndex)
        {
            OldIndex = oldIndex;
            NewIndex = newIndex;
        }

        public int OldIndex { get; }

        public int NewIndex { get; }

        public bool Handled { get; set; }
    }

    /// <summary>A tab header was tapped.</summary>
    public partial class TabItemSelectedEventArgs : EventArgs
    {
    }

    public partial class SfTabView : ContentView
    {
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(TabItemCollection), typeof(SfTabView), null, defaultValueCreator: b => new TabItemCollection(), propertyChanged: (b, o, n) => ((SfTabView)b).OnItemsChanged((TabItemCollection)o, (TabItemCollection)n));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(SfTabView), 0, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfTabView)b).OnSelectedIndexChanged((int)o, (int)n));
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(SfTabView), null, propertyChanged: (b, o, n) => ((SfTabView)b).BuildFromItemsSource());
        public static readonly BindableProperty HeaderItemTemplateProperty = BindableProperty.Create(nameof(HeaderItemTemplate), typeof(DataTemplate), typeof(SfTabView), null, propertyChanged: (b, o, n) => ((SfTabView)b).BuildFromItemsSource());
        public static readonly BindableProperty ContentItemTemplateProperty = BindableProperty.Create(nameof(ContentItemTemplate), typeof(DataTemplate), typeof(SfTabView), null, propertyChanged: (b, o, n) => ((SfTabView)b).BuildFromItemsSource());
        public static readonly BindableProperty TabWidthModeProperty = BindableProperty.Create(nameof(TabWidthMode), typeof(TabWidthMode), typeof(SfTabView), TabWidthMode.Default, propertyChanged: (b, o, n) => ((SfTabView)b).Rebuild());
        public static readonly BindableProperty IndicatorPlacementProperty = BindableProperty.Create(nameof(IndicatorPlacement), typeof(TabIndicatorPlacement), typeof(SfTabView), TabIndicatorPlacement.Bottom, propertyChanged: (b, o, n) => ((SfTabView)b).UpdateIndicator());
        /// <summary>
        /// IndicatorWidthMode is stored but never read in this stub, so the indicator simply fills
        /// its column. In Syncfusion, Fit sizes the indicator to the header content and Stretch
        /// spans the whole tab.
        /// </summary>
        public static readonly BindableProperty IndicatorWidthModeProperty = BindableProperty.Create(nameof(IndicatorWidthMode), typeof(IndicatorWidthMode), typeof(SfTabView), IndicatorWidthMode.Fit);
        public static readonly BindableProperty IndicatorBackgroundProperty = BindableProperty.Create(nameof(IndicatorBackground), typeof(Brush), typeof(SfTabView), new SolidColorBrush(Colors.DodgerBlue), propertyChanged: (b, o, n) => ((SfTabView)b).UpdateIndicator());
        public static readonly BindableProperty TabBarBackgroundProperty = BindableProperty.Create(nameof(TabBarBackground), typeof(Brush), typeof(SfTabView), null, propertyChanged: (b, o, n) => ((SfTabView)b).tabBar.Background = (Brush)n);
        public static readonly BindableProperty TabBarPlacementProperty = BindableProperty.Create(nameof(TabBarPlacement), typeof(TabBarPlacement), typeof(SfTabView), TabBarPlacement.Top, propertyChanged: (b, o, n) => ((SfTabView)b).Arrange());
        public static readonly BindableProperty TabBarHeightProperty = BindableProperty.Create(nameof(TabBarHeight), typeof(double), typeof(SfTabView), 48d, propertyChanged: (b, o, n) => ((SfTabView)b).tabBar.HeightRequest = (double)n);
        public static readonly BindableProperty TabHeaderPaddingProperty = BindableProperty.Create(nameof(TabHeaderPadding), typeof(Thickness), typeof(SfTabView), Thickness.Zero, propertyChanged: (b, o, n) => ((SfTabView)b).tabBar.Padding = (Thickness)n);
        /// <summary>
        /// HeaderHorizontalTextAlignment is stored but never read in this stub, so headers keep the
        /// alignment SfTabItem gives them. Syncfusion aligns the header text with it.
        /// </summary>
        public static readonly BindableProperty HeaderHorizontalTextAlignmentProperty = BindableProperty.Create(nameof(HeaderHorizontalTextAlignment), typeof(TextAlignment), typeof(SfTabView), TextAlignment.Center);
        public static readonly BindableProperty HeaderDisplayModeProperty = BindableProperty.Create(nameof(HeaderDisplayMode), typeof(TabBarDisplayMode), typeof(SfTabView), TabBarDisplayMode.Default, propertyChanged: (b, o, n) => ((SfTabView)b).Rebuild());
        public static readonly BindableProperty EnableSwipingProperty = BindableProperty.Create(nameof(EnableSwiping), typeof(bool), typeof(SfTabView), true);
        public static readonly BindableProperty EnableLiquidGlassEffectProperty = BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SfTabView), false);

        readonly Grid tabBar = new Grid { HeightRequest = 48 };
        readonly ContentView contentArea = new ContentView();
        readonly Grid root = new Grid();
        readonly BoxView indicator = new BoxView { HeightRequest = 2, VerticalOptions = LayoutOptions.End };

        public SfTabView()
        {
            var swipeLeft = new SwipeGestureRecognizer { Direction = SwipeDirection.Left };
            swipeLeft.Swiped += (s, e) => { if (EnableSwiping && SelectedIndex < Items.Count - 1) SelectedIndex++; };
            var swipeRight = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            swipeRight.Swiped += (s, e) => { if (EnableSwiping && SelectedIndex > 0) SelectedIndex--; };
            contentArea.GestureRecognizers.Add(swipeLeft);
            contentArea.GestureRecognizers.Add(swipeRight);
            Content = root;
            Arrange();
            OnItemsChanged(null, Items);
        }

        public event EventHandler<TabSelectionChangedEventArgs> SelectionChanged;

        public TabItemCollection Items { get => (TabItemCollection)GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public DataTemplate HeaderItemTemplate { get => (DataTemplate)GetValue(HeaderItemTemplateProperty); set => SetValue(HeaderItemTemplateProperty, value); }
        public DataTemplate ContentItemTemplate { get => (DataTemplate)GetValue(ContentItemTemplateProperty); set => SetValue(ContentItemTemplateProperty, value); }
        public TabWidthMode TabWidthMode { get => (TabWidthMode)GetValue(TabWidthModeProperty); set => SetValue(TabWidthModeProperty, value); }
        public TabIndicatorPlacement IndicatorPlacement { get => (TabIndicatorPlacement)GetValue(IndicatorPlacementProperty); set => SetValue(IndicatorPlacementProperty, value); }
        public IndicatorWidthMode IndicatorWidthMode { get => (IndicatorWidthMode)GetValue(IndicatorWidthModeProperty); set => SetValue(IndicatorWidthModeProperty, value); }
        public Brush IndicatorBackground { get => (Brush)GetValue(IndicatorBackgroundProperty); set => SetValue(IndicatorBackgroundProperty, value); }
        public Brush TabBarBackground { get => (Brush)GetValue(TabBarBackgroundProperty); set => SetValue(TabBarBackgroundProperty, value); }
        public TabBarPlacement TabBarPlacement { get => (TabBarPlacement)GetValue(TabBarPlacementProperty); set => SetValue(TabBarPlacementProperty, value); }
        public double TabBarHeight { get => (double)GetValue(TabBarHeightProperty); set => SetValue(TabBarHeightProperty, value); }
        public Thickness TabHeaderPadding { get => (Thickness)GetValue(TabHeaderPaddingProperty); set => SetValue(TabHeaderPaddingProperty, value); }
        public TextAlignment HeaderHorizontalTextAlignment { get => (TextAlignment)GetValue(HeaderHorizontalTextAlignmentProperty); set => SetValue(HeaderHorizontalTextAlignmentProperty, value); }
        public TabBarDisplayMode HeaderDisplayMode { get => (TabBarDisplayMode)GetValue(HeaderDisplayModeProperty); set => SetValue(HeaderDisplayModeProperty, value); }
        public bool EnableSwiping { get => (bool)GetValue(EnableSwipingProperty); set => SetValue(EnableSwipingProperty, value); }
        public bool EnableLiquidGlassEffect { get => (bool)GetValue(EnableLiquidGlassEffectProperty); set => SetValue(EnableLiquidGlassEffectProperty, value); }

        void Arrange()
        {
            root.Children.Clear();
            root.RowDefinitions.Clear();
            var top = TabBarPlacement == TabBarPlacement.Top;
            root.RowDefinitions.Add(new RowDefinition(top ? GridLength.Auto : GridLength.Star));
            root.RowDefinitions.Add(new RowDefinition(top ? GridLength.Star : GridLength.Auto));
            root.Add(tabBar, 0, top ? 0 : 1);
            root.Add(contentArea, 0, top ? 1 : 0);
        }

        void OnItemsChanged(TabItemCollection oldItems, TabItemCollection newItems)
        {
            if (oldItems != null)
            {
                oldItems.CollectionChanged -= OnCollectionChanged;
            }

            if (newItems != null)
            {
                newItems.CollectionChanged += OnCollectionChanged;
            }

            Rebuild();
        }

        void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e) => Rebuild();

        void BuildFromItemsSource()
        {
            if (ItemsSource == null)
            {
                return;
            }

            var items = new TabItemCollection();
            foreach (var data in ItemsSource)
            {
                var item = new SfTabItem { BindingContext = data };
                if (HeaderItemTemplate?.CreateContent() is View header)
                {
                    item.Children.Clear();
                    item.Children.Add(header);
                }
                else
                {
                    item.Header = data?.ToString();
                }

                if (ContentItemTemplate?.CreateContent() is View content)
                {
                    content.BindingContext = data;
                    item.Content = content;
                }

                items.Add(item);
            }

            Items = items;
        }

        void Rebuild()
        {
            var items = Items ?? new TabItemCollection();
            tabBar.Children.Clear();
            tabBar.ColumnDefinitions.Clear();
            for (var i = 0; i < items.Count; i++)
            {
                var item = items[i];
                var index = i;
                (item.Parent as Layout)?.Remove(item);
                item.ShowText = HeaderDisplayMode != TabBarDisplayMode.Image;
                item.ShowImage = HeaderDisplayMode != TabBarDisplayMode.Text;
                item.UpdateHeader();
                item.ContentChanged = changed => { if (Items?.IndexOf(changed) == SelectedIndex) ShowSelected(); };
                if (!item.GestureRecognizers.OfType<TapGestureRecognizer>().Any(t => t.ClassId == nameof(SfTabView)))
                {
                    var tap = new TapGestureRecognizer { ClassId = nameof(SfTabView) };
                    tap.Tapped += (s, e) => SelectedIndex = Items.IndexOf(item);
                    item.GestureRecognizers.Add(tap);
                }

                tabBar.ColumnDefinitions.Add(new ColumnDefinition(TabWidthMode == TabWidthMode.SizeToContent ? GridLength.Auto : GridLength.Star));
                tabBar.Add(item, index, 0);
            }

            tabBar.Add(indicator);
            ShowSelected();
        }

        void OnSelectedIndexChanged(int oldIndex, int newIndex)
        {
            ShowSelected();
            SelectionChanged?.Invoke(this, new TabSelectionChangedEventArgs(oldIndex, newIndex));
        }

        void ShowSelected()
        {
            var items = Items ?? new TabItemCollection();
            for (var i = 0; i < items.Count; i++)
            {
                items[i].IsSelected = i == SelectedIndex;
            }

            var selected = SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex] : null;
            var content = selected?.Content;
            if (content != null)
            {
                (content.Parent as Layout)?.Remove(content);
                if (content.Parent is ContentView holder && holder != contentArea)
                {
                    holder.Content = null;
                }
            }

            contentArea.Content = content;
            UpdateIndicator();
        }

        void UpdateIndicator()
        {
            // Only a SolidColorBrush passes its colour to the indicator here, and any other brush,
            // such as a gradient, falls back to DodgerBlue. Syncfusion paints the indicator with
            // the IndicatorBackground brush itself.
            indicator.Color = (IndicatorBackground as SolidColorBrush)?.Color ?? Colors.DodgerBlue;
            indicator.IsVisible = SelectedIndex >= 0 && SelectedIndex < (Items?.Count ?? 0);
            indicator.HeightRequest = IndicatorPlacement == TabIndicatorPlacement.Fill ? -1 : 2;
            indicator.Opacity = IndicatorPlacement == TabIndicatorPlacement.Fill ? 0.2 : 1;
            indicator.VerticalOptions = IndicatorPlacement == TabIndicatorPlacement.Top ? LayoutOptions.Start : IndicatorPlacement == TabIndicatorPlacement.Fill ? LayoutOptions.Fill : LayoutOptions.End;
            if (indicator.IsVisible)
            {
                Grid.SetColumn(indicator, SelectedIndex);
            }
        }
    }
}
