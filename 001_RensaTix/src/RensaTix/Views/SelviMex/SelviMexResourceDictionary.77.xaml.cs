namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Code-behind for the XAML-defined book templates and styles.
    /// </summary>
    public SelviMexResourceDictionary()
    {
        // Loads the XAML resources; without it the dictionary stays empty.
        InitializeComponent();
    }
}
