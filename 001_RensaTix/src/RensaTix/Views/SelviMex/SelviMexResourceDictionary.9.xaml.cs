namespace RensaTix.Views.SelviMex;

[Microsoft.Maui.Controls.Xaml.XamlFilePath("Views/SelviMex/SelviMexResourceDictionary.xaml")]
public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Merging this dictionary into a page or app resources exposes the book-reading styles by key.
    /// </summary>
    public SelviMexResourceDictionary()
    {
        // Without this call, the XAML-defined styles are never loaded and the dictionary stays
        // empty.
        this.InitializeComponent();
    }

    private sealed partial class ash
    {
        public ash()
        {
        }
    }
}
