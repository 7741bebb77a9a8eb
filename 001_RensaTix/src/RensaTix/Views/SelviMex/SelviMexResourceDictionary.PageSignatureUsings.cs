using Microsoft.Maui.Controls.Shapes;
using Microsoft.Maui.Layouts;
using Microsoft.Maui.Media;
using Microsoft.Maui.Platform;
using Microsoft.Maui.Storage;
using Plugin.Maui.Audio;
using AudioManager = Plugin.Maui.Audio.AudioManager;
using Rect = System.Drawing.Rectangle;
using FFImageLoading.Maui;

#region Page Signature
using Microsoft.Maui.Controls;
using System.Diagnostics;
using ToolbarItem = Microsoft.Maui.Controls.ToolbarItem;
#if WINDOWS
using RensaTix.Platforms.Windows;
using Microsoft.UI.Xaml;
using Microsoft.UI.Xaml.Controls;
using Microsoft.UI.Xaml.Documents;
using Microsoft.UI.Xaml.Input;
using alp=Microsoft.UI.Input;
using wf=Windows.Foundation;
using wm=Windows.Media;
using WrapMode = Microsoft.UI.Xaml.TextWrapping;
using PageOrientation = Microsoft.UI.Xaml.Controls.Orientation;
using Orientation = Microsoft.UI.Xaml.Controls.Orientation;
#endif
#if IOS || MACCATALYST
using UIKit;
using CoreGraphics;
using AVKit;
using AVFoundation;
using Foundation;
#endif

#if ANDROID
using LN = AndroidX.Activity;
using AndroidX.Activity;
using LifecycleOwner = AndroidX.Lifecycle.ILifecycleOwner;
using Lifecycle = AndroidX.Lifecycle.Lifecycle;
using OnBackPressedCallback = AndroidX.Activity.OnBackPressedCallback;
using Intent = Android.Content.Intent;
using RadialGradient = Android.Graphics.RadialGradient;
using Button = Microsoft.Maui.Controls.Button;
using Shader = Android.Graphics.Shader;
using Gradient = Microsoft.Maui.Controls.Shapes.Gradient;
using View = Android.Views.View;
using StackOrientation = Microsoft.Maui.Controls.StackOrientation;
using ScrollView = Android.Widget.ScrollView;
using ProgressBar = Android.Widget.ProgressBar;
using Thickness = Microsoft.Maui.Thickness;
using AView = Android.Views.View;
using AColor = Android.Graphics.Color;
using AButton = Android.Widget.Button;
using ATextView = Android.Widget.TextView;
#endif
#endregion

namespace RensaTix.Views.SelviMex
{
    public partial class SelviMexResourceDictionary : ResourceDictionary
    {
    }
}
