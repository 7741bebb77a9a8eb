using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a widget of a check box field.
    /// </summary>
    internal sealed class CheckBoxWidget : Widget
    {
        /// <summary>
        /// Checked state for this single widget.
        /// </summary>
        internal bool IsChecked { get; set; }

        internal CheckBoxWidget(FormField parent, RectF bounds, int pageIndex) : base(parent, bounds, pageIndex)
        {
        }
    }
}
