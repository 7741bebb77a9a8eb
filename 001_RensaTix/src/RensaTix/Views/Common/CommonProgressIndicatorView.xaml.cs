/*
 * A reusable .NET MAUI content view whose code only loads its XAML layout.
 */
using CommunityToolkit.Maui.Core;
using CommunityToolkit.Maui.Views;
using Syncfusion.Maui.ProgressBar;

namespace RensaTix.Views.Common;

public partial class CommonProgressIndicatorView : ContentView
{
    public CommonProgressIndicatorView()
    {
        InitializeComponent();
    }
}
