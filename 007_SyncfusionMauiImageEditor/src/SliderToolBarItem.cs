/*
 * Hosts an SfSlider inside an image editor toolbar and, when horizontal, draws a text label in the
 * quarter of the width beside the slider. Theme colors and font sizes are held in bindable
 * properties that the constructor links to dynamic resources. Their change callbacks push new
 * values onto the slider's track, thumb and tooltip, then redraw. Measure and arrange give a
 * horizontal slider three quarters of the width, starting one quarter in, which leaves room for
 * the label painted in OnDraw. A single accessibility node describing the label is built on first
 * request and cached.
 */
using System.Collections.Generic;
using Syncfusion.Maui.Core;
using Syncfusion.Maui.Graphics.Internals;
using Syncfusion.Maui.Sliders;
using Syncfusion.Maui.Toolbar;
using Color = Microsoft.Maui.Graphics.Color;

namespace Syncfusion.Maui.ImageEditor
{
    #region SliderToolbarItem

    internal sealed class SliderToolBarItem : SfContentView
    {
        #region Fields

        /// <summary>
        /// One color drives both the active track fill and the thumb fill. The ToolbarHelper
        /// default applies until the linked dynamic resource supplies a value.
        /// </summary>
        internal static readonly BindableProperty ActiveTrackFillColorProperty =
            BindableProperty.Create(nameof(ActiveTrackFillColor), typeof(Color), typeof(SliderToolBarItem),
              defaultBindingMode: BindingMode.OneWay,
              propertyChanged: OnActiveTrackFillColorChanged,
              defaultValueCreator: bindable =>
              {
                  return ToolbarHelper.GetSliderColor();
              });

        internal static readonly BindableProperty ThumbOverlayColorProperty =
            BindableProperty.Create(nameof(ThumbOverlayColor), typeof(Color), typeof(SliderToolBarItem),
              defaultBindingMode: BindingMode.OneWay,
              propertyChanged: OnThumbOverlayColorChanged,
              defaultValueCreator: bindable =>
              {
                  return ToolbarHelper.GetSliderThumbOverlayColor();
              });

        /// <summary>
        /// Used only as the canvas font size for the label in OnDraw, so its change callback just
        /// redraws.
        /// </summary>
        internal static readonly BindableProperty SliderTextSizeProperty =
            BindableProperty.Create(nameof(SliderTextSize), typeof(double), typeof(SliderToolBarItem),
              defaultBindingMode: BindingMode.OneWay,
              propertyChanged: OnSliderTextSizeChanged,
              defaultValueCreator: bindable =>
              {
                  return 12.0;
              });

        /// <summary>
        /// The three tooltip properties share one callback, which rebuilds the whole tooltip
        /// whenever any of them changes.
        /// </summary>
        internal static readonly BindableProperty TooltipFillColorProperty =
            BindableProperty.Create(nameof(TooltipFillColor), typeof(Color), typeof(SliderToolBarItem),
              defaultBindingMode: BindingMode.OneWay,
              propertyChanged: OnSliderTooltipSettingsChanged,
              defaultValueCreator: bindable =>
              {
                  return ToolbarHelper.GetSliderColor();
              });

        internal static readonly BindableProperty TooltipTextColorProperty =
        BindableProperty.Create(nameof(TooltipTextColor), typeof(Color), typeof(SliderToolBarItem),
              defaultBindingMode: BindingMode.OneWay,
              propertyChanged: OnSliderTooltipSettingsChanged,
              defaultValueCreator: bindable =>
              {
                  return Colors.White;
              });

        internal static readonly BindableProperty TooltipTextSizeProperty =
        BindableProperty.Create(nameof(TooltipTextSize), typeof(double), typeof(SliderToolBarItem),
              defaultBindingMode: BindingMode.OneWay,
              propertyChanged: OnSliderTooltipSettingsChanged,
              defaultValueCreator: bindable =>
              {
                  return 12.0;
              });

        /// <summary>
        /// Set once in the constructor. It decides the width split in measure and arrange, whether
        /// the label is drawn, and the slider's orientation.
        /// </summary>
        private bool isHorizontal = false;

        /// <summary>
        /// When null or empty, OnDraw draws no label and GetSemanticsNodesCore builds no node.
        /// </summary>
        private string? text;

        private Color textColor;

