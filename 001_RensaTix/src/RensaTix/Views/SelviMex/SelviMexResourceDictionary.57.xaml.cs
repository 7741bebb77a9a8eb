using CommunityToolkit.Maui;
using Syncfusion.Maui.Inputs;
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
