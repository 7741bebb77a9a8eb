// Stands for the vendor's base view (members part 012 calls): a view holding child views.
namespace Syncfusion.Maui.Core
{
    public partial class SfView : View
    {
        readonly List<View> children = new();

        /// <summary>The child views, in the order they were added.</summary>
        public IReadOnlyList<View> Children => children;

        public void Add(View view)
        {
            children.Add(view);
            AddLogicalChild(view);
        }

        public void Remove(View view)
        {
            if (children.Remove(view))
            {
                RemoveLogicalChild(view);
            }
        }
    }
}
