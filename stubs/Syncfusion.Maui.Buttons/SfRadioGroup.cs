// Stands in for the vendor's SfRadioGroup: lays out radio buttons and keeps only one of them checked.
namespace Syncfusion.Maui.Buttons
{
    public partial class SfRadioGroup : StackLayout
    {
        internal void OnChecked(SfRadioButton radio)
        {
            foreach (var child in Children)
            {
                if (child is SfRadioButton other && !ReferenceEquals(other, radio))
                {
                    other.IsChecked = false;
                }
            }
        }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is SfRadioButton radio && radio.IsChecked)
            {
                OnChecked(radio);
            }
        }
    }
}
