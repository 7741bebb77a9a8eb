namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// Messages for the trimming attributes on the theme hooks, which read theme resources by name.
    /// </summary>
    internal static class TrimmerConstants
    {
        internal const string ThemeResourcesDynamicCodeMessage = "Theme resources are looked up and applied by name at run time.";

        internal const string ThemeResourcesUnreferencedCodeMessage = "Theme resources are looked up by name; members they set may be trimmed.";
    }
}
