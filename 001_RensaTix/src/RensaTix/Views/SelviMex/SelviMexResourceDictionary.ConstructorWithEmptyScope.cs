/*
 * Declares a MAUI resource dictionary linked to its XAML path, whose parameterless constructor
 * runs no setup of its own.
 */
namespace RensaTix.Views.SelviMex;

[Microsoft.Maui.Controls.Xaml.XamlFilePath("Views/SelviMex/SelviMexResourceDictionary.xaml")]
public partial class SelviMexResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
    public SelviMexResourceDictionary()
    {
    }

    /// <summary>
    /// Private nested type holding no state, built only through an empty constructor.
    /// </summary>
    private sealed class ResourceScope
    {
        public ResourceScope()
        {
        }
    }
}
