namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The mobile slider toolbar (stroke thickness and fill opacity); it records which of its two sliders is open.
    /// </summary>
    internal sealed partial class SliderToolbarView : Toolbar
    {
        internal bool IsThicknessToolbarVisible { get; set; }

        internal bool IsFillOpacityToolbarVisible { get; set; }

        internal override void ChangeVisibility(bool e)
        {
            if (this.FixedToolbarView != null)
            {
                this.FixedToolbarView.IsVisible = e;
            }
        }
    }

    /// <summary>
    /// The mobile colour toolbar records which colour (stroke, fill or free text font) its palette is changing.
    /// </summary>
    internal sealed partial class ColorToolbarView
    {
        internal bool IsStrokeColorToolbarVisible { get; set; }

        internal bool IsFillColorToolbarVisible { get; set; }

        internal bool IsFreetextFontColorChanging { get; set; }
    }
}

namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// The mobile search toolbar closes when the viewer leaves search.
    /// </summary>
    internal sealed partial class SearchToolbar
    {
        internal void HideSearchToolbar()
        {
            this.IsVisible = false;
            if (this.FixedToolbarView != null)
            {
                this.FixedToolbarView.IsVisible = false;
            }
        }
    }

    /// <summary>
    /// The mobile more-options toolbar enables its print item only while printing is possible.
    /// </summary>
    internal sealed partial class MoreOptionToolbarView
    {
        internal void EnableOrDisablePrintButton(bool isEnabled)
        {
            ToolbarItem? print = this.Items?.GetByName("Print");
            if (print?.View != null)
            {
                print.View.IsEnabled = isEnabled;
            }
        }
    }
}
