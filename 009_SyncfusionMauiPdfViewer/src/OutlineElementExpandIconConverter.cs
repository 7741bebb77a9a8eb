namespace Syncfusion.Maui.PdfViewer
{
    using System;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;

    /// <summary>
    /// Outlines the element expand converter.
    /// </summary>
    internal sealed class OutlineElementExpandIconConverter : IValueConverter
    {
        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether this instance is RTL.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is RTL; otherwise, <c>false</c>.
        /// </value>
        internal bool IsRTL { get; set; }

        #endregion

        #region Methods

        /// <summary>
        /// Convert method to convert the expanded state to an icon glyph.
        /// </summary>
        /// <param name="value">The expanded state.</param>
        /// <param name="targetType">The target type.</param>
        /// <param name="parameter">Params value.</param>
        /// <param name="culture">The culture.</param>
        /// <returns>convert value.</returns>
        public object? Convert(object? value, Type targetType, object? parameter, System.Globalization.CultureInfo culture)
        {
            // A null value yields an empty string, so no glyph is shown.
            string icon = string.Empty;
            if (value is not null)
            {
                string arrowRight = "\ue706";
                string arrowDown = "\ue705";
                // In RTL only the collapsed glyph is swapped. The expanded glyph stays arrowDown
                // in both directions.
                if (this.IsRTL)
                {
                    arrowRight = "\ue707";
                }

                // A non-null value must be a boxed bool, or the cast throws InvalidCastException.
                // A value of true selects arrowDown and false selects arrowRight.
                icon = (bool)value ? arrowDown : arrowRight;
            }

            return icon;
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
            // Conversion is one-way only, so this converter supports no write-back.
            throw new System.NotImplementedException();
        }
        #endregion
    }
}
