namespace RensaTix.Views.SelviMex;

using RensaTix.ViewModel;

public partial class SelviMexContentManager : ContentPage, IQueryAttributable
{
	/// <summary>
	/// Must run before any named XAML element is used.
	/// </summary>
	// Constructor built once, in SelviMexContentManager.xaml.cs.
//	public SelviMexContentManager()
//	{
//		InitializeComponent();
//	}
	
}
