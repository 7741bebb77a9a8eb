// Stand-in for the control vendor's localization lookup (LocalizationResourceAccessor), written from its callers in this repo.
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Syncfusion.Maui.Core.Localization
{
    /// <summary>
    /// Looks strings up first in the application's resource manager, then in the control's
    /// default resources.
    /// </summary>
    public partial class LocalizationResourceAccessor
    {
        static ResourceManager defaultResourceManager;

        /// <summary>The application's resources; set by the app to localize the controls.</summary>
        public static ResourceManager ResourceManager { get; set; }

        /// <summary>Culture of the lookups; the current UI culture when not set.</summary>
        public static CultureInfo Culture { get; set; }

        /// <summary>Sets the control's own resources, used where the application has no entry.</summary>
        public static void InitializeDefaultResource(string baseName, Type type)
        {
            Assembly assembly = type?.GetTypeInfo().Assembly;
            if (assembly != null && assembly.GetManifestResourceNames().Any(n => n.StartsWith(baseName, StringComparison.Ordinal)))
            {
                defaultResourceManager = new ResourceManager(baseName, assembly);
            }
        }

        /// <summary>The localized string for the key, or null when none has it.</summary>
        public static string GetString(string key)
        {
            CultureInfo culture = Culture ?? CultureInfo.CurrentUICulture;
            return Lookup(ResourceManager, key, culture) ?? Lookup(defaultResourceManager, key, culture);
        }

        static string Lookup(ResourceManager manager, string key, CultureInfo culture)
        {
            if (manager == null || key == null)
            {
                return null;
            }

            try
            {
                return manager.GetString(key, culture);
            }
            catch (MissingManifestResourceException)
            {
                return null;
            }
        }
    }
}
