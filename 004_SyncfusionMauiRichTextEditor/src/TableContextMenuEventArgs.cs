using System;
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.RichTextEditor
{
    /// <summary>
    /// Event args for showing contextual popup near table from JS.
    /// </summary>
    internal class TableContextMenuEventArgs : EventArgs
    {
        public double X { get; }
        public double Y { get; }
        public TableContextMenuEventArgs(double x, double y)
        {
            // Coordinates are stored unchanged, in whatever space the script reported them.
            X = x;
            Y = y;
        }
    }
}
