// Stand-in for the control vendor's theme helpers: the extension form the PDF viewer's dialogs call to take their theme.
namespace Syncfusion.Maui.Themes
{
    using Microsoft.Maui.Controls;

    public static partial class ThemeElementExtensions
    {
        /// <summary>Gives the element the theme resources of the control key (as <see cref="ThemeElement.InitializeThemeResources"/>).</summary>
        public static void InitializeThemeResources(this Element element, string controlKey)
        {
            ThemeElement.InitializeThemeResources(element, controlKey);
        }
    }
}
