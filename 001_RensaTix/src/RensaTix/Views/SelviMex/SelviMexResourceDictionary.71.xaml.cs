using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

namespace RensaTix.Views.SelviMex;

[XamlFilePath("Views/SelviMex/SelviMexResourceDictionary.xaml")]
public partial class SelviMexResourceDictionary : ResourceDictionary
{
}
