using Microsoft.Maui.Controls;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Must be partial so the XAML-generated half supplies InitializeComponent.
    /// </summary>
    public SelviMexResourceDictionary()
    {
        // Loads the XAML-declared resources; without it the dictionary stays empty.
        InitializeComponent();
    }
}
