// Stand-in for the control vendor's theme plumbing (IThemeElement, IParentThemeElement, ThemeElement), written from its callers in this repo.
namespace Syncfusion.Maui.Themes
{
    /// <summary>An element whose look follows a theme.</summary>
    public partial interface IThemeElement
    {
        /// <summary>Called when the control's own theme dictionary was applied or changed.</summary>
        void OnControlThemeChanged(string oldTheme, string newTheme);

        /// <summary>Called when the common (application-wide) theme changed.</summary>
        void OnCommonThemeChanged(string oldTheme, string newTheme);
    }

    /// <summary>A control that owns a theme dictionary with the default values of its theme keys.</summary>
    public partial interface IParentThemeElement : IThemeElement
    {
        ResourceDictionary GetThemeDictionary();
    }

    /// <summary>
    /// Applies theme dictionaries: a control's dictionary is merged into the application resources
    /// (or the control's own when there is no application), so dynamic resources set in
    /// <see cref="IThemeElement.OnControlThemeChanged"/> resolve to its values.
    /// </summary>
    public static partial class ThemeElement
    {
        /// <summary>Name of the theme applied when the application sets none.</summary>
        public const string DefaultTheme = "Default";

        static readonly Dictionary<string, ResourceDictionary> themeDictionaries = new();
        static readonly object sync = new();

        /// <summary>
        /// Loads the theme dictionary registered under <paramref name="controlKey"/> (from the
        /// element when it is a parent theme element) and tells the element its theme is applied.
        /// </summary>
        public static void InitializeThemeResources(Element element, string controlKey)
        {
            if (element == null)
            {
                return;
            }

            ResourceDictionary dictionary = null;
            lock (sync)
            {
                if (controlKey != null && !themeDictionaries.TryGetValue(controlKey, out dictionary) && element is IParentThemeElement parent)
                {
                    dictionary = parent.GetThemeDictionary();
                    if (dictionary != null)
                    {
                        themeDictionaries[controlKey] = dictionary;
                    }
                }
            }

            if (dictionary != null)
            {
                MergeDictionary(element, dictionary);
            }

            if (element is IThemeElement themeElement)
            {
                themeElement.OnControlThemeChanged(string.Empty, DefaultTheme);
                themeElement.OnCommonThemeChanged(string.Empty, DefaultTheme);
            }
        }

        /// <summary>The theme dictionary registered under a control key, or null.</summary>
        public static ResourceDictionary GetThemeDictionary(string controlKey)
        {
            lock (sync)
            {
                return controlKey != null && themeDictionaries.TryGetValue(controlKey, out var dictionary) ? dictionary : null;
            }
        }

        static void MergeDictionary(Element element, ResourceDictionary dictionary)
        {
            ResourceDictionary target = Application.Current?.Resources ?? (element as VisualElement)?.Resources;
            if (target != null && !target.MergedDictionaries.Contains(dictionary))
            {
                target.MergedDictionaries.Add(dictionary);
            }
        }
    }
}
