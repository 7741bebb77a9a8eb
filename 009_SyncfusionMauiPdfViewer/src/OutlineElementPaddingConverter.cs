namespace Syncfusion.Maui.PdfViewer
{
    using System;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Outlines the element Padding converter.
    /// </summary>
    internal sealed class OutlineElementPaddingConverter : IValueConverter
    {
        #region Methods
        /// <summary>
        /// Convert method to convert the group state to a padding.
        /// </summary>
        /// <param name="value">The group state.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">Params value.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>convert value.</returns>
        public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            int left = 0;
            if (value is not null)
            {
                // A non-null value must be a boxed bool. The amount is applied to top and bottom:
                // true gives Thickness(0, 0, 10, 0) and false gives Thickness(0, 2, 10, 2). Null
                // is treated like true.
                left = (bool)value ? 0 : 2;
            }

            // return Padding Based on the child is group or not
            return new Thickness(0, left, 10, left);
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
