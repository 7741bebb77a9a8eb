// Stand-in for the control vendor's licence registration and check, written from their callers in this repo.
// No key is ever accepted: an unlicensed control writes a notice and otherwise runs.
using System.Diagnostics;

namespace Syncfusion.Licensing
{
    public static partial class SyncfusionLicenseProvider
    {
        /// <summary>Takes a licence key; none validates in this build, so controls stay unlicensed.</summary>
        public static void RegisterLicense(string licenseKey)
        {
            Syncfusion.Maui.Core.LicenseHelper.RegisteredKey = licenseKey;
        }
    }
}

namespace Syncfusion.Maui.Core
{
    /// <summary>Platforms a control's licence is checked for.</summary>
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
        internal static string RegisteredKey { get; set; }

        static readonly HashSet<Type> reported = new();

        /// <summary>
        /// Checks the registered licence for a control. No key is valid here, so the control is
        /// reported as unlicensed (once per control type) and is then left to run.
        /// </summary>
        public static bool ValidateLicense(object control, bool showPopup = false, LicensingPlatform[] platforms = null)
        {
            bool valid = IsValidKey(RegisteredKey);
            if (!valid)
            {
                Type type = control?.GetType() ?? typeof(object);
                lock (reported)
                {
                    if (reported.Add(type))
                    {
                        string message = $"Licence notice: {type.Name} is used without a valid licence key.";
                        Debug.WriteLine(message);
                        Console.Error.WriteLine(message);
                    }
                }
            }

            return valid;
        }

        /// <summary>No key validates in this build.</summary>
        static bool IsValidKey(string key) => false;
    }
}
