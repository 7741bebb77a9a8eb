using static RensaTix.ViewModels.PELTAVIATalk.PELTAVIATalkInPageNavViewModel;

namespace RensaTix.Views.PELTAVIATalk;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Merge this dictionary into page or app resources so message item templates and styles
    /// resolve by key.
    /// </summary>
    public PELTAVIATalkResourceDictionary()
    {
        // Loads the compiled XAML; resources stay unavailable until this runs.
        InitializeComponent();
    }
}
