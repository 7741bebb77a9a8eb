using Microsoft.Maui.Controls.Shapes;
using Syncfusion.Maui.Core.Internals;
using Syncfusion.Maui.Themes;

namespace Syncfusion.Maui.PdfViewer
{
    #region Class

    /// <summary>
    /// MoreOptionToolbarLayout View fields are placed in this partial class as it contains different implementations for each platforms.
    /// </summary>
    internal sealed partial class MoreOptionToolbarLayout : CustomBorder, IThemeElement
    {
        #region Fields

        /// <summary>
        /// Identifies <see cref="MoreOptionToolbarLayoutBackgroundColor"/> property.
        /// </summary>
        private static readonly BindableProperty MoreOptionToolbarLayoutBackgroundColorProperty =
        BindableProperty.Create(nameof(MoreOptionToolbarLayoutBackgroundColor), typeof(Color), typeof(StampViewDialog), Color.FromArgb("#F7F2FB"), BindingMode.TwoWay);

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="MoreOptionToolbarLayout"/> class.
        /// </summary>
        public MoreOptionToolbarLayout()
        {
            // Theme resources are set up first, so the background colour read on the next line can
            // come from them and not only from the property default.
            this.ApplyDynamicStyles();
            // BackgroundColor is copied from the property only here and in SetLiquidGlassEffect. A
            // later theme change updates the property, but BackgroundColor follows only when one
            // of those runs again.
            this.BackgroundColor = this.MoreOptionToolbarLayoutBackgroundColor;

            // A 4-unit corner radius with a transparent stroke gives rounded corners with no
            // visible outline.
            RoundRectangle roundRectangle = new RoundRectangle();
            roundRectangle.CornerRadius = new CornerRadius(4);
            this.Stroke = Brush.Transparent;
            this.StrokeShape = roundRectangle;

            // A black shadow offset 2 units right and 2 down, blurred over a radius of 12, at 30%
            // opacity.
            Shadow shadow = new Shadow
            {
                Brush = Colors.Black,
                Offset = new Point(2, 2),
                Radius = 12,
                Opacity = 0.3f
            };
            this.Shadow = shadow;
            // Only top and bottom padding (8 each), so items span the full width of the layout.
            this.Padding = new Thickness(0, 8, 0, 8);
        }

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the background color of the more option toolbar layout.
        /// </summary>
        internal Color MoreOptionToolbarLayoutBackgroundColor
        {
            // There is no setter, so the value comes only from the property default or from the
            // dynamic resource bound to it.
            get { return (Color)GetValue(MoreOptionToolbarLayoutBackgroundColorProperty); }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Invoked when the control theme is changed.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Binds the property to the theme key, so it tracks later changes to that resource.
            this.SetDynamicResource(MoreOptionToolbarLayoutBackgroundColorProperty, "CalvaRoMoreOptionToolbarLayoutBackgroundColor");
            this.SetDynamicResource(MoreOptionToolbarLayoutBackgroundColorProperty, "CalvaRoMoreOptionToolbarLayoutBackgroundColor");
        }

        /// <summary>
        /// Invoked when the common theme is changed.
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }

        /// <summary>
        /// Enables or disables the liquid glass effect of the layout.
        /// </summary>
        /// <param name="isEnabled">Whether the effect is enabled.</param>
        internal void SetLiquidGlassEffect(bool isEnabled)
        {
            // The flag is recorded before branching, so it reflects the request whether the effect
            // is turned on or off.
            IsLiquidGlassEffectEnabled = isEnabled;
            if (isEnabled)
            {
                // Transparent while the effect is on, so whatever is behind the layout shows
                // through. Turning it off restores the property colour.
                this.BackgroundColor = Colors.Transparent;
                return;
            }

            this.BackgroundColor = this.MoreOptionToolbarLayoutBackgroundColor;
        }

        /// <summary>
        /// Initializes the theme resources of the layout.
        /// </summary>
        private void ApplyDynamicStyles()
        {
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }

        #endregion
    }
    #endregion
}
