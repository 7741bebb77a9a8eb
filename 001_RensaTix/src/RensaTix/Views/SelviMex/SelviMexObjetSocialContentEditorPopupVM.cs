using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Maui.Media;
using CommunityToolkit.Maui.Storage;
using System.Timers;
using Newtonsoft.Json.Linq;
using CommunityToolkit.Mvvm;



namespace RensaTix.Views.SelviMex;

public partial class SelviMexObjetSocialContentEditorPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
    private sealed partial class ars
    {
    }
}
