using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RensaTix.Views.PELTAVIATalk
{
    public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
    {
    }
}
