using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;

using Syncfusion.Maui.PullToRefresh;

namespace RensaTix.Views.SelviMex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelviMexResourceDictionary : ResourceDictionary
{

	public SelviMexResourceDictionary()
	{
		// Without this call the dictionary stays empty; every entry comes from the paired XAML.
		InitializeComponent();
	}
}
