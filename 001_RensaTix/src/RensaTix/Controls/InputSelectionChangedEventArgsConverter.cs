using CommunityToolkit.Maui.Converters;
using SelectionChangedEventArgs = Syncfusion.Maui.Inputs.SelectionChangedEventArgs;
using System.Globalization;

namespace RensaTix.Controls;
/// <summary>
/// Passes the combo box selection event args through unchanged as a command parameter; null maps
/// to null.
/// </summary>
public class InputSelectionChangedEventArgsConverter : BaseConverterOneWay<SelectionChangedEventArgs, object>
{
    public override object DefaultConvertReturnValue { get; set; } = null;

    public override object ConvertFrom(SelectionChangedEventArgs value, CultureInfo culture = null)
        => value is null ? null : value;
}
