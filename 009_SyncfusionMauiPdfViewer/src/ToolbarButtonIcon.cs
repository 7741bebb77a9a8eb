/*
 * Builds a toolbar button as a Border with a 4-unit rounded stroke shape around a Grid. The Grid
 * holds one of three contents: a 24-unit ring whose fill or stroke is bound to a
 * SecondaryAnnotationToolbarViewModel colour, a single glyph label in the MauiMaterialAssets font,
 * or a horizontal row of a glyph plus a caption. Every label and plain ring copies
 * ToolbarIconTextColor once, when it is built. OnControlThemeChanged links that property to a
 * theme resource, so ResetIconTextColor has to be called to push a newer colour into the two
 * captioned labels. A PropertyChanging handler switches opacity between 1 and 0.5.
 * RemoveKeyBoardListerner undoes the subscriptions and releases the labels, content, style and
 * platform handler.
 */
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;
using System;
using PropertyChangingEventArgs = Microsoft.Maui.Controls.PropertyChangingEventArgs;

using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Round or square toolbar button drawn as a Border with a 4-unit rounded outline; its icon and
    /// caption colours follow the theme key CalvaRoToolbarIconColor, and it dims to half
    /// opacity when disabled.
    /// </summary>
    internal sealed class ToolbarButtonIcon : Border, IThemeElement, IKeyboardListener
    {
        #region Fields

        /// <summary>
        /// The default #49454F holds until OnControlThemeChanged links the property to the
        /// CalvaRoToolbarIconColor dynamic resource. The field is private and the wrapper below has
        /// no setter, so in this class only that dynamic resource changes it.
        /// </summary>
        private static readonly BindableProperty ToolbarIconTextColorProperty = BindableProperty.Create(nameof(ToolbarIconTextColor), typeof(Color), typeof(ToolbarButtonIcon), Color.FromArgb("#49454F"), BindingMode.OneWay);
        /// <summary>
        /// Only the two captioned constructors set IconLabel and IconNameLabel. After the ring or
        /// glyph constructor both stay null, and RemoveKeyBoardListerner and ResetIconTextColor
        /// check for that.
        /// </summary>
        internal Label? IconLabel { get; set; }

        internal Label? IconNameLabel { get; set; }

        #endregion

        #region Constructor

        /// <summary>
        /// Picks the content from borderColor and iconText. A non-null borderColor with empty text
        /// gives a filled ring. A non-null borderColor with text gives an outlined ring. A null
        /// borderColor gives a glyph label. borderColor is only tested for null and is never drawn.
        /// </summary>
        public ToolbarButtonIcon(string iconText = "", Color? borderColor = null, object? bindingContext = null)
        {
            this.ApplyDynamicStyles();
            Grid rootGrid = new();
            // The context is set here so the ring bindings attached below read Color or FillColor
            // from this object.
            if(bindingContext != null)
            {
                this.BindingContext = bindingContext;
            }
            if (borderColor!= null && string.IsNullOrEmpty(iconText))
            {
                // The stroke copies the current theme colour once and does not follow later theme
                // changes.
                Ellipse ellipseShape = new()
                {
                    Stroke = ToolbarIconTextColor,
                    StrokeThickness = 2,
                    HeightRequest = 24,
                    WidthRequest = 24,
                    Margin = 8,
                };
                if(bindingContext != null)
                {
                    // Text-markup and sticky-note settings fill the ring from the view model's
                    // Color. Any other settings object fills it from FillColor. For example, a
                    // sticky-note context gives a ring filled with Color.
                    if(bindingContext is TextMarkupAnnotationSettings || bindingContext is StickyNoteAnnotationSettings)
                    {
                        ellipseShape.SetBinding(Shape.FillProperty, BindingHelper.CreateBinding<SecondaryAnnotationToolbarViewModel, Color>(
                        nameof(SecondaryAnnotationToolbarViewModel.Color),
                         item => item.Color, (item, value) => { item.Color = value; }));
                    }
                    else
                    {
                        ellipseShape.SetBinding(Shape.FillProperty, BindingHelper.CreateBinding<SecondaryAnnotationToolbarViewModel, Color>(
                        nameof(SecondaryAnnotationToolbarViewModel.FillColor),
                         item => item.FillColor, (item, value) => { item.Color = value; }));
                    }
                    
                   
                }
                ellipseShape.HorizontalOptions = LayoutOptions.Center;
                ellipseShape.VerticalOptions = LayoutOptions.Center;
                rootGrid.Add(ellipseShape);
            }

            else if (borderColor != null && !string.IsNullOrEmpty(iconText))
            {
                // No Fill is set, so this ring shows only its 2-unit stroke.
                Ellipse ellipse = new()
                {                   
                    StrokeThickness = 2,
                    HeightRequest = 24,
                    WidthRequest = 24,
                    Margin = 8,
                };
                // With a binding context the stroke follows the chosen colour; otherwise the ring
                // takes the plain theme colour.
                if (bindingContext != null)
                {
                    ellipse.SetBinding(Shape.StrokeProperty, BindingHelper.CreateBinding<SecondaryAnnotationToolbarViewModel, Color>(
                    nameof(SecondaryAnnotationToolbarViewModel.Color),
                     item => item.Color, (item, value) => { item.Color = value; }));
                }
                else
                {
                    ellipse.Stroke = ToolbarIconTextColor;
                }
                
                ellipse.HorizontalOptions = LayoutOptions.Center;
                ellipse.VerticalOptions = LayoutOptions.Center;
                rootGrid.Add(ellipse);
            }
            else
            {
                // This branch is reached only when borderColor is null, because both non-null
                // cases are handled above.
                Label labelIcon = new();
                if (borderColor != null && !string.IsNullOrEmpty(iconText))
                {
                    if(bindingContext != null)
                    {
                        labelIcon.SetBinding(Label.TextColorProperty, BindingHelper.CreateBinding<SecondaryAnnotationToolbarViewModel, Color>(
                        nameof(SecondaryAnnotationToolbarViewModel.Color),
                         item => item.Color, (item, value) => { item.Color = value; }));
                    }
                    
                }
                else
                {
                    // The glyph copies the theme colour once, like the ring strokes.
                    labelIcon.TextColor = ToolbarIconTextColor;
                }
                labelIcon.HeightRequest = 40;
                labelIcon.Text = iconText;
                labelIcon.FontAutoScalingEnabled = false;
                labelIcon.FontFamily = "MauiMaterialAssets";
                labelIcon.HorizontalOptions = LayoutOptions.Center;
                labelIcon.VerticalOptions = LayoutOptions.Center;
                labelIcon.BackgroundColor = Colors.Transparent;
                // Every glyph except this one gets a 24-unit font with 8-unit padding, which
                // totals 8 + 24 + 8 = 40 and matches HeightRequest. This one glyph instead gets a
                // 45-unit font in a fixed 40×40 box with no padding.
                if (!iconText.Equals("\ue76d"))
                {
                    labelIcon.FontSize = 24;
                    labelIcon.Padding = 8;
                }
                else
                {
                    labelIcon.FontSize = 45;
                    labelIcon.HeightRequest = 40;
                    labelIcon.WidthRequest = 40;
                    
                }

                rootGrid.Add(labelIcon);
            }
            // Every variant starts at 40 units tall. The check below can shrink it.
            this.HeightRequest = 40;
            RoundRectangle roundRectangle = new RoundRectangle();
            roundRectangle.CornerRadius = 4;

            // The outline is transparent, so only background and opacity show the button's state.
            Stroke = Brush.Transparent;
            // The same glyph shrinks the whole button to 32×32, with corner radius 70 and −4 left
            // padding. This overrides the 40 height and 4 radius set just above.
            if (iconText.Equals("\ue76d"))
            {
               HeightRequest = 32;
               WidthRequest = 32;
               Stroke = Colors.Transparent;
               roundRectangle.CornerRadius = 70;
               VerticalOptions = LayoutOptions.Center;
               Padding = new Thickness(-4, 0, 0, 0);
            }

            StrokeShape = roundRectangle;
            Content = rootGrid;
            // Only this constructor registers the keyboard listener; the captioned constructors do
            // not.
            this.AddKeyboardListener(this);

            // This subscription drives the opacity styling. RemoveKeyBoardListerner removes it.
            this.PropertyChanging += MaterialButton_PropertyChanging;
        }


        /// <summary>
        /// Tear-down for a discarded button. It detaches the handler and keyboard listener, and
        /// strips the labels' theme resource, bindings and context. It then drops the content,
        /// binding context and style and disconnects the platform handler. The label blocks are
        /// null-checked, so it works after any constructor.
        /// </summary>
        internal void RemoveKeyBoardListerner()
        {
            this.PropertyChanging -= MaterialButton_PropertyChanging;
            this.RemoveKeyboardListener(this);

            if (IconLabel != null)
            {
                IconLabel.RemoveDynamicResource(Label.TextColorProperty);
                IconLabel.RemoveBinding(Label.TextColorProperty);
                IconLabel.RemoveBinding(Label.TextProperty);
                IconLabel.BindingContext = null;
                IconLabel = null;
            }

            if (IconNameLabel != null)
            {
                IconNameLabel.RemoveDynamicResource(Label.TextColorProperty);
                IconNameLabel.RemoveBinding(Label.TextColorProperty);
                IconNameLabel.RemoveBinding(Label.TextProperty);
                IconNameLabel.BindingContext = null;
                IconNameLabel = null;

            }

            //clear references
            Content = null;
            BindingContext = null;
            Style = null;
            this.PropertyChanging -= MaterialButton_PropertyChanging;
            this.RemoveKeyboardListener(this);
            // Handler is null if the button was never rendered, so the call is skipped then.
            this.Handler?.DisconnectHandler();
        }

        /// <summary>
        /// Both keyboard callbacks are empty. The interface is implemented, but no key is handled.
        /// </summary>
        public void OnKeyDown(KeyEventArgs args)
        {
        }

        public void OnKeyUp(KeyEventArgs args)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolbarButtonIcon"/> class.
        /// </summary>
        /// <param name="text">The text.</param>
        /// <param name="displayText"></param>
        /// <param name="showIcon">To show icon.</param>
        /// <param name="buttonWidth"></param>
        /// <param name="lableWidth"></param>
        public ToolbarButtonIcon(string text, string displayText, bool showIcon, double buttonWidth, double lableWidth)
        {
            this.ApplyDynamicStyles();
            Grid rootGrid = new Grid();
            rootGrid.HeightRequest = 40;
            // The caller's width is filled by the single star column.
            rootGrid.WidthRequest = buttonWidth;

            var column0 = new ColumnDefinition { Width = GridLength.Star };

            rootGrid.ColumnDefinitions.Add(column0);
            var stackLabelIconWithText = new HorizontalStackLayout();
            var labelIcon = new Label
            {
                FontSize = 18,
                FontAutoScalingEnabled = false,
                HeightRequest = 18,
                TextColor = ToolbarIconTextColor,
                FontFamily = "MauiMaterialAssets",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Text = text
            };
            IconLabel = labelIcon;
            // The caption gets the caller's width and is held to 40 units high, the same as the
            // button.
            var lableItemName = new Label
            {
                FontSize = 16,
                FontAutoScalingEnabled = false,
                FontFamily = "MauiMaterialAssets",
                TextColor = ToolbarIconTextColor,
                Padding = new Thickness(8, 0, 0, 0),
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 40,
                MaximumHeightRequest = 40,
                Text = displayText,
                WidthRequest = lableWidth,
            };
            IconNameLabel = lableItemName;

            if (IconLabel != null)
            {
                // showIcon only sets the order; both labels are added either way. True puts the
                // icon first, padded 16 left and 8 right, with the caption padded 8 left. False
                // puts the caption first and the icon after it, with the icon keeping no padding.
                if (showIcon)
                {
                    IconNameLabel.Padding = new Thickness(8, 0, 0, 0);
                    IconLabel.Padding = new Thickness(16, 0, 8, 0);
                    stackLabelIconWithText.Children.Add(IconLabel);
                    stackLabelIconWithText.Children.Add(IconNameLabel);

                }
                else
                {
                    stackLabelIconWithText.Children.Add(IconNameLabel);
                    stackLabelIconWithText.Children.Add(IconLabel);
                }
            }
           
            rootGrid.Add(stackLabelIconWithText);
            
            this.HeightRequest = 40;
            RoundRectangle roundRectangle = new RoundRectangle();
            roundRectangle.CornerRadius = 4;

            Stroke = Brush.Transparent;
            StrokeShape = roundRectangle;
            Content = rootGrid;
            this.PropertyChanging += MaterialButton_PropertyChanging;
        }

        /// <summary>
        /// Lays out the same row as the previous constructor, but the caller supplies both
        /// paddings. The caption has no fixed width, so it sizes to its text, and it adds 0.15
        /// character spacing. showIcon defaults to true.
        /// </summary>
        public ToolbarButtonIcon(string text, string displayText, double buttonWidth, Thickness iconLabelPadding, Thickness textLabelPadding, bool showIcon = true)
        {
            this.ApplyDynamicStyles();
            Grid rootGrid = new Grid();
            rootGrid.HeightRequest = 40;
            rootGrid.WidthRequest = buttonWidth;

            var column0 = new ColumnDefinition { Width = GridLength.Star };

            rootGrid.ColumnDefinitions.Add(column0);
            var stackLabelIconWithText = new HorizontalStackLayout();
            var labelIcon = new Label
            {
                FontSize = 18,
                FontAutoScalingEnabled = false,
                HeightRequest = 18,
                TextColor = ToolbarIconTextColor,
                FontFamily = "MauiMaterialAssets",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                Text = text,
                Padding = iconLabelPadding
            };
            IconLabel = labelIcon;
            var lableItemName = new Label
            {
                FontSize = 16,
                FontAutoScalingEnabled = false,
                FontFamily = "MauiMaterialAssets",
                TextColor = ToolbarIconTextColor,
                CharacterSpacing = 0.15,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HeightRequest = 40,
                Text = displayText,
                Padding = textLabelPadding,
            };
            IconNameLabel = lableItemName;

            // The ordering rule matches the other captioned constructor: false moves the icon
            // after the caption rather than hiding it.
            if (showIcon)
            {
                stackLabelIconWithText.Children.Add(IconLabel);
                stackLabelIconWithText.Children.Add(IconNameLabel);
            }
            else
            {
                stackLabelIconWithText.Children.Add(IconNameLabel);
                stackLabelIconWithText.Children.Add(IconLabel);
            }
           
            rootGrid.Add(stackLabelIconWithText);
            
            this.HeightRequest = 40;
            RoundRectangle roundRectangle = new RoundRectangle();
            roundRectangle.CornerRadius = 4;

            Stroke = Brush.Transparent;
            StrokeShape = roundRectangle;
            Content = rootGrid;
            this.PropertyChanging += MaterialButton_PropertyChanging;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// PropertyChanging fires before the new value is stored, so IsEnabled here still holds the
        /// old value. For example, setting IsEnabled to false on an enabled button reads true here
        /// and applies opacity 0.5. Enabling a disabled button reads false and restores 1.
        /// </summary>
        private void MaterialButton_PropertyChanging(object? sender, PropertyChangingEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IsEnabled):
                    if (IsEnabled)
                        ApplyDisabledStyle();
                    else
                        ApplyNormalStyle();
                    break;

                // By the same rule, IsFocused being true here means focus is being lost, which
                // resets the normal style.
                case nameof(IsFocused):
                    if (this.IsFocused)
                    {
                        ApplyNormalStyle();
                    }
                    break;
            }
        }

        /// <summary>
        /// These changes are posted through DispatcherUtils.Dispatch, while ApplyDisabledStyle sets
        /// its values directly.
        /// </summary>
        private void ApplyNormalStyle()
        {
            DispatcherUtils.Dispatch(this, () =>
            {
                this.BackgroundColor = Colors.Transparent;
                this.Opacity = 1;
            });
        }

        private void ApplyDisabledStyle()
        {
            this.BackgroundColor = Colors.Transparent;
            this.Opacity = 0.5;
        }

        #endregion

        #region Icons

        /// <summary>
        /// Returns whatever the linked theme resource currently supplies, or the #49454F default
        /// before OnControlThemeChanged has run.
        /// </summary>
        internal Color ToolbarIconTextColor
        {
            get { return (Color)GetValue(ToolbarIconTextColorProperty); }
        }

        #endregion
        #region Dynamic Resource Binding


        /// <summary>
        /// Runs first in every constructor, before any label or ring reads ToolbarIconTextColor.
        /// </summary>
        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        /// <summary>
        /// Links the property to the resource key so later changes to that resource update it.
        /// Labels and strokes that already copied the colour keep the old value until
        /// ResetIconTextColor runs.
        /// </summary>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            this.SetDynamicResource(ToolbarIconTextColorProperty, "CalvaRoToolbarIconColor");
        }

        /// <summary>
        /// Common theme changes are not handled here.
        /// </summary>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {

        }
        #endregion

        /// <summary>
        /// Copies the current colour into both captioned labels and overwrites any TextColor set
        /// elsewhere. Ring and single-glyph buttons have neither label, so nothing changes for
        /// them.
        /// </summary>
        internal void ResetIconTextColor()
        {
            if (IconLabel != null)
            { 
                IconLabel.TextColor=ToolbarIconTextColor;
            }
            if (IconNameLabel != null)
            { 
                IconNameLabel.TextColor=ToolbarIconTextColor;
            }
        }
    }
}
