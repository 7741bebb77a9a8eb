namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Label for the dragged-item count whose text color follows a theme resource.
    /// </summary>
    internal sealed class SfItemCountLabel : Label
    {
        #region Bindable Property

        /// <summary>
        /// Identifies the DragItemCountTextColor bindable property.
        /// </summary>
        internal static readonly BindableProperty DragItemCountTextColorProperty =
            BindableProperty.Create(
                nameof(DragItemCountTextColor),
                typeof(Color),
                typeof(SfItemCountLabel),
                defaultValue: Color.FromArgb("#FFFFFBFE"),
                propertyChanged: OnDragItemCountTextColorChanged);
        #endregion

        #region Properties        

        /// <summary>
        /// Gets the text color of the dragging items count.
        /// </summary>
        internal Color DragItemCountTextColor
        {
            get
            {
                return (Color)GetValue(DragItemCountTextColorProperty);
            }
        }
        #endregion

        #region Constructor

        public SfItemCountLabel()
        {
            // An explicit empty style stops any implicit Label style from overriding the themed
            // color.
            this.Style = new Style(typeof(SfItemCountLabel));
            this.SetDynamicResource(DragItemCountTextColorProperty, "SfTreeViewDragViewItemsCountIndicatorTextColor");
            // Copies the color now because the callback runs only on change. Without the resource,
            // the default color applies.
            this.TextColor = this.DragItemCountTextColor;
        }

        #endregion

        #region Methods        

        /// <summary>
        /// Invoked whenever the dragitemcounttextcolor get changed.
        /// </summary>
        /// <param name="bindable">Returns the bindable object.</param>
        /// <param name="oldValue">Returns the oldvalue of the dragitemcounttextcolor.</param>
        /// <param name="newValue">Returns the newvalue of the dragitemcounttextcolor.</param>
        /// <returns>It returns void.</returns>
        private static void OnDragItemCountTextColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The type check skips the update if the bindable is not an SfItemCountLabel.
            if (bindable is SfItemCountLabel labelView)
            {
                labelView.TextColor = labelView.DragItemCountTextColor;
            }
        }
        #endregion
    }
}
