/*
 * Holds the drag popup grid built for the given tree view; ZIndex 1 draws it above siblings at the
 * default 0, with slots for an invalid-drop icon label and a dragged-items count label.
 */
using System.Collections.Concurrent;
using System.Runtime.CompilerServices;

#nullable disable

namespace Syncfusion.Maui.TreeView
{
    internal sealed class DragView : SfGrid
    {
        internal SfIconLabel InvalidDropLabel;
        internal SfItemCountLabel DraggingItemsCountLabel;
        internal SfDragPopupGrid DragPopupGrid;

        internal DragView(SfTreeView treeView)
        {
            this.ZIndex = 1;
            this.DragPopupGrid = new SfDragPopupGrid(treeView);
        }
    }
}
