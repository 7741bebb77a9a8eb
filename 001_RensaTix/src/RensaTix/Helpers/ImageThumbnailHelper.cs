namespace RensaTix.Helpers;

/// <summary>Brings picked or captured photos into the app's cache folder.</summary>
public static class ImageThumbnailHelper
{
    /// <summary>
    /// Copies a picked file to the cache folder under a new unique name (keeping its extension)
    /// and returns the copy's path; null when nothing was picked or the copy failed.
    /// </summary>
    public static async Task<string> LoadFileAsync(FileResult file)
    {
        if (file == null)
            return null;
        try
        {
            var ext = Path.GetExtension(file.FileName ?? file.FullPath);
            var target = Path.Combine(FileSystem.CacheDirectory, Guid.NewGuid().ToString().ToUpper() + (string.IsNullOrEmpty(ext) ? ".jpg" : ext));
            using (var stream = await file.OpenReadAsync())
            using (var output = File.Open(target, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                await stream.CopyToAsync(output);
            }
            return target;
        }
        catch (Exception ex)
        {
            LogHelper.CreateLogWithException("Error", "ImageThumbnailHelper.LoadFileAsync", ex);
            return null;
        }
    }
}
