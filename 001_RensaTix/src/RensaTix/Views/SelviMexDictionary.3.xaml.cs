using Microsoft.Maui.Controls;

namespace RensaTix.Views;

public partial class SelviMexDictionary : ResourceDictionary
{
    // Constructor built once, in SelviMexDictionary.xaml.cs.
//    /// <summary>
//    /// Public parameterless constructor lets markup create this dictionary by its type.
//    /// </summary>
//    public SelviMexDictionary()
//    {
//    }
}
