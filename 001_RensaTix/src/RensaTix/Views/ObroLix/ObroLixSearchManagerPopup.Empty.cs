using RensaTix.ViewModel;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixSearchManagerPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
}
