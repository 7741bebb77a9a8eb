// Stands for the vendor's drawable view under the namespace part 002 reaches it by (Syncfusion.Maui.Graphics.Internals); the drawing is the core stand-in's.
namespace Syncfusion.Maui.Graphics.Internals
{
    public partial class SfDrawableView : Syncfusion.Maui.Core.SfDrawableView
    {
    }
}
