// namespaces

using Syncfusion.Maui.Buttons;

using RensaTix.ViewModels.PELTAVIATalk;
using RensaTix.Views.PELTAVIABank;
using RensaTix.Models.AXP;
using RensaTix.ResourcesCode.Resx;

namespace RensaTix.Views.PELTAVIATalk;

// class

[XamlFilePath("Views/PELTAVIATalk/PELTAVIATalkResourceDictionary.xaml")]
public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
}
