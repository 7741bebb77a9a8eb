// Stand-in for the control vendor's rotator selection data (SelectedIndexChangedEventArgs), written from its callers in this repo.
namespace Syncfusion.Maui.Core.Rotator
{
    /// <summary>The index a rotator moved to.</summary>
    public partial class SelectedIndexChangedEventArgs : EventArgs
    {
        public SelectedIndexChangedEventArgs(int index)
        {
            this.Index = index;
        }

        public int Index { get; }
    }
}
