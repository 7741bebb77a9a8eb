namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// PageSettingsTool layout  fields are placed in this partial class as it contains different implementations for each platforms.
    /// </summary>
    /// <remarks> 
    /// PageSettingsTool fields are placed in this partial class as it contains different implementations for each platforms.
    /// </remarks>
    internal sealed partial class PageSettingsLayoutView : CustomBorder
    {
        #region Fields

#pragma warning disable SA1202 // Elements should be ordered by access
        /// <summary>
        /// Identifies <see cref="PageSettingsLayoutViewBackgroundColor"/> property.
        /// </summary>
        private static readonly BindableProperty PageSettingsLayoutViewBackgroundColorProperty =
        BindableProperty.Create(nameof(PageSettingsLayoutViewBackgroundColor), typeof(Color), typeof(StampViewDialog), Color.FromArgb("#F7F2FB"), BindingMode.TwoWay);
#pragma warning restore SA1202 // Elements should be ordered by access


        #endregion
    }
}
