using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RensaTix.Views.PELTAVIATalk
{
    [XamlFilePath("Views/PELTAVIATalk/PELTAVIATalkResourceDictionary.xaml")]
    public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
    {
    }
}
