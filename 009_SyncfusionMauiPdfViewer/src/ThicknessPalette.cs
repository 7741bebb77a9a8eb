/*
 * Shows a small bordered panel with a label and a slider for picking stroke thickness. The chosen
 * value goes to the selected annotation, or else to the default settings of the current annotation
 * mode, on the CalvaRo instance given to the constructor. When the panel becomes visible,
 * SetSliderValues reads the current thickness back from the same sources and picks the slider
 * range: 10 to 100 for the ink eraser, 1 to 20 otherwise. Showing the panel also marks the
 * thickness buttons of the desktop secondary toolbars as pressed, and hiding it clears them. A
 * slider change is applied only when ValueChangeEnd fires. A theme change rebinds the border
 * colour, and a liquid glass flag on the border swaps its corner radius and slider colours.
 */
using System;
using System.ComponentModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Graphics;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.Themes;
using Shadow = Microsoft.Maui.Controls.Shadow;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The palette is its own content root: the constructor wraps the grid built by
    /// InitializeComponent in Thicknessborder and sets that border as Content, so the visual tree
    /// is view, border, grid, then label and slider.
    /// </summary>
    internal sealed class ThicknessPalette : ContentView, IThemeElement
    {
        /// <summary>
        /// The PDF viewer that owns this palette
        /// </summary>
        private CalvaRo? pdfViewer;

        /// <summary>
        /// The _thickness grid
        /// </summary>
        private Grid? thicknessGrid;

        /// <summary>
        /// The _thickness slider
        /// </summary>
        private SfSlider? thicknessSlider;

        /// <summary>
        /// Minimum Eraser thickness Value
        /// </summary>
        private int MinimumEraserThickness = 10;

        /// <summary>
        /// Maximum Eraser thickness Value
        /// </summary>
        private int MaximumEraserThickness = 100;

        /// <summary>
        /// Minimum thickness value
        /// </summary>
        private int minimumThickness = 1;

        /// <summary>
        /// Maximum Thickness Value
        /// </summary>
        private int maximumThickness = 20;

        /// <summary>
        /// Outer frame of the palette, fixed at 316 by 98 with a corner radius of 12.
        /// OnLiquidGlassEffectChanged restores that radius and the BorderBackgroundColor background
        /// when the effect is turned off, so a change to the radius here should be matched there.
        /// </summary>
        private readonly CustomBorder Thicknessborder = new CustomBorder()
        {
            Stroke = Color.FromArgb("#26000000"),
            StrokeThickness = 1,
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Start,
            StrokeShape = new RoundRectangle() { CornerRadius = 12 },
            Shadow = new Shadow()
            {
                Offset = new Point(-1, 0),
                Brush = Color.FromRgba("#000000"),
                Radius = 5f,
                Opacity = 0.3f
            },
            HeightRequest = 98,
            WidthRequest = 316,
        };
        /// <summary>
        /// One-way bindable property that holds the default colour given here until
        /// OnControlThemeChanged binds it to a dynamic theme resource.
        /// </summary>
        private static readonly BindableProperty BorderBackgroundColorProperty =
          BindableProperty.Create("BorderBackgroundColor", typeof(Color),
          typeof(ThicknessPalette), Color.FromArgb("#EEE8F4"), BindingMode.OneWay);

        /// <summary>
        /// Read-only wrapper with no setter; the constructor and OnLiquidGlassEffectChanged read it
        /// to colour the border.
        /// </summary>
        internal Color BorderBackgroundColor
        {
            get => (Color)GetValue(BorderBackgroundColorProperty);
        }

        internal ThicknessPalette(CalvaRo e)
        {
            // Theme setup runs before anything in the constructor reads BorderBackgroundColor.
            ApplyDynamicStyles();
            // pdfViewer must be set before InitializeComponent, because the label and slider
            // colours are read from it there through null-conditional access and would come out
            // null otherwise.
            pdfViewer = e;
            InitializeComponent();
            // Read once here; after a later theme change, the border only picks the colour up
            // again when OnLiquidGlassEffectChanged runs with the effect off.
            Thicknessborder.BackgroundColor = BorderBackgroundColor;
            // Liquid glass styling reacts to the border's own flag changing, and
            // SetLiquidGlassEffect is what sets that flag.
            Thicknessborder.IsLiquidGlassEffectEnabledChanged += OnLiquidGlassEffectChanged;
            // thicknessGrid is only non-null after InitializeComponent has run, so this assignment
            // has to follow it.
            Thicknessborder.Content = thicknessGrid;
            Content = Thicknessborder;
            // Visibility changes drive slider syncing and toolbar button highlighting; DisposeItem
            // removes this subscription.
            this.PropertyChanged += ThicknessPalette_PropertyChanged;
        }

        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Property changed event handler that refreshes the slider and highlights the thickness buttons while the palette is visible
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">Event data for the event.</param>
        private void ThicknessPalette_PropertyChanged(object? sender, PropertyChangedEventArgs e)
        {
            // Only IsVisible matters here; every other property change is ignored.
            if (e.PropertyName == "IsVisible")
            {
                if (this.IsVisible)
                {
                    // Called while IsVisible is already true, so the visibility guard inside
                    // SetSliderValues passes and both the range and the value get updated.
                    SetSliderValues();
                    // Each of the eight desktop secondary toolbars is checked on its own, so a
                    // toolbar or button that does not exist is skipped without affecting the
                    // others, and every one that exists gets the pressed colour.
                    if (pdfViewer != null && pdfViewer.InkSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.InkSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.InkSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (pdfViewer != null && pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (pdfViewer != null && pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (pdfViewer != null && pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (pdfViewer != null && pdfViewer.LineSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.LineSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.LineSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (pdfViewer != null && pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (pdfViewer != null && pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }
                    if (pdfViewer != null && pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = pdfViewer.DesktopToolbarIconIsPressedColor;
                    }

                }
                else
                {
                    // Hiding the palette resets the same eight buttons to transparent, mirroring
                    // the branch above.
                    if (pdfViewer != null && pdfViewer.InkSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.InkSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.InkSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = Colors.Transparent;
                    }
                    if (pdfViewer != null && pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.FreeTextSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = Colors.Transparent;
                    }
                    if (pdfViewer != null && pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.RectangleSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = Colors.Transparent;
                    }
                    if (pdfViewer != null && pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.CircleSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = Colors.Transparent;
                    }
                    if (pdfViewer != null && pdfViewer.LineSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.LineSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.LineSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = Colors.Transparent;
                    }
                    if (pdfViewer != null && pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.ArrowSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = Colors.Transparent;
                    }
                    if (pdfViewer != null && pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.PolylineSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = Colors.Transparent;
                    }
                    if (pdfViewer != null && pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop != null && pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop.ThicknessButton != null)
                    {
                        pdfViewer.PolygonSecondaryAnnotationToolbarViewDesktop.ThicknessButton.Background = Colors.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Builds the two-row grid inside a padding of 16: a 25-high row for the localized
        /// Thickness label and a 40-high row for the slider. The slider starts with the general
        /// range of 1 to 20 in steps of 1; the eraser range is applied only later, by
        /// SetSliderValues. The colours come from pdfViewer, which is why the constructor sets that
        /// field first.
        /// </summary>
        private void InitializeComponent()
        {
            this.thicknessGrid = new Grid();
            this.thicknessGrid.Padding = 16;
            this.thicknessGrid.RowDefinitions.Add(new RowDefinition(25));
            this.thicknessGrid.RowDefinitions.Add(new RowDefinition(40));
            this.thicknessGrid.Add(new Label
            {
                Text = CalvaRoResources.GetLocalizedString("Thickness"),
                FontSize = 14,
                FontAutoScalingEnabled = false,
                TextColor = pdfViewer?.ToolbarDesktopTextColor,
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(12, 8, 0, 0),
            }, 0, 0);
            this.thicknessGrid.Add(this.thicknessSlider = new SfSlider()
            {
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                Minimum = this.minimumThickness,
                Maximum = this.maximumThickness,
                Interval = 1,
            }, 0, 1);
            this.thicknessSlider.ValueChangeEnd += EraserThicknessValue_Changed;
            this.thicknessSlider.TrackStyle = new SliderTrackStyle()
            {
                ActiveFill = pdfViewer?.DesktopToolbarStrokeSliderActiveFillColor,
                InactiveFill = pdfViewer?.DesktopToolbarStrokeSliderInActiveFillColor,
            };
            this.thicknessSlider.ThumbStyle = new SliderThumbStyle()
            {
                Fill = pdfViewer?.DesktopToolbarStrokeSliderThumbStyleColor
            };
            this.thicknessSlider.ThumbOverlayStyle = new SliderThumbOverlayStyle()
            {
                Fill = pdfViewer?.DesktopToolbarStrokeSliderThumbOverlayStyleColor,
                Radius = 20
            };
        }

        /// <summary>
        /// Applies the slider value as the thickness once the user finishes changing it
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EraserThicknessValue_Changed(object? sender, EventArgs e)
        {
            // The slider is null after DisposeItem, so an event arriving then does nothing.
            if (this.thicknessSlider != null)
            {
                // The slider's double Value is passed as an object, and OnThicknessChanges acts
                // only when it is a double.
                this.OnThicknessChanges(this.thicknessSlider.Value);
            }
        }

        /// <summary>
        /// Applies a thickness to one target, then writes the same value back to the slider. The
        /// target is the selected annotation if there is one, otherwise the default settings of the
        /// current annotation mode. For example, with nothing selected in Square mode, ending a
        /// drag at 12 sets AnnotationSettings.Square.BorderWidth to 12 and leaves every other
        /// mode's settings as they were.
        /// </summary>
        private void OnThicknessChanges(object? e)
        {
            // Anything other than a double is ignored.
            if (e is double && e is not null)
            {
                var thickness = (double)e;
                if (this.pdfViewer != null)
                {
                    // Narrowed to float, the same type SetSliderValues reads these widths into.
                    var annotationThickness = (float)thickness;

                    // A selection takes priority: only that annotation changes, the mode defaults
                    // stay as they are, and the early return skips the switch below.
                    if (pdfViewer.SelectedAnnotation != null)
                    {
                        if (pdfViewer.SelectedAnnotation is ShapeAnnotation shapeAnnotation)
                        {
                            shapeAnnotation.BorderWidth = annotationThickness;
                        }
                        else if (pdfViewer.SelectedAnnotation is InkAnnotation inkAnnotation)
                        {
                            inkAnnotation.BorderWidth = annotationThickness;
                        }
                        else if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeTextAnnotation)
                        {
                            freeTextAnnotation.BorderWidth = annotationThickness;
                        }
                        // The slider is still written for a selected annotation of any other type,
                        // even though nothing else changed.
                        if (this.thicknessSlider != null)
                        {
                            this.thicknessSlider.Value = annotationThickness;
                        }
                        return;
                    }

                    // A mode without a case here leaves all settings untouched, but the slider
                    // value is still written afterwards.
                    switch (this.pdfViewer.AnnotationMode)
                    {
                        case AnnotationMode.Square:
                            {
                                this.pdfViewer.AnnotationSettings.Square.BorderWidth = annotationThickness;
                                break;
                            }

                        case AnnotationMode.Circle:
                            {
                                this.pdfViewer.AnnotationSettings.Circle.BorderWidth = annotationThickness;
                                break;
                            }

                        case AnnotationMode.Line:
                            {
                                this.pdfViewer.AnnotationSettings.Line.BorderWidth = annotationThickness;
                                break;
                            }

                        case AnnotationMode.Arrow:
                            {
                                this.pdfViewer.AnnotationSettings.Arrow.BorderWidth = annotationThickness;
                                break;
                            }

                        case AnnotationMode.Polyline:
                            {
                                this.pdfViewer.AnnotationSettings.Polyline.BorderWidth = annotationThickness;
                                break;
                            }

                        case AnnotationMode.Polygon:
                            {
                                this.pdfViewer.AnnotationSettings.Polygon.BorderWidth = annotationThickness;
                                break;
                            }

                        case AnnotationMode.Ink:
                            {
                                this.pdfViewer.AnnotationSettings.Ink.BorderWidth = annotationThickness;
                                break;
                            }

                        case AnnotationMode.InkEraser:
                            {
                                // The eraser stores its size in Thickness rather than BorderWidth,
                                // and its slider range is 10 to 100 instead of 1 to 20.
                                this.pdfViewer.AnnotationSettings.InkEraser.Thickness = annotationThickness;
                                break;
                            }

                        case AnnotationMode.FreeText:
                            {
                                this.pdfViewer.AnnotationSettings.FreeText.BorderWidth = annotationThickness;
                                break;
                            }
                    }

                    if (this.thicknessSlider != null)
                    {
                        // Keeps the slider matched to the value just stored.
                        this.thicknessSlider.Value = annotationThickness;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the slider range and value from the selected annotation or the current annotation mode settings.
        /// </summary>
        internal void SetSliderValues()
        {
            // Fallback used when nothing below matches: a selected annotation that is not a shape,
            // ink or free text annotation, a null pdfViewer, or a mode without a case.
            float thickness = 0.1f;
            // Mirrors OnThicknessChanges: the selected annotation's own width wins over the mode
            // defaults.
            if (pdfViewer?.SelectedAnnotation != null)
            {
                if (pdfViewer.SelectedAnnotation is ShapeAnnotation shapeAnnotation)
                {
                    thickness = shapeAnnotation.BorderWidth;
                }
                else if (pdfViewer.SelectedAnnotation is InkAnnotation inkAnnotation)
                {
                    thickness = inkAnnotation.BorderWidth;
                }
                else if (pdfViewer.SelectedAnnotation is FreeTextAnnotation freeTextAnnotation)
                {
                    thickness = freeTextAnnotation.BorderWidth;
                }
            }
            else
            {
                // pdfViewer is non-null inside every case, because a null pdfViewer yields a null
                // mode that matches none of them.
                switch (pdfViewer?.AnnotationMode)
                {
                    case AnnotationMode.Square:
                        {
                            thickness = pdfViewer.AnnotationSettings.Square.BorderWidth;
                            break;
                        }
                    case AnnotationMode.Circle:
                        {
                            thickness = pdfViewer.AnnotationSettings.Circle.BorderWidth;
                            break;
                        }
                    case AnnotationMode.Line:
                        {
                            thickness = pdfViewer.AnnotationSettings.Line.BorderWidth;
                            break;
                        }
                    case AnnotationMode.Polyline:
                        {
                            thickness = pdfViewer.AnnotationSettings.Polyline.BorderWidth;
                            break;
                        }
                    case AnnotationMode.Polygon:
                        {
                            thickness = pdfViewer.AnnotationSettings.Polygon.BorderWidth;
                            break;
                        }
                    case AnnotationMode.Arrow:
                        {
                            thickness = pdfViewer.AnnotationSettings.Arrow.BorderWidth;
                            break;
                        }
                    case AnnotationMode.Ink:
                        {
                            thickness = pdfViewer.AnnotationSettings.Ink.BorderWidth;
                            break;
                        }
                    case AnnotationMode.InkEraser:
                        {
                            thickness = pdfViewer.AnnotationSettings.InkEraser.Thickness;
                            break;
                        }
                    case AnnotationMode.FreeText:
                        {
                            thickness = pdfViewer.AnnotationSettings.FreeText.BorderWidth;
                            break;
                        }
                }
            }
            // Only a visible palette updates its slider; a call while hidden computes the
            // thickness and then discards it.
            if (IsVisible == true && this.thicknessSlider != null)
            {
                // The range is chosen before the value is assigned, so the value is set against
                // the range of the current mode. For example, in InkEraser mode with an eraser
                // Thickness of 30 the slider becomes 10 to 100 at 30. Switching to Ink with a
                // BorderWidth of 2 then gives 1 to 20 at 2.
                if (pdfViewer?.AnnotationMode == AnnotationMode.InkEraser)
                {
                    this.thicknessSlider.Minimum = MinimumEraserThickness;
                    this.thicknessSlider.Maximum = MaximumEraserThickness;
                }
                else
                {
                    this.thicknessSlider.Minimum = minimumThickness;
                    this.thicknessSlider.Maximum = maximumThickness;
                }
                this.thicknessSlider.Value = thickness;
            }
        }

        /// <summary>
        /// Binds BorderBackgroundColorProperty to the CalvaRoThicknessDialogBackgroundColor
        /// resource so the property follows that resource from then on; both theme names are
        /// ignored.
        /// </summary>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            SetDynamicResource(BorderBackgroundColorProperty, "CalvaRoThicknessDialogBackgroundColor");
        }

        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {

        }

        /// <summary>
        /// Tears down in place: unhooks the visibility handler, then clears and drops the slider
        /// and the grid. The ValueChangeEnd and liquid glass subscriptions stay attached, and the
        /// handlers behind them check the slider for null.
        /// </summary>
        internal void DisposeItem()
        {
            this.PropertyChanged -= ThicknessPalette_PropertyChanged;
            this.thicknessSlider?.Clear();
            this.thicknessSlider = null;
            this.thicknessGrid?.Clear();
            this.thicknessGrid = null;
        }

        /// <summary>
        /// Handles the border's IsLiquidGlassEffectEnabledChanged event. Turning the effect on
        /// makes the border transparent and applies the shared dialog corner radius and the glass
        /// slider colours. Turning it off restores the BorderBackgroundColor background, the radius
        /// of 12 and the slider colours from pdfViewer. Only the active track fill and the thumb
        /// fill are swapped; the inactive fill and the thumb overlay keep their values.
        /// </summary>
        private void OnLiquidGlassEffectChanged(object? sender, bool enable)
        {
            if (enable)
            {
                Thicknessborder.BackgroundColor = Colors.Transparent;
                Thicknessborder.StrokeShape = new RoundRectangle { CornerRadius = LiquidGlassConstants.DialogCornerRadius };
                if (thicknessSlider != null)
                {
                    // TrackStyle and ThumbStyle were assigned in InitializeComponent, so they
                    // exist whenever the slider does.
                    thicknessSlider.TrackStyle.ActiveFill = LiquidGlassConstants.SliderTrackColor;
                    thicknessSlider.ThumbStyle.Fill = LiquidGlassConstants.SliderThumbColor;
                }
            }
            else
            {
                Thicknessborder.BackgroundColor = BorderBackgroundColor;
                // 12 matches the radius Thicknessborder is created with.
                Thicknessborder.StrokeShape = new RoundRectangle { CornerRadius = 12 };
                if (thicknessSlider != null)
                {
                    thicknessSlider.TrackStyle.ActiveFill = pdfViewer?.DesktopToolbarStrokeSliderActiveFillColor;
                    thicknessSlider.ThumbStyle.Fill = pdfViewer?.DesktopToolbarStrokeSliderThumbStyleColor;
                }
            }
        }

        /// <summary>
        /// Entry point for the effect: sets the slider's own flag and the border's flag, and
        /// OnLiquidGlassEffectChanged listens to the border's change event for that flag.
        /// </summary>
        internal void SetLiquidGlassEffect(bool enable)
        {
            if (thicknessSlider != null)
            {
                thicknessSlider.EnableLiquidGlassEffect = enable;
            }
            if (Thicknessborder != null)
            {
                Thicknessborder.IsLiquidGlassEffectEnabled = enable;
            }
        }
    }
}
