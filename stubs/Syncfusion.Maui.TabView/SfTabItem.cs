// Stands in for the vendor's SfTabItem: one tab (its header shown in the tab bar, its Content shown when selected).
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.TabView
{
    public enum TabImagePosition { Left, Top, Right, Bottom }

    public partial class SfTabItem : Grid
    {
        public static readonly BindableProperty HeaderProperty = BindableProperty.Create(nameof(Header), typeof(string), typeof(SfTabItem), string.Empty, propertyChanged: (b, o, n) => ((SfTabItem)b).UpdateHeader());
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(SfTabItem), null, propertyChanged: (b, o, n) => ((SfTabItem)b).ContentChanged?.Invoke(((SfTabItem)b)));
        public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(SfTabItem), null, propertyChanged: (b, o, n) => ((SfTabItem)b).UpdateHeader());
        public static readonly BindableProperty ImagePositionProperty = BindableProperty.Create(nameof(ImagePosition), typeof(TabImagePosition), typeof(SfTabItem), TabImagePosition.Left, propertyChanged: (b, o, n) => ((SfTabItem)b).UpdateHeader());
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(SfTabItem), Colors.Black, propertyChanged: (b, o, n) => ((SfTabItem)b).UpdateHeader());
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(SfTabItem), 14d, propertyChanged: (b, o, n) => ((SfTabItem)b).UpdateHeader());
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(SfTabItem), null, propertyChanged: (b, o, n) => ((SfTabItem)b).UpdateHeader());
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(SfTabItem), FontAttributes.None, propertyChanged: (b, o, n) => ((SfTabItem)b).UpdateHeader());
        public static readonly BindableProperty IsSelectedProperty = BindableProperty.Create(nameof(IsSelected), typeof(bool), typeof(SfTabItem), false, propertyChanged: (b, o, n) => VisualStateManager.GoToState((SfTabItem)b, (bool)n ? "Selected" : "Normal"));

        readonly Label label = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
        /// <summary>
        /// The header image is fixed at 24 by 24 here, whereas the vendor's tab item sizes it
        /// through its ImageSize property.
        /// </summary>
        readonly Image image = new Image { WidthRequest = 24, HeightRequest = 24 };

        public SfTabItem()
        {
            Padding = new Thickness(12, 8);
            UpdateHeader();
        }

        public string Header { get => (string)GetValue(HeaderProperty); set => SetValue(HeaderProperty, value); }

        /// <summary>The view shown when this tab is selected.</summary>
        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }
        public ImageSource ImageSource { get => (ImageSource)GetValue(ImageSourceProperty); set => SetValue(ImageSourceProperty, value); }
        public TabImagePosition ImagePosition { get => (TabImagePosition)GetValue(ImagePositionProperty); set => SetValue(ImagePositionProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }

        /// <summary>Whether this tab is the tab view's selected one.</summary>
        public bool IsSelected { get => (bool)GetValue(IsSelectedProperty); internal set => SetValue(IsSelectedProperty, value); }

        internal Action<SfTabItem> ContentChanged { get; set; }

        internal bool ShowText { get; set; } = true;

        internal bool ShowImage { get; set; } = true;

        internal void UpdateHeader()
        {
            label.Text = Header;
            label.TextColor = TextColor;
            label.FontSize = FontSize;
            label.FontFamily = FontFamily;
            label.FontAttributes = FontAttributes;
            label.IsVisible = ShowText && !string.IsNullOrEmpty(Header);
            image.Source = ImageSource;
            image.IsVisible = ShowImage && ImageSource != null;
            Children.Clear();
            RowDefinitions.Clear();
            ColumnDefinitions.Clear();
            var vertical = ImagePosition == TabImagePosition.Top || ImagePosition == TabImagePosition.Bottom;
            var imageFirst = ImagePosition == TabImagePosition.Top || ImagePosition == TabImagePosition.Left;
            for (var i = 0; i < 2; i++)
            {
                if (vertical)
                {
                    RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                }
                else
                {
                    ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
                }
            }

            this.Add(image, vertical ? 0 : (imageFirst ? 0 : 1), vertical ? (imageFirst ? 0 : 1) : 0);
            this.Add(label, vertical ? 0 : (imageFirst ? 1 : 0), vertical ? (imageFirst ? 1 : 0) : 0);
        }
    }

    /// <summary>The tabs of a tab view.</summary>
    public partial class TabItemCollection : ObservableCollection<SfTabItem>
    {
    }
}
