/*
 * A MAUI view whose content comes wholly from its paired XAML.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexShortStoryBottomBandView : ContentView
{
    public SelviMexShortStoryBottomBandView()
    {
        // Builds the XAML-declared content; named elements stay null until this runs.
        InitializeComponent();
    }
}
