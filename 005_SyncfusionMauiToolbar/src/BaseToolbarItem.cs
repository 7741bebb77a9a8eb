namespace Syncfusion.Maui.Toolbar
{
    using Microsoft.Maui.Controls;

    /// <summary>
    /// Represents the class that defines the bar button item of the Toolbar.
    /// </summary>
    public abstract class BaseToolbarItem : Element
    {
        /// <summary>
        /// Identifies the <see cref="Alignment"/> bindable property.
        /// </summary>
        public static readonly BindableProperty AlignmentProperty =
            BindableProperty.Create(nameof(Alignment), typeof(ToolbarItemAlignment), typeof(SfToolbarItem), ToolbarItemAlignment.Center);
       
        /// <summary>
        /// Gets or sets a value that represents the alignment of the toolbar item.
        /// </summary>
        /// <value>
        /// The <see cref="ToolbarItemAlignment"/>. The default value is <see cref="ToolbarItemAlignment.Center"/>.
        /// </value>
        public ToolbarItemAlignment Alignment
        {
            // Reads the stored value, which is Center until a value is set.
            get { return (ToolbarItemAlignment)GetValue(AlignmentProperty); }
            // Setting the value goes through the bindable property, so bindings and styles can
            // also supply it.
            set { SetValue(AlignmentProperty, value); }
        }

        /// <summary>
        /// Gets or sets the default item view.
        /// </summary>
         internal View? DefaultView { get; set; }

          /// <summary>
        /// Gets or sets the more item view.
        /// </summary>
          internal View? MoreItemView { get; set; }

       
    }
}
