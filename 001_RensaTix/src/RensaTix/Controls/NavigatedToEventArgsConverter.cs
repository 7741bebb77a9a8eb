using CommunityToolkit.Maui.Converters;
using System.Globalization;

namespace RensaTix.Controls
{
    /// <summary>
    /// Hands the page's navigated-to event args unchanged to the bound command; null input gives
    /// null.
    /// </summary>
    public class NavigatedToEventArgsConverter : BaseConverterOneWay<NavigatedToEventArgs?, object?>
    {
        public override object? DefaultConvertReturnValue { get; set; } = null;
        public override object? ConvertFrom(NavigatedToEventArgs? value, CultureInfo? culture = null)
            => value;
    }

    /// <summary>
    /// Hands the page's navigated-from event args unchanged to the bound command; null input gives
    /// null.
    /// </summary>
    public class NavigatedFromEventArgsConverter : BaseConverterOneWay<NavigatedFromEventArgs?, object?>
    {
        public override object? DefaultConvertReturnValue { get; set; } = null;
        public override object? ConvertFrom(NavigatedFromEventArgs? value, CultureInfo? culture = null)
            => value;
    }
}
