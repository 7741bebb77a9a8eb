/*
 * Builds a MAUI resource dictionary that loads its XAML only when AppResources lacks its key,
 * registering itself; later instances merge the registered one.
 */
using Microsoft.Maui.Controls;

namespace RensaTix.Views.SelviMex;

public partial class SelviMexResourceDictionary : ResourceDictionary
{
    public SelviMexResourceDictionary()
    {
        if (!AppResources.IsResourcesLoaded("SelviMexResourceDictionary"))
        {
            InitializeComponent();
            AppResources.AddResources("SelviMexResourceDictionary", this);
        }
        else
        {
            // Merging exposes the stored entries without running InitializeComponent again.
            MergedDictionaries.Add(AppResources.GetResource("SelviMexResourceDictionary") as ResourceDictionary);
        }
    }
}
