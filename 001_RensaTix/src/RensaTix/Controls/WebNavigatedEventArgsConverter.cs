/*
 * A one-way converter typed for WebNavigatedEventArgs that returns the event args unchanged, so
 * they pass through a binding as an object.
 */
using Microsoft.Maui.Controls;
using CommunityToolkit.Maui.Converters;
using System.Globalization;

namespace RensaTix.Controls;

public class WebNavigatedEventArgsConverter : BaseConverterOneWay<WebNavigatedEventArgs, object>
{
    public override object DefaultConvertReturnValue { get; set; }

    public override object ConvertFrom(
        WebNavigatedEventArgs? value,
        CultureInfo? culture = null)
    {
        return value; // pass-through
    }
}
