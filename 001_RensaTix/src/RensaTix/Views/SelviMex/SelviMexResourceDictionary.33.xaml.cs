using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

using Syncfusion.Maui.PullToRefresh;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
}
