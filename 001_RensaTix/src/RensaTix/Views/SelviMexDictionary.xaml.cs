/*
 * Code-behind whose constructor loads this resource dictionary's entries from its XAML markup.
 */
namespace RensaTix.Views;

public partial class SelviMexDictionary : ResourceDictionary
{
    public SelviMexDictionary()
    {
        InitializeComponent();
    }
}
