namespace DravaRen.Helpers;

public partial class SCUtility
{
    /// <summary>
    /// A stored image, called with the size text and cache flag some views pass: the image is
    /// read the same way (by container, blob and kind).
    /// </summary>
    public Task<ImageSource> GetImageFileAsync(string container, string blobname, string kind, string size, bool useCache)
    {
        return GetImageFileAsync(container, blobname, kind);
    }
}
