using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Core.Platform;
using CommunityToolkit.Maui;
using CommunityToolkit.Maui.Alerts;
using Colors = Microsoft.Maui.Graphics.Colors;

namespace RensaTix.Views.SelviMex
{
	public partial class SelviMexResourceDictionary : ResourceDictionary

	{
	}
}
