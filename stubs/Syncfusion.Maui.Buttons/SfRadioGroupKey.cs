// Stands in for the vendor's SfRadioGroupKey: a key object that names a group of radio buttons.
namespace Syncfusion.Maui.Buttons
{
    public partial class SfRadioGroupKey
    {
    }
}
