/*
 * One-way converter that returns the received button CheckedChangedEventArgs itself as an object,
 * giving null for null input and as its default.
 */
using CommunityToolkit.Maui.Converters;
using Syncfusion.Maui.Buttons;
using System.Globalization;

namespace RensaTix.Controls;
public class CheckedChangedEventArgsConverter : BaseConverterOneWay<CheckedChangedEventArgs, object>
{
    public override object DefaultConvertReturnValue { get; set; } = null;

    public override object ConvertFrom(CheckedChangedEventArgs value, CultureInfo culture = null)
        => value is null ? null : value;
}
