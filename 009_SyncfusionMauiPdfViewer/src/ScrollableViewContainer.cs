/*
 * A sealed SfView subclass whose only member is an empty parameterless constructor, so it adds no
 * behavior of its own.
 */
namespace Syncfusion.Maui.PdfViewer
{
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Syncfusion.Maui.Core;
    using Syncfusion.Maui.Themes;

    internal sealed class ScrollableViewContainer : SfView
    {
        #region Constructor

        public ScrollableViewContainer()
        {
        }
        #endregion
    }
}
