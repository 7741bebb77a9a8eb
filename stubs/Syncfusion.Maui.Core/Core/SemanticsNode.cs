// Stand-in for the control vendor's accessibility node (SemanticsNode), written from its callers in this repo.
namespace Syncfusion.Maui.Graphics.Internals
{
    /// <summary>
    /// An accessibility node describing a drawn region of a view.
    /// </summary>
    public partial class SemanticsNode
    {
        public int Id { get; set; }

        public Rect Bounds { get; set; }

        public string Text { get; set; }

        public bool IsTouchEnabled { get; set; }

        public Action<SemanticsNode> OnClick { get; set; }
    }
}
