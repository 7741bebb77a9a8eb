namespace Syncfusion.Maui.PdfViewer
{
    using System;
    using System.Globalization;
    using System.Security.AccessControl;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Converter to change the Boolean to inverse Boolean.
    /// </summary>
    internal sealed class InverseBooleanConverter : IValueConverter
    {
        /// <summary>
        /// Convert method to invert a Boolean value.
        /// </summary>
        /// <param name="value">The Boolean value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">Params value.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>convert value.</returns>
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is bool)
            {
                bool boolValue = (bool)value;
                return !boolValue;
            }

            // Null or a non-bool value yields null rather than false. The target then gets
            // whatever the binding does with a null result.
            return null;
        }

        /// <summary>
        /// Convert back method, which is not supported.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">Params value.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>converted value.</returns>
        /// <exception cref="System.NotImplementedException">Always thrown.</exception>
        public object ConvertBack(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            // Conversion is one-way only, so a binding that writes back through this converter
            // throws.
            throw new System.NotImplementedException();
        }
    }
}
