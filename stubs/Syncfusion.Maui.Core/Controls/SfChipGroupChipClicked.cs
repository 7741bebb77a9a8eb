// Stand-in for the vendor's chip group: the ChipClicked event, raised with the tapped chip as sender (handled by the app's posting popup).
namespace Syncfusion.Maui.Core
{
    public partial class SfChipGroup
    {
        EventHandler<EventArgs> chipClicked;

        public event EventHandler<EventArgs> ChipClicked
        {
            add
            {
                if (this.chipClicked == null)
                {
                    foreach (SfChip chip in this.Children.OfType<SfChip>())
                    {
                        chip.Clicked += this.OnChipTapped;
                    }

                    this.ChildAdded += this.OnChipAdded;
                    this.ChildRemoved += this.OnChipRemoved;
                }

                this.chipClicked += value;
            }
            remove
            {
                this.chipClicked -= value;
            }
        }

        void OnChipAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is SfChip chip)
            {
                chip.Clicked += this.OnChipTapped;
            }
        }

        void OnChipRemoved(object sender, ElementEventArgs e)
        {
            if (e.Element is SfChip chip)
            {
                chip.Clicked -= this.OnChipTapped;
            }
        }

        void OnChipTapped(object sender, EventArgs e) => this.chipClicked?.Invoke(sender, e);
    }
}
