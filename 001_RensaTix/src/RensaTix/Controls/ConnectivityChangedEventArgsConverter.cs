/*
 * One-way converter that returns the ConnectivityChangedEventArgs it is given as an object,
 * unchanged, with null for null input and as the default.
 */
using CommunityToolkit.Maui.Converters;
using Microsoft.Maui.Networking;
using System.Globalization;

namespace RensaTix.Controls;
public class ConnectivityChangedEventArgsConverter : BaseConverterOneWay<ConnectivityChangedEventArgs, object>
{
    public override object DefaultConvertReturnValue { get; set; } = null;

    public override object ConvertFrom(ConnectivityChangedEventArgs value, CultureInfo culture = null)
        => value is null ? null : value;
}
