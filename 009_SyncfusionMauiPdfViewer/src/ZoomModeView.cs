/*
 * A CustomBorder subclass whose only member is a private bindable color property. That property is
 * registered with StampViewDialog as its declaring type and has a light default color.
 */
namespace Syncfusion.Maui.PdfViewer
{
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui;
    using Syncfusion.Maui.Themes;

    internal sealed class ZoomModeView : CustomBorder
    {
        #region Properties
        private static readonly BindableProperty ZoomModeViewBackgroundColorProperty =
                       BindableProperty.Create("ZoomModeViewBackgroundColor", typeof(Color), typeof(StampViewDialog), Color.FromArgb("#F7F2FB"), BindingMode.TwoWay);

        #endregion
    }
}
