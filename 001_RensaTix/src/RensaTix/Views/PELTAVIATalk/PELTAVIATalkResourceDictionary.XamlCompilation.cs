namespace RensaTix.Views.PELTAVIATalk;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
}
