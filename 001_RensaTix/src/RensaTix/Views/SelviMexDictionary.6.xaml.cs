using RensaTix.Services;
using RensaTix.ViewModel;
using FFImageLoading;
using Plugin.Maui.Audio;
using Syncfusion.Maui.Toolkit.EffectsView;
using System.Security.Cryptography;
using static Azure.Core.HttpHeader;
using System.Buffers.Text;
namespace RensaTix.Views;

public partial class SelviMexDictionary : ResourceDictionary
{
	// Constructor built once, in SelviMexDictionary.xaml.cs.
//	/// <summary>
//	/// Code-behind for a XAML resource dictionary; it must stay a partial class so the generated
//	/// half can supply the resources.
//	/// </summary>
//	public SelviMexDictionary()
//	{
//		// Loads the XAML-defined resources; without this call the dictionary stays empty and
//		// lookups of its keys fail.
//		InitializeComponent();
//	}
}
