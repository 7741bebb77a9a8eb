namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Invalid-drop icon label whose text color follows a theme resource.
    /// </summary>
    internal sealed class SfIconLabel : Label
    {
        #region Bindable Property

        /// <summary>
        /// Identifies the IconColor bindable property.
        /// </summary>
        internal static readonly BindableProperty IconColorProperty =
            BindableProperty.Create(
                nameof(IconColor),
                typeof(Color),
                typeof(SfIconLabel),
                defaultValue: Color.FromArgb("#B3261E"),
                propertyChanged: OnIconColorChanged);

        #endregion

        #region Properties        

        /// <summary>
        /// Gets the color of the Icon.
        /// </summary>
        internal Color IconColor
        {
            get
            {
                return (Color)GetValue(IconColorProperty);
            }
        }

        #endregion

        #region Constructor

        public SfIconLabel()
        {
            // An explicit empty style stops any implicit Label style from overriding the themed
            // color.
            this.Style = new Style(typeof(SfIconLabel));
            this.SetDynamicResource(IconColorProperty, "SfTreeViewDragViewInvalidDropIconColor");
            // Copies the color now because the callback runs only on change. Without the resource,
            // the default color applies.
            this.TextColor = this.IconColor;
        }

        #endregion

        #region Methods        

        /// <summary>
        /// Invoked whenever the iconcolor get changed.
        /// </summary>
        /// <param name="bindable">Returns the bindable object.</param>
        /// <param name="oldValue">Returns the oldvalue of the iconcolor.</param>
        /// <param name="newValue">Returns the newvalue of the iconcolor.</param>
        /// <returns>It returns void.</returns>
        private static void OnIconColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The type check skips the update if the bindable is not an SfIconLabel.
            if (bindable is SfIconLabel labelView)
            {
                labelView.TextColor = labelView.IconColor;
            }
        }
        #endregion
    }
}
