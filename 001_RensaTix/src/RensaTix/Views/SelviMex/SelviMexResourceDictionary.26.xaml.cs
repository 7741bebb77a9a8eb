using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

using RensaTix.Services;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
}
