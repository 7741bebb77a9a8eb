// namespaces

using Syncfusion.Maui.Buttons;


namespace RensaTix.Views.PELTAVIATalk;

// class

public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
}
