namespace RensaTix.Views.SelviMex;
public partial class SelviMexBottomBandView : ContentView
{
    /// <summary>
    /// Binds to SelviMexContentViewItemViewModel; hidden unless HasCommentSection is true.
    /// </summary>
    public SelviMexBottomBandView()
	{
		InitializeComponent();
	}
}
