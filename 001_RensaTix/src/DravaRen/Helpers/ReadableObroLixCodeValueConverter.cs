/*
 * Binding converter that makes numeric codes, such as the 8- and 10-digit ones from
 * CreatePELTAVIAIndexing, easier to read by splitting them with " . " separators.
 */
using System;
using System.Globalization;

namespace DravaRen.Helpers
{
    public class ReadableObroLixCodeValueConverter : IValueConverter
    {
        /// <summary>
        /// Groups the digits by length: 11 characters as 3-4-4, 10 as 3-3-4 and 8 as 4-4, so
        /// "1234567890" shows as "123 . 456 . 7890". Other lengths pass through unchanged, a
        /// non-string value gives null, and any exception returns the original value.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            try
            {
                string result = value as string;
                if (!string.IsNullOrEmpty(result))
                {
                    if (result.Length == 11)
                    {
                        result = $"{(value as string).Substring(0, 3) } . {(value as string).Substring(3, 4) } . {(value as string).Substring(7, 4)}";
                    }

                    if (result.Length == 10)
                    {
                        result = $"{(value as string).Substring(0, 3) } . {(value as string).Substring(3, 3)} . {(value as string).Substring(6, 4)}";
                    }
                    if (result.Length == 8)
                    {
                        result = $"{(value as string).Substring(0, 4) } . {(value as string).Substring(4, 4)}";
                    }
                }
                return result;
            }
            catch { }
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ((bool)value == true) ? 1 : 0;
        }
    }
}
