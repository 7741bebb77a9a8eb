// Stand-in for FFImageLoading's transformation, priority and cache types, and the UseFFImageLoading hosting call.
namespace FFImageLoading.Work
{
    public enum LoadingPriority
    {
        Lowest = -6,
        Low = -3,
        Normal = 0,
        High = 3,
        Highest = 6
    }

    public partial interface ITransformation
    {
        string Key { get; }
    }
}

namespace FFImageLoading.Cache
{
    public enum CacheType
    {
        Memory,
        Disk,
        All,
        None
    }
}

namespace FFImageLoading.Transformations
{
    /// <summary>Crops the image to a circle (CachedImage clips itself to the largest circle that fits).</summary>
    public partial class CircleTransformation : FFImageLoading.Work.ITransformation
    {
        public double BorderSize { get; set; }
        public string BorderHexColor { get; set; }
        public string Key => $"CircleTransformation,borderSize={BorderSize},borderHexColor={BorderHexColor}";
    }
}

namespace Maui.FFImageLoading
{
    public static partial class MauiAppBuilderExtensions
    {
        /// <summary>CachedImage is shown by MAUI's own Image handler, so there is nothing more to register.</summary>
        public static MauiAppBuilder UseFFImageLoading(this MauiAppBuilder builder) => builder;
    }
}

// Namespaces the app imports and calls nothing from: each needs a type to exist.
namespace FFImageLoading { internal static class NamespaceAnchor { } }
namespace FFImageLoading.Helpers { internal static class NamespaceAnchor { } }
namespace FFImageLoading.Extensions { internal static class NamespaceAnchor { } }
namespace FFImageLoading.Svg.Maui { internal static class NamespaceAnchor { } }