        private bool isRTL;
        /// <summary>
        /// Filled once by GetSemanticsNodesCore and returned unchanged on every later call while it
        /// holds a node.
        /// </summary>
        private List<SemanticsNode>? semanticsNodes;
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="SliderToolBarItem"/> class.
        /// </summary>
        /// <param name="horizontal">A value indicating whether this slider is horizontal or vertical.</param>
        /// <param name="position">The toolbar position.</param>
        /// <param name="textColor">The text color of the slider labels.</param>
        /// <param name="isRTL">A value indicating whether the view is RTL or LTR.</param>
        internal SliderToolBarItem(bool horizontal, ToolbarPosition position, Color textColor, bool isRTL)
        {
            // Resources are linked before Slider exists. Any change callback fired here is skipped
            // by its Slider null guard, and InitializeSliderSettings below reads the current
            // property values instead.
            this.SetDynamicResources();
            // Must be assigned before InitializeSliderSettings, which branches on it.
            this.isHorizontal = horizontal;
            // The label painted in OnDraw sits beneath the hosted slider content.
            this.DrawingOrder = Maui.Core.DrawingOrder.BelowContent;
            this.Slider = new SfSlider(true);
            this.InitializeSliderSettings(position);

            this.textColor = textColor;
            this.Content = this.Slider;
            this.isRTL = isRTL;
            this.IgnoreSafeArea = true;
        }
        #endregion

        #region Properties

        internal SfSlider Slider { get; set; }

        /// <summary>
        /// Write-only. Assigning the current value does nothing; a new value triggers a redraw so
        /// OnDraw paints the new label.
        /// </summary>
        internal string Text
        {
            set
            {
                if (this.text == value)
                {
                    return;
                }

                this.text = value;
                this.InvalidateDrawable();
            }
        }

        internal Color TextColor
        {
            get
            {
                return this.textColor;
            }

            set
            {
                if (this.textColor == value)
                {
                    return;
                }

                this.textColor = value;
                this.InvalidateDrawable();
            }
        }

        /// <summary>
        /// Read-only wrappers; these values change only through the dynamic resources linked in
        /// SetDynamicResources.
        /// </summary>
        internal Color ActiveTrackFillColor
        {
            get
            {
                return (Color)this.GetValue(ActiveTrackFillColorProperty);
            }
        }

        internal Color ThumbOverlayColor
        {
            get
            {
                return (Color)this.GetValue(ThumbOverlayColorProperty);
            }
        }

        internal double SliderTextSize
        {
            get
            {
                return (double)this.GetValue(SliderTextSizeProperty);
            }
        }

        internal Color TooltipFillColor
        {
            get
            {
                return (Color)this.GetValue(TooltipFillColorProperty);
            }
        }

        internal Color TooltipTextColor
        {
            get
            {
                return (Color)this.GetValue(TooltipTextColorProperty);
            }
        }

