/*
 * Label subclass whose constructor assigns it a new, empty Style targeting SfLabel.
 */
using Microsoft.Maui.Controls;

namespace Syncfusion.Maui.TreeView
{
    internal class SfLabel : Label
    {
        public SfLabel()
        {
            this.Style = new Style(typeof(SfLabel));
        }
    }
}
