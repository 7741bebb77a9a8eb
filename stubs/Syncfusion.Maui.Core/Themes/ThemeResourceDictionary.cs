// Stand-in for the control vendor's application theme dictionary (SyncfusionThemeResourceDictionary, SfVisuals), written from the rich text editor's callers in this repo.
namespace Syncfusion.Maui.Themes
{
    /// <summary>The visual themes an application can pick.</summary>
    public enum SfVisuals
    {
        MaterialLight,
        MaterialDark,
    }

    /// <summary>
    /// The theme dictionary an application merges into its resources; controls read which visual
    /// theme it holds.
    /// </summary>
    public partial class SyncfusionThemeResourceDictionary : ResourceDictionary
    {
        /// <summary>Gets or sets the visual theme of the application.</summary>
        public SfVisuals VisualTheme { get; set; }
    }
}
