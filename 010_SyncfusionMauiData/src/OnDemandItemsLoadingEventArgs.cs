/*
 * Carries the start index and page size for an on-demand item load.
 */
using EventArgs = System.EventArgs;

namespace Syncfusion.Maui.Data
{
    public class OnDemandItemsLoadingEventArgs : EventArgs
    {
        public int StartIndex { get; set; }

        public int PageSize { get; set; }
    }
}
