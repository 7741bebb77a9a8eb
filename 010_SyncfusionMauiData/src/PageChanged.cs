/*
 * Defines paging event arguments and their handler delegates; the changing arguments inherit a
 * Cancel flag from CancelEventArgs, while the changed arguments only report the new page index.
 */
using ComponentModel = System.ComponentModel;

namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// ComVisible(false) hides this type from COM clients.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public class PageChangingEventArgs : ComponentModel.CancelEventArgs
    {
        public int NewPageIndex { get; set; }
    }

    public class PageChangedEventArgs : System.EventArgs
    {
        public int NewPageIndex { get; set; }
    }

    public delegate void OnDemandItemsLoadingEventHandler(object sender, OnDemandItemsLoadingEventArgs e);
    public delegate void PageChangedEventHandler(object sender, PageChangedEventArgs e);
    public delegate void PageChangingEventHandler(object sender, PageChangingEventArgs e);
}
