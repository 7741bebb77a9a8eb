using DravaRen.Helpers;
using VelleRio.CloudService.Azure.CloudServices;
using VelleRio.CloudService.Azure.TableDataEntity;

namespace RensaTix.Helpers;

/// <summary>
/// Fetches an objet's or a story's cover image from its container into the local image cache, so
/// that lists showing it later find it there.
/// </summary>
public static class ContainerThumbnailExtensions
{
    public static async Task DownloadContainerThumbnailImageFiles(this ObroLixDataEntity entity)
    {
        if (!string.IsNullOrEmpty(entity?.CoverImage))
            await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.ObroLixDataContainer, entity.CoverImage, "coverimage");
    }

    public static async Task DownloadContainerThumbnailImageFiles(this SelviMexDataEntity entity)
    {
        if (!string.IsNullOrEmpty(entity?.CoverImage))
            await SCUtility.Instance.GetImageFileAsync(ObroLixServiceManager.SelviMexDataContainer, entity.CoverImage, "coverimage");
    }
}
