namespace Syncfusion.Maui.PdfViewer
{
    using System;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Outlines the element margin converter.
    /// </summary>
    internal sealed class OutlineElementMarginConverter : IValueConverter
    {
        #region Methods
        /// <summary>
        /// Convert method to convert the indent level to a left margin.
        /// </summary>
        /// <param name="value">The left indent.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">Params value.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>convert value.</returns>
        public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            int left = 0;
            if (value is not null)
            {
                // The value must be a boxed int. A double or any other numeric type throws
                // InvalidCastException instead of being converted.
                left = (int)value;
            }

            // The indent goes only to the left edge. For example, 20 gives Thickness(20, 0, 0, 0),
            // and null gives no margin at all.
            return new Thickness(left, 0, 0, 0);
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
        public object ConvertBack(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotImplementedException();
        }

        #endregion
    }
}
