// Stand-in for the control vendor's view image capture helpers (ViewExtensions), written from their callers in this repo.
namespace Syncfusion.Maui.Core.Internals
{
    public static partial class ViewExtensions
    {
        /// <summary>The view's current look as an image stream; null when the view has no platform view to capture.</summary>
        public static async Task<Stream> GetStreamAsync(this View view, ImageFileFormat imageFileFormat)
        {
            if (view?.Handler == null)
            {
                return null;
            }

            IScreenshotResult result = await view.CaptureAsync();
            if (result == null)
            {
                return null;
            }

            return await result.OpenReadAsync(imageFileFormat == ImageFileFormat.Jpeg ? ScreenshotFormat.Jpeg : ScreenshotFormat.Png);
        }

        /// <summary>Saves the view's current look to a file in the app data folder.</summary>
        public static async void SaveAsImage(this View view, string fileName)
        {
            if (string.IsNullOrEmpty(fileName))
            {
                return;
            }

            ImageFileFormat format = fileName.EndsWith(".jpg", StringComparison.OrdinalIgnoreCase) || fileName.EndsWith(".jpeg", StringComparison.OrdinalIgnoreCase)
                ? ImageFileFormat.Jpeg
                : ImageFileFormat.Png;
            if (!Path.HasExtension(fileName))
            {
                fileName += ".png";
            }

            using Stream stream = await GetStreamAsync(view, format);
            if (stream == null)
            {
                return;
            }

            string path = Path.IsPathRooted(fileName) ? fileName : Path.Combine(FileSystem.AppDataDirectory, fileName);
            using FileStream file = File.Create(path);
            await stream.CopyToAsync(file);
        }
    }
}
