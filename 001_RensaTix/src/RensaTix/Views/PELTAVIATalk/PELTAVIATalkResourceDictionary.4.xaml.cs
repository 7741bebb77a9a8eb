namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkResourceDictionary
{
    public PELTAVIATalkResourceDictionary()
    {
        // Loads the XAML-declared entries; without this call the dictionary stays empty.
        InitializeComponent();
    }
}
