/*
 * One-way converter that returns the bottom sheet's StateChangedEventArgs unchanged, typed as
 * object, with no mapping of its contents.
 */
using CommunityToolkit.Maui.Converters;
using Syncfusion.Maui.Toolkit.BottomSheet;
using System.Globalization;

namespace RensaTix.Controls
{
    public class StateChangedEventArgsConverter : BaseConverterOneWay<StateChangedEventArgs?, object?>
    {
        /// <summary>
        /// Null is the fallback result, the same as converting a null input.
        /// </summary>
        public override object? DefaultConvertReturnValue { get; set; } = null;
        public override object? ConvertFrom(StateChangedEventArgs? value, CultureInfo? culture = null)
            => value;
    }
}
