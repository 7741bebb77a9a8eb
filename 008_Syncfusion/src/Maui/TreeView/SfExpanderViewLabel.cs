/*
 * Label for a tree view node's expander icon whose font size and text color follow the theme. Each
 * of its two bindable properties is tied by SetDynamicResource to a theme resource key. Their
 * change callbacks copy the new value into the label's own FontSize and TextColor, so a theme
 * switch restyles the label.
 */
namespace Syncfusion.Maui.TreeView
{
    internal sealed class SfExpanderViewLabel : Label
    {
        #region Bindable Property

        /// <summary>
        /// Defaults to 18 when the theme resource is not available; the change callback keeps
        /// FontSize in step with this property.
        /// </summary>
        internal static readonly BindableProperty ExpanderIconFontSizeProperty =
                                                            BindableProperty.Create(
                                                            nameof(ExpanderIconFontSize),
                                                            typeof(double),
                                                            typeof(SfExpanderViewLabel),
                                                            defaultValue: 18d,
                                                            propertyChanged: OnExpanderItemDefaultFontSizeChanged);

        /// <summary>
        /// The change callback keeps TextColor in step with this property; the declared default
        /// applies when no theme resource is found.
        /// </summary>
        internal static readonly BindableProperty ExpanderColorProperty =
                                                            BindableProperty.Create(
                                                            nameof(ExpanderColor),
                                                            typeof(Color),
                                                            typeof(SfExpanderViewLabel),
                                                            defaultValue: Color.FromArgb("#49454F"),
                                                            propertyChanged: OnExpanderColorChanged);

        #endregion

        #region Properties

        internal double ExpanderIconFontSize
        {
            get
            {
                return (double)GetValue(ExpanderIconFontSizeProperty);
            }
        }

        internal Color ExpanderColor
        {
            get
            {
                return (Color)GetValue(ExpanderColorProperty);
            }
        }
        #endregion

        #region Constructor

        public SfExpanderViewLabel()
        {
            Style = new Style(typeof(SfExpanderViewLabel));
            // Once a resource key is found, its value is set on the property, and a change from
            // the default runs the callbacks below.
            this.SetDynamicResource(ExpanderIconFontSizeProperty, "SfTreeViewNormalExpanderIconFontSize");    
            this.SetDynamicResource(ExpanderColorProperty, "SfTreeViewNormalExpanderColor");
            // The values are copied once here as well, because when a resource is missing the
            // properties keep their defaults, no callback fires, and the label would keep Label's
            // own font size and color.
            this.FontSize = this.ExpanderIconFontSize;
            this.TextColor = this.ExpanderColor;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Reads the property back rather than using newValue; both hold the same value when the
        /// callback runs.
        /// </summary>
        private static void OnExpanderItemDefaultFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SfExpanderViewLabel).FontSize = (bindable as SfExpanderViewLabel).ExpanderIconFontSize;
        }

        /// <summary>
        /// Applies the same copy for color, so a theme change to the expander color reaches the
        /// visible text.
        /// </summary>
        private static void OnExpanderColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            (bindable as SfExpanderViewLabel).TextColor = (bindable as SfExpanderViewLabel).ExpanderColor;
        }


        #endregion
    }
}
