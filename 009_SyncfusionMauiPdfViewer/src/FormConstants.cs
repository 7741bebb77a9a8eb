using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Holds default values used by the form fields.
    /// </summary>
    internal sealed class FormConstants
    {
        /// <summary>
        /// Red 204, green 215, blue 255 with alpha 200 of 255, so the colour is partly transparent.
        /// </summary>
        internal static Color DefaultBackgroundColor = Color.FromRgba(204, 215, 255, 200);
        internal static double DefaultItemHeight = 14;
        internal static float DefaultCheckBoxCheckSize = 2f;
        internal static int MaxComboBoxListViewHeight = 160;
        internal static int MiniComboBoxListViewHeight = 80;

        /// <summary>Height of the combo box's drop-down arrow, in page units.</summary>
        internal static float ArrowPoingHeight = 4f;

        /// <summary>Width of the combo box's drop-down arrow, in page units.</summary>
        internal static float DownArrowPoint = 6f;

        /// <summary>Background of the combo box's drop-down list.</summary>
        internal static string DefaultDropDownBound = "#FFFFFFFF";
    }
}
