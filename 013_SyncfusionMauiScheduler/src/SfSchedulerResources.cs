using System.Globalization;
using System.Resources;
using Syncfusion.Maui.Core.Localization;

namespace Syncfusion.Maui.Scheduler
{
    /// <summary>
    /// The scheduler's localized strings: looked up in the application's resources (set through
    /// <see cref="ResourceManager"/>), then in the built-in English texts; a key with neither is
    /// shown as the key itself.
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
        /// <returns>The localized text, or the built-in English text when no resource has it.</returns>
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
            return string.IsNullOrEmpty(value) ? GetDefaultString(text) : value;
        }

        /// <summary>
        /// Returns the built-in English text for a key, or the key itself where it is already the text.
        /// </summary>
        private static string GetDefaultString(string key)
        {
            return key switch
            {
                "AddDescription" => "Add Description",
                "AddLocation" => "Add Location",
                "AddReminder" => "Add Reminder",
                "AddTitle" => "Add Title",
                "AllDay" => "All Day",
                "EditEvent" => "Edit Event",
                "EndTimezone" => "End Time Zone",
                "NewEvent" => "New Event",
                "NoEvents" => "No Events",
                "RepeatEvery" => "Repeat Every",
                "RepeatOn" => "Repeat On",
                "StartTimeZone" => "Start Time Zone",
                "TimeZone" => "Time Zone",
                "WeekNumber" => "Week Number ",
                _ => key,
            };
        }
    }
}
