#nullable enable
using RensaTix.Views.SelviMex;

namespace RensaTix.Views.SelviMex
{
    [global::Microsoft.Maui.Controls.Xaml.XamlFilePath("Views/SelviMex/SelviMexResourceDictionary.xaml")]
    public partial class SelviMexResourceDictionary : global::Microsoft.Maui.Controls.ResourceDictionary
    {
    }
}
