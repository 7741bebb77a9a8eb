/*
 * Code-behind for a reusable content view whose only work is loading its XAML layout.
 */
using CommunityToolkit.Maui.Converters;
using RensaTix.Controls;

namespace RensaTix.Views.Common;
public partial class ContentHeadingView : ContentView
{
    public ContentHeadingView()
    {
        // Builds the elements declared in the paired XAML markup.
        InitializeComponent();
    }
}
