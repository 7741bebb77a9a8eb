namespace RensaTix.Helpers;

/// <summary>
/// Thumbnails of local video files, kept in the cache folder under the video's name. No video
/// decoder is available to this app here, so a video without a stored thumbnail shows the
/// generic video icon.
/// </summary>
public static class LocalVideoThumbnailService
{
    /// <summary>Path of the stored thumbnail of a video at the given size.</summary>
    public static string ThumbnailPath(string videoPath, int maxSize)
    {
        return Path.Combine(FileSystem.CacheDirectory, "thumbnails", $"{Path.GetFileNameWithoutExtension(videoPath)}_{maxSize}.jpg");
    }

    public static async Task<ImageSource> GetOrCreateThumbnailAsync(string videoPath, int maxSize, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        var thumbnail = ThumbnailPath(videoPath, maxSize);
        if (File.Exists(thumbnail))
        {
            return await DravaRen.Helpers.Utility.ResizeImageAsync(thumbnail, maxSize);
        }
        return ImageSource.FromFile("video_100.png");
    }
}
