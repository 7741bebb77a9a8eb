// Stand-in for the control vendor's effects view ripple duration (SfEffectsView.RippleAnimationDuration), written from the rich text editor's callers in this repo.
namespace Syncfusion.Maui.Core
{
    public partial class SfEffectsView
    {
        /// <summary>Gets or sets the length of the ripple animation in milliseconds.</summary>
        public double RippleAnimationDuration { get; set; } = 250;
    }
}
