// Stands in for the vendor's SfComboBox: a drop-down list with an optional editable text field that keeps its selection.
using Syncfusion.Maui.Inputs.DropDownControls;

namespace Syncfusion.Maui.Inputs
{
    public partial class SfComboBox : DropDownListBase
    {
        public static readonly BindableProperty IsDropdownIconVisibleProperty = BindableProperty.Create(nameof(IsDropdownIconVisible), typeof(bool), typeof(SfComboBox), true, propertyChanged: (b, o, n) => ((SfComboBox)b).UpdateButtons());
        public static readonly BindableProperty IsScrollBarVisibleProperty = BindableProperty.Create(nameof(IsScrollBarVisible), typeof(bool), typeof(SfComboBox), true, propertyChanged: (b, o, n) => ((SfComboBox)b).list.VerticalScrollBarVisibility = (bool)n ? ScrollBarVisibility.Default : ScrollBarVisibility.Never);
        public static readonly BindableProperty CustomViewProperty = BindableProperty.Create(nameof(CustomView), typeof(View), typeof(SfComboBox), null, propertyChanged: (b, o, n) => ((SfComboBox)b).OnCustomViewChanged((View)o, (View)n));
        /// <summary>
        /// The stub stores the selected-item background, hover color, glass effect and
        /// SelectedDropDownItemTextStyle but never applies them to the list, so drop-down items
        /// always keep the default label look; the vendor control styles its selected and hovered
        /// items with them.
        /// </summary>
        public static readonly BindableProperty SelectedDropDownItemBackgroundProperty = BindableProperty.Create(nameof(SelectedDropDownItemBackground), typeof(Color), typeof(SfComboBox), null);
        public static readonly BindableProperty MouseHoverColorProperty = BindableProperty.Create(nameof(MouseHoverColor), typeof(Color), typeof(SfComboBox), null);
        public static readonly BindableProperty EnableLiquidGlassEffectProperty = BindableProperty.Create(nameof(EnableLiquidGlassEffect), typeof(bool), typeof(SfComboBox), false);

        public SfComboBox()
        {
            SelectedDropDownItemTextStyle = new DropDownTextStyle();
        }

        public bool IsDropdownIconVisible { get => (bool)GetValue(IsDropdownIconVisibleProperty); set => SetValue(IsDropdownIconVisibleProperty, value); }
        public bool IsScrollBarVisible { get => (bool)GetValue(IsScrollBarVisibleProperty); set => SetValue(IsScrollBarVisibleProperty, value); }

        /// <summary>A view shown in the field in place of the selected text.</summary>
        public View CustomView { get => (View)GetValue(CustomViewProperty); set => SetValue(CustomViewProperty, value); }
        public Color SelectedDropDownItemBackground { get => (Color)GetValue(SelectedDropDownItemBackgroundProperty); set => SetValue(SelectedDropDownItemBackgroundProperty, value); }
        public Color MouseHoverColor { get => (Color)GetValue(MouseHoverColorProperty); set => SetValue(MouseHoverColorProperty, value); }
        public bool EnableLiquidGlassEffect { get => (bool)GetValue(EnableLiquidGlassEffectProperty); set => SetValue(EnableLiquidGlassEffectProperty, value); }

        /// <summary>Text look of the selected item in the drop-down.</summary>
        public DropDownTextStyle SelectedDropDownItemTextStyle { get; set; }

        internal override void UpdateButtons()
        {
            base.UpdateButtons();
            dropDownButton.IsVisible = IsDropdownButtonVisible && IsDropdownIconVisible;
        }

        void OnCustomViewChanged(View oldView, View newView)
        {
            if (oldView != null)
            {
                fieldGrid.Remove(oldView);
            }

            entry.IsVisible = newView == null;
            if (newView != null)
            {
                fieldGrid.Add(newView, 0, 0);
            }
        }
    }

    // Stands in for the vendor's drop-down text style: the font of drop-down items.
    public partial class DropDownTextStyle : BindableObject
    {
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(DropDownTextStyle), 14d);
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DropDownTextStyle), Colors.Black);
        public static readonly BindableProperty FontFamilyProperty = BindableProperty.Create(nameof(FontFamily), typeof(string), typeof(DropDownTextStyle), null);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(DropDownTextStyle), FontAttributes.None);

        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string FontFamily { get => (string)GetValue(FontFamilyProperty); set => SetValue(FontFamilyProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
    }
}
