/*
 * Chooses a color for a multi-binding, with values[0] as a background color and values[1] as a
 * foreground color. A transparent background yields the helper's appointment foreground for the
 * pair, and any other background is returned as it is.
 */
using System;
using System.Globalization;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.Scheduler
{
    internal class BackgroundToForegroundColorConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values.Length >= 2)
            {
                if (values[0] is Color backgroundColor)
                {
                    if (values[1] is Color foregroundColor)
                    {
                        if (backgroundColor == Colors.Transparent)
                        {
                            return AppointmentHelper.GetAppointmentForeground(foregroundColor, backgroundColor);
                        }

                        return backgroundColor;
                    }
                }
            }

            // Fewer than two values, or either value not being a Color, yields Transparent.
            return Colors.Transparent;
        }

        /// <summary>
        /// One-way only: converting back always throws.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
