namespace Syncfusion.Maui.ImageEditor
{
    using Syncfusion.Maui.Core.Localization;

    /// <summary>
    /// Gives the localized texts of the image editor.
    /// </summary>
    internal static class SfImageEditorResources
    {
        /// <summary>
        /// Gets the localized string for the text, or the text itself where no resource has it.
        /// </summary>
        internal static string GetLocalizedString(string text)
        {
            string value = LocalizationResourceAccessor.GetString(text);
            return string.IsNullOrEmpty(value) ? text : value;
        }
    }
}
