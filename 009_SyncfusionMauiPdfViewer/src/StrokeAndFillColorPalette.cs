/*
 * Builds and runs a popup with a Stroke tab and a Fill tab, each holding a ColorGrid and a
 * no-color button, and a shared opacity slider from 0 to 1 under the tabs. Picked colors and
 * opacity go through ColorCommand and OpacityCommand into the CalvaRo instance. When a circle,
 * square or polygon is selected they land on its SelectedAnnotation; otherwise they go into
 * AnnotationSettings for the current AnnotationMode. The reverse path runs when the popup is shown
 * or the tab changes: CurrentSelectedColor highlights the matching swatch, and
 * SetOpacitySliderValues loads the slider through the bound SelectedSliderOpacity property. The
 * instance is its own BindingContext, and DisposeItem unhooks events and drops its child
 * references.
 */
using System.ComponentModel;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.TabView;

using Syncfusion.Maui.Themes;
using Microsoft.Maui;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Controls;
using System.Windows.Input;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represent the StrokeAndFillColorPalette.
    /// </summary>
    internal sealed class StrokeAndFillColorPalette : ContentView, INotifyPropertyChanged, IThemeElement
    {
        #region Fields

        #region Private Fields

        /// <summary>
        /// Backing value for SelectedSliderOpacity, on the slider's 0 to 1 scale. It starts at 1,
        /// so the slider opens fully opaque until SetOpacitySliderValues loads a value. Write it
        /// through the property rather than directly, or the bound slider is not told.
        /// </summary>
        float selectedSliderOpacity = 1; 

        #endregion

        #region Internal Fields
        
        /// <summary>
        /// Root layout grid that the constructor places inside colorPaletteBorder; it holds
        /// colorPaletteGrid, which stacks the tabs over the slider.
        /// </summary>
        private Grid FillColorShapes;

        /// <summary>
        /// Tab view holding the Stroke and Fill tabs. Its SelectionChanged event drives both
        /// CurrentSelectedColor and OnSelectionChanged, and IsSelected on its two tabs decides
        /// whether the commands write stroke or fill colors.
        /// </summary>
        private SfTabView? sfTabView;

        /// <summary>
        /// Stroke tab, whose content is strokeGrid. While it is selected, the commands write the
        /// outline Color of the annotation or of the settings.
        /// </summary>
        private SfTabItem? Stroke;

        /// <summary>
        /// Content of the Stroke tab, in five rows: a top separator, colorGrid, a separator, the
        /// no-color row and a bottom separator.
        /// </summary>
        private Grid? strokeGrid;

        /// <summary>
        /// Swatch grid for stroke colors, where ChooseColor places the highlight and the hide
        /// handler resets it. It stays null when no CalvaRo instance was given at construction.
        /// </summary>
        private ColorGrid? colorGrid;

        /// <summary>
        /// Content of the Fill tab, laid out like strokeGrid but holding colorGrid1 and the fill
        /// no-color button.
        /// </summary>
        private Grid? fillGrid;

        /// <summary>
        /// Swatch grid for fill colors, the counterpart of colorGrid. It is always paired with
        /// FillColor values.
        /// </summary>
        private ColorGrid? colorGrid1;

        /// <summary>
        /// Rounded outer card, 316 by 394, that becomes this view's Content. OnSelectionChanged
        /// resets its height, and its IsLiquidGlassEffectEnabledChanged event runs
        /// OnLiquidGlassEffectChanged.
        /// </summary>
        private CustomBorder? colorPaletteBorder;

        /// <summary>
        /// Icon and label row of the fill no-color button. The transparent button sits in the same
        /// cell on top of it, so taps anywhere on the row reach the button.
        /// </summary>
        private Grid? innerFillGrid;

        /// <summary>
        /// Fill tab, whose content is fillGrid. While it is selected, the commands write FillColor.
        /// </summary>
        private SfTabItem? Fill;

        /// <summary>
        /// Icon and label row of the stroke no-color button, overlaid by its transparent button in
        /// the same way.
        /// </summary>
        private Grid? innerStrokeGrid;

        /// <summary>
        /// The CalvaRo instance whose SelectedAnnotation, AnnotationMode, AnnotationSettings and
        /// toolbar buttons this palette reads and writes. DisposeItem sets it to null, and the
        /// methods that check it then skip their work.
        /// </summary>
        private CalvaRo? pdfViewer;

        /// <summary>
        /// Two-row grid: the tab view fills the star row and sliderGrid sits in the auto row below
        /// it.
        /// </summary>
        private Grid? colorPaletteGrid;

        /// <summary>
        /// Holds the Opacity label above the slider, which sits in a 55-unit row.
        /// </summary>
        private Grid? sliderGrid;

        /// <summary>
        /// Slider from 0 to 1 whose Value is bound to SelectedSliderOpacity. Only its
        /// ValueChangeEnd event sends a value back, through OpacityCommand.
        /// </summary>
        private SfSlider? opacitySlider;

        /// <summary>
        /// Top separator of the stroke tab. OnLiquidGlassEffectChanged collapses it to height 0 and
        /// later restores it to 1.
        /// </summary>
        private BoxView? strokeLine;

        /// <summary>
        /// Top separator of the fill tab, toggled the same way as strokeLine.
        /// </summary>
        private BoxView? fillLine;

        /// <summary>
        /// Identifies the StrokeAndFillColorPaletteBackgroundColor bindable property.
        /// </summary>
        /// <remarks>
        /// The <see cref="StrokeAndFillColorPaletteBackgroundColor"/> property identifies the <see cref="StrokeAndFillColorPaletteBackgroundColorProperty"/> bindable property, which represents the back ground color property of StrokeAndFillColorPalette.
        /// </remarks>
        private static readonly BindableProperty StrokeAndFillColorPaletteBackgroundColorProperty =
        BindableProperty.Create(
            nameof(StrokeAndFillColorPaletteBackgroundColor),
            typeof(Color),
            typeof(StrokeAndFillColorPalette),
            Color.FromArgb("#EEE8F4"),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the StrokeAndFillColorPaletteTextColor bindable property.
        /// </summary>
        /// <remarks>
        /// The <see cref="StrokeAndFillColorPaletteTextColor"/> property identifies the <see cref="StrokeAndFillColorPaletteTextColorProperty"/> bindable property, which represents the Text color property of StrokeAndFillColorPalette.
        /// </remarks>
        private static readonly BindableProperty StrokeAndFillColorPaletteTextColorProperty =
        BindableProperty.Create(
            nameof(StrokeAndFillColorPaletteTextColor),
            typeof(Color),
            typeof(StrokeAndFillColorPalette),
            Color.FromArgb("#1C1B1F"),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the StrokeAndFillColorPaletteLineColor bindable property.
        /// </summary>
        /// <remarks>
        /// The <see cref="StrokeAndFillColorPaletteLineColor"/> property identifies the <see cref="StrokeAndFillColorPaletteLineColorProperty"/> bindable property, which represents the line color property of StrokeAndFillColorPalette.
        /// </remarks>
        private static readonly BindableProperty StrokeAndFillColorPaletteLineColorProperty =
        BindableProperty.Create(
            nameof(StrokeAndFillColorPaletteLineColor),
            typeof(Color),
            typeof(StrokeAndFillColorPalette),
            Color.FromArgb("#CAC4D0"),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the StrokeAndFillColorPaletteSliderTrackStyleActiveFillColor bindable property.
        /// </summary>
        /// <remarks>
        /// The <see cref="StrokeAndFillColorPaletteSliderTrackStyleActiveFillColor"/> property identifies the <see cref="StrokeAndFillColorPaletteSliderTrackStyleActiveFillColorProperty"/> bindable property, which represents the slider track active fill color property of StrokeAndFillColorPalette.
        /// </remarks>
        private static readonly BindableProperty StrokeAndFillColorPaletteSliderTrackStyleActiveFillColorProperty =
        BindableProperty.Create(
            nameof(StrokeAndFillColorPaletteSliderTrackStyleActiveFillColor),
            typeof(Color),
            typeof(StrokeAndFillColorPalette),
            Color.FromArgb("#6750A4"),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColor bindable property.
        /// </summary>
        /// <remarks>
        /// The <see cref="StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColor"/> property identifies the <see cref="StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColorProperty"/> bindable property, which represents the slider track inactive fill color property of StrokeAndFillColorPalette.
        /// </remarks>
        private static readonly BindableProperty StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColorProperty =
        BindableProperty.Create(
            nameof(StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColor),
            typeof(Color),
            typeof(StrokeAndFillColorPalette),
            Color.FromArgb("#1F000000"),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the StrokeAndFillColorPaletteSliderThumbStyleColor bindable property.
        /// </summary>
        /// <remarks>
        /// The <see cref="StrokeAndFillColorPaletteSliderThumbStyleColor"/> property identifies the <see cref="StrokeAndFillColorPaletteSliderThumbStyleColorProperty"/> bindable property, which represents the slider thumb color property of StrokeAndFillColorPalette.
        /// </remarks>
        private static readonly BindableProperty StrokeAndFillColorPaletteSliderThumbStyleColorProperty =
        BindableProperty.Create(
            nameof(StrokeAndFillColorPaletteSliderThumbStyleColor),
            typeof(Color),
            typeof(StrokeAndFillColorPalette),
            Color.FromArgb("#6750A4"),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the StrokeAndFillColorPaletteSliderThumbOverlayStyleColor bindable property.
        /// </summary>
        /// <remarks>
        /// The <see cref="StrokeAndFillColorPaletteSliderThumbOverlayStyleColor"/> property identifies the <see cref="StrokeAndFillColorPaletteSliderThumbOverlayStyleColorProperty"/> bindable property, which represents the slider pressed state fill color property of StrokeAndFillColorPalette.
        /// </remarks>
        private static readonly BindableProperty StrokeAndFillColorPaletteSliderThumbOverlayStyleColorProperty =
        BindableProperty.Create(
            nameof(StrokeAndFillColorPaletteSliderThumbOverlayStyleColor),
            typeof(Color),
            typeof(StrokeAndFillColorPalette),
            Color.FromArgb("#DFD8F7"),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the StrokeAndFillColorPaletteTabViewHeaderTextColor bindable property.
        /// </summary>
        /// <remarks>
        /// The <see cref="StrokeAndFillColorPaletteTabViewHeaderTextColor"/> property identifies the <see cref="StrokeAndFillColorPaletteTabViewHeaderTextColorProperty"/> bindable property, which represents the tab view header unselected text color property of StrokeAndFillColorPalette.
        /// </remarks>
        private static readonly BindableProperty StrokeAndFillColorPaletteTabViewHeaderTextColorProperty =
        BindableProperty.Create(
            nameof(StrokeAndFillColorPaletteTabViewHeaderTextColor),
            typeof(Color),
            typeof(StrokeAndFillColorPalette),
            Color.FromArgb("#49454F"),
            BindingMode.OneWay);

        /// <summary>
        /// Identifies the StrokeAndFillColorPaletteSelectedTabViewHeaderTextColor bindable property.
        /// </summary>
        /// <remarks>
        /// The <see cref="StrokeAndFillColorPaletteSelectedTabViewHeaderTextColor"/> property identifies the <see cref="StrokeAndFillColorPaletteSelectedTabViewHeaderTextColorProperty"/> bindable property, which represents the tab view header selected text color property of StrokeAndFillColorPalette.
        /// </remarks>
        private static readonly BindableProperty StrokeAndFillColorPaletteSelectedTabViewHeaderTextColorProperty =
        BindableProperty.Create(
            nameof(StrokeAndFillColorPaletteSelectedTabViewHeaderTextColor),
            typeof(Color),
            typeof(StrokeAndFillColorPalette),
            Color.FromArgb("#6750A4"),
            BindingMode.OneWay);

        #endregion

        #endregion Fields

        #region Properties

        #region Private Properties

        /// <summary>
        /// Gets or sets a value indicating the colorCommand.
        /// </summary>
        ICommand? colorCommand;

        /// <summary>
        /// Gets or sets a value indicating the opacityCommand.
        /// </summary>
        ICommand? opacityCommand; 
       

        #endregion Private Properties

        #region Internal Properties

        /// <summary>
        /// Gets or sets the SelectedSliderOpacity
        /// </summary>
        public float SelectedSliderOpacity
        {
            get
            {
                return selectedSliderOpacity;
            }
            set
            {
                // The value is stored without an equality check, so every assignment raises a
                // notification, even one that repeats the current value.
                selectedSliderOpacity = value;
                // This notification is what moves the slider, because its Value binding names this
                // property. ColorPalette_PropertyChanged also receives the event but reacts only
                // to IsVisible.
                OnPropertyChanged(nameof(SelectedSliderOpacity));
            }
        }

        /// <summary>
        /// Gets the Color command.
        /// </summary>
        public ICommand ColorCommand
        {
            get
            {
                // The command is created on the first read and reused afterwards, so every caller
                // executes the same Command, which forwards to OnColorCommand.
                return colorCommand ??= new Command(OnColorCommand);
            }
        }

        /// <summary>
        /// Gets the OpacityCommand.
        /// </summary>
        public ICommand OpacityCommand
        {
            get
            {
                // Created lazily like ColorCommand. OpacitySlider_ValueChangeEnd executes it with
                // a boxed float.
                return opacityCommand ??= new Command(OnOpacityCommand);
            }
        }


        /// <summary>
        /// Gets the backgroundColor of StrokeAndFillColorPalette.
        /// </summary>
        internal Color StrokeAndFillColorPaletteBackgroundColor => (Color)this.GetValue(StrokeAndFillColorPaletteBackgroundColorProperty);

        /// <summary>
        /// Gets the textColor of StrokeAndFillColorPalette.
        /// </summary>
        internal Color StrokeAndFillColorPaletteTextColor => (Color)this.GetValue(StrokeAndFillColorPaletteTextColorProperty);

        /// <summary>
        /// Gets the LineColor of StrokeAndFillColorPalette.
        /// </summary>
        internal Color StrokeAndFillColorPaletteLineColor => (Color)this.GetValue(StrokeAndFillColorPaletteLineColorProperty);

        /// <summary>
        /// Gets the SfSlider's TrackStyle ActiveFillColor of StrokeAndFillColorPalette.
        /// </summary>
        internal Color StrokeAndFillColorPaletteSliderTrackStyleActiveFillColor => (Color)this.GetValue(StrokeAndFillColorPaletteSliderTrackStyleActiveFillColorProperty);

        /// <summary>
        /// Gets the SfSlider's TrackStyle InActiveFillColor of StrokeAndFillColorPalette.
        /// </summary>
        internal Color StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColor => (Color)this.GetValue(StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColorProperty);

        /// <summary>
        /// Gets the SfSlider's ThumbStyle Color of StrokeAndFillColorPalette.
        /// </summary>
        internal Color StrokeAndFillColorPaletteSliderThumbStyleColor => (Color)this.GetValue(StrokeAndFillColorPaletteSliderThumbStyleColorProperty);

        /// <summary>
        /// Gets the SfSlider's ThumbOverlayStyle FillColor of StrokeAndFillColorPalette.
        /// </summary>
        internal Color StrokeAndFillColorPaletteSliderThumbOverlayStyleColor => (Color)this.GetValue(StrokeAndFillColorPaletteSliderThumbOverlayStyleColorProperty);

        /// <summary>
        /// Gets the TabView's TabItem Header TextColor of StrokeAndFillColorPalette.
        /// </summary>
        internal Color StrokeAndFillColorPaletteTabViewHeaderTextColor => (Color)this.GetValue(StrokeAndFillColorPaletteTabViewHeaderTextColorProperty);

        /// <summary>
        /// Gets the TabView's selected TabItem Header TextColor of StrokeAndFillColorPalette.
        /// </summary>
        internal Color StrokeAndFillColorPaletteSelectedTabViewHeaderTextColor => (Color)this.GetValue(StrokeAndFillColorPaletteSelectedTabViewHeaderTextColorProperty);
        #endregion
        #endregion Properties

        #region Constructor and Methods

        #region Public Methods

        /// <summary>
        /// To Apply dynamic styles
        /// </summary>
        private void ApplyDynamicStyles()
        {
            // Runs from the constructor before any child view exists. The theme key goes to the
            // library's theme helper, and OnControlThemeChanged is where this control maps its
            // color properties to resource keys.
            this.InitializeThemeResources("CalvaRoTheme");
        }

        /// <inheritdoc/>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Each SetDynamicResource ties one color property to a resource key. The property
            // follows that resource while the key resolves and keeps the default given in
            // BindableProperty.Create otherwise. Child views copied these values once when
            // InitializeComponent built them, so only code that reads the properties again picks
            // up a change, such as the liquid glass toggle or the header colors set in
            // OnSelectionChanged.
            this.SetDynamicResource(StrokeAndFillColorPaletteBackgroundColorProperty, "CalvaRoColorPaletteDialogBackgroundColor");
            this.SetDynamicResource(StrokeAndFillColorPaletteTextColorProperty, "CalvaRoColorPaletteDialogTextColor");
            this.SetDynamicResource(StrokeAndFillColorPaletteLineColorProperty, "CalvaRoColorPaletteSeparatorColor");
            // These four slider entries feed the track, thumb and thumb overlay colors that
            // InitializeComponent copies into the SfSlider styles.
            this.SetDynamicResource(StrokeAndFillColorPaletteSliderTrackStyleActiveFillColorProperty, "CalvaRoSliderTrackStyleActiveFillColor");
            this.SetDynamicResource(StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColorProperty, "CalvaRoSliderTrackStyleInActiveFillColor");
            this.SetDynamicResource(StrokeAndFillColorPaletteSliderThumbStyleColorProperty, "CalvaRoSliderThumbStyleColor");
            this.SetDynamicResource(StrokeAndFillColorPaletteSliderThumbOverlayStyleColorProperty, "CalvaRoSliderThumbOverlayStyleColor");
            // Unselected and selected tab header colors. OnSelectionChanged swaps them between
            // Stroke and Fill each time the selected tab changes.
            this.SetDynamicResource(StrokeAndFillColorPaletteTabViewHeaderTextColorProperty, "CalvaRoTabViewHeaderTextColor");
            this.SetDynamicResource(StrokeAndFillColorPaletteSelectedTabViewHeaderTextColorProperty, "CalvaRoSelectedTabViewHeaderTextColor");
        }

        /// <inheritdoc/>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Sets the liquid glass effect for subviews in StrokeAndFillColorPalette.
        /// </summary>
        /// <param name="value">The value to set for the liquid glass effect.</param>
        internal void SetLiquidGlassEffect(bool value)
        {
            // Each field is checked because DisposeItem sets them to null, so a call after
            // disposal changes nothing.
            if (opacitySlider != null)
            {
                // The flag is passed to the slider, the border and the tab view. The restyling of
                // this control's own parts happens in OnLiquidGlassEffectChanged, which runs on
                // the border's IsLiquidGlassEffectEnabledChanged event.
                opacitySlider.EnableLiquidGlassEffect = value;
            }

            if (colorPaletteBorder != null)
            {
                colorPaletteBorder.IsLiquidGlassEffectEnabled = value;
            }

            if (sfTabView != null)
            {
                sfTabView.EnableLiquidGlassEffect = value;
            }
        }

        #endregion

        #region Internal Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="StrokeAndFillColorPalette" /> class.
        /// </summary>
        internal StrokeAndFillColorPalette(CalvaRo viewer)
        {
            // The viewer is stored before InitializeComponent, which builds the two ColorGrid
            // instances only when this reference is non-null.
            this.pdfViewer = viewer;
            // Being its own BindingContext lets the slider binding resolve SelectedSliderOpacity
            // on this instance. It also lets the slider and button handlers reach the commands
            // through BindingContext.
            BindingContext = this;
            // Theme setup comes before the build, because the build copies the current color
            // property values into labels, separators, the border and the slider styles.
            this.ApplyDynamicStyles();
            // Builds the tree down from FillColorShapes: colorPaletteGrid with the tab view and
            // its two content grids in the top row and the opacity slider in the bottom row. It
            // also hooks the no-color buttons, the slider's ValueChangeEnd, the border's liquid
            // glass event and SfTabView_LayoutChanged.
            this.InitializeComponent();

            if (colorPaletteBorder != null)
            {
                // The border is only created inside InitializeComponent, so it can receive its
                // content here, after the build.
                colorPaletteBorder.Content = FillColorShapes;
            }

            if (sfTabView != null)
            {
                // Subscribed after InitializeComponent has subscribed SfTabView_LayoutChanged.
                // Under the usual event order, a tab switch therefore refreshes the swatch
                // highlight first, then OnSelectionChanged swaps the header colors and reloads the
                // slider.
                sfTabView.SelectionChanged += this.OnSelectionChanged;
            }

            // The border, not FillColorShapes, is the view's content, so the card's size, shadow
            // and rounded shape frame the whole palette.
            Content = colorPaletteBorder;
            // IsVisible changes arrive through this event, and ColorPalette_PropertyChanged uses
            // them to reset or restore the highlights and the toolbar button backgrounds.
            this.PropertyChanged += this.ColorPalette_PropertyChanged;
        }

        #endregion

        /// <summary>
        /// Initialize the component.
        /// </summary>
        private void InitializeComponent()
        {
            this.FillColorShapes = new Grid
            {
            };

            this.colorPaletteGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Star },
                    new RowDefinition { Height = GridLength.Auto }
                },
            };

            this.strokeGrid = new Grid
            {
                RowDefinitions =
                {
                   new RowDefinition{Height = 2},
                   new RowDefinition { Height = GridLength.Auto },
                   new RowDefinition { Height = GridLength.Auto },
                   new RowDefinition { Height = 35 },
                   new RowDefinition { Height = GridLength.Auto }
                },

            };

            this.strokeLine = new BoxView
            {
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Start,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            strokeGrid.Add(strokeLine, 0, 0);
            if (pdfViewer != null)
            {
                this.colorGrid = new ColorGrid(pdfViewer)
        {
            Margin = new Thickness(0, 10, 0, 0)
        };
                strokeGrid.Add(colorGrid, 0, 1);
            }

            var strokeLineBoxView = new BoxView
            {
                Margin = new Thickness(0, 12, 0, 8),
                HeightRequest = 1,
                VerticalOptions = LayoutOptions.Start,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            strokeGrid.Add(strokeLineBoxView, 0, 2);

            Grid buttonTextLabelGrid = new Grid();
            this.innerStrokeGrid = new Grid()
            {
                ColumnDefinitions =
                   {
                           new ColumnDefinition { Width = 30},
                           new ColumnDefinition ()
                   }
            };

            innerStrokeGrid.Add(new Label
            {
                Text = "\uE73F",
                FontFamily = "MauiMaterialAssets",
                FontSize = 18,
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = this.StrokeAndFillColorPaletteTextColor,
            }, 0, 0);

            innerStrokeGrid.Add(new Label
            {
                Text = "\uE73D",
                FontFamily = "MauiMaterialAssets",
                FontSize = 18,
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = this.StrokeAndFillColorPaletteTextColor,
            }, 0, 0);

            innerStrokeGrid.Add(new Label
            {
                Text = CalvaRoResources.GetLocalizedString("NoColor"),
                FontSize = 16,
                FontAutoScalingEnabled = false,
                TextColor = this.StrokeAndFillColorPaletteTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 0, 0)
            }, 1, 0);


            var strokeNoColorButton = new Button
            {
                AutomationId = "ColorPaletteNoBorderColorButton",
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.Transparent,
                HeightRequest = 50,
                CornerRadius = 0
            };
            strokeNoColorButton.Clicked += this.StrokeNoColor_Clicked;
            // Add the MaterialLabel and NoColorButton to the same grid cell
            buttonTextLabelGrid.Add(innerStrokeGrid);
            buttonTextLabelGrid.Add(strokeNoColorButton);
            strokeGrid.Add(buttonTextLabelGrid, 0, 3);

            var linebox = new BoxView
            {
                Margin = new Thickness(0, 8, 0, 0),
                HeightRequest = 1,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            strokeGrid.Add(linebox, 0, 4);
            this.fillGrid = new Grid
            {
                RowDefinitions =
                {
                   new RowDefinition{Height = 2},
                   new RowDefinition { Height = GridLength.Auto },
                   new RowDefinition { Height = GridLength.Auto },
                   new RowDefinition { Height = 35 },
                   new RowDefinition { Height = GridLength.Auto }
                },

            };

            this.fillLine = new BoxView
            {
                HeightRequest = 1,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            fillGrid.Add(fillLine, 0, 0);
            if (pdfViewer != null)
            {
                this.colorGrid1 = new ColorGrid(pdfViewer)
        {
            Margin = new Thickness(0, 10, 0, 0)
        };
                fillGrid.Add(colorGrid1, 0, 1);
            }

            var fillLineBoxView = new BoxView
            {
                Margin = new Thickness(0, 12, 0, 8),
                HeightRequest = 1,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Start
            };
            fillGrid.Add(fillLineBoxView, 0, 2);

            Grid buttonTextLabelGrid1 = new Grid();
            this.innerFillGrid = new Grid()
            { ColumnDefinitions =
            {
                    new ColumnDefinition { Width = 30},
                    new ColumnDefinition ()
            }
            };
            innerFillGrid.Add(new Label
            {
                Text = "\uE73F",
                FontFamily = "MauiMaterialAssets",
                FontSize = 18,
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = this.StrokeAndFillColorPaletteTextColor,
            }, 0, 0);

            innerFillGrid.Add(new Label
            {
                Text = "\uE73D",
                FontFamily = "MauiMaterialAssets",
                FontSize = 18,
                FontAutoScalingEnabled = false,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                TextColor = this.StrokeAndFillColorPaletteTextColor,
            }, 0, 0);

            innerFillGrid.Add(new Label
            {
                Text = CalvaRoResources.GetLocalizedString("NoColor"),
                FontSize = 16,
                FontAutoScalingEnabled = false,
                TextColor = this.StrokeAndFillColorPaletteTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(15, 0, 0, 0)

            }, 1, 0);

            var fillNoColorButton = new Button
            {
                AutomationId = "ColorPaletteNoFillColorButton",
                BackgroundColor = Colors.Transparent,
                BorderColor = Colors.Transparent,
                HeightRequest = 50,
                CornerRadius = 0
            };

            fillNoColorButton.Clicked += this.FillNoColor_Clicked;
            buttonTextLabelGrid1.Add(innerFillGrid);
            buttonTextLabelGrid1.Add(fillNoColorButton);
            fillGrid.Add(buttonTextLabelGrid1, 0, 3);

            var fillLineBox = new BoxView
            {
                Margin = new Thickness(0, 8, 0, 0),
                HeightRequest = 1,
                Color = StrokeAndFillColorPaletteLineColor,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center
            };
            fillGrid.Add(fillLineBox, 0, 4);

            this.colorPaletteBorder = new CustomBorder
            {
                BackgroundColor = StrokeAndFillColorPaletteBackgroundColor,
                Stroke = Color.FromArgb("#26000000"),
                StrokeThickness = 1,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                StrokeShape = new RoundRectangle { CornerRadius = new CornerRadius(12) },
                Shadow = new Shadow { Offset = new Point(-1, 0), Brush = Color.FromRgba("#000000"), Radius = 8, Opacity = 0.5f },
                WidthRequest = 316,
                HeightRequest = 394,

            };
            colorPaletteBorder.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;

            this.sfTabView = new SfTabView
            {
                EnableSwiping = false,
                TabWidthMode = TabWidthMode.Default,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start
            };

            sfTabView.SelectionChanged += this.SfTabView_LayoutChanged;

            this.Stroke = new SfTabItem
            {
                Header = CalvaRoResources.GetLocalizedString("Stroke") ?? "Stroke",
                Content = this.strokeGrid,
                TextColor = this.StrokeAndFillColorPaletteTabViewHeaderTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                AutomationId = "ColorPaletteStrokeTabItem",
            };

            this.Fill = new SfTabItem
            {
                Header = CalvaRoResources.GetLocalizedString("Fill") ?? "Fill",
                Content = this.fillGrid,
                TextColor = this.StrokeAndFillColorPaletteTabViewHeaderTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                AutomationId = "ColorPaletteFillTabItem",
            };

            sfTabView.TabWidthMode = TabWidthMode.SizeToContent;
            sfTabView.Items.Add(this.Stroke);
            sfTabView.Items.Add(this.Fill);

            this.colorPaletteGrid.Add(sfTabView, 0, 0);

            this.sliderGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = 55 },
                }
            };

            sliderGrid.Add(new Label()
            {
                Text = CalvaRoResources.GetLocalizedString("Opacity"),
                FontAutoScalingEnabled = false,
                TextColor = this.StrokeAndFillColorPaletteTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(15, 0, 0, 0),
            }, 0, 0);

            this.opacitySlider = new SfSlider
            {
                HorizontalOptions = LayoutOptions.Start,
                Minimum = 0,
                Maximum = 1
            };

            sliderGrid.Add(this.opacitySlider, 0, 1);
            opacitySlider.TrackStyle = new SliderTrackStyle()
            {
                ActiveFill = this.StrokeAndFillColorPaletteSliderTrackStyleActiveFillColor,
                InactiveFill = this.StrokeAndFillColorPaletteSliderTrackStyleInActiveFillColor,
            };

            opacitySlider.ThumbStyle = new SliderThumbStyle()
            {
                Fill = this.StrokeAndFillColorPaletteSliderThumbStyleColor,
            };

            opacitySlider.ThumbOverlayStyle = new SliderThumbOverlayStyle()
            {
                Fill = this.StrokeAndFillColorPaletteSliderThumbOverlayStyleColor,
                Radius = 20
            };

            opacitySlider.SetBinding(
              SfSlider.ValueProperty,
              BindingHelper.CreateBinding<StrokeAndFillColorPalette, float>(
                  nameof(SelectedSliderOpacity),
              static (viewModel) => viewModel.SelectedSliderOpacity));

            colorPaletteGrid.Add(this.sliderGrid, 0, 1);

            FillColorShapes.Add(this.colorPaletteGrid);

            opacitySlider.ValueChangeEnd += OpacitySlider_ValueChangeEnd;
        }

        /// <summary>
        /// Handles liquid glass effect changes when it is handled outside of the control.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="enable">Specifies whether the liquid glass effect should be enabled or disabled.</param>
        private void OnLiquidGlassEffectChanged(object sender, bool enable)
        {
            // The enable flag comes from the border's event. True switches to the glass look;
            // false rebuilds the normal look from the themed color properties.
            if (enable)
            {
                if (colorPaletteBorder != null)
                {
                    // A transparent card lets the effect show through; the else branch puts the
                    // themed background back.
                    colorPaletteBorder.BackgroundColor = Colors.Transparent;
                }

                if (opacitySlider != null)
                {
                    // TrackStyle and ThumbStyle are edited in place; both are created in
                    // InitializeComponent, so they exist whenever opacitySlider does. These fixed
                    // colors replace the themed slider colors only while the effect is on.
                    this.opacitySlider.TrackStyle.ActiveFill = Color.FromArgb("#0088FF");
                    this.opacitySlider.ThumbStyle.Fill = Colors.White;
                    // The else branch removes these 16-unit side margins again.
                    this.opacitySlider.Margin = new Thickness(16, 0, 16, 0);
                }

                if (sfTabView != null)
                {
                    // Fill indicator placement, default tab width and 10 units of padding apply
                    // only with the effect. The else branch returns to a bottom indicator, no
                    // padding and SizeToContent, which is the width mode set at build time.
                    sfTabView.IndicatorPlacement = TabIndicatorPlacement.Fill;
                    sfTabView.TabWidthMode = TabWidthMode.Default;
                    sfTabView.Padding = new Thickness(10);
                }

                if (Stroke != null)
                {
                    // Each tab gets its own Style instance from GetLiquidGlassTabStyle. Setting
                    // Style to null in the else branch removes those visual state setters.
                    Stroke.Style = GetLiquidGlassTabStyle();
                }

                if (Fill != null)
                {
                    Fill.Style = GetLiquidGlassTabStyle();
                }

                if (fillLine != null)
                {
                    // Height 0 hides the top separators without removing them, so the else branch
                    // can show them again by setting the height back to 1.
                    this.fillLine.HeightRequest = 0;
                }

                if (strokeLine != null)
                {
                    this.strokeLine.HeightRequest = 0;
                }
            }
            else
            {
                if (colorPaletteBorder != null)
                {
                    // The bindable property is read again here, so a theme change made while the
                    // effect was on shows up now.
                    colorPaletteBorder.BackgroundColor = StrokeAndFillColorPaletteBackgroundColor;
                }

                if (opacitySlider != null)
                {
                    // Restores the themed track and thumb fills replaced in the enable branch. The
                    // inactive track and thumb overlay were never changed, so they are left alone.
                    opacitySlider.TrackStyle.ActiveFill = this.StrokeAndFillColorPaletteSliderTrackStyleActiveFillColor;
                    opacitySlider.ThumbStyle.Fill = this.StrokeAndFillColorPaletteSliderThumbStyleColor;
                    opacitySlider.Margin = new Thickness(0, 0, 0, 0);
                }

                if (sfTabView != null)
                {
                    sfTabView.IndicatorPlacement = TabIndicatorPlacement.Bottom;
                    sfTabView.Padding = new Thickness(0, 0, 0, 0);
                    sfTabView.TabWidthMode = TabWidthMode.SizeToContent;
                }

                if (fillLine != null)
                {
                    this.fillLine.HeightRequest = 1;
                }

                if (strokeLine != null)
                {
                    this.strokeLine.HeightRequest = 1;
                }

                if (Stroke != null)
                {
                    // A null Style drops the glass visual states. Header text color then comes
                    // from TextColor, which OnSelectionChanged keeps up to date.
                    Stroke.Style = null;
                }

                if (Fill != null)
                {
                    Fill.Style = null;
                }
            }
        }

        /// <summary>
        /// Returns a style with backgroung color and size changes for the tab
        /// </summary>
        /// <returns>Returns the style.</returns>
        private Style GetLiquidGlassTabStyle()
        {
            // Each call makes a fresh Style targeting SfTabItem. Its only setter is the visual
            // state groups, so every look change lives inside the states.
            var status = new Style(typeof(SfTabItem));

            // By state name, the states set the header text color from LiquidGlassConstants and
            // the font size: Normal 14, Selected 16, NormalFilled 12 and SelectedFilled 16.
            status.Setters.Add(new Setter
            {
                Property = VisualStateManager.VisualStateGroupsProperty,
                Value = new VisualStateGroupList
                {
                            new VisualStateGroup
                            {
                                // All four states sit in one group, so only one of them applies to
                                // a tab at any time.
                                States =
                                {
                                    new VisualState
                                    {
                                        Name="Normal",
                                        Setters =
                                        {
                                            new Setter
                                            {
                                                Property = SfTabItem.TextColorProperty,
                                                Value = LiquidGlassConstants.TabViewNormalColor,
                                            },
                                            new Setter
                                            {
                                                Property = SfTabItem.FontSizeProperty,
                                                Value = 14,
                                            }
                                        }
                                    },
                                     new VisualState
                                    {
                                        Name = "Selected",
                                        Setters =
                                        {
                                             new Setter { Property = SfTabItem.TextColorProperty, Value = LiquidGlassConstants.TabViewSelectionColor },
                                             new Setter
                                            {
                                                Property = SfTabItem.FontSizeProperty,
                                                Value = 16,
                                            }
                                        },
                                    },
                                     new VisualState
                                    {
                                        Name = "NormalFilled",
                                        Setters =
                                        {
                                             new Setter { Property = SfTabItem.TextColorProperty, Value = LiquidGlassConstants.TabViewNormalColor },
                                             new Setter
                                            {
                                                Property = SfTabItem.FontSizeProperty,
                                                Value = 12,
                                            }
                                        },
                                     },
                                     new VisualState
                                    {
                                        Name = "SelectedFilled",
                                        Setters =
                                        {
                                             new Setter { Property = SfTabItem.TextColorProperty, Value = LiquidGlassConstants.TabViewSelectionColor },
                                             new Setter
                                            {
                                                Property = SfTabItem.FontSizeProperty,
                                                Value = 16,
                                            }
                                        },
                                    },

                                }
                            }
                        }
            });

            return status;
        }

        /// <summary>
        /// Handles the ValueChangeEnd event of the OpacitySlider control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void OpacitySlider_ValueChangeEnd(object sender, EventArgs e)
        {
            // Starts at 0 and is replaced by the slider's value whenever opacitySlider is set.
            float value = 0;
            if (opacitySlider != null)
            {
                // This event fires once when the thumb is released, not on every move. The cast
                // matters because OnOpacityCommand ignores any parameter that is not a boxed
                // float. For example, releasing at 0.35 executes OpacityCommand with 0.35f.
                value = (float)opacitySlider.Value;
            }

            // The command is reached through BindingContext, which the constructor sets to this
            // instance. After DisposeItem clears BindingContext, the call is skipped.
            StrokeAndFillColorPalette? viewModel = this.BindingContext as StrokeAndFillColorPalette;
            viewModel?.OpacityCommand.Execute(value);
        }

        /// <summary>
        /// Occurs when [layout changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void SfTabView_LayoutChanged(object? sender, EventArgs e)
        {

            // Runs on SelectionChanged, ahead of OnSelectionChanged, so the grid of the newly
            // selected tab gets its highlight for the current stroke or fill color.
            CurrentSelectedColor();

        }

        /// <summary>
        /// Method that receives a notification when a colorPalette moves.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args.</param>
        private void ColorPalette_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only visibility matters here. Hiding clears the highlights and the toolbar button
            // state; showing restores the button state and loads the current color and opacity.
            if (e.PropertyName == "IsVisible")
            {
                if (!this.IsVisible)
                {
                    if (this.colorGrid != null && this.colorGrid.PreButton != null && this.colorGrid.SelectedColorButtonHighlight != null)
                    {
                        // Returns the highlighted swatch to its normal 32 by 32 round shape,
                        // undoing the 22 by 22 shrink that ChooseColor applied.
                        this.colorGrid.PreButton.HeightRequest = 32;
                        this.colorGrid.PreButton.WidthRequest = 32;
                        this.colorGrid.PreButton.StrokeShape = new RoundRectangle
                        {
                            CornerRadius = new CornerRadius(20)
                        };

                        // The ring is made transparent and taken out of the grid, then its
                        // reference is cleared, so the next ChooseColor creates a new ring.
                        this.colorGrid.SelectedColorButtonHighlight.Stroke = Brush.Transparent;
                        if (this.colorGrid.SelectedColorButtonHighlight.Parent != null)
                        {
                            // Removal happens only while the ring still has a parent.
                            this.colorGrid.Children.Remove(this.colorGrid.SelectedColorButtonHighlight);
                        }

                        this.colorGrid.SelectedColorButtonHighlight = null;
                    }

                    // The same reset for the fill swatch grid.
                    if (this.colorGrid1 != null && this.colorGrid1.PreButton != null && this.colorGrid1.SelectedColorButtonHighlight != null)
                    {
                        this.colorGrid1.PreButton.HeightRequest = 32;
                        this.colorGrid1.PreButton.WidthRequest = 32;
                        this.colorGrid1.PreButton.StrokeShape = new RoundRectangle
                        {
                            CornerRadius = new CornerRadius(20)
                        };

                        this.colorGrid1.SelectedColorButtonHighlight.Stroke = Brush.Transparent;
                        if (this.colorGrid1.SelectedColorButtonHighlight.Parent != null)
                        {
                            this.colorGrid1.Children.Remove(this.colorGrid1.SelectedColorButtonHighlight);
                        }

                        this.colorGrid1.SelectedColorButtonHighlight = null;
                    }

                    if (this.pdfViewer != null && this.pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop != null
                        && this.pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        // Clears the pressed background on the color picker buttons of the
                        // rectangle, circle and polygon desktop toolbars. The show branch below
                        // sets the pressed color on the same three buttons.
                        this.pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }

                    if (this.pdfViewer != null && this.pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }

                    if (this.pdfViewer != null && this.pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop != null
                        && this.pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                }
                else
                {
                    if (this.IsVisible)
                    {
                        if (this.pdfViewer != null && this.pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop != null &&
                            this.pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                        {
                            // While the palette is open, the three desktop toolbar color picker
                            // buttons show the viewer's DesktopToolbarIconIsPressedColor.
                            this.pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                        }

                        if (this.pdfViewer != null && this.pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                        {
                            this.pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                        }

                        if (this.pdfViewer != null && this.pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop != null &&
                            this.pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                        {
                            this.pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                        }

                        // CurrentSelectedColor and SetOpacitySliderValues both check that
                        // pdfViewer.StrokeAndFillColorPalette is visible, so they do their work
                        // only while the palette held by the viewer is shown.
                        this.CurrentSelectedColor();

                        if (this.sfTabView != null)
                        {
                            // The loop variable is only checked for null. Which tab is active
                            // comes from Stroke.IsSelected and Fill.IsSelected, and
                            // SetOpacitySliderValues loads one value that serves both tabs.
                            foreach (var sfTabItem in this.sfTabView.Items)
                            {
                                if (sfTabItem != null)
                                {
                                    if (this.Stroke != null && this.Stroke.IsSelected)
                                    {
                                        this.SetOpacitySliderValues();
                                    }

                                    if (this.Fill != null && this.Fill.IsSelected)
                                    {
                                        this.SetOpacitySliderValues();
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Loads the slider from the model: from the selected annotation if there is one, otherwise
        /// from the settings of the current annotation mode, otherwise 1. It is called when the
        /// palette opens and when the tab changes.
        /// </summary>
        internal void SetOpacitySliderValues()
        {
            // This local shadows the field of the same name. The result is written through the
            // property at the end, so the slider binding is notified.
            float selectedSliderOpacity = 1;

            if (pdfViewer?.SelectedAnnotation != null)
            {
                // Opacity is the starting value, but for circle, square and polygon the alpha of
                // the outline Color replaces it. For example, a square with Opacity 0.8 and Color
                // alpha 0.5 shows 0.5. Other annotation types keep Opacity.
                selectedSliderOpacity = pdfViewer.SelectedAnnotation.Opacity;
                if (pdfViewer.SelectedAnnotation is CircleAnnotation)
                {
                    selectedSliderOpacity = (pdfViewer.SelectedAnnotation as CircleAnnotation)!.Color.Alpha;
                }
                else if (pdfViewer.SelectedAnnotation is SquareAnnotation)
                {
                    selectedSliderOpacity = (pdfViewer.SelectedAnnotation as SquareAnnotation)!.Color.Alpha;
                }
                else if (pdfViewer.SelectedAnnotation is PolygonAnnotation)
                {
                    selectedSliderOpacity = (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.Color.Alpha;
                }
            }
            else
            {
                // With no selection, the defaults of the current mode are used. Any mode other
                // than Square, Circle or Polygon leaves the value at 1.
                switch (pdfViewer?.AnnotationMode)
                {
                    case AnnotationMode.Square:
                        selectedSliderOpacity = pdfViewer.AnnotationSettings.Square.Opacity;
                        break;
                    case AnnotationMode.Circle:
                        selectedSliderOpacity = pdfViewer.AnnotationSettings.Circle.Opacity;
                        break;
                    case AnnotationMode.Polygon:
                        selectedSliderOpacity = pdfViewer.AnnotationSettings.Polygon.Opacity;
                        break;
                }
            }

            // The value is written only while the viewer's palette is visible and a tab is
            // selected, so calls made while it is hidden leave SelectedSliderOpacity unchanged.
            if (pdfViewer?.StrokeAndFillColorPalette != null && pdfViewer.StrokeAndFillColorPalette.IsVisible)
            {
                if ((Stroke != null && Stroke.IsSelected) || (Fill != null && Fill.IsSelected))
                {
                    this.SelectedSliderOpacity = selectedSliderOpacity;
                }
            }
        }

        /// <summary>
        /// Invoked when the opacityCommand is executed
        /// </summary>
        /// <param name="parameter">The opacity value</param>
        private void OnOpacityCommand(object? parameter)
        {
            // Only a boxed float is handled; any other parameter does nothing.
            if (parameter is float)
            {
                var value = (float)parameter;

                // There are two paths. With a selected annotation, that annotation is edited;
                // otherwise the AnnotationSettings entry for the current AnnotationMode is edited.
                if (pdfViewer?.SelectedAnnotation != null)
                {
                    // The annotation path also needs the viewer's palette to be visible and the
                    // tab view to be present. The settings path below has no visibility check.
                    if (pdfViewer?.StrokeAndFillColorPalette != null && pdfViewer.StrokeAndFillColorPalette.IsVisible && this.sfTabView != null)
                    {
                        foreach (var sfTabItem in this.sfTabView.Items)
                        {
                            if (sfTabItem != null)
                            {
                                // Both tab branches produce the same values: Opacity, the alpha of
                                // the outline Color and the alpha of FillColor all take the new
                                // value. Only the order of the two color writes differs. For
                                // example, 0.5 on a circle with Color (1, 0, 0, 1) gives (1, 0, 0,
                                // 0.5), and FillColor also gets alpha 0.5.
                                if (Stroke != null && Stroke.IsSelected)
                                {
                                    if (pdfViewer.SelectedAnnotation is CircleAnnotation)
                                    {
                                        // WithAlpha returns a color with only the alpha replaced,
                                        // so red, green and blue of both colors stay as they were.
                                        Color color = (pdfViewer.SelectedAnnotation as CircleAnnotation)!.Color.WithAlpha(value);
                                        (pdfViewer.SelectedAnnotation as CircleAnnotation)!.Opacity = value;
                                        (pdfViewer.SelectedAnnotation as CircleAnnotation)!.Color = color;
                                        (pdfViewer.SelectedAnnotation as CircleAnnotation)!.FillColor = (pdfViewer.SelectedAnnotation as CircleAnnotation)!.FillColor.WithAlpha(value);
                                        // The property is set as well, so the slider shows exactly
                                        // the value that was applied.
                                        this.SelectedSliderOpacity = value;
                                    }
                                    else if (pdfViewer.SelectedAnnotation is SquareAnnotation)
                                    {
                                        Color color = (pdfViewer.SelectedAnnotation as SquareAnnotation)!.Color.WithAlpha(value);
                                        (pdfViewer.SelectedAnnotation as SquareAnnotation)!.Opacity = value;
                                        (pdfViewer.SelectedAnnotation as SquareAnnotation)!.Color = color;
                                        (pdfViewer.SelectedAnnotation as SquareAnnotation)!.FillColor = (pdfViewer.SelectedAnnotation as SquareAnnotation)!.FillColor.WithAlpha(value);
                                        this.SelectedSliderOpacity = value;
                                    }
                                    else if (pdfViewer.SelectedAnnotation is PolygonAnnotation)
                                    {
                                        Color color = (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.Color.WithAlpha(value);
                                        (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.Opacity = value;
                                        (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.Color = color;
                                        (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.FillColor = (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.FillColor.WithAlpha(value);
                                        this.SelectedSliderOpacity = value;
                                    }
                                }
                                else if (Fill != null && Fill.IsSelected)
                                {
                                    if (pdfViewer.SelectedAnnotation is CircleAnnotation)
                                    {
                                        // Fill tab: the fill color is written first, then the
                                        // outline; the resulting values match the Stroke branch.
                                        Color color = (pdfViewer.SelectedAnnotation as CircleAnnotation)!.FillColor.WithAlpha(value);
                                        (pdfViewer.SelectedAnnotation as CircleAnnotation)!.Opacity = value;
                                        (pdfViewer.SelectedAnnotation as CircleAnnotation)!.FillColor = color;
                                        (pdfViewer.SelectedAnnotation as CircleAnnotation)!.Color = (pdfViewer.SelectedAnnotation as CircleAnnotation)!.Color.WithAlpha(value);
                                        this.SelectedSliderOpacity = value;
                                    }
                                    else if (pdfViewer.SelectedAnnotation is SquareAnnotation)
                                    {
                                        Color color = (pdfViewer.SelectedAnnotation as SquareAnnotation)!.FillColor.WithAlpha(value);
                                        (pdfViewer.SelectedAnnotation as SquareAnnotation)!.Opacity = value;
                                        (pdfViewer.SelectedAnnotation as SquareAnnotation)!.FillColor = color;
                                        (pdfViewer.SelectedAnnotation as SquareAnnotation)!.Color = (pdfViewer.SelectedAnnotation as SquareAnnotation)!.Color.WithAlpha(value);
                                        this.SelectedSliderOpacity = value;
                                    }
                                    else if (pdfViewer.SelectedAnnotation is PolygonAnnotation)
                                    {
                                        Color color = (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.FillColor.WithAlpha(value);
                                        (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.Opacity = value;
                                        (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.FillColor = color;
                                        (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.Color = (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.Color.WithAlpha(value);
                                        this.SelectedSliderOpacity = value;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (this.sfTabView != null)
                {
                    // Settings path: the defaults of the mode being drawn change, so new shapes
                    // use the opacity. Modes other than square, circle and polygon are left alone.
                    foreach (var sfTabItem in this.sfTabView.Items)
                    {
                        if (sfTabItem != null)
                        {
                            if (Stroke != null && Stroke.IsSelected && pdfViewer != null)
                            {
                                switch (pdfViewer.AnnotationMode)
                                {
                                    case AnnotationMode.Square:
                                        // For example, a Square setting with Color (0, 0, 1, 1)
                                        // and a value of 0.25 becomes (0, 0, 1, 0.25). FillColor
                                        // gets the same alpha and Opacity becomes 0.25.
                                        pdfViewer.AnnotationSettings.Square.Color = pdfViewer.AnnotationSettings.Square.Color.WithAlpha(value);
                                        pdfViewer.AnnotationSettings.Square.FillColor = pdfViewer.AnnotationSettings.Square.FillColor.WithAlpha(value);
                                        this.SelectedSliderOpacity = value;
                                        pdfViewer.AnnotationSettings.Square.Opacity = value;
                                        break;
                                    case AnnotationMode.Circle:
                                        pdfViewer.AnnotationSettings.Circle.Color = pdfViewer.AnnotationSettings.Circle.Color.WithAlpha(value);
                                        pdfViewer.AnnotationSettings.Circle.FillColor = pdfViewer.AnnotationSettings.Circle.FillColor.WithAlpha(value);
                                        this.SelectedSliderOpacity = value;
                                        pdfViewer.AnnotationSettings.Circle.Opacity = value;
                                        break;
                                    case AnnotationMode.Polygon:
                                        pdfViewer.AnnotationSettings.Polygon.Color = pdfViewer.AnnotationSettings.Polygon.Color.WithAlpha(value);
                                        pdfViewer.AnnotationSettings.Polygon.FillColor = pdfViewer.AnnotationSettings.Polygon.FillColor.WithAlpha(value);
                                        this.SelectedSliderOpacity = value;
                                        pdfViewer.AnnotationSettings.Polygon.Opacity = value;
                                        break;
                                }
                            }
                            else if (Fill != null && Fill.IsSelected && pdfViewer != null)
                            {
                                switch (pdfViewer.AnnotationMode)
                                {
                                    case AnnotationMode.Square:
                                        // Fill tab: the same writes as the Stroke branch, with the
                                        // fill color first.
                                        pdfViewer.AnnotationSettings.Square.FillColor = pdfViewer.AnnotationSettings.Square.FillColor.WithAlpha(value);
                                        pdfViewer.AnnotationSettings.Square.Color = pdfViewer.AnnotationSettings.Square.Color.WithAlpha(value);
                                        this.SelectedSliderOpacity = value;
                                        pdfViewer.AnnotationSettings.Square.Opacity = value;
                                        break;
                                    case AnnotationMode.Circle:
                                        pdfViewer.AnnotationSettings.Circle.FillColor = pdfViewer.AnnotationSettings.Circle.FillColor.WithAlpha(value);
                                        pdfViewer.AnnotationSettings.Circle.Color = pdfViewer.AnnotationSettings.Circle.Color.WithAlpha(value);
                                        this.SelectedSliderOpacity = value;
                                        pdfViewer.AnnotationSettings.Circle.Opacity = value;
                                        break;
                                    case AnnotationMode.Polygon:
                                        pdfViewer.AnnotationSettings.Polygon.FillColor = pdfViewer.AnnotationSettings.Polygon.FillColor.WithAlpha(value);
                                        pdfViewer.AnnotationSettings.Polygon.Color = pdfViewer.AnnotationSettings.Polygon.Color.WithAlpha(value);
                                        this.SelectedSliderOpacity = value;
                                        pdfViewer.AnnotationSettings.Polygon.Opacity = value;
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Invoked when the colorCommand is executed.
        /// </summary>
        /// <param name="parameter">The stroke or fill color value.</param>
        private void OnColorCommand(object? parameter)
        {
            // Only Color parameters are handled. The no-color buttons send Colors.Transparent
            // through this command.
            if (parameter is Color colorValue)
            {
                // With a selected annotation, the picked color is applied as given, alpha
                // included. Without one, it goes into the current mode's settings, where its alpha
                // is replaced by the slider value unless the color is fully transparent.
                if (pdfViewer?.SelectedAnnotation != null)
                {
                    if (pdfViewer.StrokeAndFillColorPalette != null && pdfViewer.StrokeAndFillColorPalette.IsVisible && this.sfTabView != null)
                    {
                        foreach (var sfTabItem in this.sfTabView.Items)
                        {
                            if (sfTabItem != null)
                            {
                                // The Fill tab writes FillColor and the Stroke tab writes Color;
                                // the annotation's other color is not touched.
                                if (Fill != null && Fill.IsSelected)
                                {
                                    if (pdfViewer.SelectedAnnotation is CircleAnnotation)
                                    {
                                        // Choosing no color also sets the slider to the
                                        // transparent color's alpha, which is 0, so the slider
                                        // matches the invisible fill. A visible color leaves the
                                        // slider where it was.
                                        if (colorValue == Colors.Transparent)
                                        {
                                            (pdfViewer.SelectedAnnotation as CircleAnnotation)!.FillColor = colorValue;
                                            this.SelectedSliderOpacity = colorValue.Alpha;
                                        }
                                        else
                                        {
                                            (pdfViewer.SelectedAnnotation as CircleAnnotation)!.FillColor = colorValue;
                                        }
                                    }
                                    else if (pdfViewer.SelectedAnnotation is SquareAnnotation)
                                    {
                                        if (colorValue == Colors.Transparent)
                                        {
                                            (pdfViewer.SelectedAnnotation as SquareAnnotation)!.FillColor = colorValue;
                                            this.SelectedSliderOpacity = colorValue.Alpha;
                                        }
                                        else
                                        {
                                            (pdfViewer.SelectedAnnotation as SquareAnnotation)!.FillColor = colorValue;
                                        }
                                    }
                                    else if (pdfViewer.SelectedAnnotation is PolygonAnnotation)
                                    {
                                        if (colorValue == Colors.Transparent)
                                        {
                                            (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.FillColor = colorValue;
                                            this.SelectedSliderOpacity = colorValue.Alpha;
                                        }

                                        (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.FillColor = colorValue;
                                    }
                                }
                                else if (Stroke != null && Stroke.IsSelected)
                                {
                                    // Stroke tab: the same rules as the fill branch, but writing
                                    // the outline Color.
                                    if (pdfViewer.SelectedAnnotation is CircleAnnotation)
                                    {
                                        if (colorValue == Colors.Transparent)
                                        {
                                            (pdfViewer.SelectedAnnotation as CircleAnnotation)!.Color = colorValue;
                                            this.SelectedSliderOpacity = colorValue.Alpha;
                                        }
                                        else
                                        {
                                            (pdfViewer.SelectedAnnotation as CircleAnnotation)!.Color = colorValue;
                                        }
                                    }
                                    else if (pdfViewer.SelectedAnnotation is SquareAnnotation)
                                    {
                                        if (colorValue == Colors.Transparent)
                                        {
                                            (pdfViewer.SelectedAnnotation as SquareAnnotation)!.Color = colorValue;
                                            this.SelectedSliderOpacity = colorValue.Alpha;
                                        }
                                        else
                                        {
                                            (pdfViewer.SelectedAnnotation as SquareAnnotation)!.Color = colorValue;
                                        }
                                    }
                                    else if (pdfViewer.SelectedAnnotation is PolygonAnnotation)
                                    {
                                        if (colorValue == Colors.Transparent)
                                        {
                                            (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.Color = colorValue;
                                            this.SelectedSliderOpacity = colorValue.Alpha;
                                        }
                                        else
                                        {
                                            (pdfViewer.SelectedAnnotation as PolygonAnnotation)!.Color = colorValue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else if (pdfViewer?.StrokeAndFillColorPalette != null && pdfViewer.StrokeAndFillColorPalette.IsVisible && this.sfTabView != null)
                {
                    // No selection: this runs only while the viewer's palette is visible, and it
                    // changes the defaults of the current AnnotationMode. Modes other than Square,
                    // Circle and Polygon are ignored here.
                    foreach (var sfTabItem in this.sfTabView.Items)
                    {
                        if (sfTabItem != null)
                        {
                            if (Fill != null && Fill.IsSelected)
                            {
                                switch (this.pdfViewer.AnnotationMode)
                                {
                                    case AnnotationMode.Square:
                                        // IsColorTransparent also sets the slider to 0 when the
                                        // alpha is 0, and a transparent color is stored as is,
                                        // since WithAlpha with its own alpha gives the same
                                        // components. Otherwise the slider value becomes the
                                        // alpha. For example, picking (1, 0, 0, 1) with the slider
                                        // at 0.6 stores (1, 0, 0, 0.6).
                                        this.pdfViewer.AnnotationSettings.Square.FillColor = IsColorTransparent(colorValue) ? colorValue.WithAlpha(colorValue.Alpha) : colorValue.WithAlpha(this.SelectedSliderOpacity);
                                        break;
                                    case AnnotationMode.Circle:
                                        this.pdfViewer.AnnotationSettings.Circle.FillColor = IsColorTransparent(colorValue) ? colorValue.WithAlpha(colorValue.Alpha) : colorValue.WithAlpha(this.SelectedSliderOpacity);
                                        break;
                                    case AnnotationMode.Polygon:
                                        this.pdfViewer.AnnotationSettings.Polygon.FillColor = IsColorTransparent(colorValue) ? colorValue.WithAlpha(colorValue.Alpha) : colorValue.WithAlpha(this.SelectedSliderOpacity);
                                        break;
                                }
                            }
                            else if (Stroke != null && Stroke.IsSelected)
                            {
                                switch (pdfViewer.AnnotationMode)
                                {
                                    case AnnotationMode.Square:
                                        // Stroke tab: the same rule, applied to the outline Color.
                                        this.pdfViewer.AnnotationSettings.Square.Color = IsColorTransparent(colorValue) ? colorValue.WithAlpha(colorValue.Alpha) : colorValue.WithAlpha(this.SelectedSliderOpacity);
                                        break;
                                    case AnnotationMode.Circle:
                                        this.pdfViewer.AnnotationSettings.Circle.Color = IsColorTransparent(colorValue) ? colorValue.WithAlpha(colorValue.Alpha) : colorValue.WithAlpha(this.SelectedSliderOpacity);
                                        break;
                                    case AnnotationMode.Polygon:
                                        this.pdfViewer.AnnotationSettings.Polygon.Color = IsColorTransparent(colorValue) ? colorValue.WithAlpha(colorValue.Alpha) : colorValue.WithAlpha(this.SelectedSliderOpacity);
                                        break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method that receives a notification when a currentSelectedColor moves.
        /// </summary>
        private void CurrentSelectedColor()
        {
            // The reverse of OnColorCommand. It reads the stroke or fill color from the selected
            // annotation, or from the mode's settings, and highlights the equal swatch in the grid
            // of the selected tab.
            if (pdfViewer?.SelectedAnnotation != null)
            {
                if (pdfViewer.StrokeAndFillColorPalette != null && pdfViewer.StrokeAndFillColorPalette.IsVisible && this.sfTabView != null)
                {
                    foreach (var sfTabItem in this.sfTabView.Items)
                    {
                        if (sfTabItem != null)
                        {
                            if (Fill != null && Fill.IsSelected)
                            {
                                if (pdfViewer.SelectedAnnotation is CircleAnnotation)
                                {
                                    // colorGrid1 is the fill grid. ChooseColor returns early when
                                    // the grid is null, which happens when no CalvaRo instance was
                                    // given at construction.
                                    this.ChooseColor((pdfViewer.SelectedAnnotation as CircleAnnotation)!.FillColor, this.colorGrid1!);
                                }
                                else if (pdfViewer.SelectedAnnotation is SquareAnnotation)
                                {
                                    this.ChooseColor((pdfViewer.SelectedAnnotation as SquareAnnotation)!.FillColor, this.colorGrid1!);
                                }
                                else if (pdfViewer.SelectedAnnotation is PolygonAnnotation)
                                {
                                    this.ChooseColor((pdfViewer.SelectedAnnotation as PolygonAnnotation)!.FillColor, this.colorGrid1!);
                                }
                            }
                            else if (Stroke != null && Stroke.IsSelected)
                            {
                                // The Stroke tab uses the annotation's outline Color with
                                // colorGrid.
                                if (pdfViewer.SelectedAnnotation is CircleAnnotation)
                                {
                                    this.ChooseColor((pdfViewer.SelectedAnnotation as CircleAnnotation)!.Color, this.colorGrid!);
                                }
                                else if (pdfViewer.SelectedAnnotation is SquareAnnotation)
                                {
                                    this.ChooseColor((pdfViewer.SelectedAnnotation as SquareAnnotation)!.Color, this.colorGrid!);
                                }
                                else if (pdfViewer.SelectedAnnotation is PolygonAnnotation)
                                {
                                    this.ChooseColor((pdfViewer.SelectedAnnotation as PolygonAnnotation)!.Color, this.colorGrid!);
                                }
                            }
                        }
                    }
                }
            }
            else if (pdfViewer?.StrokeAndFillColorPalette != null && pdfViewer.StrokeAndFillColorPalette.IsVisible && this.sfTabView != null)
            {
                // Without a selection, the settings for Square, Circle, Polygon and FreeText are
                // read; other modes leave the highlight as it is.
                foreach (var sfTabItem in this.sfTabView.Items)
                {
                    if (sfTabItem != null)
                    {
                        if (Fill != null && Fill.IsSelected)
                        {
                            switch (this.pdfViewer.AnnotationMode)
                            {
                                case AnnotationMode.Square:
                                    this.ChooseColor(this.pdfViewer.AnnotationSettings.Square.FillColor, this.colorGrid1!);
                                    break;
                                case AnnotationMode.Circle:
                                    this.ChooseColor(this.pdfViewer.AnnotationSettings.Circle.FillColor, this.colorGrid1!);
                                    break;
                                case AnnotationMode.Polygon:
                                    this.ChooseColor(this.pdfViewer.AnnotationSettings.Polygon.FillColor, this.colorGrid1!);
                                    break;
                                case AnnotationMode.FreeText:
                                    // FreeText appears only on this read path. OnColorCommand and
                                    // OnOpacityCommand do not write FreeText settings.
                                    this.ChooseColor(this.pdfViewer.AnnotationSettings.FreeText.FillColor, this.colorGrid1!);
                                    break;
                            }
                        }
                        else if (Stroke != null && Stroke.IsSelected)
                        {
                            switch (pdfViewer.AnnotationMode)
                            {
                                case AnnotationMode.Square:
                                    this.ChooseColor(this.pdfViewer.AnnotationSettings.Square.Color, this.colorGrid!);
                                    break;
                                case AnnotationMode.Circle:
                                    this.ChooseColor(this.pdfViewer.AnnotationSettings.Circle.Color, this.colorGrid!);
                                    break;
                                case AnnotationMode.Polygon:
                                    this.ChooseColor(this.pdfViewer.AnnotationSettings.Polygon.Color, this.colorGrid!);
                                    break;
                                case AnnotationMode.FreeText:
                                    // For FreeText, the stroke tab shows BorderColor rather than a
                                    // Color property.
                                    this.ChooseColor(this.pdfViewer.AnnotationSettings.FreeText.BorderColor, this.colorGrid!);
                                    break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method that receives a notification when a chooseColor moves.
        /// </summary>
        /// <param name="color">color</param>
        /// <param name="colorGrid">The color grid.</param>
        private void ChooseColor(Color color, ColorGrid colorGrid)
        {
            // With a null color or grid there is nothing to match, so the highlight is not
            // changed.
            if (color == null || colorGrid == null)
            {
                return;
            }

            // Walks the grid's children and stops at the first Border whose BackgroundColor equals
            // the color. If none equals it, the highlight stays wherever it was.
            for (int i = 0; i < colorGrid.Children.Count; i++)
            {
                if (colorGrid.Children[i] is Border currentButton && currentButton.BackgroundColor.Equals(color))
                {
                    // PreButton remembers the shrunk swatch, so the no-color handlers and the hide
                    // handler can restore it to 32 by 32.
                    colorGrid.PreButton = currentButton as Border;
                    var column = Grid.GetColumn(currentButton);
                    var row = Grid.GetRow(currentButton);
                    if (colorGrid.SelectedColorButtonHighlight == null)
                    {
                        // Each grid has one ring, created on first use and moved between cells
                        // afterwards. Its stroke comes from the grid's
                        // ColorPaletteSelectedButtonStrokeColor.
                        colorGrid.SelectedColorButtonHighlight = new Ellipse
                        {
                            WidthRequest = 30,
                            HeightRequest = 30,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Stroke = colorGrid.ColorPaletteSelectedButtonStrokeColor,
                            StrokeThickness = 2
                        };
                    }

                    // The swatch shrinks to 22 with corner radius 11, which makes a circle, inside
                    // the 30 by 30 ring in the same cell. That leaves (30 - 22) / 2 = 4 units per
                    // side, 2 of which the ring's stroke covers.
                    currentButton.HeightRequest = 22;
                    currentButton.WidthRequest = 22;
                    currentButton.StrokeShape = new RoundRectangle
                    {
                        CornerRadius = new CornerRadius(11)
                    };

                    currentButton.HorizontalOptions = LayoutOptions.Center;
                    currentButton.VerticalOptions = LayoutOptions.Center;
                    // The ring takes the swatch's row and column, so the two overlap in one cell.
                    Grid.SetColumn(colorGrid.SelectedColorButtonHighlight, column);
                    Grid.SetRow(colorGrid.SelectedColorButtonHighlight, row);
                    // The ring is added only when it has no parent, so moving it between cells
                    // never adds it twice.
                    if (colorGrid.SelectedColorButtonHighlight.Parent == null)
                    {
                        colorGrid.Children.Add(colorGrid.SelectedColorButtonHighlight);
                    }

                    // Only the first match is highlighted.
                    break;
                }
            }
        }

        /// <summary>
        /// Method that receives a notification when a IsColorTransparent moves.
        /// </summary>
        /// <param name="color">color</param>
        private bool IsColorTransparent(Color color)
        {
            // Returns whether the alpha is 0 and, in that case, also sets SelectedSliderOpacity to
            // 0; both branches do this whichever tab is selected. For example, Colors.Transparent
            // returns true and zeroes the slider, while a color with alpha 0.3 returns false and
            // leaves the slider alone.
            if (Fill != null && Fill.IsSelected)
            {
                if (color.Alpha == 0)
                {
                    this.SelectedSliderOpacity = 0;
                }

                return color.Alpha == 0;
            }
            else
            {
                if (color.Alpha == 0)
                {
                    this.SelectedSliderOpacity = 0;
                }

                return color.Alpha == 0;
            }
        }

        /// <summary>
        /// Method that receives a notification when a strokeNoColor_Clicked moves.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args.</param>
        private void StrokeNoColor_Clicked(object? sender, EventArgs e)
        {
            // Clears the stroke highlight first: the remembered swatch returns to 32 by 32 and the
            // ring is removed, because no swatch stands for no color.
            if (this.colorGrid != null && this.colorGrid.PreButton != null)
            {
                this.colorGrid.PreButton.HeightRequest = 32;
                this.colorGrid.PreButton.WidthRequest = 32;
                this.colorGrid.PreButton.StrokeShape = new RoundRectangle
                {
                    CornerRadius = new CornerRadius(20)
                };
                // The ring reference is dropped, so a later ChooseColor creates a new one.
                this.colorGrid.Children.Remove(this.colorGrid.SelectedColorButtonHighlight);
                this.colorGrid.SelectedColorButtonHighlight = null;
            }

            // For the button's Clicked event the sender is a Button, so the command sends
            // Colors.Transparent. OnColorCommand then applies it to the selected annotation or to
            // the settings, for whichever tab is selected.
            if (sender is Button)
            {
                StrokeAndFillColorPalette? viewModel = this.BindingContext as StrokeAndFillColorPalette;
                if (viewModel != null)
                {
                    viewModel.ColorCommand.Execute(Colors.Transparent);
                }
            }
        }

        /// <summary>
        /// Method that receives a notification when a fillNoColor_Clicked moves.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Event Args.</param>
        private void FillNoColor_Clicked(object? sender, EventArgs e)
        {
            // Fill counterpart of StrokeNoColor_Clicked; it clears the highlight in colorGrid1.
            if (this.colorGrid1 != null && this.colorGrid1.PreButton != null)
            {
                this.colorGrid1.PreButton.HeightRequest = 32;
                this.colorGrid1.PreButton.WidthRequest = 32;
                this.colorGrid1.PreButton.StrokeShape = new RoundRectangle
                {
                    CornerRadius = new CornerRadius(20)
                };
                this.colorGrid1.Children.Remove(this.colorGrid1.SelectedColorButtonHighlight);
                this.colorGrid1.SelectedColorButtonHighlight = null;
            }

            if (sender is Button)
            {
                StrokeAndFillColorPalette? viewModel = this.BindingContext as StrokeAndFillColorPalette;
                if (viewModel != null)
                {
                    // Sends the same Colors.Transparent. OnColorCommand writes it to FillColor
                    // while the Fill tab is selected.
                    viewModel.ColorCommand.Execute(Colors.Transparent);
                }
            }
        }

        /// <summary>
        /// Occurs when [selection changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The e.</param>
        private void OnSelectionChanged(object? sender, TabSelectionChangedEventArgs e)
        {
            // Events where the index did not change are skipped.
            if (e.OldIndex != e.NewIndex)
            {
                // When the sender is the tab view, its parent is colorPaletteGrid.
                var newView = sender as View;

                if (newView != null)
                {
                    if (newView.Parent is Grid parentGrid)
                    {
                        // The newly selected tab gets the selected header color and the other tab
                        // the normal one. The border height goes back to 394, and the slider is
                        // reloaded because one slider serves both tabs.
                        if (Fill != null && Fill.IsSelected && colorPaletteBorder != null && this.Stroke != null)
                        {
                            this.colorPaletteBorder.HeightRequest = 394;
                            Fill.TextColor = StrokeAndFillColorPaletteSelectedTabViewHeaderTextColor;
                            Stroke.TextColor = StrokeAndFillColorPaletteTabViewHeaderTextColor;
                            this.SetOpacitySliderValues();
                        }
                        else
                        {
                            if (this.Stroke != null && this.Stroke.IsSelected && colorPaletteBorder != null && this.Fill != null)
                            {
                                this.colorPaletteBorder.HeightRequest = 394;
                                Stroke.TextColor = StrokeAndFillColorPaletteSelectedTabViewHeaderTextColor;
                                Fill.TextColor = StrokeAndFillColorPaletteTabViewHeaderTextColor;
                                this.SetOpacitySliderValues();
                            }
                        }

                        // Puts the tab view in the row that its parent grid itself occupies.
                        // colorPaletteGrid was added to FillColorShapes with no row, so this is
                        // row 0.
                        var parentGridRow = Grid.GetRow(parentGrid);
                        Grid.SetRow(newView, parentGridRow);
                    }
                }
            }
        }

        /// <summary>
        /// Method that receives a notification when a disposeItems moves.
        /// </summary>
        internal void DisposeItem()
        {
            // The tab view is detached from its grid before anything else is torn down.
            colorPaletteGrid?.Remove(sfTabView);

            // Unhooking has to come before the cleanup helpers, because they set opacitySlider and
            // sfTabView to null, after which their handlers could no longer be removed.
            UnsubscribeAllEventHandlers();
            
            CleanupColorGrids();
            
            CleanupTabView();
            
            CleanupUIElements();
            
            CleanupGrids();
            
            // The viewer, BindingContext and Content are cleared last. With BindingContext null,
            // the slider and button handlers no longer reach the commands.
            pdfViewer = null;
            BindingContext = null;
            Content = null;
        }

        /// <summary>
        /// Removes the handlers that this instance added to itself, to the slider and to the tab
        /// view.
        /// </summary>
        private void UnsubscribeAllEventHandlers()
        {
            this.PropertyChanged -= ColorPalette_PropertyChanged;
            
            if (opacitySlider != null)
            {
                opacitySlider.ValueChangeEnd -= OpacitySlider_ValueChangeEnd;
            }
            
            if (sfTabView != null)
            {
                // CleanupTabView removes these same two handlers again.
                sfTabView.SelectionChanged -= SfTabView_LayoutChanged;
                sfTabView.SelectionChanged -= OnSelectionChanged;
            }
        }

        /// <summary>
        /// Each color grid disposes its own items, loses its binding context and native handler,
        /// has its children cleared and is set to null.
        /// </summary>
        private void CleanupColorGrids()
        {
            if (colorGrid != null)
            {
                // ColorGrid.DisposeItems runs first, while the grid still holds its children.
                colorGrid.DisposeItems();
                colorGrid.BindingContext = null;
                (colorGrid.Handler as Microsoft.Maui.IElementHandler)?.DisconnectHandler();
                colorGrid.Clear();
                colorGrid = null;
            }
            
            if (colorGrid1 != null)
            {
                colorGrid1.DisposeItems();
                colorGrid1.BindingContext = null;
                (colorGrid1.Handler as Microsoft.Maui.IElementHandler)?.DisconnectHandler();
                colorGrid1.Clear();
                colorGrid1 = null;
            }
        }

        /// <summary>
        /// Empties each tab, removes the tabs and clears the templates, then drops the tab view and
        /// both tab references. It returns at once when the tab view is already gone.
        /// </summary>
        private void CleanupTabView()
        {
            if (sfTabView == null)
            {
                return;
            }

            sfTabView.SelectionChanged -= SfTabView_LayoutChanged;
            sfTabView.SelectionChanged -= OnSelectionChanged;

            // Walks backwards, so each RemoveAt leaves the indices of the items still to visit
            // unchanged.
            for (int i = sfTabView.Items.Count - 1; i >= 0; i--)
            {
                var item = sfTabView.Items[i];
                if (item != null)
                {
                    // CleanupTabContent
                    if (item.Content is Grid grid)
                    {
                        // The tab's content grid, strokeGrid or fillGrid, is emptied here, so
                        // CleanupGrids later finds it without children.
                        grid.Children.Clear();
                        grid.RowDefinitions.Clear();
                        grid.ColumnDefinitions.Clear();
                        grid.BindingContext = null;
                        (grid.Handler as Microsoft.Maui.IElementHandler)?.DisconnectHandler();
                    }
                    
                    item.BindingContext = null;
                    item.Content = null;
                    // DisconnectHandlers detaches the native handlers of the item and its
                    // descendants.
                    Microsoft.Maui.ViewExtensions.DisconnectHandlers(item);
                }
                sfTabView.Items.RemoveAt(i);
            }

            sfTabView.ItemsSource = null;
            if (sfTabView.HeaderItemTemplate != null)
            {
                sfTabView.HeaderItemTemplate = null;
            }
            if (sfTabView.ContentItemTemplate != null)
            {
                sfTabView.ContentItemTemplate = null;
            }
            // Clears the children of a Grid found under that name, if the lookup finds one.
            this.FindByName<Grid>("parentGrid")?.Children.Clear();
            sfTabView.Items.Clear();
            (sfTabView.Handler as Microsoft.Maui.IElementHandler)?.DisconnectHandler();
            sfTabView.BindingContext = null;
            // Stroke and Fill are set to null together with the tab view, so later IsSelected
            // checks in the commands fail and nothing is written.
            sfTabView = null;
            Stroke = null;
            Fill = null;
        }

        /// <summary>
        /// Drops the border, the slider, the two top separators and the remaining layout grid
        /// references.
        /// </summary>
        private void CleanupUIElements()
        {
            if (colorPaletteBorder != null)
            {
                // The liquid glass handler is removed before the border reference is lost.
                colorPaletteBorder.IsLiquidGlassEffectEnabledChanged -= OnLiquidGlassEffectChanged;
                colorPaletteBorder.Content = null;
                colorPaletteBorder.BindingContext = null;
                (colorPaletteBorder.Handler as Microsoft.Maui.IElementHandler)?.DisconnectHandler();
                colorPaletteBorder = null;
            }

            if (opacitySlider != null)
            {
                opacitySlider.BindingContext = null;
                (opacitySlider.Handler as Microsoft.Maui.IElementHandler)?.DisconnectHandler();
                opacitySlider = null;
            }

            if (strokeLine != null)
            {
                strokeLine.BindingContext = null;
                (strokeLine.Handler as Microsoft.Maui.IElementHandler)?.DisconnectHandler();
                strokeLine = null;
            }

            if (fillLine != null)
            {
                fillLine.BindingContext = null;
                (fillLine.Handler as Microsoft.Maui.IElementHandler)?.DisconnectHandler();
                fillLine = null;
            }

            // These four are only dropped as references; they are not cleared here.
            this.FillColorShapes = null;
            this.colorPaletteGrid = null;
            this.innerStrokeGrid = null;
            this.innerFillGrid = null;
        }

        /// <summary>
        /// Clears the definitions, binding context, handler and children of the stroke, fill and
        /// slider grids. By now strokeGrid and fillGrid were already emptied through their tabs.
        /// </summary>
        private void CleanupGrids()
        {
            if (strokeGrid != null)
            {
                strokeGrid.RowDefinitions.Clear();
                strokeGrid.ColumnDefinitions.Clear();
                strokeGrid.BindingContext = null;
                (strokeGrid.Handler as Microsoft.Maui.IElementHandler)?.DisconnectHandler();
                strokeGrid.Clear();
                strokeGrid = null;
            }

            if (fillGrid != null)
            {
                fillGrid.RowDefinitions.Clear();
                fillGrid.ColumnDefinitions.Clear();
                fillGrid.BindingContext = null;
                (fillGrid.Handler as Microsoft.Maui.IElementHandler)?.DisconnectHandler();
                fillGrid.Clear();
                fillGrid = null;
            }

            // sliderGrid still holds the label and the slider, whose handler CleanupUIElements
            // already disconnected.
            if (sliderGrid != null)
            {
                sliderGrid.RowDefinitions.Clear();
                sliderGrid.ColumnDefinitions.Clear();
                sliderGrid.BindingContext = null;
                (sliderGrid.Handler as Microsoft.Maui.IElementHandler)?.DisconnectHandler();
                sliderGrid.Clear();
                sliderGrid = null;
            }
        }
        #endregion

    }
}
