/*
 * One-way converter that returns Shell's ShellNavigatingEventArgs unchanged as an object; a null
 * input yields null.
 */
using CommunityToolkit.Maui.Converters;
using System.Globalization;

namespace RensaTix.Controls
{
    public class ShellNavigatingEventArgsConverter : BaseConverterOneWay<ShellNavigatingEventArgs?, object?>
    {
        public override object? DefaultConvertReturnValue { get; set; } = null;
        public override object? ConvertFrom(ShellNavigatingEventArgs? value, CultureInfo? culture = null)
            => value;
    }
}
