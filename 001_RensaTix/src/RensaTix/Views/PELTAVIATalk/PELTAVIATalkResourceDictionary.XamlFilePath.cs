namespace RensaTix.Views.PELTAVIATalk;

[global::Microsoft.Maui.Controls.Xaml.XamlFilePathAttribute("Views/PELTAVIATalk/PELTAVIATalkResourceDictionary.xaml")]
public partial class PELTAVIATalkResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
{
}
