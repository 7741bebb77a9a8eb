namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Border behind the dragged-item count whose background brush follows a theme resource.
    /// </summary>
    internal sealed class SfNumericBorder : Border
    {
        #region Bindable Property

        /// <summary>
        /// Identifies the NumericBorderBackground bindable property.
        /// </summary>
        internal static readonly BindableProperty NumericBorderBackgroundProperty =
            BindableProperty.Create(
                nameof(NumericBorderBackground),
                typeof(Brush),
                typeof(SfNumericBorder),
                defaultValue: new SolidColorBrush(Color.FromArgb("#6750A4")),
                propertyChanged: OnNumericBackgroundChanged);

        #endregion

        #region Properties        

        /// <summary>
        /// Gets the background of the dragging items count indicator.
        /// </summary>
        internal Brush NumericBorderBackground
        {
            get
            {
                return (Brush)GetValue(NumericBorderBackgroundProperty);
            }
        }
        #endregion

        #region Constructor

        public SfNumericBorder()
        {
            // An explicit empty style stops any implicit Border style from overriding the themed
            // background.
            this.Style = new Style(typeof(SfNumericBorder));
            this.SetDynamicResource(NumericBorderBackgroundProperty, "SfTreeViewDragViewItemsCountIndicatorColor");
            // Copies the brush now because the callback runs only on change. Without the resource,
            // the default brush applies.
            this.Background = this.NumericBorderBackground;
        }

        #endregion

        #region Methods        

        /// <summary>
        /// Invoked whenever the numericborderbackground get changed.
        /// </summary>
        /// <param name="bindable">Returns the bindable object.</param>
        /// <param name="oldValue">Returns the oldvalue of the numericborderbackground.</param>
        /// <param name="newValue">Returns the newvalue of the numericborderbackground.</param>
        /// <returns>It returns void.</returns>
        private static void OnNumericBackgroundChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The type check skips the update if the bindable is not an SfNumericBorder.
            if (bindable is SfNumericBorder numericBorder)
            {
                numericBorder.Background = numericBorder.NumericBorderBackground;
            }
        }
        #endregion
    }
}
