using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
namespace RensaTix.Views.SelviMex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelviMexResourceDictionary : ResourceDictionary
{
}
