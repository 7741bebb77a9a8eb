/*
 * A MAUI content view whose visuals come from its XAML markup; the code adds no behavior.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;

namespace RensaTix.Views.Common
{
    public partial class BusyIndicatorView : ContentView
    {
        public BusyIndicatorView()
        {
            // Loads the children declared in the XAML; without this call the view shows nothing.
            InitializeComponent();
        }
    }
}
