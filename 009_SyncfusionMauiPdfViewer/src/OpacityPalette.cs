/*
 * Shows a bordered panel with a label and a slider for setting the opacity of stamp annotations in
 * the CalvaRo viewer. Each time the panel becomes visible, the slider is loaded with a value
 * between 0.1 and 1. That value comes from the selected stamp annotation, or from the default
 * stamp settings when stamp mode is active. While the panel is shown, the stamp toolbar's color
 * picker button is highlighted, and the highlight is removed when the panel hides. When a slider
 * drag ends, the value is written back to the same target it was read from. Turning the
 * liquid-glass look on or off swaps the border's background, its corner shape and the slider
 * colors. DisposeItem detaches the handlers and drops the grid and slider.
 */
using System;
using System.ComponentModel;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Themes;
using Syncfusion.Maui.Toolbar;
using Syncfusion.Maui.Sliders;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// OpacityPalette view
    /// </summary>
    internal sealed class OpacityPalette : ContentView, IThemeElement
    {
        /// <summary>
        /// Viewer that supplies the colors and the selection state, and whose stamp settings
        /// receive the chosen opacity; the null-guarded paths below do nothing while it is null.
        /// </summary>
        private CalvaRo? pdfViewer;
        private Grid? opacityGrid { get; set; }
        /// <summary>
        /// Slider range applied in SetSliderValues, so the slider can never reach fully
        /// transparent.
        /// </summary>
        float minimumOpacity = 0.1f;
        float maximumOpacity = 1;
        private SfSlider? opacitySlider { get; set; }
        /// <summary>
        /// Outer frame and the panel's whole Content. Its corner radius of 12 is restored by
        /// OnLiquidGlassEffectChanged when the effect is turned off.
        /// </summary>
        CustomBorder OpacityBorder = new CustomBorder
        {
            Stroke = Color.FromArgb("#26000000"),
            StrokeThickness=1,
            VerticalOptions=LayoutOptions.Start,
            HorizontalOptions=LayoutOptions.Start,
            StrokeShape = new RoundRectangle() { CornerRadius = new CornerRadius(12) },
            Shadow = new Shadow()
            {
                Offset = new Point(-1, 0),
                Brush = new SolidColorBrush(Color.FromRgba("#000000")),
                Radius = 5,
                Opacity = 0.3f
            },
            HeightRequest = 98,
            WidthRequest = 316,
        };

        /// <summary>
        /// Initializes a new instance of the <see cref = "OpacityPalette" /> class.
        /// </summary>
        internal OpacityPalette(CalvaRo e)
        {
            // Theme resources are set up first. The viewer must be assigned before
            // InitializeComponent, because the label and slider colors are read through pdfViewer
            // there and would come out null otherwise.
            ApplyDynamicStyles();
            this.pdfViewer = e;

            this.InitializeComponent();

            // The grid only exists after InitializeComponent, so this assignment has to follow
            // that call.
            OpacityBorder.Content=opacityGrid;
            // Switching the border's liquid-glass flag in SetLiquidGlassEffect is routed through
            // this event to restyle the panel.
            OpacityBorder.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;
            this.Content = OpacityBorder;
            this.OpacityBorder.BackgroundColor = this.BorderBackgroundColor;
            // Showing or hiding the panel triggers ThicknessPalette_PropertyChanged, which
            // refreshes the slider and toggles the color picker highlight.
            this.PropertyChanged += ThicknessPalette_PropertyChanged;
        }

        /// <summary>
        /// To apply theme resources for OpacityPalette
        /// </summary>
        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Its value is bound to the CalvaRoOpacityDialogBackgroundColor resource by
        /// OnControlThemeChanged, so it follows theme switches.
        /// </summary>
        private static readonly BindableProperty BorderBackgroundColorProperty =
                      BindableProperty.Create("BorderBackgroundColor", typeof(Color), typeof(OpacityPalette), Color.FromArgb("#EEE8F4"), BindingMode.TwoWay);
        /// <summary>
        /// Read-only here; the value changes only through the dynamic resource.
        /// </summary>
        internal Color BorderBackgroundColor
        {
            get { return (Color)GetValue(BorderBackgroundColorProperty); }
        }

        /// <summary>
        /// To Apply Theme
        /// </summary>
        /// <param name="oldTheme"></param>
        /// <param name="newTheme"></param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            this.SetDynamicResource(BorderBackgroundColorProperty, "CalvaRoOpacityDialogBackgroundColor");
        }

        /// <summary>
        /// To Apply Theme
        /// </summary>
        /// <param name="oldTheme"></param>
        /// <param name="newTheme"></param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// Manages the IsVisible property of the OpacityPalette.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ThicknessPalette_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Other property changes are ignored.
            if (e.PropertyName == "IsVisible")
            {
                if (this.IsVisible)
                {
                    // The slider is reloaded on each show so that it matches whichever stamp is
                    // selected at that moment.
                    SetSliderValues();
                    if (this.pdfViewer != null && this.pdfViewer.StampAnnotationToolbarViewDesktop != null && this.pdfViewer.StampAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.StampAnnotationToolbarViewDesktop.ColorPickerButton.Background = this.pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                }
                else
                {
                    // Hiding the panel removes the highlight from the color picker button.
                    if (this.pdfViewer != null && this.pdfViewer.StampAnnotationToolbarViewDesktop != null && this.pdfViewer.StampAnnotationToolbarViewDesktop.ColorPickerButton != null)
                    {
                        this.pdfViewer.StampAnnotationToolbarViewDesktop.ColorPickerButton.Background = Colors.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Initializes the first component.
        /// </summary>
        private void InitializeComponent()
        {
            // Create the grid
            opacityGrid = new Grid()
            {
                Padding = 16
            };

            // Define row and column
            this.opacityGrid.RowDefinitions.Add(new RowDefinition(25));
            this.opacityGrid.RowDefinitions.Add(new RowDefinition(40));

            this.opacityGrid.Add(new Label
            {
                Text = CalvaRoResources.GetLocalizedString("Opacity"),
                FontSize = 14,
                FontAutoScalingEnabled = false,
                TextColor = this.pdfViewer?.ToolbarDesktopTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(12, 8, 0, 0)
            }, 0, 0);

            this.opacitySlider = new SfSlider
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Interval = 1,
            };
            opacitySlider.ValueChangeEnd += this.EraserThicknessValue_Changed;
            opacitySlider.TrackStyle = new SliderTrackStyle()
            {
                ActiveFill = this.pdfViewer?.DesktopToolbarStrokeSliderActiveFillColor,
                InactiveFill = this.pdfViewer?.DesktopToolbarStrokeSliderInActiveFillColor,
            };
            opacitySlider.ThumbStyle = new SliderThumbStyle()
            {
                Fill = this.pdfViewer?.DesktopToolbarStrokeSliderThumbStyleColor
            };

            opacitySlider.ThumbOverlayStyle = new SliderThumbOverlayStyle()
            {
                Fill = this.pdfViewer?.DesktopToolbarStrokeSliderThumbOverlayStyleColor,
                Radius = 20
            };

            this.opacityGrid.Add(this.opacitySlider, 0, 1);
        }

        /// <summary>
        /// When enabled, the border becomes transparent and uses the shared dialog radius. When
        /// disabled, it returns to the themed background color, a radius of 12 and the viewer's
        /// slider colors.
        /// </summary>
        private void OnLiquidGlassEffectChanged(object? sender, bool enable)
        {
            if (enable)
            {
                OpacityBorder.BackgroundColor = Colors.Transparent;
                OpacityBorder.StrokeShape = new RoundRectangle { CornerRadius = LiquidGlassConstants.DialogCornerRadius };
                if (opacitySlider != null)
                {
                    opacitySlider.TrackStyle.ActiveFill = LiquidGlassConstants.SliderTrackColor;
                    opacitySlider.ThumbStyle.Fill = LiquidGlassConstants.SliderThumbColor;
                }
            }
            else
            {
                OpacityBorder.BackgroundColor = BorderBackgroundColor;
                OpacityBorder.StrokeShape = new RoundRectangle { CornerRadius = 12 };
                if (opacitySlider != null)
                {
                    opacitySlider.TrackStyle.ActiveFill = this.pdfViewer?.DesktopToolbarStrokeSliderActiveFillColor;
                    opacitySlider.ThumbStyle.Fill = this.pdfViewer?.DesktopToolbarStrokeSliderThumbStyleColor;
                }
            }
        }

        /// <summary>
        /// Subscribed to the slider's ValueChangeEnd event, so opacity is written once when the
        /// drag ends. It does nothing after DisposeItem has nulled the slider.
        /// </summary>
        void EraserThicknessValue_Changed(object? sender, EventArgs? e)
        {
            if (this.opacitySlider != null)
            {
                this.OnOpacityChanges(this.opacitySlider.Value);
            }
        }

        /// <summary>
        /// Any non-double argument is ignored. For example, a slider value of 0.45 becomes 0.45f on
        /// the selected stamp; with nothing selected, it goes to the default stamp settings, but
        /// only when the annotation mode is Stamp.
        /// </summary>
        private void OnOpacityChanges(object e)
        {
            if (e is double)
            {
                var obj = ((double)e);
                float opacityValue = (float)obj;
                if (this.pdfViewer != null && this.opacitySlider != null)
                {
                    if (this.pdfViewer.SelectedAnnotation != null)
                    {
                        // If the selected annotation is not a stamp, no annotation changes, but
                        // the slider is still reassigned below.
                        var stamp = this.pdfViewer.SelectedAnnotation as StampAnnotation;
                        if (stamp != null)
                        {
                            stamp.Opacity = opacityValue;
                        }
                        // Puts the float-converted value back into the slider, so the slider shows
                        // exactly what was stored.
                        this.opacitySlider.Value = opacityValue;
                    }
                    else
                    {
                        if (this.pdfViewer.AnnotationMode == AnnotationMode.Stamp)
                        {
                            this.pdfViewer.AnnotationSettings.Stamp.Opacity = opacityValue;
                        }
                        this.opacitySlider.Value = opacityValue;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the slider values
        /// </summary>
        internal void SetSliderValues()
        {
            // This fallback equals the minimum. It is used when the selection is not a stamp, or
            // when nothing is selected and stamp mode is off.
            float opacity = 0.1f;
            if (this.pdfViewer != null && this.opacitySlider != null)
            {
                if (this.pdfViewer.SelectedAnnotation != null)
                {
                    var stamp = this.pdfViewer.SelectedAnnotation as StampAnnotation;
                    if(stamp != null)
                    {
                        opacity = stamp.Opacity;
                    }
                }
                else if (this.pdfViewer.AnnotationMode == AnnotationMode.Stamp)
                {
                    opacity = this.pdfViewer.AnnotationSettings.Stamp.Opacity;
                }
                // The range and value are applied only while the panel is visible; a call made
                // while it is hidden leaves the slider unchanged.
                if (this.IsVisible)
                {
                    this.opacitySlider.Minimum = minimumOpacity;
                    this.opacitySlider.Maximum = maximumOpacity;
                    this.opacitySlider.Value = opacity;
                }
            }
        }

        /// <summary>
        /// Unhooks the visibility and value handlers and drops the grid and slider. After this, the
        /// null checks in the other handlers make them do nothing.
        /// </summary>
        internal void DisposeItem()
        {
            this.PropertyChanged -= ThicknessPalette_PropertyChanged;
            this.opacityGrid?.Clear();
            this.opacityGrid = null;
            if (this.opacitySlider != null)
            {
                this.opacitySlider.ValueChangeEnd -= this.EraserThicknessValue_Changed;
                this.opacitySlider.Clear();
                this.opacitySlider = null;
            }
        }

        internal void SetLiquidGlassEffect(bool e)
        {
            if (opacitySlider != null) opacitySlider.EnableLiquidGlassEffect = e;
            // The border flag is set only while the grid still exists, that is, before
            // DisposeItem. Setting it reaches OnLiquidGlassEffectChanged through the event wired
            // in the constructor.
            if (opacityGrid != null) OpacityBorder.IsLiquidGlassEffectEnabled = e;
        }
    }
}
