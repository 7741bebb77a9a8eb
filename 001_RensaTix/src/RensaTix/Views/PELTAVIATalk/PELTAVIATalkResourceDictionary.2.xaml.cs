using CommunityToolkit.Mvvm.Input;
using RensaTix;
using RensaTix.Models;
using RensaTix.Views.Common;
using CommandParamData = RensaTix.Models.CommandParamData;

namespace RensaTix.Views.PELTAVIATalk;

public partial class PELTAVIATalkResourceDictionary : ResourceDictionary
{
	public PELTAVIATalkResourceDictionary()
	{
		// Loads the XAML-declared templates; without this call the dictionary stays empty.
		InitializeComponent();
	}
}
