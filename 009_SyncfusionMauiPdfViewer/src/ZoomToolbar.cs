/*
 * A Toolbar subclass; its empty ChangeVisibility means setting IsVisible only stores the flag.
 */
using Syncfusion.Maui.Toolbar;

namespace Syncfusion.Maui.PdfViewer
{
    internal sealed class ZoomToolbar : Toolbar
    {
        internal sealed override void ChangeVisibility(bool e)
        {
        }
    }
}
