namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Loads the XAML-declared resources; InitializeComponent must run before any lookup.
    /// </summary>
    public SelviMexResourceDictionary()
    {
        InitializeComponent();
    }
}
