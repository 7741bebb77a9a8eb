using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;

namespace DravaRen.Helpers;

public partial class SCUtility
{
    /// <summary>
    /// The blob as an image, as GetImageFileAsync(container, blobname, kind); cachename names what
    /// the image is cached for (all names share the cache folder) and refresh drops the cached copy
    /// first so that the blob is fetched again.
    /// </summary>
    public Task<ImageSource> GetImageFileAsync(string container, string blobname, string kind, string cachename, bool refresh)
    {
        if (refresh && !string.IsNullOrEmpty(container) && !string.IsNullOrEmpty(blobname))
        {
            var file = Path.Combine(FileSystem.CacheDirectory, container, Path.GetFileName(blobname));
            if (File.Exists(file))
            {
                File.Delete(file);
            }
        }
        return GetImageFileAsync(container, blobname, kind);
    }
}