        internal double TooltipTextSize
        {
            get
            {
                return (double)this.GetValue(TooltipTextSizeProperty);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Mesures the slider toolbar content.
        /// </summary>
        /// <param name="widthConstraint">The width of the view.</param>
        /// <param name="heightConstraint">The height of the view.</param>
        /// <returns><see cref="Size"/> of the view.</returns>
        protected override sealed Size MeasureContent(double widthConstraint, double heightConstraint)
        {
            // A constraint of 55 or less is replaced by the explicit request. For example, a width
            // constraint of 40 becomes WidthRequest.
            widthConstraint = widthConstraint <= 55 ? this.WidthRequest : widthConstraint;
            heightConstraint = heightConstraint <= 55 ? this.HeightRequest : heightConstraint;

            foreach (var child in this.Children)
            {
                if (this.isHorizontal)
                {
                    // A horizontal slider gets 75% of the width: with a 400-unit constraint it is
                    // measured at 300, leaving 100 for the label.
                    child.Measure(widthConstraint * 0.75, heightConstraint);
                }
                else
                {
                    child.Measure(widthConstraint, heightConstraint);
                }
            }

            // Reports the full constraints, whatever size the slider wants.
            return new Size(widthConstraint, heightConstraint);
        }

        /// <summary>
        /// Arranges the slider toolbar content.
        /// </summary>
        /// <param name="bounds">The bounds of the view.</param>
        /// <returns><see cref="Size"/> of the view.</returns>
        protected override sealed Size ArrangeContent(Rect bounds)
        {
            foreach (var child in this.Children)
            {
                if (this.isHorizontal)
                {
                    // Matches the measure split: with 400-unit bounds the slider starts at x = 100
                    // and keeps its measured width.
                    child.Arrange(new Rect(bounds.Width * 0.25, 0, child.DesiredSize.Width, bounds.Height));
                }
                else
                {
                    // A vertical slider spans the full width from the top, at its measured height.
                    child.Arrange(new Rect(0, 0, bounds.Width, child.DesiredSize.Height));
                }
            }

            return bounds.Size;
        }

        /// <summary>
        /// Draws the view.
        /// </summary>
        /// <param name="canvas">The <see cref="ICanvas"/>.</param>
        /// <param name="rect">The bounds of the view.</param>
        protected override sealed void OnDraw(ICanvas canvas, RectF rect)
        {
            // Save and restore keep the font color and size set for the label from leaking into
            // later drawing.
            canvas.SaveState();

            if (!string.IsNullOrEmpty(this.text) && this.isHorizontal)
            {
                canvas.FontColor = this.TextColor;
                canvas.FontSize = (float)this.SliderTextSize;

                //// To calculate the horizontal and vertical alignment of slider label text.
                float y = 0;
                HorizontalAlignment horizontalAlignment;
                double x = 0;
                double padding = 8;
                // In LTR the text box runs from 0 to a quarter of the width and is right-aligned,
                // so the text ends where the slider begins (0 to 100 for a 400-unit view). In RTL
                // the box starts 8 units past the slider's width and is left-aligned.
                if (this.isRTL)
                {
                    horizontalAlignment = HorizontalAlignment.Left;
                    x = this.Slider.Width + padding;
                }
                else
                {
                    horizontalAlignment = HorizontalAlignment.Right;
                    x = 0;
                }

                // The box starts 4 units down but keeps the full view height, so the vertically
                // centred text sits 4 units below the view's midline.
                y = 4;

                var textRect = new RectF((float)x, y, rect.Width / 4, rect.Height);
                canvas.DrawString(this.text, textRect, horizontalAlignment, VerticalAlignment.Center);
            }

            canvas.RestoreState();
        }

        /// <summary>
        /// Returns the cached list once it has a node. With no text it returns the field as it is,
        /// which is null if no node was ever built. The node covers the whole view and reads as the
        /// localized text followed by the localized word Label.
        /// </summary>
        protected override sealed List<SemanticsNode>? GetSemanticsNodesCore(double width, double height)
        {
            if (this.semanticsNodes?.Count > 0 || string.IsNullOrEmpty(this.text))
            {
                return this.semanticsNodes;
            }

            this.semanticsNodes = new List<SemanticsNode>(1);
            var semanticsNode = new SemanticsNode
            {
                Bounds = new Rect(0, 0, width, height),
                Text = ToolbarHelper.GetLocalizedText(this.text) + ToolbarHelper.GetLocalizedText("Label")
            };

            this.semanticsNodes.Add(semanticsNode);
            return this.semanticsNodes;
        }
        #endregion

        #region OnPropertyChanged

        /// <summary>
        /// Every change callback checks that Slider is not null, because dynamic resources can fire
        /// these callbacks from the constructor before the slider is created.
        /// </summary>
        private static void OnActiveTrackFillColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SliderToolBarItem item && item.Slider != null)
            {
                // The active track and the thumb share this color, matching
                // InitializeSliderSettings.
                item.Slider.TrackStyle.ActiveFill = item.ActiveTrackFillColor;
                item.Slider.ThumbStyle.Fill = item.ActiveTrackFillColor;
                item.InvalidateDrawable();
            }
        }

