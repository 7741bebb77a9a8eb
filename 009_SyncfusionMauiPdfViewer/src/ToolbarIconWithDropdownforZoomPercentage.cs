/*
 * Builds a rounded, borderless toolbar control from a Grid holding two overlapping labels: a text
 * label that callers can rewrite through TextLabel, and a fixed icon-font glyph. Both constructors
 * first set up theme resources, then read the theme-backed ToolbarIconTextColor into the labels.
 * They register the control as its own keyboard listener and hook PropertyChanging to switch
 * between the full-opacity and half-opacity styles. OnControlThemeChanged ties the color property
 * to a dynamic resource, and RemoveKeyBoardListerner undoes the keyboard registration made in
 * either constructor.
 */
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;
using Microsoft.Maui.Controls.Shapes;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a custom material button control for zoom percentage with specific styling and behavior.
    /// </summary>
    internal sealed class ToolbarIconWithDropdownforZoomPercentage : Border, IThemeElement, IKeyboardListener
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ToolbarIconWithDropdownforZoomPercentage" /> class.
        /// </summary>
        /// <param name="text">The text displayed on the button.</param>
        public ToolbarIconWithDropdownforZoomPercentage(string text = "")
        {
            // This runs before the labels are built because their TextColor is read from
            // ToolbarIconTextColor once, at construction, so theme setup has to happen before that
            // read.
            this.ApplyDynamicStyles();
            // Both labels go into the grid's single default cell and overlap, so margins and
            // alignment, not columns, keep them apart.
            var grid = new Grid();

            // Font auto-scaling is off, so system font-size settings don't change the label's
            // size.
            Label label = new Label()
            {
                FontSize = 15,
                Padding = new Thickness(8, 0, 0, 0),
                Text = text,
                FontAutoScalingEnabled = false,
                FontFamily = "MauiMaterialAssets",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Colors.Transparent,
                TextColor = this.ToolbarIconTextColor,
                HeightRequest = 40,
            };
            grid.Add(label);
            // The label is kept so that code outside the control can change the displayed text
            // later without rebuilding the grid.
            this.TextLabel = label;

            // This is the icon-font glyph label; its 50-unit left margin places it to the right of
            // the start-aligned text in the shared cell.
            Label label1 = new Label()
            {
                FontSize = 16,
                FontAutoScalingEnabled = false,
                Margin = new Thickness(50, 17, 6, 12),
                Text = "\ue701",
                FontFamily = "MauiMaterialAssets",
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.Transparent,
                TextColor = this.ToolbarIconTextColor,
            };
            grid.Add(label1);
            // This overload sets only the height, so its width comes from layout; the other
            // overload fixes the width at 88.
            this.HeightRequest = 40;
            this.Margin = new Thickness(4, 0, 5, 0);
            // Corners are rounded to 4 units and the stroke is transparent, so no border line is
            // drawn; any fill comes only from BackgroundColor.
            var materialButtonShape = new RoundRectangle();
            materialButtonShape.CornerRadius = 4;
            base.Stroke = Brush.Transparent;
            base.StrokeShape = materialButtonShape;
            base.Content = grid;
            // Registers this control as its own keyboard listener, which RemoveKeyBoardListerner
            // later removes.
            this.AddKeyboardListener(this);
            // PropertyChanging is used instead of PropertyChanged, so the handler sees the old
            // value of the property that is changing.
            this.PropertyChanging += this.MaterialButton_PropertyChanging;
        }

        internal Label TextLabel { get; }

        /// <summary>
        /// Removes the keyboard listener registered in the constructor.
        /// </summary>
        internal void RemoveKeyBoardListerner()
        {
            this.RemoveKeyboardListener(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolbarIconWithDropdownforZoomPercentage" /> class.
        /// </summary>
        /// <param name="text">The text displayed on the percetage.</param>
        /// <param name="hide">The property stain hide or show.</param>
        public ToolbarIconWithDropdownforZoomPercentage(string text = "", bool hide = true)
        {
            // A call such as new ToolbarIconWithDropdownforZoomPercentage("100%", true) selects
            // this overload; a call with only the text selects the other one, because that one
            // needs no default value substituted.
            this.ApplyDynamicStyles();
            var grid = new Grid();

            // The padding here (12 left, 8 top and bottom) is larger than that of the other
            // overload's text label.
            Label label = new Label()
            {
                FontSize = 16,
                Padding = new Thickness(12, 8, 4, 8),
                Text = text,
                FontAutoScalingEnabled = false,
                FontFamily = "MauiMaterialAssets",
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                BackgroundColor = Colors.Transparent,
                TextColor = this.ToolbarIconTextColor,
                HeightRequest = 40,
            };
            grid.Add(label);
            this.TextLabel = label;

            // The glyph is end-aligned with an 8-unit right margin, so it sits at the right edge
            // of the fixed 88-unit width.
            Label label1 = new Label()
            {
                FontSize = 18,
                FontAutoScalingEnabled = false,
                Margin = new Thickness(0,0,8,0),
                Text = "\ue701",
                FontFamily = "MauiMaterialAssets",
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                BackgroundColor = Colors.Transparent,
                TextColor = this.ToolbarIconTextColor,
            };
            grid.Add(label1);
            this.WidthRequest = 88;
            this.HeightRequest = 40;
            var materialButtonShape = new RoundRectangle();
            materialButtonShape.CornerRadius = 4;
            base.Stroke = Brush.Transparent;
            base.StrokeShape = materialButtonShape;
            base.Content = grid;
            this.AddKeyboardListener(this);
            this.PropertyChanging += this.MaterialButton_PropertyChanging;
        }

        /// <summary>
        /// Handles the key down event.
        /// </summary>
        /// <param name="e">The key event argument.</param>
        public void OnKeyDown(KeyEventArgs e)
        {
        }

        /// <summary>
        /// Handles the key up event.
        /// </summary>
        /// <param name="e">The key event argument.</param>
        public void OnKeyUp(KeyEventArgs e)
        {
        }

        /// <summary>
        /// Handles the property changing event.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">The event arguments.</param>
        private void MaterialButton_PropertyChanging(object sender, Microsoft.Maui.Controls.PropertyChangingEventArgs e)
        {
            // The handler runs before the new value is stored, so IsEnabled and IsFocused still
            // hold their old values here.
            switch (e.PropertyName)
            {
                case "IsEnabled":
                    // For example, when the control is being disabled, IsEnabled is still true
                    // here, so the disabled style (opacity 0.5) is applied; when it is being
                    // enabled, the old value false leads to the normal style.
                    if (this.IsEnabled)
                    {
                        this.ApplyDisabledStyle();
                    }
                    else
                    {
                        this.ApplyNormalStyle();
                    }

                    break;
                case "IsFocused":
                    // This is still true only while focus is being lost, so the normal style is
                    // restored then; gaining focus changes nothing.
                    if (this.IsFocused)
                    {
                        this.ApplyNormalStyle();
                    }

                    break;
            }
        }

        /// <summary>
        /// Applies the normal style.
        /// </summary>
        private void ApplyNormalStyle()
        {
            // Both styles keep the background transparent and differ only in opacity.
            this.BackgroundColor = Colors.Transparent;
            this.Opacity = 1;
        }

        /// <summary>
        /// Applies the disabled style.
        /// </summary>
        private void ApplyDisabledStyle()
        {
            this.BackgroundColor = Colors.Transparent;
            this.Opacity = .5;
        }

        #region Properties
        /// <summary>
        /// The null-forgiving operator relies on the bindable property having a non-null default
        /// color.
        /// </summary>
        internal Color ToolbarIconTextColor
        {
            get
            {
                return (this.GetValue(ToolbarIconTextColorProperty) as Color)!;
            }
        }
        #endregion

        #region ApplyDynamicStyles
        /// <summary>
        /// Apply dynamic control style
        /// </summary>
        private void ApplyDynamicStyles()
        {
            // Passes this control and the theme key to the shared theme setup.
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
           // Binds the color property to the resource key, so the color follows that resource's
           // value when the theme changes.
           this.SetDynamicResource(ToolbarIconTextColorProperty, "CalvaRoToolbarIconColor");
        }

        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }
        #endregion

        /// <summary>
        /// The default #49454F applies until a resource is bound; because the field is static, it
        /// is initialized before any constructor reads it.
        /// </summary>
        private readonly static BindableProperty ToolbarIconTextColorProperty = BindableProperty.Create(nameof(ToolbarIconTextColor), typeof(Color), typeof(ToolbarIconWithDropDown), Color.FromArgb("#49454F"), BindingMode.OneWay);
    }
}
