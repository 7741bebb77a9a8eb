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
                return UIKit.UIAccessibility.IsVoiceOverRunning;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
