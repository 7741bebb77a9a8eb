/*
 * Combines bound values into one bool that is true as soon as any value is a bool set to true;
 * null input, a target that cannot take a bool, an empty array or no true entry gives false.
 */
using System.Globalization;

namespace RensaTix.Controls;
public class AnyTrueMultiConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is null || !targetType.IsAssignableFrom(typeof(bool)))
            return false;

        // A non-bool value is skipped; a later true value still makes the result true.
        foreach (var value in values)
        {
            if (value is bool b && b)
                return true;
        }

        return false;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        if (value is not bool b || !targetTypes.All(t => t.IsAssignableFrom(typeof(bool))))
            return null;

        if (b)
        {
            return targetTypes.Select(t => (object)true).ToArray();
        }

        // Only true is pushed back, as true to every source; false yields null.
        return null;
    }
}
