using RensaTix.ViewModels;
using CommunityToolkit.Maui;
using Syncfusion.Maui.Inputs;
using static RensaTix.Views.PELTAVIA.PELTAVIAResourceDictionary;
#if ANDROID
using Android.Content;
#endif
#if IOS
using UIKit;
using UIKit;
#endif

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
}
