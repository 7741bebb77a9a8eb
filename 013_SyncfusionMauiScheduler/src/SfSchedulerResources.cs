using System.Globalization;
using System.Resources;
using Syncfusion.Maui.Core.Localization;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// The scheduler's localized strings: looked up in the application's resources (set through
    /// <see cref="ResourceManager"/>); a key with no entry is shown as the key itself.
    /// </summary>
    public class SfSchedulerResources
    {
        /// <summary>
        /// Gets or sets the culture of the lookups; the current UI culture when not set.
        /// </summary>
        public static CultureInfo CultureInfo { get; set; } = CultureInfo.CurrentUICulture;

        /// <summary>
        /// Gets or sets the application's resource manager that localizes the scheduler.
        /// </summary>
        public static ResourceManager? ResourceManager { get; set; }

        /// <summary>
        /// Returns the localized text of a key.
        /// </summary>
        /// <param name="text">The key (the English text or its resource name).</param>
        /// <returns>The localized text, or the key when no resource has it.</returns>
        internal static string GetLocalizedString(string text)
        {
            string? value = null;
            if (ResourceManager != null)
            {
                try
                {
                    value = ResourceManager.GetString(text, CultureInfo);
                }
                catch (MissingManifestResourceException)
                {
                    value = null;
                }
            }

            value ??= LocalizationResourceAccessor.GetString(text);
            return string.IsNullOrEmpty(value) ? text : value;
        }
    }
}
