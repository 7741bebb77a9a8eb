using System.Collections;
using System.Collections.ObjectModel;

namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// A view over a source collection: its records, in the order its sort descriptions give.
    /// </summary>
    public interface ICollectionViewAdv
    {
        IEnumerable SourceCollection { get; }

        IRecordsList Records { get; }

        ObservableCollection<SortDescription> SortDescriptions { get; }

        ItemPropertiesProvider GetPropertyAccessProvider();

        void Refresh();
    }
}
