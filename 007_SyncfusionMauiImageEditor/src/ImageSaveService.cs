namespace Syncfusion.Maui.ImageEditor
{
    using System.IO;
    using System.Threading.Tasks;

    /// <summary>
    /// Asks the user where to save an image. This plain build has no save picker, so no place is
    /// chosen and the editor saves to its default folder.
    /// </summary>
    internal sealed class ImageSaveService
    {
        /// <summary>
        /// Gets the shared instance.
        /// </summary>
        internal static ImageSaveService Instance { get; } = new ImageSaveService();

        /// <summary>
        /// Gets the full path the user chose for the file, or null when none was chosen.
        /// </summary>
        internal Task<string?> GetImageLocationInfo(string fileName, Stream imageStream)
        {
            return Task.FromResult<string?>(null);
        }
    }
}
