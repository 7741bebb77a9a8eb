/*
 * Code-behind for a XAML content view that only loads its markup.
 */
namespace RensaTix.Views.Common;

public partial class BindableLayoutCarouselView : ContentView
{
    public BindableLayoutCarouselView()
    {
        // Without this call, the XAML-declared children are never built.
        this.InitializeComponent();
    }
}
