// Stands in for the vendor's PopupLayout: the popup host that shows a popup over a layout (it opens and closes as SfPopup does).
namespace Syncfusion.Maui.Popup
{
    public partial class PopupLayout : SfPopup
    {
    }
}
