using System.Threading.Tasks;

namespace DravaRen.Helpers;

public partial class LocalStorageController
{
    /// <summary>
    /// Writes the shared data of a book (the tree kept under the book's RowKey) to its file, off
    /// the calling thread; a book whose shared data was never read has nothing to write.
    /// </summary>
    public Task SaveSharedSelviMexDataItemToFile(string rowKey)
    {
        return Task.Run(() =>
        {
            if (string.IsNullOrEmpty(rowKey))
            {
                return;
            }
            bool loaded;
            lock (_lock)
            {
                loaded = _roots.ContainsKey(rowKey);
            }
            if (loaded)
            {
                SaveRoot(rowKey);
            }
        });
    }
}
