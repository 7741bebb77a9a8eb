/*
 * Label for a tree view item's text whose font size and text color track theme resources. The
 * constructor binds two bindable properties to resource keys with SetDynamicResource and then
 * copies their values into FontSize and TextColor. After that, each property's change callback
 * repeats the copy, so the text follows later theme changes without any code in the tree view
 * setting those values.
 */
namespace Syncfusion.Maui.TreeView
{
    internal sealed class SfTreeViewItemLabel : Label
    {
        #region Bindable Property

        /// <summary>
        /// Falls back to 16 when the font-size theme resource is missing; changes go through
        /// OnTreeViewItemDefaultFontSizeChanged.
        /// </summary>
        internal static readonly BindableProperty TreeViewItemDefaultFontSizeProperty =
                                                            BindableProperty.Create(
                                                            nameof(TreeViewItemDefaultFontSize),
                                                            typeof(double),
                                                            typeof(SfTreeViewItemLabel),
                                                            defaultValue: 16d,
                                                            propertyChanged: OnTreeViewItemDefaultFontSizeChanged);

        /// <summary>
        /// Falls back to its declared default color when the text-color theme resource is missing;
        /// changes go through OnContentForegroundColorChanged.
        /// </summary>
        internal static readonly BindableProperty ContentForegroundColorProperty =
                                                            BindableProperty.Create(
                                                            nameof(ContentForegroundColor),
                                                            typeof(Color),
                                                            typeof(SfTreeViewItemLabel),
                                                            defaultValue: Color.FromArgb("#1C1B1F"),
                                                            propertyChanged: OnContentForegroundColorChanged);

        #endregion

        #region Properties

        internal double TreeViewItemDefaultFontSize
        {
            get
            {
                return (double)GetValue(TreeViewItemDefaultFontSizeProperty);
            }
        }

        internal Color ContentForegroundColor
        {
            get
            {
                return (Color)GetValue(ContentForegroundColorProperty);
            }
        }
        #endregion

        #region Constructor

        public SfTreeViewItemLabel()
        {
            Style = new Style(typeof(SfTreeViewItemLabel));
            // Resource keys are looked up in the application's resources, and a matching value
            // replaces the default.
            this.SetDynamicResource(TreeViewItemDefaultFontSizeProperty, "SfTreeViewNormalTreeViewItemFontSize");
            this.SetDynamicResource(ContentForegroundColorProperty, "SfTreeViewNormalTreeViewItemTextColor");
            // The copies here cover the case where the resources never resolve, since the change
            // callbacks only run when a value actually changes.
            this.FontSize = this.TreeViewItemDefaultFontSize;
            this.TextColor = this.ContentForegroundColor;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Copies the property's current value into FontSize; inside the callback this already
        /// equals newValue.
        /// </summary>
        private static void OnTreeViewItemDefaultFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SfTreeViewItemLabel).FontSize = (bindable as SfTreeViewItemLabel).TreeViewItemDefaultFontSize;
        }

        /// <summary>
        /// Mirrors the font-size callback for color, writing the themed foreground into TextColor.
        /// </summary>
        private static void OnContentForegroundColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SfTreeViewItemLabel).TextColor = (bindable as SfTreeViewItemLabel).ContentForegroundColor;
        }

        #endregion
    }
}
