using Microsoft.Maui.Controls;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    public SelviMexResourceDictionary()
    {
        // Loads the markup-declared resources; skipping it leaves this dictionary empty.
        InitializeComponent();
    }
}
