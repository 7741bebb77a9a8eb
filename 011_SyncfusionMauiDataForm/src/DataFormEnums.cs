namespace Syncfusion.Maui.DataForm
{
    /// <summary>The editors a data form item can be shown with.</summary>
    public enum DataFormEditorType
    {
        Text,
        MultilineText,
        Password,
        Numeric,
        MaskedText,
        Date,
        Time,
        CheckBox,
        Switch,
        Picker,
        ComboBox,
        AutoComplete,
        RadioGroup,
        Segment,
        Custom,
    }

    /// <summary>Where an item's label stands: left of the editor or above it.</summary>
    public enum DataFormLabelPosition
    {
        Left,
        Top,
    }

    /// <summary>How an item is laid out: label and editor side by side, or a text input layout with a floating hint.</summary>
    public enum DataFormLayoutType
    {
        Default,
        TextInputLayout,
    }

    public enum TextInputLayoutContainerType
    {
        None,
        Filled,
        Outlined,
    }

    public enum TextInputLayoutViewPosition
    {
        Inside,
        Outside,
    }

    public enum DataFormItemLengthUnitType
    {
        Absolute,
        Star,
    }
}
