using System.Threading;
using System.Threading.Tasks;


namespace RensaTix.Services
{
    /// <summary>
    /// The alias returned by DownloadAndRegisterAsync is the name XAML uses, so callers must keep
    /// it.
    /// </summary>
    public interface IRuntimeFontService
    {
        /// <summary>
        /// Downloads a font (.ttf or .otf) from a URL (for example an Azure Blob URL with SAS) and registers it.
        /// Returns the alias to reference in XAML.
        /// </summary>
        Task<string> DownloadAndRegisterAsync(string fontUrlOrBlobSas, string alias = null, CancellationToken ct = default);
    }
}
