using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Controls;
using Syncfusion.Maui.Buttons;
using Syncfusion.Maui.ProgressBar;
using RensaTix.Views;
using FFImageLoading.Svg.Maui;
using FFImageLoading.Maui;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{

}
