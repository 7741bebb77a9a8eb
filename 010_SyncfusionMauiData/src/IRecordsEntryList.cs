using System.Collections;

namespace Syncfusion.Maui.Data
{
    /// <summary>
    /// A list of record entries that can be enumerated without knowing the entry type.
    /// </summary>
    public interface IRecordsEntryList : IEnumerable
    {
    }
}
