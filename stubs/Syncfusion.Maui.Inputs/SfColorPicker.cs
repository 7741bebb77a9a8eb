// Stands in for the vendor's SfColorPicker: a selected-color button that opens a palette and keeps the picked SelectedColor.
namespace Syncfusion.Maui.Inputs
{
    public enum ColorPickerMode
    {
        Palette,
        Spectrum,
    }

    public partial class SfColorPicker : ContentView
    {
        public static readonly BindableProperty SelectedColorProperty = BindableProperty.Create(nameof(SelectedColor), typeof(Color), typeof(SfColorPicker), Colors.Black, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((SfColorPicker)b).OnSelectedColorChanged((Color)o, (Color)n));
        public static readonly BindableProperty DisplayViewBackgroundProperty = BindableProperty.Create(nameof(DisplayViewBackground), typeof(Brush), typeof(SfColorPicker), null, propertyChanged: (b, o, n) => ((SfColorPicker)b).displayView.Background = (Brush)n);
        public static readonly BindableProperty PopupBackgroundProperty = BindableProperty.Create(nameof(PopupBackground), typeof(Brush), typeof(SfColorPicker), null, propertyChanged: (b, o, n) => ((SfColorPicker)b).palette.Background = (Brush)n);
        /// <summary>
        /// The stub stores these hover, pressed and glass settings but never reads them, so the
        /// buttons never change look; in the vendor control they color the selected-color and
        /// drop-down buttons.
        /// </summary>
        public static readonly BindableProperty SelectedColorButtonHoveredProperty = BindableProperty.Create(nameof(SelectedColorButtonHovered), typeof(Color), typeof(SfColorPicker), null);
        public static readonly BindableProperty SelectedColorButtonPressedProperty = BindableProperty.Create(nameof(SelectedColorButtonPressed), typeof(Color), typeof(SfColorPicker), null);
        public static readonly BindableProperty DropDownButtonHoveredProperty = BindableProperty.Create(nameof(DropDownButtonHovered), typeof(Color), typeof(SfColorPicker), null);
        public static readonly BindableProperty DropDownButtonPressedProperty = BindableProperty.Create(nameof(DropDownButtonPressed), typeof(Color), typeof(SfColorPicker), null);
        public static readonly BindableProperty EnableLiquidGlassEffectProperty = BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SfColorPicker), false);

        static readonly Color[] DefaultPalette =
        {
            Colors.Black, Colors.DimGray, Colors.Gray, Colors.LightGray, Colors.White,
            Colors.Red, Colors.Orange, Colors.Yellow, Colors.Green, Colors.Teal,
            Colors.Blue, Colors.Navy, Colors.Purple, Colors.Magenta, Colors.Brown,
        };

        readonly Border displayView = new Border { StrokeThickness = 1, Stroke = Colors.Gray };
        readonly BoxView colorBox = new BoxView { WidthRequest = 24, HeightRequest = 24, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.Center };
        readonly ContentView dropDownButton = new ContentView { Content = new Label { Text = "▾", VerticalOptions = LayoutOptions.Center, Padding = new Thickness(4, 0) } };
        /// <summary>
        /// The palette is a hidden Border under the button in the same stack, so opening it grows
        /// the control and pushes later content down; the vendor control opens its palette in a
        /// popup over the page.
        /// </summary>
        readonly Border palette = new Border { IsVisible = false, StrokeThickness = 1, Stroke = Colors.Gray, Padding = 4 };
        readonly ContentView selectedView = new ContentView();
        IList<Color> paletteColors;
        DataTemplate selectedColorTemplate;
        DataTemplate dropDownButtonTemplate;
        int paletteColumnCount = 10;
        double paletteCellSize = 24;

        public SfColorPicker()
        {
            selectedView.Content = colorBox;
            colorBox.Color = SelectedColor;
            var head = new Grid { ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) } };
            head.Add(selectedView, 0, 0);
            head.Add(dropDownButton, 1, 0);
            displayView.Content = head;
            var selectTap = new TapGestureRecognizer();
            selectTap.Tapped += (s, e) => ColorSelected?.Invoke(this, new ColorSelectedEventArgs(SelectedColor));
            selectedView.GestureRecognizers.Add(selectTap);
            var openTap = new TapGestureRecognizer();
            openTap.Tapped += (s, e) => IsOpen = !IsOpen;
            dropDownButton.GestureRecognizers.Add(openTap);
            Content = new VerticalStackLayout { Children = { displayView, palette } };
            BuildPalette();
        }

        /// <summary>Raised when a color is picked (also when the same color is picked again).</summary>
        public event EventHandler<ColorSelectedEventArgs> ColorSelected;

        /// <summary>Raised when SelectedColor changes.</summary>
        public event EventHandler<ColorChangedEventArgs> ColorChanged;

        public Color SelectedColor { get => (Color)GetValue(SelectedColorProperty); set => SetValue(SelectedColorProperty, value); }
        public Brush DisplayViewBackground { get => (Brush)GetValue(DisplayViewBackgroundProperty); set => SetValue(DisplayViewBackgroundProperty, value); }
        public Brush PopupBackground { get => (Brush)GetValue(PopupBackgroundProperty); set => SetValue(PopupBackgroundProperty, value); }
        public Color SelectedColorButtonHovered { get => (Color)GetValue(SelectedColorButtonHoveredProperty); set => SetValue(SelectedColorButtonHoveredProperty, value); }
        public Color SelectedColorButtonPressed { get => (Color)GetValue(SelectedColorButtonPressedProperty); set => SetValue(SelectedColorButtonPressedProperty, value); }
        public Color DropDownButtonHovered { get => (Color)GetValue(DropDownButtonHoveredProperty); set => SetValue(DropDownButtonHoveredProperty, value); }
        public Color DropDownButtonPressed { get => (Color)GetValue(DropDownButtonPressedProperty); set => SetValue(DropDownButtonPressedProperty, value); }
        public bool EnableLiquidGlassEffect { get => (bool)GetValue(EnableLiquidGlassEffectProperty); set => SetValue(EnableLiquidGlassEffectProperty, value); }

        /// <summary>
        /// ColorMode is stored but never read, so the stub always shows the palette grid; the
        /// vendor control switches between its palette and spectrum views by this mode.
        /// </summary>
        public ColorPickerMode ColorMode { get; set; }

        /// <summary>
        /// The stub stores these switches but never reads them, so no mode switcher, action buttons
        /// or recent colors ever appear; in the vendor control they show or hide those parts of the
        /// popup.
        /// </summary>
        public bool IsColorModeSwitcherVisible { get; set; } = true;

        public bool IsActionButtonsVisible { get; set; } = true;

        public bool ShowRecentColors { get; set; } = true;

        public bool ShowNoColor { get => noColor; set { noColor = value; BuildPalette(); } }

        public Color SelectionIndicatorStroke { get; set; }

        public double DisplayViewHeight { get => displayView.HeightRequest; set => displayView.HeightRequest = value; }

        public double DisplayViewStrokeThickness { get => displayView.StrokeThickness; set => displayView.StrokeThickness = value; }

        public double DropDownWidth { get => dropDownButton.WidthRequest; set => dropDownButton.WidthRequest = value; }

        public int PaletteRowCount { get; set; } = 5;

        public int PaletteColumnCount { get => paletteColumnCount; set { paletteColumnCount = Math.Max(1, value); BuildPalette(); } }

        public double PaletteCellSize { get => paletteCellSize; set { paletteCellSize = value; BuildPalette(); } }

        public IList<Color> PaletteColors { get => paletteColors; set { paletteColors = value; BuildPalette(); } }

        /// <summary>Template of the selected-color button's content.</summary>
        public DataTemplate SelectedColorTemplate
        {
            get => selectedColorTemplate;
            set { selectedColorTemplate = value; selectedView.Content = value?.CreateContent() as View ?? colorBox; }
        }

        /// <summary>Template of the drop-down button's content.</summary>
        public DataTemplate DropDownButtonTemplate
        {
            get => dropDownButtonTemplate;
            set { dropDownButtonTemplate = value; if (value?.CreateContent() is View view) dropDownButton.Content = view; }
        }

        /// <summary>Whether the palette is shown.</summary>
        public bool IsOpen { get => palette.IsVisible; set => palette.IsVisible = value; }

        bool noColor;

        /// <summary>Picks a color as a tap on the palette does.</summary>
        internal void Pick(Color color)
        {
            SelectedColor = color;
            IsOpen = false;
            ColorSelected?.Invoke(this, new ColorSelectedEventArgs(color));
        }

        void OnSelectedColorChanged(Color oldColor, Color newColor)
        {
            colorBox.Color = newColor;
            ColorChanged?.Invoke(this, new ColorChangedEventArgs(oldColor, newColor));
        }

        void BuildPalette()
        {
            var colors = new List<Color>(paletteColors ?? DefaultPalette);
            if (noColor)
            {
                colors.Insert(0, Colors.Transparent);
            }

            var grid = new Grid { ColumnSpacing = 2, RowSpacing = 2 };
            for (var c = 0; c < paletteColumnCount; c++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition(new GridLength(paletteCellSize)));
            }

            for (var i = 0; i < colors.Count; i++)
            {
                if (i % paletteColumnCount == 0)
                {
                    grid.RowDefinitions.Add(new RowDefinition(new GridLength(paletteCellSize)));
                }

                var color = colors[i];
                var cell = new BoxView { Color = color };
                var tap = new TapGestureRecognizer();
                tap.Tapped += (s, e) => Pick(color);
                cell.GestureRecognizers.Add(tap);
                grid.Add(cell, i % paletteColumnCount, i / paletteColumnCount);
            }

            palette.Content = grid;
        }
    }
}
