// Stands for the vendor check box's tick colour and three-state switch, which the tree view's check box sets.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Buttons
{
    public partial class SfCheckBox
    {
        public static readonly BindableProperty IsThreeStateProperty =
            BindableProperty.Create(nameof(IsThreeState), typeof(bool), typeof(SfCheckBox), false);

        public static readonly BindableProperty TickColorProperty =
            BindableProperty.Create(nameof(TickColor), typeof(Color), typeof(SfCheckBox), null);

        /// <summary>Gets or sets a value indicating whether the box also shows the indeterminate (null) state.</summary>
        public bool IsThreeState
        {
            get { return (bool)GetValue(IsThreeStateProperty); }
            set { SetValue(IsThreeStateProperty, value); }
        }

        /// <summary>Gets or sets the colour of the tick.</summary>
        public Color TickColor
        {
            get { return (Color)GetValue(TickColorProperty); }
            set { SetValue(TickColorProperty, value); }
        }
    }
}
