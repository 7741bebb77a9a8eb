using RensaTix.Model;
using RensaTix.ViewModel;
using Microsoft.Maui.Controls;
using System.Security.Cryptography;

namespace RensaTix.Views.PELTAVIAMessage;

public partial class PELTAVIAMessageManager : ContentPage
{
	// Constructor built once, in PELTAVIAMessageManager.xaml.cs.
//	public PELTAVIAMessageManager()
//	{
//		// Must run first so XAML-named elements exist before use.
//		InitializeComponent();
//	}
}
