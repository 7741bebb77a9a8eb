// Stand-in for the control vendor's paging layout base (SnapLayout), written from its callers in this repo.
namespace Syncfusion.Maui.Core
{
    /// <summary>
    /// A layout whose children are pages that derived views move between; it keeps whether a
    /// page change is animating.
    /// </summary>
    public partial class SnapLayout : SfView
    {
        internal bool IsAnimationRunning { get; set; }
    }
}
