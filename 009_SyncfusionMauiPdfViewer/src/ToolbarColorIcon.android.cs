using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Platform;
using Syncfusion.Maui.Themes;
using System.ComponentModel;
namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Used to set the color icon in colorPalette items
    /// </summary>
    internal class ToolbarColorIcon : Border, IThemeElement
    {
        #region Bindable Properties
        /// <summary>
        /// The binding context property of toolbar color icon fill ellipse stroke color
        /// </summary>
        private static readonly BindableProperty ToolbarColorIconFillEllipseStrokeColorProperty =
            BindableProperty.Create(nameof(ToolbarColorIconFillEllipseStrokeColor), typeof(Color), typeof(ToolbarColorIcon), Color.FromArgb("#49454F"), BindingMode.OneWay);
        /// <summary>
        /// The binding context property of toolbar color icon selection stroke color
        /// </summary>
        private static readonly BindableProperty ToolbarColorIconSelectionStroketrokeColorProperty =
            BindableProperty.Create(nameof(ToolbarColorIconSelectionStroketrokeColor), typeof(Color), typeof(ToolbarColorIcon), Color.FromArgb("#1C1B1F"), BindingMode.OneWay);
        ///<summary>
        ///Get or set the stroke color of toolbar color icon fill ellipse object
        ///</summary>
        internal Microsoft.Maui.Graphics.Color ToolbarColorIconFillEllipseStrokeColor
        {
            get { return (Microsoft.Maui.Graphics.Color)GetValue(ToolbarColorIconFillEllipseStrokeColorProperty); }
            set { SetValue(ToolbarColorIconFillEllipseStrokeColorProperty, value); }
        }

        ///<summary>
        ///Get or set the stroke color of toolbar color icon selection stroke object
        ///</summary>
        internal Microsoft.Maui.Graphics.Color ToolbarColorIconSelectionStroketrokeColor
        {
            get { return (Microsoft.Maui.Graphics.Color)GetValue(ToolbarColorIconSelectionStroketrokeColorProperty); }
            set { SetValue(ToolbarColorIconSelectionStroketrokeColorProperty, value); }
        }
        #endregion
        #region Internal Property
        /// <summary>
        /// Gets or sets the color
        /// </summary>
        /// <value>
        /// The color.
        /// </value>
        internal Color? Color { get; set; }
        /// <summary>
        /// Gets or sets the fill ellipse.
        /// </summary>
        /// <value>
        /// The fill ellipse.
        /// </value>
        internal Microsoft.Maui.Controls.Shapes.Ellipse? FillEllipse { get; set; }
        /// <summary>
        /// Gets or sets the selection stroke.
        /// </summary>
        /// <value>
        /// The selection stroke.
        /// </value>
        internal Microsoft.Maui.Controls.Shapes.Ellipse? SelectionStroke { get; set; }
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the ColorIcon class.
        /// </summary>
        /// <param name="color"></param>
        public ToolbarColorIcon(Microsoft.Maui.Graphics.Color? color = null)
        {
            // Theme resources are set up before the ellipses read the two stroke colour
            // properties, so the first values taken come from the active theme and not only from
            // the built-in defaults.
            this.ApplyDynamicStyles();
            this.Color = color;
            // With a null colour the icon has no content and no ellipses, so FillEllipse and
            // SelectionStroke stay null and callers must check before use.
            if (color != null)
            {
                Grid grid = new Grid();
                this.FillEllipse = new Microsoft.Maui.Controls.Shapes.Ellipse();
                this.FillEllipse.Fill = color;
                // The stroke colour is copied once when the icon is built and is not bound. A
                // later theme change updates the property but not this ellipse.
                this.FillEllipse.Stroke = ToolbarColorIconFillEllipseStrokeColor;
                // With a thickness of zero the stroke is not drawn, so the swatch shows as a plain
                // filled circle.
                this.FillEllipse.StrokeThickness = 0;
                this.FillEllipse.HeightRequest = 32;
                this.FillEllipse.WidthRequest = 32;
                // The ring uses the same 32 by 32 size and the same margins, so it sits exactly
                // over the filled circle. Both grow the item to 42 by 64.
                this.FillEllipse.Margin = new Thickness(5, 16, 5, 16);
                this.FillEllipse.HorizontalOptions = LayoutOptions.Center;
                this.FillEllipse.VerticalOptions = LayoutOptions.Center;
                grid.Children.Add(this.FillEllipse);
                this.SelectionStroke = new Microsoft.Maui.Controls.Shapes.Ellipse();
                this.SelectionStroke.Stroke = ToolbarColorIconSelectionStroketrokeColor;
                this.SelectionStroke.StrokeThickness = 2;
                this.SelectionStroke.HeightRequest = 32;
                this.SelectionStroke.WidthRequest = 32;
                this.SelectionStroke.Margin = new Thickness(5, 16, 5, 16);
                this.SelectionStroke.HorizontalOptions = LayoutOptions.Center;
                this.SelectionStroke.VerticalOptions = LayoutOptions.Center;
                // The ring starts hidden. Selecting a swatch is shown by making this ellipse
                // visible, and the fill is left alone.
                this.SelectionStroke.IsVisible = false;
                // It is added after the fill, so it is drawn on top of it.
                grid.Children.Add(this.SelectionStroke);
                // The outer border is transparent, so only the ellipses can be seen.
                this.Stroke = Microsoft.Maui.Controls.Brush.Transparent;
                this.Content = grid;
            }
        }

        #endregion

        #region intrerface implementation
        /// <summary>
        /// Applies the themes.
        /// </summary>
        private void ApplyDynamicStyles()
        {
            // The first argument is this control, so the theme callbacks below run on this
            // instance.
            ThemeElement.InitializeThemeResources(this, "CalvaRoTheme");
        }
        /// <summary>
        /// Called when [control theme changed].
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnControlThemeChanged(string oldTheme, string newTheme)
        {
            // Both properties follow the same theme resource key, so after a theme change the fill
            // stroke and the selection ring share one colour.
            this.SetDynamicResource(ToolbarColorIconFillEllipseStrokeColorProperty, "CalvaRoColorPaletteSelectedButtonStrokeColor");
            this.SetDynamicResource(ToolbarColorIconSelectionStroketrokeColorProperty, "CalvaRoColorPaletteSelectedButtonStrokeColor");
        }
        /// <summary>
        /// Called when [common theme changed].
        /// </summary>
        /// <param name="oldTheme">The old theme.</param>
        /// <param name="newTheme">The new theme.</param>
        public void OnCommonThemeChanged(string oldTheme, string newTheme)
        {
        }
        #endregion
    }
}
