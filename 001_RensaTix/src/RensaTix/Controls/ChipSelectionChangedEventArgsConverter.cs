/*
 * One-way converter that hands back the chip SelectionChangedEventArgs it receives, unchanged and
 * typed as object; the alias pins the name to the chip version of that type.
 */
using CommunityToolkit.Maui.Converters;
using Syncfusion.Maui.Core.Chips;
using SelectionChangedEventArgs = Syncfusion.Maui.Core.Chips.SelectionChangedEventArgs;
using System.Globalization;

namespace RensaTix.Controls;
public class ChipSelectionChangedEventArgsConverter : BaseConverterOneWay<SelectionChangedEventArgs, object>
{
    public override object DefaultConvertReturnValue { get; set; } = null;

    public override object ConvertFrom(SelectionChangedEventArgs value, CultureInfo culture = null)
        => value is null ? null : value;
}
