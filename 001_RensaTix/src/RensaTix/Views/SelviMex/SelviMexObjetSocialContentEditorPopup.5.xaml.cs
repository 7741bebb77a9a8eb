using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexObjetSocialContentEditorPopup : Popup<bool>
{
}
