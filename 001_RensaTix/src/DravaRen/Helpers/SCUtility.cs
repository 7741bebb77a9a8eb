using System;
using System.Diagnostics;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace DravaRen.Helpers;

/// <summary>
/// Images and user names for the views: blobs are fetched once into the cache folder and shown
/// from there; user photos and names come from the user sign-in table.
/// </summary>
public partial class SCUtility
{
    static readonly Lazy<SCUtility> instanceHolder = new Lazy<SCUtility>(() => new SCUtility());

    public static SCUtility Instance => instanceHolder.Value;

    /// <summary>
    /// The blob as an image, downloaded into the cache folder on first use. Null when the name is
    /// empty or the blob cannot be had. kind says what the image is for ("coverimage" ...); all
    /// kinds share the cache.
    /// </summary>
    public async Task<ImageSource> GetImageFileAsync(string container, string blobname, string kind = null)
    {
        var file = await GetLocalFileAsync(container, blobname);
        return file == null ? null : ImageSource.FromFile(file);
    }

    async Task<string> GetLocalFileAsync(string container, string blobname)
    {
        if (string.IsNullOrEmpty(container) || string.IsNullOrEmpty(blobname))
        {
            return null;
        }
        try
        {
            var folder = Path.Combine(FileSystem.CacheDirectory, container);
            Directory.CreateDirectory(folder);
            var file = Path.Combine(folder, Path.GetFileName(blobname));
            if (File.Exists(file) && new FileInfo(file).Length > 0)
            {
                return file;
            }
            if (await ObroLixServiceManager.Instance.DownloadFileFromContainerAsync(file, blobname, container, null) && File.Exists(file))
            {
                return file;
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"GetImageFileAsync {container}/{blobname}: {ex.Message}");
        }
        return null;
    }

    /// <summary>
    /// An objet's cover (a blob of the objet container), or the default cover when it has none.
    /// </summary>
    public Task<ImageSource> GetObroLixCoverImageAsync(ObroLixDataEntity entity)
    {
        return GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, string.IsNullOrEmpty(entity.CoverImage) ? "CO_objet.jpg" : entity.CoverImage);
    }

    /// <summary>
    /// The user's photo thumbnail (a blob of the RensaTix container), or null.
    /// </summary>
    public Task<ImageSource> GetUserTImageSourceByTImage(string thumbnail)
    {
        return GetImageFileAsync(ObroLixServiceManager.RensatixDataContainer, thumbnail);
    }

    /// <summary>
    /// The photo thumbnail of the user with this guid, or null when the user or photo is missing.
    /// </summary>
    public async Task<ImageSource> GetUserTImageSourceByGuidAsync(string userguid)
    {
        var user = await GetUserAsync(userguid);
        return string.IsNullOrEmpty(user?.UserPhotoThumbnail) ? null : await GetUserTImageSourceByTImage(user.UserPhotoThumbnail);
    }

    /// <summary>
    /// The name of the user with this guid, or null when there is no such user.
    /// </summary>
    public async Task<string> GetUserNameByGuidAsync(string userguid)
    {
        return (await GetUserAsync(userguid))?.UserName;
    }

    Task<PELTAVIAPlatformUserSignInItemEntity> GetUserAsync(string userguid)
    {
        if (string.IsNullOrEmpty(userguid))
        {
            return Task.FromResult<PELTAVIAPlatformUserSignInItemEntity>(null);
        }
        return ObroLixServiceManager.Instance.ObtenirElementPremierAsync<PELTAVIAPlatformUserSignInItemEntity>(e => e.RowKey == userguid);
    }

    /// <summary>
    /// The app's bundled picture for a kind of owner ("ObroLix" gives obrolix.png).
    /// </summary>
    public ImageSource GetDefaultImage(string kind)
    {
        return ImageSource.FromFile($"{(kind ?? "default").ToLowerInvariant()}.png");
    }
}
