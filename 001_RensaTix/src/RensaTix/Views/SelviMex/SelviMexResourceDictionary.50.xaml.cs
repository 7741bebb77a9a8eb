using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RensaTix.Views.SelviMex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Code-behind for XAML; InitializeComponent loads the dictionary's resources from markup.
    /// </summary>
    public SelviMexResourceDictionary()
    {
        // Without this call the dictionary stays empty and lookups fail.
        InitializeComponent();
    }
}
