using Syncfusion.Maui.Core.Themes;

namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Label shown when the tree has no nodes; text color, size, attributes and the item background
    /// all come from theme resources.
    /// </summary>
    internal sealed class EmptyViewLabel : Label
    {
        #region Fields

        /// <summary>
        /// Identifies the <see cref="EmptyViewTextColor"/> dependency property.
        /// </summary>
        internal static readonly BindableProperty EmptyViewTextColorProperty =
            BindableProperty.Create(nameof(EmptyViewTextColor), typeof(Color), typeof(EmptyViewLabel), Color.FromArgb("#49454F"), propertyChanged: OnEmptyViewTextColorChanged);

        /// <summary>
        /// Identifies the <see cref="EmptyViewFontSize"/> dependency property.
        /// </summary>
        internal static readonly BindableProperty EmptyViewFontSizeProperty =
            BindableProperty.Create(nameof(EmptyViewFontSize), typeof(double), typeof(EmptyViewLabel), (double)16, propertyChanged: OnEmptyViewFontSizeChanged);

        /// <summary>
        /// Identifies the <see cref="EmptyViewFontAttributes"/> dependency property.
        /// </summary>
        internal static readonly BindableProperty EmptyViewFontAttributesProperty =
            BindableProperty.Create(nameof(EmptyViewFontAttributes), typeof(FontAttributes), typeof(EmptyViewLabel), FontAttributes.None, propertyChanged: OnEmptyViewFontAttributesChanged);

        /// <summary>
        /// Identifies the <see cref="EmptyViewBackground"/> dependency property.
        /// </summary>
        internal static readonly BindableProperty EmptyViewBackgroundProperty =
            BindableProperty.Create(nameof(EmptyViewBackground), typeof(Brush), typeof(EmptyViewLabel), new SolidColorBrush(Colors.Transparent), propertyChanged: OnEmptyViewBackgroundChanged);

        #endregion

        #region Constructor

        public EmptyViewLabel(TreeViewItem treeViewItem)
        {
            this.HorizontalOptions = LayoutOptions.Center;
            this.VerticalOptions = LayoutOptions.Center;
            // Seeds the label from the defaults first, because the change callbacks only run when
            // a resource actually changes the value.
            this.TextColor = EmptyViewTextColor;
            this.FontSize = EmptyViewFontSize;
            this.FontAttributes = EmptyViewFontAttributes;

            // Once these resources resolve, the change callbacks push the new values onto
            // TextColor, FontSize, FontAttributes and the item background.
            this.SetDynamicResource(EmptyViewTextColorProperty, nameof(SfTreeViewThemeResource.SfTreeViewNormalEmptyViewItemTextColor));
            this.SetDynamicResource(EmptyViewFontSizeProperty, nameof(SfTreeViewThemeResource.SfTreeViewNormalEmptyViewItemFontSize));
            this.SetDynamicResource(EmptyViewBackgroundProperty, nameof(SfTreeViewThemeResource.SfTreeViewNormalEmptyViewItemBackground));
            this.SetDynamicResource(EmptyViewFontAttributesProperty, nameof(SfTreeViewThemeResource.SfTreeViewNormalEmptyViewFontAttributes));

            // The background goes on the owning item, not on the label, so the whole item row
            // takes the empty-view brush.
            treeViewItem.Background = EmptyViewBackground;
        }

        #region EmptyViewTextColor

        /// <summary>
        /// Gets the empty view text color.
        /// </summary>
        /// <value>The value must be <see cref="Color"/>. This is a bindable property.</value>
        internal Color EmptyViewTextColor
        {
            get
            {
                return (Color)GetValue(EmptyViewTextColorProperty);
            }
        }

        private static void OnEmptyViewTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not EmptyViewLabel emptyViewLabel)
                return;
            emptyViewLabel.TextColor = emptyViewLabel.EmptyViewTextColor;
        }

        #endregion
        #region EmptyViewFontSize

        /// <summary>
        /// Gets the empty view font size.
        /// </summary>
        /// <value>The value must be <see cref="double"/>. This is a bindable property.</value>
        internal double EmptyViewFontSize
        {
            get { return (double)GetValue(EmptyViewFontSizeProperty); }
        }

        private static void OnEmptyViewFontSizeChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not EmptyViewLabel emptyViewLabel)
                return;

            emptyViewLabel.FontSize = emptyViewLabel.EmptyViewFontSize;
        }
        #endregion

        #region EmptyViewFontAttributes

        /// <summary>
        /// Gets the font attributes for the empty view label.
        /// </summary>
        /// <value>The value must be <see cref="FontAttributes"/>. This is a bindable property.</value>
        internal FontAttributes EmptyViewFontAttributes
        {
            get { return (FontAttributes)GetValue(EmptyViewFontAttributesProperty); }
        }

        /// <summary>
        /// Only reaches the item when the label is already parented to a TreeViewItem; before that,
        /// the background set in the constructor still applies.
        /// </summary>
        private static void OnEmptyViewBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not EmptyViewLabel emptyViewLabel)
                return;
            if (emptyViewLabel.Parent is TreeViewItem treeViewItem)
                treeViewItem.Background = emptyViewLabel.EmptyViewBackground;
        }
        #endregion
        #region EmptyViewBackground

        /// <summary>
        /// Gets the empty view background.
        /// </summary>
        /// <value>The value must be <see cref="Brush"/>. This is a bindable property.</value>
        internal Brush EmptyViewBackground
        {
            get { return (Brush)GetValue(EmptyViewBackgroundProperty); }
        }
        private static void OnEmptyViewFontAttributesChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is not EmptyViewLabel emptyViewLabel)
                return;
            emptyViewLabel.FontAttributes = emptyViewLabel.EmptyViewFontAttributes;
        }
        #endregion
        #endregion
    }
}
