/*
 * One-way converter that returns Shell's ShellNavigatedEventArgs unchanged as an object; a null
 * input yields null.
 */
using CommunityToolkit.Maui.Converters;
using System.Globalization;

namespace RensaTix.Controls
{
    public class ShellNavigatedEventArgsConverter : BaseConverterOneWay<ShellNavigatedEventArgs?, object?>
    {
        /// <summary>
        /// The base converter uses this when it does not produce a converted value.
        /// </summary>
        public override object? DefaultConvertReturnValue { get; set; } = null;
        public override object? ConvertFrom(ShellNavigatedEventArgs? value, CultureInfo? culture = null)
            => value;
    }
}
