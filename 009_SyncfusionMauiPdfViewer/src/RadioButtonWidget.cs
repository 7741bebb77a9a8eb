using Microsoft.Maui.Graphics;

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Represents a widget of a radio button field.
    /// </summary>
    internal sealed class RadioButtonWidget : Widget
    {
        /// <summary>
        /// The export value of this item, matched against the group's SelectedItem.
        /// </summary>
        internal string Value { get; }

        internal RadioButtonWidget(FormField parent, string value, RectF bounds, int pageIndex) : base(parent, bounds, pageIndex)
        {
            Value = value;
        }
    }
}
