// Stands for the vendor's licence check (members parts 002/012 call); no key exists here, so every control stays unlicensed.
namespace Syncfusion.Maui.Core
{
    public enum LicensingPlatform
    {
        Android,
        iOS,
        MacCatalyst,
        Windows,
        FileFormats,
    }

    public static partial class LicenseHelper
    {
        /// <summary>Checks the licence of a control; there is no licence key on this machine, so the answer is always "not licensed".</summary>
        public static bool ValidateLicense(object control, bool isFileFormat = false, LicensingPlatform[] platforms = null)
        {
            return false;
        }
    }
}
