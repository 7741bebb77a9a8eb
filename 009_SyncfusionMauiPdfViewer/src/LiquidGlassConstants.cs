/*
 * Holds the fixed colors, brushes, paddings, widths and sizes that give the PDF viewer's
 * dropdowns, buttons, check boxes, radio buttons, input boxes, sliders and dialogs a glass-like
 * look. Every member is a mutable static field set once when the type is initialized. A few fields
 * pick their value from the theme flag read at that moment, so they do not follow later theme
 * changes.
 */
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    internal static class LiquidGlassConstants
    {
        // The source theme state is captured once when these static constants are initialized.
        internal static bool isDarkTheme = Application.Current != null && Application.Current.RequestedTheme == AppTheme.Dark;

        /// <summary>
        /// The dark theme gives a fully transparent glass; otherwise a fixed ARGB value is used.
        /// </summary>
        internal static Color GlassViewColor = isDarkTheme ? Colors.Transparent : Color.FromArgb("4DFFFFFF");

        internal static Color TabViewSelectionColor = Color.FromArgb("#0088FF");

        internal static Color TabViewNormalColor = isDarkTheme ? Color.FromArgb("#FFFFFF") : Color.FromArgb("#000000");

        /// <summary>
        /// Horizontal gradient from the left edge to the right edge, with the same color at both
        /// ends and a middle stop just right of center at 0.52. This single static instance is
        /// shared by every control that uses it, so changing it changes them all.
        /// </summary>
        internal static Brush DropDownPressedColor = new LinearGradientBrush
        {
            StartPoint = new Point(0, 0),
            EndPoint = new Point(1, 0),
            GradientStops = new GradientStopCollection
            {
                new GradientStop(Color.FromArgb("#00167680"), 0.0f),
                new GradientStop(Color.FromArgb("#3D767680"), 0.52f),
                new GradientStop(Color.FromArgb("#00167680"), 1.0f)
            }
        };

        internal static Color DropDownHoverColor = Color.FromArgb("#14747480");

        internal static Color DropDownSelectedBackgroundColor = Color.FromArgb("#1F767680");

        internal static Color DropDownSelectionTextColor = Color.FromArgb("#0088FF");

        internal static int DropDownItemCornerRadius = 20;

        /// <summary>
        /// Thickness order is left, top, right, bottom. The glass style adds 12 on each side, while
        /// the normal padding below keeps the same vertical 8 with no horizontal inset.
        /// </summary>
        internal static Thickness DropDownLiquidGlassPadding = new(12, 8, 12, 8);

        internal static Thickness DropDownNormalPadding = new(0, 8, 0, 8);

        internal static double DesktopTextMarkupDropDownWidth = 190;

        internal static double DesktopDropDownWidth = 200;

        internal static double DesktopFontSizeDropDownWidth = 112;

        internal static Color PrimaryButtonBackgroundColor = Color.FromArgb("#0088FF");

        internal static Color PrimaryButtonHoverColor = Color.FromArgb("#0088FF");

        internal static Color PrimaryButtonTextColor = Color.FromArgb("#FFFFFF");

        internal static Brush PrimaryButtonPressedColor = new LinearGradientBrush
        {
            StartPoint = new Point(0, 0),
            EndPoint = new Point(1, 0),
            GradientStops = new GradientStopCollection
            {
                new GradientStop(Color.FromArgb("#0037E0CD"), 0.0f),
                new GradientStop(Color.FromArgb("#9437E0CD"), 0.52f),
                new GradientStop(Color.FromArgb("#0037E0CD"), 1.0f)
            }
        };

        internal static Color PrimaryFlatButtonHoverColor = Color.FromArgb("#1F767680");

        internal static Color PrimaryFlatButtonBackgroundColor = Colors.Transparent;

        internal static Color PrimaryFlatButtonTextColor = Color.FromArgb("#0088FF");

        internal static Brush PrimaryFlatButtonPressedColor = new LinearGradientBrush
        {
            StartPoint = new Point(0, 0),
            EndPoint = new Point(1, 0),
            GradientStops = new GradientStopCollection
            {
                new GradientStop(Color.FromArgb("#00167680"), 0.0f),
                new GradientStop(Color.FromArgb("#3D767680"), 0.52f),
                new GradientStop(Color.FromArgb("#00167680"), 1.0f)
            }
        };

        internal static Color SecondaryFlatButtonHoverColor = Color.FromArgb("#1F767680");

        /// <summary>
        /// The Color converts implicitly to a solid brush, unlike the gradients used for the other
        /// pressed states.
        /// </summary>
        internal static Brush SecondaryFlatButtonPressedColor = Color.FromArgb("#1F767680");

        internal static Color SecondaryFlatButtonDisabledColor = Color.FromArgb("#1F767680");

        internal static Color SecondaryFlatButtonBackgroundColor = Color.FromArgb("#14747480");

        internal static Color SecondaryFlatButtonTextColor = isDarkTheme ? Colors.White : Color.FromArgb("#000000");

        /// <summary>
        /// Zero thickness together with the transparent stroke color leaves buttons without a
        /// visible border.
        /// </summary>
        internal static double ButtonStrokeThickness = 0;

        internal static Color ButtonStrokeColor = Colors.Transparent;

        internal static double ButtonFontSize = 16;

        internal static Color CheckBoxCheckedColor = Color.FromArgb("#0088FF");

        internal static Color RadioButtonCheckedColor = Color.FromArgb("#0088FF");

        internal static Color InputBoxBackgroundColor = Color.FromArgb("#14747480");

        internal static Color SliderTrackColor = Color.FromArgb("#0088FF");

        internal static Color SliderThumbColor = Color.FromArgb("#FFFFFF");

        internal static double DialogCornerRadius = 34;

        internal static Color SignatureDialogStrokeColor = Color.FromArgb("#C6C6C8");

    }
}
