using System;
using System.Globalization;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Class ZoomFactorPercentageConverter.
    /// implements the Microsoft.Maui.Controls.IValueConverter
    /// </summary>
    internal sealed class ZoomFactorPercentageConverter : Microsoft.Maui.Controls.IValueConverter
    {
        /// <summary>
        /// Converts the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>object. </returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any value that is not a double, including null, gives an empty string and not an
            // error.
            if (value is double)
            {
                var zoomFactor = (double)value;
                // The result is rounded to a whole percent, for example 1.5 gives "150%".
                // Math.Round rounds midpoints to even, so 124.5 becomes 124.
                var zoomPercentageValue = Math.Round(zoomFactor * 100);
                // The number is formatted with the current thread culture, not with the culture
                // parameter.
                return $"{zoomPercentageValue}%";
            }

            return "";
        }

        /// <summary>
        /// Converts the back.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>A value. </returns>
        /// <exception cref="System.NotSupportedException">Converting back is not supported.</exception>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only one-way bindings can use this converter, because the percent text is never
            // parsed back.
            throw new System.NotSupportedException();
        }
    }
}
