namespace RensaTix.Views.SelviMex;

/// <summary>
/// The band above a story block card: its author, time and the band menu; shown for timeline
/// documents. Binds to SelviMexContentViewItemViewModel.
/// </summary>
public partial class SelviMexTopBandView : ContentView
{
    public SelviMexTopBandView()
    {
        InitializeComponent();
    }
}