        private static void OnThumbOverlayColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SliderToolBarItem item && item.Slider != null)
            {
                item.Slider.ThumbOverlayStyle.Fill = item.ThumbOverlayColor;
                item.InvalidateDrawable();
            }
        }

        /// <summary>
        /// The label is drawn with this size on the next paint; the slider itself is not touched.
        /// </summary>
        private static void OnSliderTextSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SliderToolBarItem item && item.Slider != null)
            {
                item.InvalidateDrawable();
            }
        }

        private static void OnSliderTooltipSettingsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is SliderToolBarItem item && item.Slider != null)
            {
                // InitializeSliderTooltip replaces the tooltip object, which would lose a position
                // set earlier. An example is Left, set for a vertical toolbar at the End position.
                // The old position is captured first and reapplied to the new tooltip.
                var tooltipPosition = item.Slider.Tooltip?.Position;
                item.InitializeSliderTooltip();
                if (tooltipPosition.HasValue)
                {
                    item.Slider.Tooltip!.Position = tooltipPosition.Value;
                }

                item.InvalidateDrawable();
            }
        }
        #endregion

        #region Private methods

        /// <summary>
        /// The track is 4 units thick in both states. The thumb radius is 6 and the overlay radius
        /// 10. The tooltip is created here so the End-position branch below can set its Position.
        /// </summary>
        private void InitializeSliderSettings(ToolbarPosition position)
        {
            var activeTrackFillColor = this.ActiveTrackFillColor;
            this.Slider.TrackStyle.ActiveSize = 4;
            this.Slider.TrackStyle.InactiveSize = 4;
            this.Slider.TrackStyle.ActiveFill = activeTrackFillColor;
            this.Slider.ThumbStyle.Fill = activeTrackFillColor;
            this.Slider.ThumbOverlayStyle.Fill = this.ThumbOverlayColor;
            this.Slider.ThumbStyle.Radius = 6;
            this.Slider.ThumbOverlayStyle.Radius = 10;
            this.InitializeSliderTooltip();

            // A horizontal slider gets 5 units of padding and 10 of margin on its left and right
            // and is aligned to the top. A vertical one gets the same values top and bottom, is
            // centred vertically and starts at the left.
            if (isHorizontal)
            {
                this.SetSliderPadding(new Thickness(5, 0));
                this.Slider.Margin = new Thickness(10, 0);
                this.Slider.Orientation = SliderOrientation.Horizontal;
                this.Slider.VerticalOptions = LayoutOptions.Start;
            }
            else
            {
                this.SetSliderPadding(new Thickness(0, 5));
                this.Slider.Margin = new Thickness(0, 10);
                this.Slider.VerticalOptions = LayoutOptions.Center;
                this.Slider.HorizontalOptions = LayoutOptions.Start;
                this.Slider.Orientation = SliderOrientation.Vertical;

                // On a vertical toolbar at the End position the tooltip is shown to the left of
                // the thumb.
                if (position == ToolbarPosition.End)
                {
                    this.Slider.Tooltip.Position = SliderTooltipPosition.Left;
                }
            }
        }

        private void SetSliderPadding(Thickness padding)
        {
            try
            {
                //// The padding setter may throw NotImplementedException on some platforms, so zero padding is used instead.
                this.Slider.Padding = padding;
            }
            catch (NotImplementedException)
            {
                this.Slider.Padding = Thickness.Zero;
            }
        }

        /// <summary>
        /// Builds a new tooltip from the current property values with 3 units of padding. The
        /// tooltip callback restores the previous position after calling this.
        /// </summary>
        private void InitializeSliderTooltip()
        {
            this.Slider.Tooltip = new SliderTooltip()
            {
                Fill = this.TooltipFillColor,

                TextColor = this.TooltipTextColor,

                FontSize = this.TooltipTextSize,

                Padding = new Thickness(3),

                NumberFormat = "0.#0",
            };
        }

        /// <summary>
        /// Links each bindable property to a theme resource key, so a theme change reaches the
        /// slider through that property's change callback.
        /// </summary>
        private void SetDynamicResources()
        {
            this.SetDynamicResource(ActiveTrackFillColorProperty, "SfSliderNormalActiveTrackFillBrush");
            this.SetDynamicResource(ThumbOverlayColorProperty, "SfSliderThumbOverlayBrush");
            this.SetDynamicResource(TooltipFillColorProperty, "SfSliderNormalTooltipFillBrush");
            this.SetDynamicResource(TooltipTextColorProperty, "SfSliderNormalTooltipTextColor");
            this.SetDynamicResource(SliderTextSizeProperty, "SfSliderNormalActiveLabelFontSize");
            this.SetDynamicResource(TooltipTextSizeProperty, "SfSliderNormalTooltipFontSize");
        }
        #endregion
    }
    #endregion

}
