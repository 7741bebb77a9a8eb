// Stands for the vendor's view export helpers (members part 002 calls); with no screen here there is no rendered image to export.
namespace Syncfusion.Maui.Core
{
    public enum ImageFileFormat
    {
        Jpeg,
        Png,
    }
}

namespace Syncfusion.Maui.Core.Internals
{
    public static partial class ViewExtensions
    {
        /// <summary>Captures the rendered view; headless, nothing is rendered, so the stream is null.</summary>
        public static async System.Threading.Tasks.Task<System.IO.Stream> GetStreamAsync(View view, Syncfusion.Maui.Core.ImageFileFormat imageFileFormat)
        {
            var result = view is IView v ? await v.CaptureAsync() : null;
            return result == null ? null : await result.OpenReadAsync(imageFileFormat == Syncfusion.Maui.Core.ImageFileFormat.Png ? ScreenshotFormat.Png : ScreenshotFormat.Jpeg);
        }

        /// <summary>Saves the rendered view as an image in the app data folder.</summary>
        public static async void SaveAsImage(View view, string fileName)
        {
            using var stream = await GetStreamAsync(view, fileName.EndsWith(".png", StringComparison.OrdinalIgnoreCase) ? Syncfusion.Maui.Core.ImageFileFormat.Png : Syncfusion.Maui.Core.ImageFileFormat.Jpeg);
            if (stream == null)
            {
                return;
            }

            using var file = File.Create(Path.Combine(FileSystem.AppDataDirectory, fileName));
            await stream.CopyToAsync(file);
        }
    }
}
