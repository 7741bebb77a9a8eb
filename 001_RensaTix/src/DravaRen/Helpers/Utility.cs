using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using SkiaSharp;

namespace DravaRen.Helpers;

/// <summary>
/// Image files (resize, size, capture, album), counts for display and file checksums.
/// </summary>
public static partial class Utility
{
    /// <summary>
    /// A count as shown under a post: 999, 1.2K, 3.4M.
    /// </summary>
    public static string FormattedCount(int count)
    {
        if (count >= 1_000_000) return (count / 1_000_000.0).ToString("0.#") + "M";
        if (count >= 1_000) return (count / 1_000.0).ToString("0.#") + "K";
        return count.ToString();
    }

    /// <summary>
    /// Writes the image to dest, scaled down so that its longer side is at most maxSize
    /// (0 keeps the size). Returns false when the source cannot be read as an image.
    /// </summary>
    public static async Task<bool> ResizeImageAsync(string source, string dest, int maxSize = 1080)
    {
        try
        {
            using var image = await Task.Run(() => SKBitmap.Decode(source)) ?? throw new InvalidDataException("not an image");
            var resized = image;
            if (maxSize > 0 && Math.Max(image.Width, image.Height) > maxSize)
            {
                // Fits the image inside maxSize x maxSize, keeping its aspect ratio.
                var ratio = Math.Min((double)maxSize / image.Width, (double)maxSize / image.Height);
                var info = new SKImageInfo(Math.Max(1, (int)Math.Round(image.Width * ratio)), Math.Max(1, (int)Math.Round(image.Height * ratio)));
                resized = image.Resize(info, new SKSamplingOptions(SKCubicResampler.Mitchell)) ?? throw new InvalidDataException("cannot resize");
            }
            try
            {
                var folder = Path.GetDirectoryName(dest);
                if (!string.IsNullOrEmpty(folder)) Directory.CreateDirectory(folder);
                using var data = resized.Encode(EncodedFormatOf(dest), 75) ?? throw new InvalidDataException("cannot encode");
                await File.WriteAllBytesAsync(dest, data.ToArray());
            }
            finally
            {
                if (!ReferenceEquals(resized, image)) resized.Dispose();
            }
            return true;
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"ResizeImageAsync {source}: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// The image format a file name's extension asks for (JPEG, PNG or WebP).
    /// </summary>
    static SKEncodedImageFormat EncodedFormatOf(string path) => Path.GetExtension(path).ToLowerInvariant() switch
    {
        ".jpg" or ".jpeg" => SKEncodedImageFormat.Jpeg,
        ".png" => SKEncodedImageFormat.Png,
        ".webp" => SKEncodedImageFormat.Webp,
        var other => throw new NotSupportedException($"no encoder for '{other}'"),
    };

    /// <summary>
    /// The image scaled down to maxSize (a copy in the cache folder), for previews; null when it
    /// cannot be read.
    /// </summary>
    public static async Task<ImageSource> ResizeImageAsync(string source, int maxSize)
    {
        if (string.IsNullOrEmpty(source)) return null;
        var dest = Path.Combine(FileSystem.CacheDirectory, "resized", $"{maxSize}_{Path.GetFileName(source)}");
        return await ResizeImageAsync(source, dest, maxSize) ? ImageSource.FromFile(dest) : null;
    }

    /// <summary>
    /// The pixel size of a file image; null for other sources or unreadable files.
    /// </summary>
    public static async Task<Microsoft.Maui.Graphics.Size?> GetImageSizeAsync(ImageSource source)
    {
        if (source is not FileImageSource file || string.IsNullOrEmpty(file.File) || !File.Exists(file.File)) return null;
        try
        {
            using var codec = await Task.Run(() => SKCodec.Create(file.File));
            return codec == null ? null : new Microsoft.Maui.Graphics.Size(codec.Info.Width, codec.Info.Height);
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"GetImageSizeAsync {file.File}: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// A PNG of the view as it shows now, in the cache folder; null when the view cannot be
    /// captured.
    /// </summary>
    public static async Task<string> SaveContentViewAsImageAsync(VisualElement view)
    {
        try
        {
            var shot = await view.CaptureAsync();
            if (shot == null) return null;
            var path = Path.Combine(FileSystem.CacheDirectory, $"capture_{Guid.NewGuid():N}.png");
            using (var stream = await shot.OpenReadAsync())
            using (var file = File.Create(path))
            {
                await stream.CopyToAsync(file);
            }
            return path;
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"SaveContentViewAsImageAsync: {ex.Message}");
            return null;
        }
    }

    /// <summary>
    /// Copies the picture into the user's pictures folder (the app data "Album" folder when the
    /// system has none); false when it cannot be copied.
    /// </summary>
    public static async Task<bool> SaveImageToAlbumAsync(string path)
    {
        try
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return false;
            var album = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures);
            if (string.IsNullOrEmpty(album)) album = Path.Combine(FileSystem.AppDataDirectory, "Album");
            Directory.CreateDirectory(album);
            using var from = File.OpenRead(path);
            using var to = File.Create(Path.Combine(album, Path.GetFileName(path)));
            await from.CopyToAsync(to);
            return true;
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"SaveImageToAlbumAsync {path}: {ex.Message}");
            return false;
        }
    }

    /// <summary>
    /// The file's MD5 as lower-case hex.
    /// </summary>
    public static string checkMD5(string path)
    {
        using var md5 = MD5.Create();
        using var stream = File.OpenRead(path);
        return Convert.ToHexString(md5.ComputeHash(stream)).ToLowerInvariant();
    }
}
