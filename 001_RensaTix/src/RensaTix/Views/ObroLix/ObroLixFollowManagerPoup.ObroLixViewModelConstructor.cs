/*
 * Builds a popup whose result is a bool, loading its layout through the generated
 * InitializeComponent call.
 */
using RensaTix.ViewModel;
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;

namespace RensaTix.Views.ObroLix;

public partial class ObroLixFollowManagerPoup : Popup<bool>
{


    public ObroLixFollowManagerPoup(ObroLixViewModel data)
    {
        InitializeComponent();
    }
}
