namespace RensaTix.Views.SelviMex;

/// <summary>
/// PELTAVIA Book Resource Dictionary - Contains all PELTAVIA Book specific styles and resources
/// </summary>
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class SelviMexResourceDictionary : ResourceDictionary
{
    /// <summary>
    /// Initializes the PELTAVIA Book Resource Dictionary
    /// </summary>
    public SelviMexResourceDictionary()
    {
        // Any exception from loading is caught and only logged, so construction never throws; on
        // failure the dictionary may hold no styles and lookups from pages that merge it can fail.
        try
        {
            InitializeComponent();
            System.Diagnostics.Debug.WriteLine("[SelviMex] ✅ Resource Dictionary Initialized");
        }
        catch (Exception ex)
        {
            System.Diagnostics.Debug.WriteLine($"[SelviMex] ❌ Error initializing Resource Dictionary: {ex.Message}");
            // Debug output only appears in debug builds.
            System.Diagnostics.Debug.WriteLine($"[SelviMex] StackTrace: {ex.StackTrace}");
        }
    }
}
