using CommunityToolkit.Maui.Behaviors;
using FFImageLoading.Helpers;
using DravaRen.Services;
using static System.Net.Mime.MediaTypeNames;
using CommunityToolkit.Maui.Core;
using RensaTix.Services;
using DravaRen.ViewModel;
using CommunityToolkit.Maui.Alerts;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexObjetSocialContentEditorPopup : CommunityToolkit.Maui.Views.Popup<bool>
{
}
