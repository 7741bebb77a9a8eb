using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.Core.Themes;
namespace Syncfusion.Maui.TreeView
{
    /// <summary>
    /// Represents a checkbox control that can be displayed in a TreeView.
    /// This checkbox is a custom implementation of the <see cref="SfCheckBox"/> control,
    /// specifically designed for use within a TreeView item.
    /// </summary>
    internal sealed class TreeViewCheckbox : SfCheckBox
    {
        #region Fields

        /// <summary>
        /// Identifies the <see cref="CheckboxCheckedColor"/> dependency property.
        /// </summary>
        internal static readonly BindableProperty CheckboxCheckedColorProperty =
            BindableProperty.Create(nameof(CheckboxCheckedColor), typeof(Color), typeof(TreeViewCheckbox), Color.FromArgb("#6750A4"), propertyChanged: OnCheckboxCheckedColorChanged);

        /// <summary>
        /// Identifies the <see cref="CheckboxUncheckedColor"/> dependency property.
        /// </summary>
        internal static readonly BindableProperty CheckboxUncheckedColorProperty =
            BindableProperty.Create(nameof(CheckboxUncheckedColor), typeof(Color), typeof(TreeViewCheckbox), Color.FromArgb("#49454F"), propertyChanged: OnCheckboxUncheckedColorChanged);

        /// <summary>
        /// Identifies the <see cref="CheckboxTickColor"/> dependency property.
        /// </summary>
        internal static readonly BindableProperty CheckboxTickColorProperty =
            BindableProperty.Create(nameof(CheckboxTickColor), typeof(Color), typeof(TreeViewCheckbox), Colors.AliceBlue, propertyChanged: OnCheckboxTickColorChanged);

        #endregion

        #region Constructor

        public TreeViewCheckbox()
        {
            // Type-keyed style so implicit SfCheckBox styles in the app do not override the tree's
            // checkbox look.
            this.Style = new Style(typeof(TreeViewCheckbox));
            // The theme-backed properties hold the colors, and the callbacks copy them onto the
            // base checkbox's CheckedColor, UncheckedColor and TickColor.
            this.SetDynamicResource(CheckboxCheckedColorProperty, nameof(SfTreeViewThemeResource.SfTreeViewCheckBoxCheckedColor));
            this.SetDynamicResource(CheckboxUncheckedColorProperty, nameof(SfTreeViewThemeResource.SfTreeViewCheckBoxUncheckedColor));
            this.SetDynamicResource(CheckboxTickColorProperty, nameof(SfTreeViewThemeResource.SfTreeViewCheckBoxTickColor));
            // Applied directly as well, since a resource equal to the default raises no change
            // callback.
            this.CheckedColor = CheckboxCheckedColor;
            this.UncheckedColor = CheckboxUncheckedColor;
            this.TickColor = CheckboxTickColor;
        }

        #region Internal Properties

        /// <summary>
        /// Specifies the color applied to the checkbox when it is in the checked state.
        /// You can customize this color to match your theme or design needs.
        /// </summary>
        internal Color CheckboxCheckedColor
        {
            get { return (Color)GetValue(CheckboxCheckedColorProperty); }
        }
        /// <summary>
        /// Specifies the color applied to the checkbox when it is in the unchecked state.
        /// You can customize this color to match your theme or design needs.
        /// </summary>
        internal Color CheckboxUncheckedColor
        {
            get { return (Color)GetValue(CheckboxUncheckedColorProperty); }
        }
        /// <summary>
        /// Specifies the color of the checkmark (tick mark) when the checkbox is in the checked state.
        /// The tick color provides a visual indication of a checked status.
        /// </summary>
        internal Color CheckboxTickColor
        {
            get { return (Color)GetValue(CheckboxTickColorProperty); }
        }
        #endregion

        #region Private Static Methods

        /// <summary>
        /// Each callback mirrors one theme property onto the matching SfCheckBox property, so theme
        /// switches reach the rendered checkbox.
        /// </summary>
        private static void OnCheckboxCheckedColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bindable as TreeViewCheckbox) is TreeViewCheckbox checkBox)
            {
                checkBox.CheckedColor = checkBox.CheckboxCheckedColor;
            }
        }

        private static void OnCheckboxUncheckedColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bindable as TreeViewCheckbox) is TreeViewCheckbox checkBox)
            {
                checkBox.UncheckedColor = checkBox.CheckboxUncheckedColor;
            }
        }

        private static void OnCheckboxTickColorChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bindable as TreeViewCheckbox) is TreeViewCheckbox checkBox)
            {
                checkBox.TickColor = checkBox.CheckboxTickColor;
            }
        }
        #endregion
        #endregion
    }
}
