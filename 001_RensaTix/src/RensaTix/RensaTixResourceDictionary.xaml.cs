/*
 * Partial class with build-time compiled XAML, loaded by InitializeComponent on construction.
 */
namespace RensaTix;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class RensaTixResourceDictionary
{
    public RensaTixResourceDictionary()
    {
        InitializeComponent();
    }
}
