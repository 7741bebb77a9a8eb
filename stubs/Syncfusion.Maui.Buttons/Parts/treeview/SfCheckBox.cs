// Stands for the vendor's check box (three states, themed colours) as far as the tree view calls it; built on MAUI's CheckBox.
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Buttons
{
    public partial class SfCheckBox : ContentView
    {
        public static readonly BindableProperty IsCheckedProperty =
            BindableProperty.Create(nameof(IsChecked), typeof(bool?), typeof(SfCheckBox), false, BindingMode.TwoWay, propertyChanged: OnIsCheckedChanged);

        public static readonly BindableProperty IsThreeStateProperty =
            BindableProperty.Create(nameof(IsThreeState), typeof(bool), typeof(SfCheckBox), false);

        public static readonly BindableProperty CheckedColorProperty =
            BindableProperty.Create(nameof(CheckedColor), typeof(Color), typeof(SfCheckBox), null, propertyChanged: (b, o, n) => ((SfCheckBox)b).UpdateColor());

        public static readonly BindableProperty UncheckedColorProperty =
            BindableProperty.Create(nameof(UncheckedColor), typeof(Color), typeof(SfCheckBox), null, propertyChanged: (b, o, n) => ((SfCheckBox)b).UpdateColor());

        public static readonly BindableProperty TickColorProperty =
            BindableProperty.Create(nameof(TickColor), typeof(Color), typeof(SfCheckBox), null);

        private readonly CheckBox box = new CheckBox();
        private bool updating;

        public SfCheckBox()
        {
            this.box.CheckedChanged += (s, e) =>
            {
                if (!this.updating)
                    this.IsChecked = e.Value;
            };
            this.Content = this.box;
        }

        public event System.EventHandler<StateChangedEventArgs> StateChanged;

        public bool? IsChecked
        {
            get { return (bool?)GetValue(IsCheckedProperty); }
            set { SetValue(IsCheckedProperty, value); }
        }

        public bool IsThreeState
        {
            get { return (bool)GetValue(IsThreeStateProperty); }
            set { SetValue(IsThreeStateProperty, value); }
        }

        public Color CheckedColor
        {
            get { return (Color)GetValue(CheckedColorProperty); }
            set { SetValue(CheckedColorProperty, value); }
        }

        public Color UncheckedColor
        {
            get { return (Color)GetValue(UncheckedColorProperty); }
            set { SetValue(UncheckedColorProperty, value); }
        }

        public Color TickColor
        {
            get { return (Color)GetValue(TickColorProperty); }
            set { SetValue(TickColorProperty, value); }
        }

        private static void OnIsCheckedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var checkBox = (SfCheckBox)bindable;
            checkBox.updating = true;
            checkBox.box.IsChecked = ((bool?)newValue) == true;
            checkBox.updating = false;
            checkBox.UpdateColor();
            checkBox.StateChanged?.Invoke(checkBox, new StateChangedEventArgs((bool?)newValue));
        }

        private void UpdateColor()
        {
            this.box.Color = this.IsChecked == false ? this.UncheckedColor : this.CheckedColor;
        }
    }

    public partial class StateChangedEventArgs : System.EventArgs
    {
        public StateChangedEventArgs(bool? isChecked)
        {
            this.IsChecked = isChecked;
        }

        public bool? IsChecked { get; }
    }
}
