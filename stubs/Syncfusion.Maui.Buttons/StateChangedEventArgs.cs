// Stands in for the vendor's StateChangedEventArgs: the new state of a check box or radio button.
namespace Syncfusion.Maui.Buttons
{
    public partial class StateChangedEventArgs : EventArgs
    {
        public StateChangedEventArgs(bool? isChecked)
        {
            IsChecked = isChecked;
        }

        public bool? IsChecked { get; }
    }
}
