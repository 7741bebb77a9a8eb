using Space.ViewModels.Common;

namespace RensaTix.Views.SelviMex;
public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Code-behind for XAML-defined book item styles and command bindings.
    /// </summary>
    public SelviMexResourceDictionary()
    {
        // Required to load the XAML resources before use.
        InitializeComponent();
    }
}
