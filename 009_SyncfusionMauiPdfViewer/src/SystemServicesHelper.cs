namespace Syncfusion.Maui.PdfViewer
{
    /// <summary>
    /// A utility class for system services help.
    /// </summary>
    internal sealed class SystemServicesHelper
    {
        /// <summary>
        /// Method to determine whether VoiceOver is on in the iOS settings
        /// </summary>
        /// <returns>True if VoiceOver is on, else false.</returns>
        internal static bool IsScreenReaderOn()
        {
            try
            {
                // Any failure querying VoiceOver is reported as off, so callers always get a
                // value.
#if IOS || MACCATALYST
                return UIKit.UIAccessibility.IsVoiceOverRunning;
#else
                return false;
#endif
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
