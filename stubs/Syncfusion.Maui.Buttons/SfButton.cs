// Stands in for the vendor's SfButton: a button that shows Text/ImageSource and runs its Command when tapped.
using Syncfusion.Maui.Core;

namespace Syncfusion.Maui.Buttons
{
    public partial class SfButton : ButtonBase
    {
    }
}
