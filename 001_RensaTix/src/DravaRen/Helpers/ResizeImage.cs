namespace SelviMex.Helpers;

/// <summary>
/// Writes a copy of an image file scaled down so that its longer side is at most maxSize
/// (DravaRen.Helpers.Utility.ResizeImageAsync does the work).
/// </summary>
public static class ResizeImage
{
    public static Task<bool> Convert(string source, string dest, int maxSize)
        => DravaRen.Helpers.Utility.ResizeImageAsync(source, dest, maxSize);
}
