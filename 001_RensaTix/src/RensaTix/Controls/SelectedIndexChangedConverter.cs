/*
 * One-way converter that hands a rotator's SelectedIndexChangedEventArgs back unchanged, typed as
 * object, so the same instance flows onward.
 */
using CommunityToolkit.Maui.Converters;
using Syncfusion.Maui.Core.Rotator;
using System.Globalization;

namespace RensaTix.Controls
{
    public class SelectedIndexChangedConverter : BaseConverterOneWay<SelectedIndexChangedEventArgs?, object?>
    {
        /// <summary>
        /// Null here matches what ConvertFrom itself returns for a null input.
        /// </summary>
        public override object? DefaultConvertReturnValue { get; set; } = null;
        public override object? ConvertFrom(SelectedIndexChangedEventArgs? value, CultureInfo? culture = null)
            => value;
    }
}
