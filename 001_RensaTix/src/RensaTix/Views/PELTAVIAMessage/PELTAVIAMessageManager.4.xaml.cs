using RensaTix.Model;
using RensaTix.ViewModel;
using Microsoft.Maui.Controls;
using System.Security.Cryptography;

namespace RensaTix.Views.PELTAVIAMessage;

public partial class PELTAVIAMessageManager : ContentPage
{
	/// <summary>
	/// Code-behind only loads XAML; page behaviour lives in bindings and view models.
	/// </summary>
	public PELTAVIAMessageManager()
	{
		// Must run first so XAML-named elements exist before use.
		InitializeComponent();
	}
}
