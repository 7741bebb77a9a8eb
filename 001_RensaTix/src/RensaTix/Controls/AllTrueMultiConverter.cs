/*
 * Combines several bound values into one bool for a multi-binding: true only when every value is a
 * bool set to true, and false for null input, a target that cannot take a bool, or any false or
 * non-bool entry.
 */
using System.Globalization;

namespace RensaTix.Controls;
public class AllTrueMultiConverter : IMultiValueConverter
{
    public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
    {
        if (values is null || !targetType.IsAssignableFrom(typeof(bool)))
            return false;

        // 모든 값이 bool이고 true인 경우만 true
        foreach (var value in values)
        {
            if (value is bool b)
            {
                if (!b) return false;
            }
            else
            {
                return false; // bool이 아닌 값이 있으면 false
            }
        }

        // An empty array reaches here and returns true, since the loop finds nothing to reject.
        return true;
    }

    public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
    {
        if (value is not bool b || !targetTypes.All(t => t.IsAssignableFrom(typeof(bool))))
            return null;

        // true를 분해해서 모든 타입에 true를 넘김 (단순하게)
        if (b)
        {
            return targetTypes.Select(t => (object)true).ToArray();
        }

        // A false value is not split back and yields null.
        return null;
    }
}
