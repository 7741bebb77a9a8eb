using CommunityToolkit.Maui.Storage;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using RensaTix;

using System.Numerics;
using RensaTix.Views.Misc;
using DravaRen.Helpers;
using Syncfusion.Maui.Inputs;

namespace RensaTix.Views.Common;

public partial class ImageEditControl : ContentView, IDisposable
{
    /// <summary>
    /// Builds the controls declared in ImageEditControl.xaml; its busy overlay starts hidden and
    /// the progress ring at zero.
    /// </summary>
    public ImageEditControl()
    {
        InitializeComponent();
    }

    // The list selects on tap (SelectionGesture="Tap"), so a tap needs nothing more here; the
    // selection change that follows reports the change.
    private void contentsItemsListView_ItemTapped(object sender, Syncfusion.Maui.ListView.ItemTappedEventArgs e)
    {
    }

    private void contentsItemsListView_SelectionChanged(object sender, Syncfusion.Maui.ListView.ItemSelectionChangedEventArgs e)
    {
        ContentChanged?.Invoke(this, EventArgs.Empty);
    }
}
