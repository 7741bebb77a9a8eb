// Stand-in for the vendor core view base: the accessibility scroll hook part 013 (scheduler) overrides.
using Syncfusion.Maui.Graphics.Internals;
namespace Syncfusion.Maui.Core
{
    public partial class SfView
    {
        /// <summary>Brings an accessibility node into view; views that scroll override it.</summary>
        protected virtual void ScrollToCore(SemanticsNode node)
        {
        }
    }
}
