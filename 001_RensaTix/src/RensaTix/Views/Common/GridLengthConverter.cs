/*
 * Converts a double into an absolute GridLength for bindings, and a GridLength back into its
 * number.
 */
using System;
using System.Globalization;

namespace RensaTix.Views.Common
{
    public class GridLengthConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast needs a boxed double, so null or an int throws.
            double val = (double)value;
            return new GridLength(val);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unit is dropped, so a star length of 2* comes back as plain 2.
            return ((GridLength)value).Value;
        }
    }
}
