using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
using Colors = Microsoft.Maui.Graphics.Colors;
using Colours = RensaTix.Resources.Styles.Colors;

namespace RensaTix.Views.SelviMex
{
	[XamlFilePath("Views/SelviMex/SelviMexResourceDictionary.xaml")]
	public partial class SelviMexResourceDictionary : ResourceDictionary

	{
		/// <summary>
		/// Merges the styles declared in SelviMexResourceDictionary.xaml, so pages of the book
		/// section can share them by key.
		/// </summary>
		public SelviMexResourceDictionary()
		{
			// Loads the XAML content; without this call the dictionary stays empty.
			InitializeComponent();
		}
	}
}
