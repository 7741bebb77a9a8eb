


namespace RensaTix.Views.SelviMex;

public partial class SelviMexObjetSocialContentEditorPopup : CommunityToolkit.Maui.Views.Popup<bool>
{

}
