using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// InitializeComponent loads the XAML-declared resources; skipping it leaves the dictionary
    /// empty.
    /// </summary>
    public SelviMexResourceDictionary()
    {
        InitializeComponent();
    }
}
