/*
 * Shows a popup with a grid of color swatches and an opacity slider, and applies the chosen color
 * or opacity either to the annotation selected on the CalvaRo instance held in pdfViewer or, when
 * nothing is selected, to the defaults for the current AnnotationMode in its AnnotationSettings.
 * The slider's Value is bound to SelectedOpacity, and the end of each drag sends the slider value
 * through OpacityCommand. Showing or hiding the view flips the background of each desktop
 * toolbar's ColorPickerButton. On showing, it also marks the swatch that matches the current color
 * and moves the slider to the current opacity. Theme resource keys feed the bindable color
 * properties that InitializeComponent reads while it builds the controls.
 */
using System.ComponentModel;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Serves as its own BindingContext, so the slider binding and OpacitySliderChanged resolve
    /// SelectedOpacity and OpacityCommand on this same instance.
    /// </summary>
    internal sealed class ColorPalette : ContentView, INotifyPropertyChanged, IThemeElement
    {
        #region Fields
        /// <summary>
        /// Root layout with four rows: swatches, separator, label and slider. The constructor
        /// places it inside colorPaletteBorder.
        /// </summary>
        private Grid? colorPaletteGrid;
        /// <summary>
        /// Swatch grid. It is created only when pdfViewer is set before InitializeComponent runs,
        /// and DisposeItem sets it back to null.
        /// </summary>
        private ColorGrid? colorGrid;
        /// <summary>
        /// Owner whose SelectedAnnotation, AnnotationMode, AnnotationSettings and toolbar views
        /// every command and sync method reads or writes.
        /// </summary>
        private CalvaRo? pdfViewer;
        private CustomBorder? colorPaletteBorder;
        private SfSlider? opacitySlider;
        /// <summary>
        /// Starts at 1, the slider's Maximum, until SetSliderValues or OnOpacityCommand replaces
        /// it. It is also the alpha that OnColorCommand gives new default colors.
        /// </summary>
        private float selectedOpacity = 1f;
        /// <summary>
        /// Both commands are created on first access through ??= and then reused, so every caller
        /// gets the same instance.
        /// </summary>
        private ICommand? colorCommand;
        private ICommand? opacityCommand;

        /// <summary>
        /// Raises PropertyChanged only when the value actually differs, which the slider binding
        /// relies on to move the thumb; setting the same value again does nothing.
        /// </summary>
        public float SelectedOpacity
        {
            get
            {
                return selectedOpacity;
            }
            set
            {
                if (selectedOpacity != value)
                {
                    selectedOpacity = value;
                    this.OnPropertyChanged("SelectedOpacity");
                }
            }
        }

        /// <summary>
        /// Runs OnColorCommand, which ignores any parameter that is not a Color.
        /// </summary>
        public ICommand ColorCommand => colorCommand ??= new Command(OnColorCommand);

        /// <summary>
        /// Runs OnOpacityCommand, which ignores any parameter that is not a boxed float.
        /// </summary>
        public ICommand OpacityCommand => opacityCommand ??= new Command(OnOpacityCommand);

        /// <summary>
        /// These read-only wrappers expose the themed colors. InitializeComponent copies them into
        /// the controls once, and OnLiquidGlassEffectChanged copies them again when the glass
        /// effect is turned off.
        /// </summary>
        internal Color ColorPaletteBackgroundColor { get { return (Color)GetValue(ColorPaletteBackgroundColorProperty); } }
        internal Color ColorPaletteTextColor { get { return (Color)GetValue(ColorPaletteTextColorProperty); } }
        internal Color ColorPaletteLineColor { get { return (Color)GetValue(ColorPaletteLineColorProperty); } }
        internal Color ColorPaletteSliderTrackStyleActiveFillColor { get { return (Color)GetValue(ColorPaletteSliderTrackStyleActiveFillColorProperty); } }
        internal Color ColorPaletteSliderTrackStyleInActiveFillColor { get { return (Color)GetValue(ColorPaletteSliderTrackStyleInActiveFillColorProperty); } }
        internal Color ColorPaletteSliderThumbStyleColor { get { return (Color)GetValue(ColorPaletteSliderThumbStyleColorProperty); } }
        internal Color ColorPaletteSliderThumbOverlayStyleColor { get { return (Color)GetValue(ColorPaletteSliderThumbOverlayStyleColorProperty); } }
        #endregion

        #region Constructor

        /// <summary>
        /// Order matters here. Theme resources are set up before InitializeComponent reads the
        /// color properties, and pdfViewer must be assigned before InitializeComponent, or no
        /// ColorGrid is created. The border only exists after InitializeComponent, so the grid is
        /// placed into it afterwards.
        /// </summary>
        internal ColorPalette(CalvaRo e)
        {
            this.BindingContext = this;
            ApplyDynamicStyles();
            pdfViewer = e;
            InitializeComponent();
            if (colorPaletteBorder != null)
            {
                colorPaletteBorder.Content = colorPaletteGrid;
            }
            this.Content = colorPaletteBorder;
            // The visibility handler subscribed here drives the toolbar highlight and the swatch
            // and slider sync. DisposeItem removes it.
            this.PropertyChanged += ColorPalette_PropertyChanged;
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// Builds the layout: row 0 holds the ColorGrid, row 1 a 1-pixel separator, row 2 a fixed
        /// 30-unit row with the localized "Opacity" label, and row 3 a slider limited to 0.1 to 1.
        /// All of it sits in a rounded, shadowed border of fixed size 294 by 316. Colors are
        /// assigned as values, not bound, so later theme changes do not reach these controls by
        /// themselves. The slider reports through ValueChangeEnd, so the opacity is applied once
        /// when a drag ends, not at every step.
        /// </summary>
        private void InitializeComponent()
        {
            colorPaletteGrid = new Grid()
            {
                Margin = new Thickness(0, 16, 0, 14)
            };
            colorPaletteGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            colorPaletteGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            colorPaletteGrid.RowDefinitions.Add(new RowDefinition(new GridLength(30)));
            colorPaletteGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            if (pdfViewer != null)
            {
                colorGrid = new ColorGrid(pdfViewer);
            }

            colorPaletteGrid.Add(colorGrid);

            var lineBox = new BoxView
            {
                HeightRequest = 1,
                WidthRequest = 316,
                Color = ColorPaletteLineColor,
                Margin = new Thickness(0, 12, 0, 0),
            };
            colorPaletteGrid.Add(lineBox, 0, 1);

            var opacityLabel = new Label
            {
                Text = CalvaRoResources.GetLocalizedString("Opacity"),
                TextColor = ColorPaletteTextColor,
                FontAutoScalingEnabled = false,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(16, 10, 0, 0)
            };
            colorPaletteGrid.Add(opacityLabel, 0, 2);

            opacitySlider = new SfSlider
            {
                Minimum = 0.1,
                Maximum = 1,
                HorizontalOptions = LayoutOptions.Start
            };

            colorPaletteGrid.Add(opacitySlider, 0, 3);

            opacitySlider.TrackStyle = new SliderTrackStyle()
            {
                ActiveFill = ColorPaletteSliderTrackStyleActiveFillColor,
                InactiveFill = ColorPaletteSliderTrackStyleInActiveFillColor,
            };

            opacitySlider.ThumbStyle = new SliderThumbStyle()
            {
                Fill = ColorPaletteSliderThumbStyleColor,
            };

            opacitySlider.ThumbOverlayStyle = new SliderThumbOverlayStyle()
            {
                Fill = ColorPaletteSliderThumbOverlayStyleColor,
                Radius = 20
            };

            opacitySlider.SetBinding(SliderBase<double>.ValueProperty, BindingHelper.CreateBinding<ColorPalette, float>(nameof(SelectedOpacity), (viewModel) => viewModel.SelectedOpacity));

            colorPaletteBorder = new CustomBorder
            {
                BackgroundColor = ColorPaletteBackgroundColor,
                Stroke = Color.FromArgb("#26000000"),
                StrokeThickness = 1f,
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                StrokeShape = new RoundRectangle()
                {
                    CornerRadius = new CornerRadius(12)
                },
                Shadow = new Shadow()
                {
                    Offset = new Point(-1, 0),
                    Brush = Color.FromRgba("#000000"),
                    Radius = 8f,
                    Opacity = .5f,
                },
                HeightRequest = 294,
                WidthRequest = 316,
            };
            colorPaletteBorder.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;
            opacitySlider.ValueChangeEnd += OpacitySliderChanged;
        }


        /// <summary>
        /// Handles the border's glass-effect change. When enabled, it makes the border transparent,
        /// swaps the slider's active track and thumb fills to LiquidGlassConstants, and adds 16
        /// units of horizontal margin. When disabled, it restores the themed colors and a zero
        /// margin. The null-forgiving TrackStyle and ThumbStyle accesses depend on
        /// InitializeComponent having assigned both styles.
        /// </summary>
        void OnLiquidGlassEffectChanged(object? sender, bool enable)
        {
            if (enable)
            {
                if (colorPaletteBorder != null)
                {
                    colorPaletteBorder.BackgroundColor = Microsoft.Maui.Graphics.Colors.Transparent;
                }
                if (opacitySlider != null)
                {
                    opacitySlider.TrackStyle!.ActiveFill = LiquidGlassConstants.SliderTrackColor;
                    opacitySlider.ThumbStyle!.Fill = LiquidGlassConstants.SliderThumbColor;
                    opacitySlider.Margin = new Thickness(16, 0, 16, 0);
                }
            }
            else
            {
                if (colorPaletteBorder != null)
                {
                    colorPaletteBorder.BackgroundColor = ColorPaletteBackgroundColor;
                }
                if (opacitySlider != null)
                {
                    opacitySlider.TrackStyle!.ActiveFill = ColorPaletteSliderTrackStyleActiveFillColor;
                    opacitySlider.ThumbStyle!.Fill = ColorPaletteSliderThumbStyleColor;
                    opacitySlider.Margin = new Thickness(0);
                }
            }
        }

        /// <summary>
        /// Reacts only to IsVisible. Hiding undoes the swatch selection mark and clears every
        /// toolbar color-picker highlight. Showing highlights those buttons with the pressed color
        /// and then syncs the swatch and slider to the current color and opacity.
        /// </summary>
        void ColorPalette_PropertyChanged(object? sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsVisible")
            {
                if (IsVisible == false)
                {
                    // Returns the previously marked swatch to its unselected 32 by 32 round shape
                    // and detaches the highlight ring, but only when both the swatch and the ring
                    // exist.
                    if (this.colorGrid?.PreButton != null)
                    {
                        if (this.colorGrid?.SelectedColorButtonHighlight != null)
                        {
                            colorGrid.PreButton.HeightRequest = 32;
                            colorGrid.PreButton.WidthRequest = 32;
                            colorGrid.PreButton.StrokeShape = new RoundRectangle()
                            {
                                CornerRadius = new CornerRadius(20)
                            };
                            colorGrid.SelectedColorButtonHighlight.Stroke = Brush.Transparent;
                            if (colorGrid.SelectedColorButtonHighlight.Parent != null)
                            {
                                colorGrid.Children.Remove(colorGrid.SelectedColorButtonHighlight);
                            }
                            // Clearing the reference makes the next ChooseColor build a fresh ring
                            // instead of reusing the detached one.
                            colorGrid.SelectedColorButtonHighlight = null;
                        }
                    }
                    // Each toolbar is checked for null on its own, so a missing toolbar or button
                    // is skipped without affecting the others.
                    if (this.pdfViewer != null && this.pdfViewer.InkSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.InkSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.InkSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.LineSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.LineSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.LineSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.StickyNoteSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.StickyNoteSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.StickyNoteSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.HighlightAnnotationToolbarViewDesktop != null && this.pdfViewer.HighlightAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.HighlightAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.UnderlineAnnotationToolbarViewDesktop != null && this.pdfViewer.UnderlineAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.UnderlineAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.StrikeOutAnnotationToolbarViewDesktop != null && this.pdfViewer.StrikeOutAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.StrikeOutAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.SquigglyAnnotationToolbarViewDesktop != null && this.pdfViewer.SquigglyAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.SquigglyAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                }
                else if (IsVisible == true)
                {
                    // Marks each available toolbar's color-picker button as pressed while the
                    // palette is open.
                    if (this.pdfViewer != null && this.pdfViewer.InkSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.InkSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.InkSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.LineSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.LineSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.LineSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.StickyNoteSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.StickyNoteSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.StickyNoteSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop != null && this.pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.HighlightAnnotationToolbarViewDesktop != null && this.pdfViewer.HighlightAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.HighlightAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.UnderlineAnnotationToolbarViewDesktop != null && this.pdfViewer.UnderlineAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.UnderlineAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.StrikeOutAnnotationToolbarViewDesktop != null && this.pdfViewer.StrikeOutAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.StrikeOutAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (this.pdfViewer != null && this.pdfViewer.SquigglyAnnotationToolbarViewDesktop != null && this.pdfViewer.SquigglyAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.SquigglyAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    // These run after IsVisible has become true, which matters because both only
                    // update the UI when the viewer's ColorPalette reports itself visible.
                    CurrentSelectedColor();
                    SetSliderValues();
                }
            }
        }

        /// <summary>
        /// Moves the slider to the opacity of the selected annotation or, with no selection, to the
        /// stored default for the current AnnotationMode, by assigning SelectedOpacity, which the
        /// slider is bound to. For example, in Highlight mode with no selection and a Highlight
        /// opacity of 0.5, the slider thumb moves to 0.5.
        /// </summary>
        internal void SetSliderValues()
        {
            // Fallback equal to the slider's Minimum, used when no annotation is selected and the
            // mode matches no case below, or when pdfViewer is null.
            float opacity = 0.1f;

            if (pdfViewer?.SelectedAnnotation != null)
            {
                // Every annotation first gives its base Opacity. The type checks below then read
                // Opacity through the concrete type, in the listed order, and the first matching
                // type wins.
                opacity = pdfViewer.SelectedAnnotation.Opacity;
                if (pdfViewer.SelectedAnnotation is LineAnnotation)
                {
                    opacity = ((LineAnnotation)pdfViewer.SelectedAnnotation).Opacity;
                }
                else if (pdfViewer.SelectedAnnotation is PolylineAnnotation)
                {
                    opacity = ((PolylineAnnotation)pdfViewer.SelectedAnnotation).Opacity;
                }
                else if (pdfViewer.SelectedAnnotation is InkAnnotation)
                {
                    opacity = ((InkAnnotation)pdfViewer.SelectedAnnotation).Opacity;
                }
                else if (pdfViewer.SelectedAnnotation is UnderlineAnnotation)
                {
                    opacity = ((UnderlineAnnotation)pdfViewer.SelectedAnnotation).Opacity;
                }
                else if (pdfViewer.SelectedAnnotation is StrikeOutAnnotation)
                {
                    opacity = ((StrikeOutAnnotation)pdfViewer.SelectedAnnotation).Opacity;
                }
                else if (pdfViewer.SelectedAnnotation is HighlightAnnotation)
                {
                    opacity = ((HighlightAnnotation)pdfViewer.SelectedAnnotation).Opacity;
                }
                else if (pdfViewer.SelectedAnnotation is SquigglyAnnotation)
                {
                    opacity = ((SquigglyAnnotation)pdfViewer.SelectedAnnotation).Opacity;
                }
                else if (pdfViewer.SelectedAnnotation is StickyNoteAnnotation)
                {
                    opacity = ((StickyNoteAnnotation)pdfViewer.SelectedAnnotation).Opacity;
                }
            }
            else
            {
                // With pdfViewer null the switch value is null and no case matches, so the
                // fallback stays. Inside a case pdfViewer is therefore known to be non-null.
                switch (pdfViewer?.AnnotationMode)
                {
                    case AnnotationMode.Line:
                        opacity = pdfViewer.AnnotationSettings.Line.Opacity;
                        break;
                    case AnnotationMode.Polyline:
                        opacity = pdfViewer.AnnotationSettings.Polyline.Opacity;
                        break;
                    case AnnotationMode.Arrow:
                        opacity = pdfViewer.AnnotationSettings.Arrow.Opacity;
                        break;
                    case AnnotationMode.Ink:
                        opacity = pdfViewer.AnnotationSettings.Ink.Opacity;
                        break;
                    case AnnotationMode.Highlight:
                        opacity = pdfViewer.AnnotationSettings.Highlight.Opacity;
                        break;
                    case AnnotationMode.Underline:
                        opacity = pdfViewer.AnnotationSettings.Underline.Opacity;
                        break;
                    case AnnotationMode.StrikeOut:
                        opacity = pdfViewer.AnnotationSettings.StrikeOut.Opacity;
                        break;
                    case AnnotationMode.Squiggly:
                        opacity = pdfViewer.AnnotationSettings.Squiggly.Opacity;
                        break;
                    case AnnotationMode.StickyNote:
                        opacity = pdfViewer.AnnotationSettings.StickyNote.Opacity;
                        break;
                }
            }
            // The result reaches the slider only while the viewer's palette is visible; otherwise
            // the computed value is dropped.
            if (pdfViewer?.ColorPalette != null && pdfViewer.ColorPalette.IsVisible)
            {
                SelectedOpacity = opacity;
            }
        }

        /// <summary>
        /// Applies a new opacity to the selected annotation or to the current mode's defaults. For
        /// Ink, Line and Polyline it also rewrites the color's alpha, so the stored color and
        /// Opacity agree.
        /// </summary>
        private void OnOpacityCommand(object parameter)
        {
            // Only a boxed float is accepted; a double or any other type is ignored.
            // OpacitySliderChanged therefore casts the slider value to float before executing the
            // command.
            if (parameter is float)
            {
                float opacity = (float)parameter;
                if (pdfViewer?.SelectedAnnotation != null)
                {
                    // A selected annotation is changed only while the viewer's palette is visible.
                    if (pdfViewer.ColorPalette != null && pdfViewer.ColorPalette.IsVisible)
                    {
                        // For stroke types the alpha follows the opacity. For example, a color
                        // with RGBA (1, 0, 0, 1) and an opacity of 0.4 becomes (1, 0, 0, 0.4).
                        // Highlight, Underline, StrikeOut, Squiggly and StickyNote get only their
                        // Opacity changed.
                        if (pdfViewer.SelectedAnnotation is InkAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as InkAnnotation)!.Opacity = opacity;
                            (pdfViewer.SelectedAnnotation as InkAnnotation)!.Color = (pdfViewer.SelectedAnnotation as InkAnnotation)!.Color.WithAlpha(opacity);
                        }
                        else if (pdfViewer.SelectedAnnotation is HighlightAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as HighlightAnnotation)!.Opacity = opacity;
                        }
                        else if (pdfViewer.SelectedAnnotation is UnderlineAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as UnderlineAnnotation)!.Opacity = opacity;
                        }
                        else if (pdfViewer.SelectedAnnotation is StrikeOutAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as StrikeOutAnnotation)!.Opacity = opacity;
                        }
                        else if (pdfViewer.SelectedAnnotation is SquigglyAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as SquigglyAnnotation)!.Opacity = opacity;
                        }
                        else if (pdfViewer.SelectedAnnotation is StickyNoteAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as StickyNoteAnnotation)!.Opacity = opacity;
                        }
                        else if (pdfViewer.SelectedAnnotation is LineAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as LineAnnotation)!.Opacity = opacity;
                            (pdfViewer.SelectedAnnotation as LineAnnotation)!.Color = (pdfViewer.SelectedAnnotation as LineAnnotation)!.Color.WithAlpha(opacity);
                        }
                        else if (pdfViewer.SelectedAnnotation is PolylineAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as PolylineAnnotation)!.Opacity = opacity;
                            (pdfViewer.SelectedAnnotation as PolylineAnnotation)!.Color = (pdfViewer.SelectedAnnotation as PolylineAnnotation)!.Color.WithAlpha(opacity);
                        }
                        // Runs for any visible-palette case with a selection, even when the
                        // annotation matches none of the listed types.
                        SelectedOpacity = opacity;
                    }
                }
                else
                {
                    // Without a selection there is no visibility check. A null pdfViewer makes the
                    // switch value null, so nothing happens.
                    switch (pdfViewer?.AnnotationMode)
                    {
                        // Line, Arrow, Polyline, Ink and StickyNote update the default color's
                        // alpha, SelectedOpacity and Opacity, in that order.
                        case AnnotationMode.Line:
                            pdfViewer.AnnotationSettings.Line.Color = pdfViewer.AnnotationSettings.Line.Color.WithAlpha(opacity);
                            SelectedOpacity = opacity;
                            pdfViewer.AnnotationSettings.Line.Opacity = opacity;
                            break;
                        case AnnotationMode.Arrow:
                            pdfViewer.AnnotationSettings.Arrow.Color = pdfViewer.AnnotationSettings.Arrow.Color.WithAlpha(opacity);
                            SelectedOpacity = opacity;
                            pdfViewer.AnnotationSettings.Arrow.Opacity = opacity;
                            break;
                        case AnnotationMode.Polyline:
                            pdfViewer.AnnotationSettings.Polyline.Color = pdfViewer.AnnotationSettings.Polyline.Color.WithAlpha(opacity);
                            SelectedOpacity = opacity;
                            pdfViewer.AnnotationSettings.Polyline.Opacity = opacity;
                            break;
                        // Text markup modes store only Opacity; SelectedOpacity and the default
                        // color are left unchanged here.
                        case AnnotationMode.Squiggly:
                            pdfViewer.AnnotationSettings.Squiggly.Opacity = opacity;
                            break;
                        case AnnotationMode.StrikeOut:
                            pdfViewer.AnnotationSettings.StrikeOut.Opacity = opacity;
                            break;
                        case AnnotationMode.Highlight:
                            pdfViewer.AnnotationSettings.Highlight.Opacity = opacity;
                            break;
                        case AnnotationMode.Underline:
                            pdfViewer.AnnotationSettings.Underline.Opacity = opacity;
                            break;
                        case AnnotationMode.Ink:
                            pdfViewer.AnnotationSettings.Ink.Color = pdfViewer.AnnotationSettings.Ink.Color.WithAlpha(opacity);
                            SelectedOpacity = opacity;
                            pdfViewer.AnnotationSettings.Ink.Opacity = opacity;
                            break;
                        case AnnotationMode.StickyNote:
                            pdfViewer.AnnotationSettings.StickyNote.Color = pdfViewer.AnnotationSettings.StickyNote.Color.WithAlpha(opacity);
                            SelectedOpacity = opacity;
                            pdfViewer.AnnotationSettings.StickyNote.Opacity = opacity;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Applies a picked color. A selected annotation receives the color exactly as given.
        /// Defaults for the current mode receive it with its alpha replaced by SelectedOpacity.
        /// Nothing changes unless the viewer's palette is visible, and non-Color parameters are
        /// ignored.
        /// </summary>
        private void OnColorCommand(object parameter)
        {
            if (parameter is Color color)
            {
                if (pdfViewer?.SelectedAnnotation != null)
                {
                    if (pdfViewer.ColorPalette != null && pdfViewer.ColorPalette.IsVisible)
                    {
                        if (pdfViewer.SelectedAnnotation is InkAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as InkAnnotation)!.Color = color;
                        }
                        else if (pdfViewer.SelectedAnnotation is HighlightAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as HighlightAnnotation)!.Color = color;
                        }
                        else if (pdfViewer.SelectedAnnotation is UnderlineAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as UnderlineAnnotation)!.Color = color;
                        }
                        else if (pdfViewer.SelectedAnnotation is StrikeOutAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as StrikeOutAnnotation)!.Color = color;
                        }
                        else if (pdfViewer.SelectedAnnotation is SquigglyAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as SquigglyAnnotation)!.Color = color;
                        }
                        else if (pdfViewer.SelectedAnnotation is FreeTextAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as FreeTextAnnotation)!.Color = color;
                        }
                        else if (pdfViewer.SelectedAnnotation is StickyNoteAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as StickyNoteAnnotation)!.Color = color;
                            // After a sticky note's color changes, its dialog is refreshed with
                            // the same annotation and its text.
                            pdfViewer.StickyNoteDialog?.SetAnnotationAndStickyText(pdfViewer.SelectedAnnotation as StickyNoteAnnotation);
                        }
                        else if (pdfViewer.SelectedAnnotation is LineAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as LineAnnotation)!.Color = color;
                        }

                        else if (pdfViewer.SelectedAnnotation is PolylineAnnotation)
                        {
                            (pdfViewer.SelectedAnnotation as PolylineAnnotation)!.Color = color;
                        }
                    }
                }
                else
                {
                    // Without a selection, the color becomes the default for the current mode
                    // only. Modes with no case here fall to the default branch and are ignored.
                    if (pdfViewer?.ColorPalette != null && pdfViewer.ColorPalette.IsVisible)
                    {
                        switch (pdfViewer.AnnotationMode)
                        {
                            case AnnotationMode.Line:
                                // Alpha comes from the slider state. For example, picking an
                                // opaque color while SelectedOpacity is 0.6 stores that color with
                                // alpha 0.6 as the Line default.
                                pdfViewer.AnnotationSettings.Line.Color = color.WithAlpha(this.SelectedOpacity);
                                break;
                            case AnnotationMode.Arrow:
                                pdfViewer.AnnotationSettings.Arrow.Color = color.WithAlpha(this.SelectedOpacity);
                                break;
                            case AnnotationMode.Polyline:
                                pdfViewer.AnnotationSettings.Polyline.Color = color.WithAlpha(this.SelectedOpacity);
                                break;
                            case AnnotationMode.Highlight:
                                pdfViewer.AnnotationSettings.Highlight.Color = color.WithAlpha(this.SelectedOpacity);
                                break;
                            case AnnotationMode.Underline:
                                pdfViewer.AnnotationSettings.Underline.Color = color.WithAlpha(this.SelectedOpacity);
                                break;
                            case AnnotationMode.StrikeOut:
                                pdfViewer.AnnotationSettings.StrikeOut.Color = color.WithAlpha(this.SelectedOpacity);
                                break;
                            case AnnotationMode.Squiggly:
                                pdfViewer.AnnotationSettings.Squiggly.Color = color.WithAlpha(this.SelectedOpacity);
                                break;
                            case AnnotationMode.Ink:
                                pdfViewer.AnnotationSettings.Ink.Color = color.WithAlpha(this.SelectedOpacity);
                                break;
                            case AnnotationMode.FreeText:
                                pdfViewer.AnnotationSettings.FreeText.Color = color.WithAlpha(this.SelectedOpacity);
                                break;
                            case AnnotationMode.StickyNote:
                                pdfViewer.AnnotationSettings.StickyNote.Color = color.WithAlpha(this.SelectedOpacity);
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Marks in the swatch grid the color of the selected annotation or, with no selection, the
        /// default color of the current mode. It does nothing unless the viewer's palette is
        /// visible. The null-forgiving colorGrid arguments still reach ChooseColor, which returns
        /// early on null, for example after DisposeItem.
        /// </summary>
        private void CurrentSelectedColor()
        {
            if (pdfViewer?.SelectedAnnotation != null)
            {
                if (pdfViewer.ColorPalette != null && pdfViewer.ColorPalette.IsVisible)
                {
                    // Type checks run in the listed order and the first match supplies the color;
                    // a selected type not listed leaves the swatches unmarked.
                    if (pdfViewer.SelectedAnnotation is InkAnnotation)
                    {
                        ChooseColor((pdfViewer.SelectedAnnotation as InkAnnotation)!.Color, colorGrid!);
                    }
                    else if (pdfViewer.SelectedAnnotation is HighlightAnnotation)
                    {
                        ChooseColor((pdfViewer.SelectedAnnotation as HighlightAnnotation)!.Color, colorGrid!);
                    }
                    else if (pdfViewer.SelectedAnnotation is UnderlineAnnotation)
                    {
                        ChooseColor((pdfViewer.SelectedAnnotation as UnderlineAnnotation)!.Color, colorGrid!);
                    }
                    else if (pdfViewer.SelectedAnnotation is StrikeOutAnnotation)
                    {
                        ChooseColor((pdfViewer.SelectedAnnotation as StrikeOutAnnotation)!.Color, colorGrid!);
                    }
                    else if (pdfViewer.SelectedAnnotation is SquigglyAnnotation)
                    {
                        ChooseColor((pdfViewer.SelectedAnnotation as SquigglyAnnotation)!.Color, colorGrid!);
                    }
                    else if (pdfViewer.SelectedAnnotation is StickyNoteAnnotation)
                    {
                        ChooseColor((pdfViewer.SelectedAnnotation as StickyNoteAnnotation)!.Color, colorGrid!);
                    }
                    else if (pdfViewer.SelectedAnnotation is LineAnnotation)
                    {
                        ChooseColor((pdfViewer.SelectedAnnotation as LineAnnotation)!.Color, colorGrid!);
                    }
                }
            }
            else
            {
                if (pdfViewer?.ColorPalette != null && pdfViewer.ColorPalette.IsVisible)
                {
                    switch (pdfViewer.AnnotationMode)
                    {
                        case AnnotationMode.Line:
                            ChooseColor(pdfViewer.AnnotationSettings.Line.Color, colorGrid!);
                            break;
                        case AnnotationMode.Arrow:
                            ChooseColor(pdfViewer.AnnotationSettings.Arrow.Color, colorGrid!);
                            break;
                        case AnnotationMode.Polyline:
                            ChooseColor(pdfViewer.AnnotationSettings.Polyline.Color, colorGrid!);
                            break;
                        case AnnotationMode.Highlight:
                            ChooseColor(pdfViewer.AnnotationSettings.Highlight.Color, colorGrid!);
                            break;
                        case AnnotationMode.Underline:
                            ChooseColor(pdfViewer.AnnotationSettings.Underline.Color, colorGrid!);
                            break;
                        case AnnotationMode.StrikeOut:
                            ChooseColor(pdfViewer.AnnotationSettings.StrikeOut.Color, colorGrid!);
                            break;
                        case AnnotationMode.Squiggly:
                            ChooseColor(pdfViewer.AnnotationSettings.Squiggly.Color, colorGrid!);
                            break;
                        case AnnotationMode.Ink:
                            ChooseColor(pdfViewer.AnnotationSettings.Ink.Color, colorGrid!);
                            break;
                        case AnnotationMode.StickyNote:
                            ChooseColor(pdfViewer.AnnotationSettings.StickyNote.Color, colorGrid!);
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Scans the grid's children for the first Border whose BackgroundColor equals the given
        /// color. It shrinks that Border to a centered 24 by 24 circle, records it as PreButton,
        /// and places a 32 by 32 outlined Ellipse in the same row and column as a selection ring.
        /// The visibility handler later restores the 32 by 32 size and removes the ring.
        /// </summary>
        private void ChooseColor(Color color, ColorGrid colGrid)
        {
            // A null color or grid leaves the swatches untouched.
            if (color == null || colGrid == null)
            {
                return;
            }

            // When no child matches, the loop ends without marking anything and PreButton keeps
            // its previous value.
            for (int childIndex = 0; childIndex < colGrid.Children.Count; childIndex++)
            {
                if (colGrid.Children[childIndex] is Border border && border.BackgroundColor.Equals(color))
                {
                    colGrid.PreButton = border; // Assign the border to PreButton
                    int column = Grid.GetColumn(border);
                    int row = Grid.GetRow(border);

                    // The ring is created once and reused. Its stroke comes from the grid's
                    // ColorPaletteSelectedButtonStrokeColor at the time it is created.
                    if (colGrid.SelectedColorButtonHighlight == null)
                    {
                        colGrid.SelectedColorButtonHighlight = new Ellipse()
                        {
                            WidthRequest = 32,
                            HeightRequest = 32,
                            VerticalOptions = LayoutOptions.Center,
                            HorizontalOptions = LayoutOptions.Center,
                            Stroke = colGrid.ColorPaletteSelectedButtonStrokeColor,
                            StrokeThickness = 2
                        };
                    }

                    // The 24 by 24 swatch inside the 32 by 32 ring leaves a gap of 4 units on each
                    // side, so the ring shows around the color.
                    border.HeightRequest = 24;
                    border.WidthRequest = 24;

                    border.StrokeShape = new RoundRectangle()
                    {
                        CornerRadius = new CornerRadius(20)
                    };

                    border.HorizontalOptions = LayoutOptions.Center;
                    border.VerticalOptions = LayoutOptions.Center;

                    // The ring's cell is set before the attach check, so a ring that is already in
                    // the grid just moves to the newly matched swatch.
                    Grid.SetColumn(colGrid.SelectedColorButtonHighlight, column);
                    Grid.SetRow(colGrid.SelectedColorButtonHighlight, row);

                    // A ring that already has a parent is not added again. Only the first matching
                    // swatch is handled either way.
                    if (colGrid.SelectedColorButtonHighlight.Parent != null)
                    {
                        break;
                    }

                    colGrid.Add(colGrid.SelectedColorButtonHighlight);
                    break;
                }
            }
        }
        /// <summary>
        /// Runs when a slider drag ends. It reads the slider value as a float, which
        /// OnOpacityCommand requires, and uses 0 if the slider does not exist.
        /// </summary>
        private void OpacitySliderChanged(object? sender, EventArgs e)
        {
            float opacityValue = 0;

            if (opacitySlider != null)
            {
                opacityValue = (float)opacitySlider.Value;
            }

            // BindingContext is set to this instance in the constructor, so the command runs on
            // the same palette that owns the slider.
            if (BindingContext is ColorPalette colorPaletteViewModel)
            {
                colorPaletteViewModel.OpacityCommand.Execute(opacityValue);
            }
        }
        #endregion
        #region Dispose
        /// <summary>
        /// Unsubscribes from the visibility changes, lets the swatch grid dispose its items, then
        /// clears both grids and drops the references. Later calls that reach colorGrid go through
        /// null checks or ChooseColor's null guard.
        /// </summary>
        internal void DisposeItem()
        {
            this.PropertyChanged -= ColorPalette_PropertyChanged;
            colorGrid?.DisposeItems();
            colorGrid?.Clear();
            colorGrid = null;
            colorPaletteGrid?.Clear();
            colorPaletteGrid = null;
        }
        #endregion

        #region LiquidGlass Effect

        /// <summary>
        /// Passes the flag to the slider and to the border. The color and margin swap happens in
        /// OnLiquidGlassEffectChanged when the border raises IsLiquidGlassEffectEnabledChanged.
        /// </summary>
        internal void SetLiquidGlassEffect(bool enable)
        {
            if (opacitySlider != null)
            {
                opacitySlider.EnableLiquidGlassEffect = enable;
            }
            if(colorPaletteBorder!=null)
            {
                colorPaletteBorder.IsLiquidGlassEffectEnabled = enable;
            }
        }

        #endregion

        #region Bindable Property
        /// <summary>
        /// Each themed color is a bindable property with a fixed default. The default applies until
        /// OnControlThemeChanged links the property to a dynamic resource key.
        /// </summary>
        private static readonly BindableProperty ColorPaletteBackgroundColorProperty = BindableProperty.Create(nameof(ColorPaletteBackgroundColor), typeof(Color), typeof(ColorPalette), Color.FromArgb("#EEE8F4"), BindingMode.TwoWay);
        private static readonly BindableProperty ColorPaletteTextColorProperty = BindableProperty.Create(nameof(ColorPaletteTextColor), typeof(Color), typeof(ColorPalette), Color.FromArgb("#49454F"), BindingMode.TwoWay);
        private static readonly BindableProperty ColorPaletteLineColorProperty = BindableProperty.Create(nameof(ColorPaletteLineColor), typeof(Color), typeof(ColorPalette), Color.FromArgb("#CAC4D0"), BindingMode.TwoWay);
        private static readonly BindableProperty ColorPaletteSliderTrackStyleActiveFillColorProperty = BindableProperty.Create(nameof(ColorPaletteSliderTrackStyleActiveFillColor), typeof(Color), typeof(ColorPalette), Color.FromArgb("#6750A4"), BindingMode.TwoWay);
        private static readonly BindableProperty ColorPaletteSliderTrackStyleInActiveFillColorProperty = BindableProperty.Create(nameof(ColorPaletteSliderTrackStyleInActiveFillColor), typeof(Color), typeof(ColorPalette), Color.FromArgb("#1F000000"), BindingMode.TwoWay);
        private static readonly BindableProperty ColorPaletteSliderThumbStyleColorProperty = BindableProperty.Create(nameof(ColorPaletteSliderThumbStyleColor), typeof(Color), typeof(ColorPalette), Color.FromArgb("#6750A4"), BindingMode.TwoWay);
        private static readonly BindableProperty ColorPaletteSliderThumbOverlayStyleColorProperty = BindableProperty.Create(nameof(ColorPaletteSliderThumbOverlayStyleColor), typeof(Color), typeof(ColorPalette), Color.FromArgb("#DFD8F7"), BindingMode.TwoWay);
        #endregion
        #region Theming
        /// <summary>
        /// Registers this view for theme resources under the "CalvaRoTheme" key, through the
        /// Syncfusion theming helper.
        /// </summary>
        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Links every color property to a dynamic resource key so that it follows the resource
        /// dictionary. Controls that were already built keep the values copied during
        /// InitializeComponent, except where OnLiquidGlassEffectChanged reassigns them.
        /// </summary>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            SetDynamicResource(ColorPaletteBackgroundColorProperty, "CalvaRoColorPaletteDialogBackgroundColor");
            SetDynamicResource(ColorPaletteTextColorProperty, "CalvaRoColorPaletteDialogTextColor");
            SetDynamicResource(ColorPaletteLineColorProperty, "CalvaRoColorPaletteSeparatorColor");
            SetDynamicResource(ColorPaletteSliderTrackStyleActiveFillColorProperty, "CalvaRoSliderTrackStyleActiveFillColor");
            SetDynamicResource(ColorPaletteSliderTrackStyleInActiveFillColorProperty, "CalvaRoSliderTrackStyleInActiveFillColor");
            SetDynamicResource(ColorPaletteSliderThumbStyleColorProperty, "CalvaRoSliderThumbStyleColor");
            SetDynamicResource(ColorPaletteSliderThumbOverlayStyleColorProperty, "CalvaRoSliderThumbOverlayStyleColor");
        }

        /// <summary>
        /// Takes no action on a common theme change; only control theme changes update this view's
        /// colors.
        /// </summary>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        #endregion
    }
}
