// The app's XAML merges these dictionaries by their XAML path (Source="/Views/..."), but they are built
// in code (their InitializeComponent is written out in C#): each path is tied to its class here, as the
// XAML compiler does for a dictionary written in XAML.
using Microsoft.Maui.Controls.Xaml;

[assembly: XamlResourceId("RensaTix.Views.SelviMexDictionary.xaml", "Views/SelviMexDictionary.xaml", typeof(RensaTix.Views.SelviMexDictionary))]
[assembly: XamlResourceId("RensaTix.Views.PELTAVIATalk.PELTAVIATalkResourceDictionary.xaml", "Views/PELTAVIATalk/PELTAVIATalkResourceDictionary.xaml", typeof(RensaTix.Views.PELTAVIATalk.PELTAVIATalkResourceDictionary))]
