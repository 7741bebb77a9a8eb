using CommunityToolkit.Maui.Core.Platform;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;

#if ANDROID
using Android.OS;
using Java.Lang;
using Java.IO;
using Android.Graphics;
using Android.Content.PM;
#endif

namespace RensaTix.Views.SelviMex
{
    // [XamlFilePath("Views/SelviMex/SelviMexResourceDictionary.xaml")] -- the XAML compiler adds this attribute for SelviMexResourceDictionary.xaml
    public partial class SelviMexResourceDictionary : ResourceDictionary
    {
    }
}
