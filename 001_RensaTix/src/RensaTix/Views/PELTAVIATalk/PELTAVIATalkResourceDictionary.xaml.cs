using Microsoft.Maui.Controls;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// InitializeComponent loads the markup-defined resources; without it the dictionary stays
    /// empty.
    /// </summary>
    public PELTAVIATalkResourceDictionary() => InitializeComponent();
}
