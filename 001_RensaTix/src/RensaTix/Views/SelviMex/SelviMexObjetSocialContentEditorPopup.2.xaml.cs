using CommunityToolkit.Maui.Behaviors;
using FFImageLoading.Helpers;
using static System.Net.Mime.MediaTypeNames;
using CommunityToolkit.Maui.Core;
using RensaTix.Services;
using CommunityToolkit.Maui.Alerts;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexObjetSocialContentEditorPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
}
