using Microsoft.Maui.Controls;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Code-behind constructor for the XAML-defined ResourceDictionary; merge an instance to share
    /// its styles.
    /// </summary>
    public SelviMexResourceDictionary()
    {
        // Loads the XAML-declared resources; without it the dictionary stays empty.
        InitializeComponent();
    }
}
