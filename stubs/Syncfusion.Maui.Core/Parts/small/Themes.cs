// Stands for the vendor's theme plumbing (members part 002 calls): a control's theme dictionary is merged into its resources.
namespace Syncfusion.Maui.Themes
{
    public partial interface IThemeElement
    {
        void OnControlThemeChanged(string oldTheme, string newTheme);

        void OnCommonThemeChanged(string oldTheme, string newTheme);
    }

    public partial interface IParentThemeElement : IThemeElement
    {
        ResourceDictionary GetThemeDictionary();
    }

    public static partial class ThemeElement
    {
        /// <summary>Merges the theme dictionary of the element into its resources and tells it the theme is set.</summary>
        public static void InitializeThemeResources(Element element, string controlKey)
        {
            if (element is IParentThemeElement parent && element is VisualElement visual)
            {
                var dictionary = parent.GetThemeDictionary();
                if (dictionary != null)
                {
                    visual.Resources.MergedDictionaries.Add(dictionary);
                }
            }

            if (element is IThemeElement themeElement)
            {
                themeElement.OnControlThemeChanged(string.Empty, controlKey);
                themeElement.OnCommonThemeChanged(string.Empty, controlKey);
            }
        }
    }
}
