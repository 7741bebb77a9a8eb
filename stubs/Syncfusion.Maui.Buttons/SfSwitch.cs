// Stands in for the vendor's SfSwitch: an on/off switch that keeps and reports its state.
namespace Syncfusion.Maui.Buttons
{
    public partial class SfSwitch : ContentView
    {
        public static readonly BindableProperty IsOnProperty = BindableProperty.Create(nameof(IsOn), typeof(bool?), typeof(SfSwitch), false, BindingMode.TwoWay, propertyChanged: OnIsOnChanged);

        readonly Switch toggle = new Switch { VerticalOptions = LayoutOptions.Center };

        public SfSwitch()
        {
            toggle.Toggled += (s, e) => IsOn = e.Value;
            Content = toggle;
        }

        public event EventHandler<SwitchStateChangedEventArgs> StateChanged;

        public bool? IsOn { get => (bool?)GetValue(IsOnProperty); set => SetValue(IsOnProperty, value); }

        static void OnIsOnChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (SfSwitch)bindable;
            control.toggle.IsToggled = newValue as bool? == true;
            control.StateChanged?.Invoke(control, new SwitchStateChangedEventArgs((bool?)oldValue, (bool?)newValue));
        }
    }

    // Stands in for the vendor's SwitchStateChangedEventArgs: the old and new state of a switch.
    public partial class SwitchStateChangedEventArgs : EventArgs
    {
        public SwitchStateChangedEventArgs(bool? oldValue, bool? newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public bool? OldValue { get; }

        public bool? NewValue { get; }
    }
}
