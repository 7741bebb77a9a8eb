// Stand-in for the control vendor's glass-look settings of SfView, written from the toolbar's callers in this repo.
namespace Syncfusion.Maui.Core
{
    public partial class SfView
    {
        /// <summary>Gets or sets a value indicating whether the view is drawn with the glass look (a platform effect; kept as state here).</summary>
        public bool IsLiquidGlassEffectEnabled { get; set; }

        /// <summary>Gets or sets the corner radius of the glass look.</summary>
        public double LiquidGlassCornerRadius { get; set; }
    }
}
