namespace RensaTix.Views.SelviMex;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Must call InitializeComponent so the XAML-defined styles and templates load into this
    /// dictionary.
    /// </summary>
    public SelviMexResourceDictionary()
	{
		InitializeComponent();
	}
}
