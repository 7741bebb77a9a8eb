/*
 * Builds a three-tab popup (Text, Border, Fill) with swatch grids and an opacity slider for free
 * text annotations. Picked colors and opacity go to the viewer's selected free text annotation or,
 * when nothing is selected and the viewer is in free text mode, to its free text annotation
 * settings. Colors arrive through ColorCommand (the no-color buttons call it with a transparent
 * color) and slider moves through OpacityCommand, both found on the palette itself since it is its
 * own binding context. Showing the palette or switching tabs reads the current color back as a
 * highlight ring and the current opacity into SelectedOpacity, which the slider is bound to;
 * hiding it removes the rings. Theme colors come from dynamic resources, liquid glass styling
 * follows the border's event, and DisposeItem tears the tree down.
 */
using System;
using System.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.TabView;
using Syncfusion.Maui.Themes;
using System.Windows.Input;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Color palette used to choose the text, border and fill colors and the opacity of free text annotations.
    /// </summary>
    internal sealed class FreeTextColorPalette : ContentView, INotifyPropertyChanged, IThemeElement
    {
        /// <summary>
        /// Root grid that the constructor places inside the rounded border. It holds
        /// colorPaletteGrid, whose star row is the tab view and whose auto row is the opacity label
        /// and slider.
        /// </summary>
        Grid? FillColorShapes;

        /// <summary>
        /// Tab view holding the Text, Border and Fill tabs. Every command and read-back method
        /// decides which color to touch by checking which of the three tab items IsSelected.
        /// </summary>
        SfTabView? sfTabView;

        /// <summary>
        /// Font is the Text tab, Stroke the Border tab and Fill the Fill tab. OnSelectionChanged
        /// swaps their header text colors between the normal and selected theme colors, and their
        /// Style is replaced while liquid glass is on.
        /// </summary>
        SfTabItem? Stroke, Font, Fill;

        /// <summary>
        /// Tab contents and layout grids. strokeGrid and fillGrid have a 35-unit no-color row that
        /// fontGrid lacks, which is why those two tabs get a taller border.
        /// </summary>
        Grid? fontGrid, strokeGrid, fillGrid, innerFillGrid, innerStrokeGrid, colorPaletteGrid, opacitySliderGrid;

        /// <summary>
        /// One swatch grid per tab: colorGrid2 belongs to the Text tab, colorGrid to the Border tab
        /// and colorGrid1 to the Fill tab. ChooseColor callers and the hide and no-color handlers
        /// rely on this pairing.
        /// </summary>
        ColorGrid? colorGrid2, colorGrid, colorGrid1;

        /// <summary>
        /// Outer rounded border that becomes the palette's Content; its height is set per tab and
        /// its liquid glass event drives the restyling.
        /// </summary>
        CustomBorder? colorPaletteBorder;

        /// <summary>
        /// Opacity slider with range 0.1 to 1, bound to SelectedOpacity.
        /// </summary>
        SfSlider? opacitySlider;

        /// <summary>
        /// Owning viewer; supplies the selected annotation, the annotation mode and the free text
        /// settings that the commands read and write.
        /// </summary>
        CalvaRo? pdfViewer;

        /// <summary>
        /// Starts at full opacity, so a palette shown before any read-back puts the slider at its
        /// maximum of 1.
        /// </summary>
        float selectedOpacity = 1f;

        /// <summary>
        /// Top separator of each tab; collapsed to height 0 under liquid glass and set back to 1
        /// without it.
        /// </summary>
        BoxView? fontLine, strokeLine, fillLine;

        /// <summary>
        /// Created on the first read of ColorCommand and reused afterwards.
        /// </summary>
        ICommand? colorCommand;

        /// <summary>
        /// Created on the first read of OpacityCommand and reused afterwards.
        /// </summary>
        ICommand? opacityCommand;

        /// <summary>
        /// Gets or sets the selected opacity.
        /// </summary>
        public float SelectedOpacity
        {
            get { return selectedOpacity; }
            set
            {
#pragma warning disable CA1508
                // Only a real change raises PropertyChanged, so writing back the value the slider
                // already holds, as OnOpacityCommand does, produces no further slider update.
                if (selectedOpacity != value)
                {
                    selectedOpacity = value;
                    // This is the notification the slider's Value binding listens to, so setting
                    // the property from code moves the thumb.
                    OnPropertyChanged("SelectedOpacity");
                }
#pragma warning restore CA1508
            }
        }

        /// <summary>
        /// Border background color. The registered default applies until OnControlThemeChanged
        /// attaches a dynamic resource. InitializeComponent copies these properties into the
        /// controls once, so later resource changes reach only places that read them again, such as
        /// OnSelectionChanged and the non-glass branch of OnLiquidGlassEffectChanged.
        /// </summary>
        static readonly BindableProperty StrokeAndFillColorPaletteBackgroundColorProperty = BindableProperty.Create(nameof(StrokeAndFillColorPaletteBackgroundColor), typeof(Color), typeof(StrokeAndFillColorPalette), Color.FromArgb("#EEE8F4"), BindingMode.OneWay);

        /// <summary>
        /// Text color for the no-color labels, their icons and the opacity label.
        /// </summary>
        static readonly BindableProperty StrokeAndFillColorPaletteTextColorProperty = BindableProperty.Create(nameof(StrokeAndFillColorPaletteTextColor), typeof(Color), typeof(StrokeAndFillColorPalette), Color.FromArgb("#1C1B1F"), BindingMode.OneWay);

        /// <summary>
        /// Color of the separator lines in all three tabs.
        /// </summary>
        static readonly BindableProperty StrokeAndFillColorPaletteLineColorProperty = BindableProperty.Create(nameof(StrokeAndFillColorPaletteLineColor), typeof(Color), typeof(StrokeAndFillColorPalette), Color.FromArgb("#CAC4D0"), BindingMode.OneWay);

        /// <summary>
        /// Active track color of the slider; it is also written back into the slider when liquid
        /// glass is turned off.
        /// </summary>
        static readonly BindableProperty StrokeAndFillColorPaletteSliderTrackStyleActiveFillColorProperty = BindableProperty.Create(nameof(StrokeAndFillColorPaletteSliderTrackStyleActiveFillColor), typeof(Color), typeof(StrokeAndFillColorPalette), Color.FromArgb("#6750A4"), BindingMode.OneWay);

        static readonly BindableProperty StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColorProperty = BindableProperty.Create(nameof(StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColor), typeof(Color), typeof(StrokeAndFillColorPalette), Color.FromArgb("#1F000000"), BindingMode.OneWay);

        /// <summary>
        /// Thumb color of the slider; it is also written back when liquid glass is turned off.
        /// </summary>
        static readonly BindableProperty StrokeAndFillColorPaletteSliderThumbStyleColorProperty = BindableProperty.Create(nameof(StrokeAndFillColorPaletteSliderThumbStyleColor), typeof(Color), typeof(StrokeAndFillColorPalette), Color.FromArgb("#6750A4"), BindingMode.OneWay);

        static readonly BindableProperty StrokeAndFillColorPaletteSliderThumbOverlayStyleColorProperty = BindableProperty.Create(nameof(StrokeAndFillColorPaletteSliderThumbOverlayStyleColor), typeof(Color), typeof(StrokeAndFillColorPalette), Color.FromArgb("#DFD8F7"), BindingMode.OneWay);

        /// <summary>
        /// Header text color for tabs that are not selected.
        /// </summary>
        static readonly BindableProperty StrokeAndFillColorPaletteTabViewHeaderTextColorProperty = BindableProperty.Create(nameof(StrokeAndFillColorPaletteTabViewHeaderTextColor), typeof(Color), typeof(StrokeAndFillColorPalette), Color.FromArgb("#49454F"), BindingMode.OneWay);

        /// <summary>
        /// Header text color for the selected tab, applied in OnSelectionChanged.
        /// </summary>
        static readonly BindableProperty StrokeAndFillColorPaletteSelectedTabViewHeaderTextColorProperty = BindableProperty.Create(nameof(StrokeAndFillColorPaletteSelectedTabViewHeaderTextColor), typeof(Color), typeof(StrokeAndFillColorPalette), Color.FromArgb("#6750A4"), BindingMode.OneWay);

        /// <summary>
        /// Read-only accessors. Nothing here sets these properties except the dynamic resources
        /// attached in OnControlThemeChanged, so each returns that resource or the registered
        /// default.
        /// </summary>
        internal Color StrokeAndFillColorPaletteBackgroundColor
        {
            get => (Color)GetValue(StrokeAndFillColorPaletteBackgroundColorProperty);
        }

        internal Color StrokeAndFillColorPaletteTextColor
        {
            get => (Color)GetValue(StrokeAndFillColorPaletteTextColorProperty);
        }

        internal Color StrokeAndFillColorPaletteLineColor
        {
            get => (Color)GetValue(StrokeAndFillColorPaletteLineColorProperty);
        }

        internal Color StrokeAndFillColorPaletteSliderTrackStyleActiveFillColor
        {
            get => (Color)GetValue(StrokeAndFillColorPaletteSliderTrackStyleActiveFillColorProperty);
        }

        internal Color StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColor
        {
            get => (Color)GetValue(StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColorProperty);
        }

        internal Color StrokeAndFillColorPaletteSliderThumbStyleColor
        {
            get => (Color)GetValue(StrokeAndFillColorPaletteSliderThumbStyleColorProperty);
        }

        internal Color StrokeAndFillColorPaletteSliderThumbOverlayStyleColor
        {
            get => (Color)GetValue(StrokeAndFillColorPaletteSliderThumbOverlayStyleColorProperty);
        }

        internal Color StrokeAndFillColorPaletteTabViewHeaderTextColor
        {
            get => (Color)GetValue(StrokeAndFillColorPaletteTabViewHeaderTextColorProperty);
        }

        internal Color StrokeAndFillColorPaletteSelectedTabViewHeaderTextColor
        {
            get => (Color)GetValue(StrokeAndFillColorPaletteSelectedTabViewHeaderTextColorProperty);
        }

        void ApplyDynamicStyles()
        {
            // Registers the palette with the theme system under the given key. The constructor
            // calls this before InitializeComponent because that method copies the color property
            // values into the new controls at build time.
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <inheritdoc/>
        public void OnControlThemeChanged(string e, string i)
        {
            // Links each color property to a named theme resource so the property follows that
            // resource when it changes; the key names are used as they stand.
            SetDynamicResource(StrokeAndFillColorPaletteBackgroundColorProperty, "CalvaRoColorPaletteDialogBackgroundColor");
            SetDynamicResource(StrokeAndFillColorPaletteTextColorProperty, "CalvaRoColorPaletteDialogTextColor");
            SetDynamicResource(StrokeAndFillColorPaletteLineColorProperty, "CalvaRoColorPaletteSeparatorColor");
            SetDynamicResource(StrokeAndFillColorPaletteSliderTrackStyleActiveFillColorProperty, "CalvaRoSliderTrackStyleActiveFillColor");
            SetDynamicResource(StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColorProperty, "CalvaRoSliderTrackStyleInActiveFillColor");
            SetDynamicResource(StrokeAndFillColorPaletteSliderThumbStyleColorProperty, "CalvaRoSliderThumbStyleColor");
            SetDynamicResource(StrokeAndFillColorPaletteSliderThumbOverlayStyleColorProperty, "CalvaRoSliderThumbOverlayStyleColor");
            SetDynamicResource(StrokeAndFillColorPaletteTabViewHeaderTextColorProperty, "CalvaRoTabViewHeaderTextColor");
            SetDynamicResource(StrokeAndFillColorPaletteSelectedTabViewHeaderTextColorProperty, "CalvaRoSelectedTabViewHeaderTextColor");
        }

        /// <inheritdoc/>
        public void OnCommonThemeChanged(string e, string i)
        {
        }

        #region commands

        /// <summary>
        /// Gets the Command that returns the color view model and apply the color on the color picker button.
        /// </summary>
        public ICommand ColorCommand
        {
            // The ??= creates a single Command on first access and returns it afterwards. It
            // forwards its parameter to OnColorCommand, which acts only on a Color.
            get { return colorCommand ??= new Command(OnColorCommand); }
        }

        /// <summary>
        /// Gets the Command that return the colors view model and apply the opacity value in the slider.
        /// </summary>
        public ICommand OpacityCommand
        {
            // Same lazy single instance. OnOpacityCommand acts only on a float parameter, so a
            // double passed here is ignored.
            get { return opacityCommand ??= new Command(OnOpacityCommand); }
        }
        #endregion

        #region constructor

        /// <summary>
        /// Needs the owning viewer, which is also handed to each ColorGrid.
        /// </summary>
        internal FreeTextColorPalette(CalvaRo pdfViewer)
        {
            this.pdfViewer = pdfViewer;
            // The palette is its own binding context. The slider's binding to SelectedOpacity
            // resolves against it, and the slider and no-color handlers find the commands by
            // casting BindingContext.
            this.BindingContext = this;
            // Runs before InitializeComponent so theme values are in place when the controls copy
            // the color properties.
            ApplyDynamicStyles();
            InitializeComponent();
            if (colorPaletteBorder != null)
            {
                // InitializeComponent leaves the border empty; the root grid is put inside it
                // here.
                this.colorPaletteBorder.Content = FillColorShapes;
            }
            if (sfTabView != null)
            {
                // This is subscribed after InitializeComponent, so on a tab change
                // SfTabView_LayoutChanged, subscribed inside it, refreshes the highlight first.
                // OnSelectionChanged then resizes the border and refreshes the slider.
                this.sfTabView.SelectionChanged += OnSelectionChanged;
            }

            // The border is the whole visible content; DisposeItem later sets Content back to
            // null.
            this.Content = this.colorPaletteBorder;
            // Reacts to the palette's own IsVisible changes to redraw or clear the highlights.
            this.PropertyChanged += ColorPalette_PropertyChanged;
        }

        /// <summary>
        /// Builds the whole tree once. fontGrid stacks a 2-unit row with the top line, the swatch
        /// grid and a separator. strokeGrid and fillGrid add a 35-unit no-color row, where two icon
        /// labels share column 0 beside a localized label and a transparent 50-high Button laid
        /// over them takes the click, followed by a last separator. The three grids become the
        /// Text, Border and Fill tab items. The tab view fills the star row of colorPaletteGrid and
        /// the opacity label and slider fill its auto row. The tab width mode ends as
        /// SizeToContent, and the border starts 315 by 352, the Text tab height.
        /// </summary>
        void InitializeComponent()
        {
            FillColorShapes = new Grid();
            colorPaletteGrid = new Grid
            {
                RowDefinitions = {
                            new RowDefinition(GridLength.Star),
                            new RowDefinition(GridLength.Auto)}
            };

            fontGrid = new Grid
            {
                Padding = 4,
                RowDefinitions = {
                            new RowDefinition(new GridLength (2)),
                            new RowDefinition(GridLength.Auto),
                            new RowDefinition(GridLength.Auto) }
            };

            fontLine = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Start,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };

            fontGrid.Add(fontLine, 0, 0);

            colorGrid2 = new ColorGrid(this.pdfViewer)
            {
                Margin = new Thickness(0, 10, 0, 0),
            };
            fontGrid.Add(colorGrid2, 0, 1);

            var colorBoxView3 = new BoxView
            {
                HeightRequest = 1,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 10, 0, 0),
            };
            fontGrid.Add(colorBoxView3, 0, 2);


            strokeGrid = new Grid
            {
                RowDefinitions = {
                            new RowDefinition(new GridLength (2)),
                            new RowDefinition(GridLength.Auto),
                            new RowDefinition(GridLength.Auto),
                            new RowDefinition(new GridLength (35)),
                            new RowDefinition(GridLength.Auto) }
            };

            strokeLine = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Start,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            strokeGrid.Add(strokeLine, 0, 0);

            colorGrid = new ColorGrid(this.pdfViewer)
            {
                Margin = new Thickness(0, 10, 0, 0),
            };
            strokeGrid.Add(colorGrid, 0, 1);

            var colorBoxView1 = new BoxView
            {
                HeightRequest = 1,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 10, 0, 8),
            };
            strokeGrid.Add(colorBoxView1, 0, 2);

            var NoFillColorGrid = new Grid();

            innerStrokeGrid = new Grid
            {
                ColumnDefinitions = {
                            new ColumnDefinition(new GridLength(30)),
                            new ColumnDefinition() }
            };
            innerStrokeGrid.Add(new Label()
            {
                Text = "\xE73F",
                FontFamily = "MauiMaterialAssets",
                FontSize = 18,
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = StrokeAndFillColorPaletteTextColor
            }, 0, 0);
            innerStrokeGrid.Add(new Label()
            {
                Text = "\xE73D",
                FontFamily = "MauiMaterialAssets",
                FontSize = 18,
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = StrokeAndFillColorPaletteTextColor
            }, 0, 0);
            innerStrokeGrid.Add(new Label()
            {
                Text = CalvaRoResources.GetLocalizedString("NoColor"),
                FontSize = 16,
                FontAutoScalingEnabled = false,
                TextColor = StrokeAndFillColorPaletteTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 0, 0)
            }, 1, 0);

            var noFillBorder = new Button
            {
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.Transparent,
                HeightRequest = 50,
                CornerRadius = 0,
                AutomationId = "FreeTextColorPaletteNoFillColorButton"
            };
            noFillBorder.Clicked += StrokeNoColor_Clicked;

            NoFillColorGrid.Add(innerStrokeGrid);
            NoFillColorGrid.Add(noFillBorder);
            strokeGrid.Add(NoFillColorGrid, 0, 3);

            var colorBoxView2 = new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Color = StrokeAndFillColorPaletteLineColor,
                Margin = new Thickness(0, 8, 0, 0),
            };
            strokeGrid.Add(colorBoxView2, 0, 4);


            fillGrid = new Grid
            {
                RowDefinitions = {
                            new RowDefinition(new GridLength (2)),
                            new RowDefinition(GridLength.Auto),
                            new RowDefinition(GridLength.Auto),
                            new RowDefinition(new GridLength (35)),
                            new RowDefinition(GridLength.Auto) }
            };

            fillLine = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Start,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
            };
            fillGrid.Add(fillLine, 0, 0);


            colorGrid1 = new ColorGrid(this.pdfViewer)
            {
                Margin = new Thickness(0, 10, 0, 0),
            };
            fillGrid.Add(colorGrid1, 0, 1);

            var colorBoxView = new BoxView
            {
                HeightRequest = 1,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 10, 0, 8),
            };
            fillGrid.Add(colorBoxView, 0, 2);

            var NoColorFillGrid = new Grid();

            innerFillGrid = new Grid
            {
                ColumnDefinitions = {
                            new ColumnDefinition(new GridLength(30)),
                            new ColumnDefinition() }
            };
            innerFillGrid.Add(new Label()
            {
                Text = "\xE73F",
                FontFamily = "MauiMaterialAssets",
                FontSize = 18,
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = StrokeAndFillColorPaletteTextColor
            }, 0, 0);
            innerFillGrid.Add(new Label()
            {
                Text = "\xE73D",
                FontFamily = "MauiMaterialAssets",
                FontSize = 18,
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = StrokeAndFillColorPaletteTextColor
            }, 0, 0);
            innerFillGrid.Add(new Label()
            {
                Text = CalvaRoResources.GetLocalizedString("NoColor"),
                FontSize = 16,
                FontAutoScalingEnabled = false,
                TextColor = StrokeAndFillColorPaletteTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 0, 0)
            }, 1, 0);

            var noFillBorder1 = new Button
            {
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.Transparent,
                HeightRequest = 50,
                CornerRadius = 0,
                AutomationId = "FreeTextColorPaletteNoFillColorButton"
            };
            noFillBorder1.Clicked += FillNoColor_Clicked;

            NoColorFillGrid.Add(innerFillGrid);
            NoColorFillGrid.Add(noFillBorder1);
            fillGrid.Add(NoColorFillGrid, 0, 3);

            var colorBoxView4 = new BoxView
            {
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Color = StrokeAndFillColorPaletteLineColor,
                Margin = new Thickness(0, 8, 0, 0),
            };
            fillGrid.Add(colorBoxView4, 0, 4);


            colorPaletteBorder = new CustomBorder
            {
                BackgroundColor = StrokeAndFillColorPaletteBackgroundColor,
                Stroke = Color.FromArgb("#26000000"),
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                StrokeShape = new RoundRectangle()
                {
                    CornerRadius = new CornerRadius(12)
                },
                Shadow = new Shadow
                {
                    Offset = new Point(-1, 0), // Position offset (x: -1, y: 0)
                    Brush = Color.FromRgba("#000000"),
                    Radius = 8f, // Blur radius
                    Opacity = 0.5f
                },
                WidthRequest = 315,
                HeightRequest = 352,
            };
            colorPaletteBorder.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;

            sfTabView = new SfTabView();

            sfTabView.EnableSwiping = false;
            sfTabView.TabWidthMode = TabWidthMode.Default;
            sfTabView.HorizontalOptions = LayoutOptions.Start;
            sfTabView.VerticalOptions = LayoutOptions.Start;
            sfTabView.SelectionChanged += SfTabView_LayoutChanged;

            Font = new SfTabItem
            {
                Header = CalvaRoResources.GetLocalizedString("Text") ?? "Text",
                Content = fontGrid,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                TextColor = StrokeAndFillColorPaletteTabViewHeaderTextColor,
                AutomationId = "FreeTextColorPaletteTextTabItem"
            };
            Stroke = new SfTabItem
            {
                Header = CalvaRoResources.GetLocalizedString("Border") ?? "Border",
                Content = strokeGrid,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                TextColor = StrokeAndFillColorPaletteTabViewHeaderTextColor,
                AutomationId = "FreeTextColorPaletteBorderTabItem"
            };

            Fill = new SfTabItem
            {
                Header = CalvaRoResources.GetLocalizedString("Fill") ?? "Fill",
                Content = fillGrid,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                TextColor = StrokeAndFillColorPaletteTabViewHeaderTextColor,
                AutomationId = "FreeTextColorPaletteFillTabItem"
            };

            sfTabView.TabWidthMode = TabWidthMode.SizeToContent;
            sfTabView.Items.Add(Font);
            sfTabView.Items.Add(Stroke);
            sfTabView.Items.Add(Fill);

            colorPaletteGrid.Add(sfTabView, 0, 0);

            opacitySliderGrid = new Grid
            {
                RowDefinitions = {
                            new RowDefinition(GridLength.Auto),
                            new RowDefinition(new GridLength (55)) }
            };

            opacitySliderGrid.Add(new Label()
            {
                Text = CalvaRoResources.GetLocalizedString("Opacity"),
                FontAutoScalingEnabled = false,
                TextColor = StrokeAndFillColorPaletteTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(15, 0, 0, 0)
            }, 0, 0);

            var OpacitySliderGridGrid = opacitySliderGrid;

            opacitySlider = new SfSlider
            {
                HorizontalOptions = LayoutOptions.Start,
                Minimum = 0.1,
                Maximum = 1, AutomationId = "FreeTextOpacitySlider"
            };

            OpacitySliderGridGrid.Add(opacitySlider, 0, 1);

            opacitySlider.TrackStyle = new SliderTrackStyle()
            {
                ActiveFill = StrokeAndFillColorPaletteSliderTrackStyleActiveFillColor,
                InactiveFill = StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColor
            };
            opacitySlider.ThumbStyle = new SliderThumbStyle()
            {
                Fill = StrokeAndFillColorPaletteSliderThumbStyleColor
            };

            opacitySlider.ThumbOverlayStyle = new SliderThumbOverlayStyle()
            {
                Fill = StrokeAndFillColorPaletteSliderThumbOverlayStyleColor,
                Radius = 20,
            };

            opacitySlider.SetBinding(SliderBase<double>.ValueProperty, BindingHelper.CreateBinding<FreeTextColorPalette, float>("SelectedOpacity", viewModel => viewModel.SelectedOpacity));

            colorPaletteGrid.Add(opacitySliderGrid, 0, 1);
            FillColorShapes.Add(colorPaletteGrid);
            opacitySlider.ValueChanged += OpacitySliderChanged;
        }

        /// <summary>
        /// Turning liquid glass on makes the border transparent and takes the slider colors from
        /// LiquidGlassConstants with 16-unit side margins. It also fills the tab indicator, sets
        /// 10-unit padding and default tab widths, gives each tab a fresh glass style and collapses
        /// the top separators. Turning it off restores the theme colors, zero margin and padding,
        /// the bottom indicator, SizeToContent widths, 1-unit separators and no tab styles.
        /// </summary>
        void OnLiquidGlassEffectChanged(object? sender, bool enable)
        {
            if (enable)
            {
                if (colorPaletteBorder != null)
                {
                    colorPaletteBorder.BackgroundColor = Colors.Transparent;
                }

                if (opacitySlider != null)
                {
                    // The track and thumb style objects created in InitializeComponent are edited
                    // in place rather than replaced.
                    opacitySlider.TrackStyle.ActiveFill = LiquidGlassConstants.SliderTrackColor;
                    opacitySlider.ThumbStyle.Fill = LiquidGlassConstants.SliderThumbColor;
                    opacitySlider.Margin = new Thickness(16, 0, 16, 0);
                }
                if (sfTabView != null)
                {
                    sfTabView.IndicatorPlacement = TabIndicatorPlacement.Fill;
                    sfTabView.Padding = 10;
                    sfTabView.TabWidthMode = TabWidthMode.Default;
                }

                if (Stroke != null)
                {
                    Stroke.Style = GetLiquidGlassTabStyle();
                }

                if (Font != null)
                {
                    Font.Style = GetLiquidGlassTabStyle();
                }

                if (Fill != null)
                {
                    Fill.Style = GetLiquidGlassTabStyle();
                }

                if (fontLine != null)
                {
                    // Height 0 hides the separator while keeping it in its grid row, so setting 1
                    // later brings it back.
                    fontLine.HeightRequest = 0;
                }

                if (strokeLine != null)
                {
                    strokeLine.HeightRequest = 0;
                }

                if (fillLine != null)
                {
                    fillLine.HeightRequest = 0;
                }
            }
            else
            {
                if (colorPaletteBorder != null)
                {
                    // Reads the theme property again, so a theme change made since
                    // InitializeComponent shows up here.
                    colorPaletteBorder.BackgroundColor = StrokeAndFillColorPaletteBackgroundColor;
                }

                if (opacitySlider != null)
                {
                    opacitySlider.TrackStyle.ActiveFill = StrokeAndFillColorPaletteSliderTrackStyleActiveFillColor;
                    opacitySlider.ThumbStyle.Fill = StrokeAndFillColorPaletteSliderThumbStyleColor;
                    opacitySlider.Margin = new Thickness(0);
                }
                if (sfTabView != null)
                {
                    sfTabView.IndicatorPlacement = TabIndicatorPlacement.Bottom;
                    sfTabView.Padding = 0;
                    // Matches the width mode InitializeComponent ends with.
                    sfTabView.TabWidthMode = TabWidthMode.SizeToContent;
                }

                if (fontLine != null)
                {
                    fontLine.HeightRequest = 1;
                }
                if (strokeLine != null)
                {
                    strokeLine.HeightRequest = 1;
                }
                if (fillLine != null)
                {
                    fillLine.HeightRequest = 1;
                }

                if (Stroke != null)
                {
                    // Removes the glass visual states from each tab item.
                    Stroke.Style = null;
                }

                if (Font != null)
                {
                    Font.Style = null;
                }

                if (Fill != null)
                {
                    Fill.Style = null;
                }
            }
        }

        Style GetLiquidGlassTabStyle()
        {
            // A new Style is built on every call, so each tab gets its own instance. Its single
            // visual state group sets header color and size per state: Normal 12 and NormalFilled
            // 14 with the normal glass color, and Selected and SelectedFilled 16 with the
            // selection color. The setters apply only when the tab item enters states with these
            // exact names.
            var style = new Style(typeof(SfTabItem));

            style.Setters.Add(new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = new VisualStateGroupList
                {
                    new VisualStateGroup
                    {
                        States =
                        {
                            new VisualState
                            {
                                Name = "Normal",
                                Setters =
                                {
                                    new Setter { Property = SfTabItem.TextColorProperty, Value = LiquidGlassConstants.TabViewNormalColor },
                                    new Setter { Property = SfTabItem.FontSizeProperty, Value = 12 },
                                }
                            },
                            new VisualState
                            {
                                Name = "Selected",
                                Setters =
                                {
                                    new Setter { Property = SfTabItem.TextColorProperty, Value = LiquidGlassConstants.TabViewSelectionColor },
                                    new Setter { Property = SfTabItem.FontSizeProperty, Value = 16 },
                                }
                            },

                            new VisualState
                            {
                                Name = "NormalFilled",
                                Setters =
                                {
                                    new Setter { Property = SfTabItem.TextColorProperty, Value = LiquidGlassConstants.TabViewNormalColor },
                                    new Setter { Property = SfTabItem.FontSizeProperty, Value = 14 },
                                }
                            },
                            new VisualState
                            {
                                Name = "SelectedFilled",
                                Setters =
                                {
                                    new Setter { Property = SfTabItem.TextColorProperty, Value = LiquidGlassConstants.TabViewSelectionColor},
                                    new Setter { Property = SfTabItem.FontSizeProperty, Value = 16 },
                                }
                            }
                        }
                    },
                }
            });

            return style;
        }

        void OpacitySliderChanged(object? sender, EventArgs e)
        {
            // The slider's double is converted to float because OnOpacityCommand ignores any other
            // type. If the slider was already released, 0 is sent.
            float opacity = 0;
            if (opacitySlider != null)
            {
                opacity = (float)opacitySlider.Value;
            }
            // After DisposeItem the binding context is null, so nothing is executed.
            if (BindingContext is FreeTextColorPalette viewModel)
            {
                viewModel.OpacityCommand.Execute(opacity);
            }
        }

        void SfTabView_LayoutChanged(object? sender, EventArgs e)
        {
            // Runs on every tab selection change and redraws the ring in the newly selected tab's
            // grid.
            CurrentSelectedColor();
        }

        void ColorPalette_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // If the visibility of the color palette is changed, update the position of the 
            // selected color button (Stroke/Fill/Font) highlight view
            if (e.PropertyName == "IsVisible")
            {
                // On hide, each grid that has both a remembered swatch and a ring gets the swatch
                // back to 32 by 32 with a round shape, and the ring is made transparent, detached
                // and cleared. The toolbar's color picker button then loses its pressed
                // background. On show, the button gets the viewer's pressed color, the ring is
                // redrawn and the slider is refreshed.
                if (!IsVisible)
                {
                    if (colorGrid?.PreButton != null && colorGrid.SelectedColorButtonHighlight != null)
                    {
                        // Undoes the 24 by 24 shrink that ChooseColor applied, so the swatch is
                        // full size on the next opening.
                        colorGrid.PreButton.HeightRequest = 32;
                        colorGrid.PreButton.WidthRequest = 32;
                        colorGrid.PreButton.StrokeShape = new RoundRectangle() { CornerRadius = new CornerRadius(20) };
                        colorGrid.SelectedColorButtonHighlight.Stroke = Brush.Transparent;
                        // The ring may already have been detached, for example by a no-color
                        // click, so it is removed only while it still has a parent.
                        if (colorGrid.SelectedColorButtonHighlight.Parent != null)
                        {
                            colorGrid.Children.Remove(colorGrid.SelectedColorButtonHighlight);
                        }
                        // Null makes the next ChooseColor create a fresh ring.
                        colorGrid.SelectedColorButtonHighlight = null;
                    }

                    if (colorGrid1?.PreButton != null && colorGrid1.SelectedColorButtonHighlight != null)
                    {
                        colorGrid1.PreButton.HeightRequest = 32;
                        colorGrid1.PreButton.WidthRequest = 32;
                        colorGrid1.PreButton.StrokeShape = new RoundRectangle() { CornerRadius = new CornerRadius(20) };
                        colorGrid1.SelectedColorButtonHighlight.Stroke = Brush.Transparent;
                        if (colorGrid1.SelectedColorButtonHighlight.Parent != null)
                        {
                            colorGrid1.Children.Remove(colorGrid1.SelectedColorButtonHighlight);
                        }
                        colorGrid1.SelectedColorButtonHighlight = null;
                    }

                    if (colorGrid2?.PreButton != null && colorGrid2.SelectedColorButtonHighlight != null)
                    {
                        colorGrid2.PreButton.HeightRequest = 32;
                        colorGrid2.PreButton.WidthRequest = 32;
                        colorGrid2.PreButton.StrokeShape = new RoundRectangle() { CornerRadius = new CornerRadius(20) };
                        colorGrid2.SelectedColorButtonHighlight.Stroke = Brush.Transparent;
                        if (colorGrid2.SelectedColorButtonHighlight.Parent != null)
                        {
                            colorGrid2.Children.Remove(colorGrid2.SelectedColorButtonHighlight);
                        }
                        colorGrid2.SelectedColorButtonHighlight = null;
                    }
                    if (this.pdfViewer != null
                        && this.pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop != null
                        && this.pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                }
                else
                {
                    // If the color palette is visible, update the selected color button highlight view
                    if (this.pdfViewer != null
                        && this.pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop != null
                        && this.pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    // The palette's own IsVisible is already true here, so CurrentSelectedColor's
                    // visibility check passes.
                    CurrentSelectedColor();

                    if (sfTabView != null)
                    {
                        // Each pass calls SetSliderValues for the selected tab. The value it
                        // computes depends on the annotation or settings, not on the tab, so
                        // repeated calls write the same value and SelectedOpacity raises nothing
                        // for them.
                        foreach (var tabView in sfTabView.Items)
                        {
                            if (tabView != null)
                            {
                                if (Font != null && Font.IsSelected)
                                {
                                    SetSliderValues();
                                }

                                if (Stroke != null && Stroke.IsSelected)
                                {
                                    SetSliderValues();
                                }

                                if (Fill != null && Fill.IsSelected)
                                {
                                    SetSliderValues();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the slider values based on the selected annotation or default settings.
        /// </summary>
        internal void SetSliderValues()
        {
            // The default 0.1 equals the slider minimum. It is used when nothing is selected and
            // the viewer is not in free text mode.
            float opacity = 0.1f;

            if (pdfViewer?.SelectedAnnotation != null)
            {
                // For a free text annotation, the alpha of its text Color overrides Opacity; for
                // example, Opacity 1 with a Color alpha of 0.4 gives 0.4. Other annotation types
                // use Opacity.
                opacity = pdfViewer.SelectedAnnotation.Opacity;
                if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeTextAnnotation)
                {
                    opacity = freeTextAnnotation.Color.Alpha;
                }
            }
            else if (this.pdfViewer?.AnnotationMode == AnnotationMode.FreeText)
            {
                // In free text mode without a selection, the configured default opacity is shown.
                opacity = pdfViewer.AnnotationSettings.FreeText.Opacity;
            }
            // The slider is updated only while the palette is visible, whichever tab is selected.
            if (pdfViewer?.FreeTextColorPalette != null
                && pdfViewer.FreeTextColorPalette.IsVisible)
            {
                // Through the property's notification, the bound slider moves to this value.
                SelectedOpacity = opacity;
            }
        }

        /// <summary>
        /// Applies one opacity to all three colors whatever tab is selected; only the order of the
        /// writes differs. With a selected free text annotation and a visible palette, it sets
        /// Opacity and the alpha of BorderColor, FillColor and Color. Without a selection and in
        /// free text mode, it does the same to AnnotationSettings.FreeText, without checking
        /// visibility. For example, 0.5 turns an opaque text color into the same color at alpha
        /// 0.5, and a fill made transparent by No color gets alpha 0.5 too.
        /// </summary>
        void OnOpacityCommand(object? parameter)
        {
            // Non-float parameters leave everything unchanged.
            if (parameter is float opacity)
            {
                if (pdfViewer?.SelectedAnnotation != null)
                {
                    if (pdfViewer?.FreeTextColorPalette != null
                        && pdfViewer.FreeTextColorPalette.IsVisible
                        && sfTabView != null)
                    {
                        // The body repeats once per tab item and writes the same values each time.
                        foreach (var tabView in sfTabView.Items)
                        {
                            if (tabView != null)
                            {
                                if (Stroke != null && Stroke.IsSelected)
                                {
                                    if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeText)
                                    {
                                        // WithAlpha yields the same RGB with the given alpha.
                                        var backgroundWithNoAlpha = freeText.BorderColor.WithAlpha(opacity);
                                        freeText.Opacity = opacity;
                                        freeText.BorderColor = backgroundWithNoAlpha;
                                        freeText.FillColor = freeText.FillColor.WithAlpha(opacity);
                                        freeText.Color = freeText.Color.WithAlpha(opacity);
                                        // Keeps the bound slider in step. When the call came from
                                        // the slider this equals its value, so no notification
                                        // follows.
                                        SelectedOpacity = opacity;
                                    }
                                }
                                else if (Fill != null && Fill.IsSelected)
                                {
                                    if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeText)
                                    {
                                        var toBeFilledColorWithNoAlpha = freeText.FillColor.WithAlpha(opacity);
                                        freeText.Opacity = opacity;
                                        freeText.FillColor = toBeFilledColorWithNoAlpha;
                                        freeText.Color = freeText.Color.WithAlpha(opacity);
                                        freeText.BorderColor = freeText.BorderColor.WithAlpha(opacity);
                                        SelectedOpacity = opacity;
                                    }
                                }
                                else if (Font != null && Font.IsSelected)
                                {
                                    if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeText)
                                    {
                                        var colorWithNoAlpha = freeText.Color.WithAlpha(opacity);
                                        freeText.Opacity = opacity;
                                        freeText.Color = colorWithNoAlpha;
                                        freeText.FillColor = freeText.FillColor.WithAlpha(opacity);
                                        freeText.BorderColor = freeText.BorderColor.WithAlpha(opacity);
                                        SelectedOpacity = opacity;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (sfTabView != null)
                {
                    foreach (var tabView in sfTabView.Items)
                    {
                        if (tabView != null)
                        {

                            // Each branch also requires free text mode; in any other mode nothing
                            // changes.
                            if (Stroke != null && Stroke.IsSelected && pdfViewer?.AnnotationMode == AnnotationMode.FreeText)
                            {
                                pdfViewer.AnnotationSettings.FreeText.BorderColor = pdfViewer.AnnotationSettings.FreeText.BorderColor.WithAlpha(opacity);
                                pdfViewer.AnnotationSettings.FreeText.FillColor = pdfViewer.AnnotationSettings.FreeText.FillColor.WithAlpha(opacity);
                                pdfViewer.AnnotationSettings.FreeText.Color = pdfViewer.AnnotationSettings.FreeText.Color.WithAlpha(opacity);
                                SelectedOpacity = opacity;
                                // The settings' Opacity is written after the three colors.
                                pdfViewer.AnnotationSettings.FreeText.Opacity = opacity;
                            }
                            else if (Fill != null && Fill.IsSelected && pdfViewer?.AnnotationMode == AnnotationMode.FreeText)
                            {
                                pdfViewer.AnnotationSettings.FreeText.FillColor = pdfViewer.AnnotationSettings.FreeText.FillColor.WithAlpha(opacity);
                                pdfViewer.AnnotationSettings.FreeText.BorderColor = pdfViewer.AnnotationSettings.FreeText.BorderColor.WithAlpha(opacity);
                                pdfViewer.AnnotationSettings.FreeText.Color = pdfViewer.AnnotationSettings.FreeText.Color.WithAlpha(opacity);
                                SelectedOpacity = opacity;
                                pdfViewer.AnnotationSettings.FreeText.Opacity = opacity;
                            }
                            else if (Font != null && Font.IsSelected && pdfViewer?.AnnotationMode == AnnotationMode.FreeText)
                            {
                                pdfViewer.AnnotationSettings.FreeText.Color = pdfViewer.AnnotationSettings.FreeText.Color.WithAlpha(opacity);
                                pdfViewer.AnnotationSettings.FreeText.FillColor = pdfViewer.AnnotationSettings.FreeText.FillColor.WithAlpha(opacity);
                                pdfViewer.AnnotationSettings.FreeText.BorderColor = pdfViewer.AnnotationSettings.FreeText.BorderColor.WithAlpha(opacity);
                                SelectedOpacity = opacity;
                                pdfViewer.AnnotationSettings.FreeText.Opacity = opacity;
                            }
                        }
                    }
                }
            }
        }

        void OnColorCommand(object? parameter)
        {
            // Writes the color to the selected tab's channel: Fill to FillColor, Text to Color and
            // Border to BorderColor. For a selected free text annotation the color is stored as
            // given, and a transparent pick on Fill or Border also sets SelectedOpacity to its
            // alpha of 0. Without a selection, with the palette visible and in free text mode, the
            // settings get the color with SelectedOpacity as alpha, except that a zero-alpha Fill
            // or Border pick stays transparent. For example, SelectedOpacity 0.6 and opaque blue
            // on the Fill tab store blue at alpha 0.6.
            if (parameter is Color color)
            {
                if (pdfViewer?.SelectedAnnotation != null)
                {
                    if (pdfViewer.FreeTextColorPalette != null
                && pdfViewer.FreeTextColorPalette.IsVisible
                && sfTabView != null)
                    {
                        foreach (var tabView in sfTabView.Items)
                        {
                            if (tabView != null)
                            {
                                if (Fill != null && Fill.IsSelected)
                                {
                                    if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeText)
                                    {
                                        if (color == Colors.Transparent)
                                        {
                                            freeText.FillColor = color;
                                            // Moves the slider to match the now invisible channel.
                                            SelectedOpacity = color.Alpha;
                                        }
                                        else
                                        {
                                            freeText.FillColor = color;
                                        }
                                    }
                                }
                                else if (Font != null && Font.IsSelected)
                                {
                                    if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeText)
                                    {
                                        freeText.Color = color;
                                    }
                                }
                                else if (Stroke != null && Stroke.IsSelected)
                                {
                                    if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeText)
                                    {
                                        if (color == Colors.Transparent)
                                        {
                                            freeText.BorderColor = color;
                                            SelectedOpacity = color.Alpha;
                                        }
                                        else
                                        {
                                            freeText.BorderColor = color;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (pdfViewer?.FreeTextColorPalette != null
                && pdfViewer.FreeTextColorPalette.IsVisible
                && sfTabView != null)
                {
                    foreach (var tabView in sfTabView.Items)
                    {
                        if (tabView != null)
                        {
                            if (Fill != null && Fill.IsSelected)
                            {
                                if (pdfViewer.AnnotationMode == AnnotationMode.FreeText)
                                {
                                    // IsColorTransparent runs first and, for alpha 0, sets
                                    // SelectedOpacity to 0. A transparent color keeps its own
                                    // alpha of 0, while any other color takes SelectedOpacity,
                                    // which that call left unchanged.
                                    pdfViewer.AnnotationSettings.FreeText.FillColor = IsColorTransparent(color) ? color.WithAlpha(color.Alpha) : color.WithAlpha(SelectedOpacity);
                                }
                            }
                            else if (Font != null && Font.IsSelected)
                            {
                                if (pdfViewer.AnnotationMode == AnnotationMode.FreeText)
                                {
                                    // Text colors get no transparency check, so a transparent pick
                                    // here is stored with its RGB and SelectedOpacity as alpha.
                                    pdfViewer.AnnotationSettings.FreeText.Color = color.WithAlpha(SelectedOpacity);
                                }
                            }
                            else if (Stroke != null && Stroke.IsSelected && pdfViewer.AnnotationMode == AnnotationMode.FreeText)
                            {
                                pdfViewer.AnnotationSettings.FreeText.BorderColor = IsColorTransparent(color) ? color.WithAlpha(color.Alpha) : color.WithAlpha(SelectedOpacity);
                            }
                        }
                    }
                }
            }
        }

        void CurrentSelectedColor()
        {
            // Reads the selected tab's current color, from the selected free text annotation or
            // else, in free text mode, from the settings. It passes that color with the tab's own
            // swatch grid to ChooseColor. Nothing happens while the palette is hidden.
            if (pdfViewer?.SelectedAnnotation != null)
            {
                if (pdfViewer.FreeTextColorPalette != null
                && pdfViewer.FreeTextColorPalette.IsVisible
                && sfTabView != null)
                {
                    foreach (var tabView in sfTabView.Items)
                    {
                        if (tabView != null)
                        {
                            if (Fill != null && Fill.IsSelected)
                            {
                                if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeText)
                                {
                                    ChooseColor(freeText.FillColor, colorGrid1);
                                }
                            }
                            else if (Font != null && Font.IsSelected)
                            {
                                if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeText)
                                {
                                    ChooseColor(freeText.Color, colorGrid2);
                                }
                            }
                            else if (Stroke != null && Stroke.IsSelected)
                            {
                                if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeText)
                                {
                                    ChooseColor(freeText.BorderColor, colorGrid);
                                }
                            }
                        }
                    }
                }
            }
            else if (pdfViewer?.FreeTextColorPalette != null
                && pdfViewer.FreeTextColorPalette.IsVisible
                && sfTabView != null)
            {
                foreach (var tabView in sfTabView.Items)
                {
                    if (tabView != null)
                    {
                        if (Fill != null && Fill.IsSelected)
                        {
                            if (pdfViewer.AnnotationMode == AnnotationMode.FreeText)
                            {
                                ChooseColor(pdfViewer.AnnotationSettings.FreeText.FillColor, colorGrid1);
                            }
                        }
                        else if (Font != null && Font.IsSelected)
                        {
                            if (pdfViewer.AnnotationMode == AnnotationMode.FreeText)
                            {
                                ChooseColor(pdfViewer.AnnotationSettings.FreeText.Color, colorGrid2);
                            }
                        }
                        else if (Stroke != null && Stroke.IsSelected && pdfViewer.AnnotationMode == AnnotationMode.FreeText)
                        {
                            ChooseColor(pdfViewer.AnnotationSettings.FreeText.BorderColor, colorGrid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Find the color grid button and apply the Highlight Ellipse.
        /// </summary>
        /// <param name="color">The toBePlacedColor.</param>
        /// <param name="existingColorGrid">The existingColorGrid.</param>
        void ChooseColor(Color color, ColorGrid? existingColorGrid)
        {
            // A missing color or grid leaves the highlight as it is.
            if (color == null || existingColorGrid == null)
            {
                return;
            }

            // Looks for the first Border child whose background equals the color, alpha included.
            // A color at alpha 0.5 matches only a swatch whose background is also at alpha 0.5,
            // and without a match nothing is highlighted.
            for (int i = 0; i < existingColorGrid.Children.Count; i++)
            {
                if (existingColorGrid.Children[i] is Border border && border.BackgroundColor.Equals(color))
                {
                    // Remembered so the hide and no-color handlers can restore this swatch's size.
                    existingColorGrid.PreButton = border;
                    var column = Grid.GetColumn(border);
                    var row = Grid.GetRow(border);
                    // Each grid reuses one ring. It is created on first use, or again after a
                    // handler has cleared it to null.
                    if (existingColorGrid.SelectedColorButtonHighlight == null)
                    {
                        existingColorGrid.SelectedColorButtonHighlight = new Ellipse();
                        existingColorGrid.SelectedColorButtonHighlight.WidthRequest = 32;
                        existingColorGrid.SelectedColorButtonHighlight.HeightRequest = 32;
                        existingColorGrid.SelectedColorButtonHighlight.VerticalOptions = LayoutOptions.Center;
                        existingColorGrid.SelectedColorButtonHighlight.HorizontalOptions = LayoutOptions.Center;
                        existingColorGrid.SelectedColorButtonHighlight.Stroke = existingColorGrid.ColorPaletteSelectedButtonStrokeColor;
                        existingColorGrid.SelectedColorButtonHighlight.StrokeThickness = 2;

                    }

                    // Shrinks the swatch to 24 so the 32-unit ring in the same cell shows around
                    // it as an outline.
                    border.HeightRequest = 24;
                    border.WidthRequest = 24;
                    border.StrokeShape = new RoundRectangle() { CornerRadius = new CornerRadius(20) };
                    border.HorizontalOptions = LayoutOptions.Center;
                    border.VerticalOptions = LayoutOptions.Center;

                    // Moves the ring into the matched swatch's cell.
                    Grid.SetColumn(existingColorGrid.SelectedColorButtonHighlight, column);
                    Grid.SetRow(existingColorGrid.SelectedColorButtonHighlight, row);
                    // The ring is added only once; if it is already a child it is just
                    // repositioned.
                    if (existingColorGrid.SelectedColorButtonHighlight.Parent == null)
                    {
                        existingColorGrid.Add(existingColorGrid.SelectedColorButtonHighlight);
                    }
                    // Only the first matching swatch is highlighted.
                    break;
                }
            }
        }

        bool IsColorTransparent(Color color)
        {
            // Returns whether the color has zero alpha and, when it does, also sets
            // SelectedOpacity to 0. Both branches behave the same, so the result does not depend
            // on the tab.
            if (Fill != null && Fill.IsSelected)
            {
                if (color.Alpha == 0)
                {
                    SelectedOpacity = 0;
                }
                return color.Alpha == 0;
            }
            else
            {
                if (color.Alpha == 0)
                {
                    SelectedOpacity = 0;
                }
                return color.Alpha == 0;
            }
        }

        void StrokeNoColor_Clicked(object? sender, EventArgs e)
        {
            // Restores the last highlighted Border swatch to 32 by 32, removes and clears its
            // ring, then sends Colors.Transparent through ColorCommand. With the Border tab
            // selected, OnColorCommand applies it to BorderColor.
            if (colorGrid?.PreButton != null)
            {
                colorGrid.PreButton.HeightRequest = 32;
                colorGrid.PreButton.WidthRequest = 32;
                colorGrid.PreButton.StrokeShape = new RoundRectangle() { CornerRadius = new CornerRadius(20) };
                colorGrid.Children.Remove(colorGrid.SelectedColorButtonHighlight);
                colorGrid.SelectedColorButtonHighlight = null;
            }

            if (sender is Button)
            {
                if (BindingContext is FreeTextColorPalette viewModel)
                {
                    viewModel.ColorCommand.Execute(Colors.Transparent);
                }
            }
        }

        void FillNoColor_Clicked(object? sender, EventArgs e)
        {
            // Fill tab counterpart: it clears the ring in colorGrid1, and the transparent color
            // reaches FillColor through the Fill tab.
            if (colorGrid1?.PreButton != null)
            {
                colorGrid1.PreButton.HeightRequest = 32;
                colorGrid1.PreButton.WidthRequest = 32;
                colorGrid1.PreButton.StrokeShape = new RoundRectangle() { CornerRadius = new CornerRadius(20) };
                colorGrid1.Children.Remove(colorGrid1.SelectedColorButtonHighlight);
                colorGrid1.SelectedColorButtonHighlight = null;
            }
            if (sender is Button)
            {
                if (BindingContext is FreeTextColorPalette viewModel)
                {
                    viewModel.ColorCommand.Execute(Colors.Transparent);
                }
            }
        }

        void OnSelectionChanged(object? sender, TabSelectionChangedEventArgs e)
        {
            // Runs only for real tab changes. The Fill and Border tabs set the border to 396, 44
            // more than the Text tab's 352, to fit the no-color row and its separator. The
            // selected header gets the selected theme color, the others the normal color, and the
            // slider is refreshed.
            if (e.OldIndex != e.NewIndex)
            {
                // The tab view's parent is colorPaletteGrid, so the body runs once the tab view
                // sits in that grid.
                if (sender is View view && view.Parent is Grid parentGrid)
                {
                    if (Fill != null && Fill.IsSelected && colorPaletteBorder != null && Stroke != null && Font != null)
                    {
                        colorPaletteBorder.HeightRequest = 396;
                        Fill.TextColor = StrokeAndFillColorPaletteSelectedTabViewHeaderTextColor;
                        Stroke.TextColor = StrokeAndFillColorPaletteTabViewHeaderTextColor;
                        Font.TextColor = StrokeAndFillColorPaletteTabViewHeaderTextColor;
                        SetSliderValues();
                    }
                    else if (Font != null && Font.IsSelected && colorPaletteBorder != null && Fill != null && Stroke != null)
                    {
                        colorPaletteBorder.HeightRequest = 352;
                        Font.TextColor = StrokeAndFillColorPaletteSelectedTabViewHeaderTextColor;
                        Fill.TextColor = StrokeAndFillColorPaletteTabViewHeaderTextColor;
                        Stroke.TextColor = StrokeAndFillColorPaletteTabViewHeaderTextColor;
                        SetSliderValues();
                    }
                    else if (Stroke != null && Stroke.IsSelected && colorPaletteBorder != null && Fill != null && Font != null)
                    {
                        colorPaletteBorder.HeightRequest = 396;
                        Stroke.TextColor = StrokeAndFillColorPaletteSelectedTabViewHeaderTextColor;
                        Fill.TextColor = StrokeAndFillColorPaletteTabViewHeaderTextColor;
                        Font.TextColor = StrokeAndFillColorPaletteTabViewHeaderTextColor;
                        SetSliderValues();
                    }

                    // Puts the tab view in the row its parent grid occupies. Here colorPaletteGrid
                    // is in row 0 of FillColorShapes, so the tab view stays in row 0.
                    var row = Grid.GetRow(parentGrid);
                    Grid.SetRow(view, row);
                }
            }
        }

        /// <summary>
        /// This method is to clear items in this view.
        /// </summary>
        internal void DisposeItem()
        {
            // Handlers are removed first so nothing reacts while the controls are emptied. The
            // swatch grids, tab view, border, slider and layout grids follow, and afterwards the
            // fields used here are null.
            UnsubscribeAllEventHandlers();
            CleanupColorGrids();
            CleanupTabView();
            CleanupUIElements();
            CleanupGrids();
            // With BindingContext null, the slider and no-color handlers no longer find the
            // commands.
            BindingContext = null;
            Content = null;
        }

        void UnsubscribeAllEventHandlers()
        {
            // Detaches the palette's handlers from itself, the slider and the tab view.
            this.PropertyChanged -= ColorPalette_PropertyChanged;
            if (opacitySlider != null)
            {
                opacitySlider.ValueChanged -= OpacitySliderChanged;
            }

            if (sfTabView != null)
            {
                // CleanupTabView removes these two handlers again; removing a delegate that is not
                // attached has no effect.
                sfTabView.SelectionChanged -= SfTabView_LayoutChanged;
                sfTabView.SelectionChanged -= OnSelectionChanged;
            }
        }

        void CleanupColorGrids()
        {
            // Each swatch grid is emptied through its own DisposeItems, unbound, disconnected from
            // its platform handler, cleared of children and dropped.
            if (colorGrid2 != null)
            {
                colorGrid2.DisposeItems();
                colorGrid2.BindingContext = null;
                colorGrid2.Handler?.DisconnectHandler();
                colorGrid2.Clear();
                colorGrid2 = null;
            }

            if (colorGrid != null)
            {
                colorGrid.DisposeItems();
                colorGrid.BindingContext = null;
                colorGrid.Handler?.DisconnectHandler();
                colorGrid.Clear();
                colorGrid = null;
            }

            if (colorGrid1 != null)
            {
                colorGrid1.DisposeItems();
                colorGrid1.BindingContext = null;
                colorGrid1.Handler?.DisconnectHandler();
                colorGrid1.Clear();
                colorGrid1 = null;
            }
        }

        void CleanupTabView()
        {
            // Removes the tab view from its grid, empties each tab's content grid and unhooks each
            // tab item before removing it.
            if (sfTabView == null)
            {
                return;
            }

            colorPaletteGrid?.Remove(sfTabView);
            sfTabView.SelectionChanged -= SfTabView_LayoutChanged;
            sfTabView.SelectionChanged -= OnSelectionChanged;

            // Iterates backwards so RemoveAt(i) never shifts an item that has not been visited
            // yet.
            for (int i = sfTabView.Items.Count - 1; i >= 0; i--)
            {
                var tabItem = sfTabView.Items[i];
                if (tabItem != null)
                {
                    if (tabItem.Content is Grid contentGrid)
                    {
                        contentGrid.Children.Clear();
                        contentGrid.RowDefinitions.Clear();
                        contentGrid.ColumnDefinitions.Clear();
                        contentGrid.BindingContext = null;
                        contentGrid.Handler?.DisconnectHandler();
                    }

                    tabItem.BindingContext = null;
                    tabItem.Content = null;
                    tabItem.DisconnectHandlers();
                }
                sfTabView.Items.RemoveAt(i);
            }
            sfTabView.ItemsSource = null;
            sfTabView.HeaderItemTemplate = null;
            sfTabView.ContentItemTemplate = null;

            // Clears the children of an element registered under that name in this palette's name
            // scope, if one is found.
            this.FindByName<Grid?>("parentGrid")?.Children.Clear();
            sfTabView.Items.Clear();
            sfTabView.BindingContext = null;
            sfTabView.Handler?.DisconnectHandler();

            // Also drops the tab item references and the palette's content, so later handlers see
            // null and skip their work.
            sfTabView = null;
            BindingContext = null;
            Content = null;
            Stroke = null;
            Fill = null;
            Font = null;
        }

        void CleanupUIElements()
        {
            // Unhooks the liquid glass event before dropping the border, then releases the slider
            // and separators and forgets the remaining layout grids.
            if (colorPaletteBorder != null)
            {
                colorPaletteBorder.IsLiquidGlassEffectEnabledChanged -= OnLiquidGlassEffectChanged;
                colorPaletteBorder.Content = null;
                colorPaletteBorder.BindingContext = null;
                colorPaletteBorder.Handler?.DisconnectHandler();
                colorPaletteBorder = null;
            }

            if (opacitySlider != null)
            {
                opacitySlider.BindingContext = null;
                opacitySlider.Handler?.DisconnectHandler();
                opacitySlider = null;
            }

            if (fontLine != null)
            {
                fontLine.BindingContext = null;
                fontLine.Handler?.DisconnectHandler();
                fontLine = null;
            }
            if (strokeLine != null)
            {
                strokeLine.BindingContext = null;
                strokeLine.Handler?.DisconnectHandler();
                strokeLine = null;
            }

            if (fillLine != null)
            {
                fillLine.BindingContext = null;
                fillLine.Handler?.DisconnectHandler();
                fillLine = null;
            }

            FillColorShapes = null;
            colorPaletteGrid = null;
            innerStrokeGrid = null;
            innerFillGrid = null;
        }

        void CleanupGrids()
        {
            // Empties and releases the four layout grids that are still referenced.
            if (fontGrid != null)
            {
                fontGrid.RowDefinitions.Clear();
                fontGrid.ColumnDefinitions.Clear();
                fontGrid.BindingContext = null;
                fontGrid.Handler?.DisconnectHandler();
                fontGrid.Clear();
                fontGrid = null;
            }

            if (strokeGrid != null)
            {
                strokeGrid.RowDefinitions.Clear();
                strokeGrid.ColumnDefinitions.Clear();
                strokeGrid.BindingContext = null;
                strokeGrid.Handler?.DisconnectHandler();
                strokeGrid.Clear();
                strokeGrid = null;
            }

            if (fillGrid != null)
            {
                fillGrid.RowDefinitions.Clear();
                fillGrid.ColumnDefinitions.Clear();
                fillGrid.BindingContext = null;
                fillGrid.Handler?.DisconnectHandler();
                fillGrid.Clear();
                fillGrid = null;
            }

            if (opacitySliderGrid != null)
            {
                opacitySliderGrid.RowDefinitions.Clear();
                opacitySliderGrid.ColumnDefinitions.Clear();
                opacitySliderGrid.BindingContext = null;
                opacitySliderGrid.Handler?.DisconnectHandler();
                opacitySliderGrid.Clear();
                opacitySliderGrid = null;
            }
        }

        internal void SetLiquidGlassEffect(bool enable)
        {
            // Forwards the flag to the slider, border and tab view. The border is the source of
            // the IsLiquidGlassEffectEnabledChanged event that OnLiquidGlassEffectChanged handles
            // to restyle the rest of the palette.
            if (opacitySlider != null)
            {
                opacitySlider.EnableLiquidGlassEffect = enable;
            }

            if (colorPaletteBorder != null)
            {
                colorPaletteBorder.IsLiquidGlassEffectEnabled = enable;
            }

            if (sfTabView != null)
            {
                sfTabView.EnableLiquidGlassEffect = enable;
            }
        }
        #endregion
    }
}
