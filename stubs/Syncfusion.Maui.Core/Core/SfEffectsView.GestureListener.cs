// Stand-in for the control vendor's effects view (SfEffectsView): it is also a gesture listener, as the image editor's callers show.
using Syncfusion.Maui.Core.Internals;

namespace Syncfusion.Maui.Core
{
    public partial class SfEffectsView : IGestureListener
    {
    }
}
