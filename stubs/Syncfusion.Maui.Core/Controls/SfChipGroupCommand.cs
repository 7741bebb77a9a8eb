// Stand-in for the vendor's chip group: the command an action chip runs when clicked, with the chip's item as parameter (bound by the app's posting popup).
using System.Windows.Input;

namespace Syncfusion.Maui.Core
{
    public partial class SfChipGroup
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(SfChipGroup), null);

        public ICommand Command { get => (ICommand)this.GetValue(CommandProperty); set => this.SetValue(CommandProperty, value); }

        protected override void OnChildAdded(Element child)
        {
            base.OnChildAdded(child);
            if (child is SfChip chip)
            {
                chip.Clicked += this.OnActionChipClicked;
            }
        }

        protected override void OnChildRemoved(Element child, int oldLogicalIndex)
        {
            if (child is SfChip chip)
            {
                chip.Clicked -= this.OnActionChipClicked;
            }

            base.OnChildRemoved(child, oldLogicalIndex);
        }

        void OnActionChipClicked(object sender, EventArgs e)
        {
            var item = ((SfChip)sender).Item;
            if (this.ChipType == SfChipsType.Action && this.Command?.CanExecute(item) == true)
            {
                this.Command.Execute(item);
            }
        }
    }
}
