// Stands in for the vendor's input event arguments: selection, value and color changes of the input controls.
namespace Syncfusion.Maui.Inputs
{
    /// <summary>Items added to and removed from a drop-down selection.</summary>
    public partial class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(IList<object> addedItems, IList<object> removedItems)
        {
            AddedItems = addedItems ?? new List<object>();
            RemovedItems = removedItems ?? new List<object>();
        }

        public IList<object> AddedItems { get; }

        public IList<object> RemovedItems { get; }
    }

    /// <summary>Old and new value of a value control.</summary>
    public partial class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(double? oldValue, double? newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public double? OldValue { get; }

        public double? NewValue { get; }
    }

    /// <summary>Old and new value of a numeric entry.</summary>
    public partial class NumericEntryValueChangedEventArgs : ValueChangedEventArgs
    {
        public NumericEntryValueChangedEventArgs(double? oldValue, double? newValue)
            : base(oldValue, newValue)
        {
        }
    }

    /// <summary>The color picked in a color picker.</summary>
    public partial class ColorSelectedEventArgs : EventArgs
    {
        public ColorSelectedEventArgs(Color selectedColor)
        {
            SelectedColor = selectedColor;
        }

        public Color SelectedColor { get; }
    }

    /// <summary>Old and new color of a color picker.</summary>
    public partial class ColorChangedEventArgs : EventArgs
    {
        public ColorChangedEventArgs(Color oldColor, Color newColor)
        {
            OldColor = oldColor;
            NewColor = newColor;
        }

        public Color OldColor { get; }

        public Color NewColor { get; }
    }
}
