namespace Syncfusion.Maui.PdfViewer
{
    using System;
    using System.Globalization;
    using System.Security.AccessControl;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Converter to change the flowdirection to angle.
    /// </summary>
    internal sealed class FlowDirectionToRotationConverter : IValueConverter
    {
        /// <summary>
        /// Convert method to convert the flow direction to a rotation angle.
        /// </summary>
        /// <param name="value">The flow direction.</param>
        /// <param name="targetType">double.</param>
        /// <param name="parameter">Params value.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>convert value.</returns>
        public object? Convert(object? value, Type targetType, object? parameter, CultureInfo culture)
        {
            if (value is Microsoft.Maui.FlowDirection)
            {
                FlowDirection flowDirection = (FlowDirection)value;
                // Only RightToLeft maps to 180 degrees, while LeftToRight and MatchParent both
                // give 0. The result is a boxed double.
                return flowDirection == FlowDirection.RightToLeft ? 180d : 0d;
            }

            // Null or any value that is not a FlowDirection yields null rather than 0.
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
            // Conversion is one-way only, so bindings that use this converter must not write back
            // from the target.
            throw new System.NotImplementedException();
        }
    }
}
