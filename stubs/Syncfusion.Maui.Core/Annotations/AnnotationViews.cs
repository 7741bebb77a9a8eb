// Stand-in for the control vendor's annotation views that the PDF viewer derives from (stamp, sticky note, text markup).
namespace Syncfusion.Maui.Core.Annotations
{
    /// <summary>A stamp annotation: the derived view adds the stamp content as a child and draws the selection frame.</summary>
    public partial class StampView : InteractiveGraphicsView
    {
        readonly float opacity;

        public StampView(float opacity)
        {
            this.opacity = opacity;
        }

        internal override float Opacity => this.opacity;
    }

    /// <summary>A sticky note icon; the derived view adds the icon paths as children.</summary>
    public partial class StickyNoteView : InteractiveGraphicsView
    {
        /// <summary>The zoom the note is shown at; the icon keeps its screen size when the derived view counter-scales by it.</summary>
        internal virtual double ZoomFactor => 1;

        /// <summary>Whether the note's dialog has the focus; the note draws its selection frame then.</summary>
        public new bool IsFocused { get; set; }
    }
}

namespace Syncfusion.Maui.Core.Internals
{
    /// <summary>Highlight, underline, strike-out or squiggly marks over text; the derived view adds one child per marked line.</summary>
    public partial class TextMarkupView : Syncfusion.Maui.Core.Annotations.InteractiveGraphicsView
    {
        internal virtual double ZoomFactor => 1;
    }
}
