namespace RensaTix.Views.SelviMex;

using Microsoft.Maui.Controls;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    private sealed partial class ResourceScope
    {
    }
}
