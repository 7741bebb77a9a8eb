using CommunityToolkit.Maui.Converters;

using Color = Microsoft.Maui.Graphics.Color;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
}
