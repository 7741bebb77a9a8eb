// namespaces

using Syncfusion.Maui.Buttons;


namespace RensaTix.Views.PELTAVIATalk;

// class

[XamlFilePath("Views/PELTAVIATalk/PELTAVIATalkResourceDictionary.xaml")]
public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
}
