using System.Globalization;
using System.Resources;

namespace RensaTix.Resources.Strings;

/// <summary>
/// The app's strings (AppResources.resx) for the current UI culture.
/// </summary>
public class AppResources
{
    static ResourceManager resourceMan;

    public static ResourceManager ResourceManager =>
        resourceMan ??= new ResourceManager("RensaTix.Resources.Strings.AppResources", typeof(AppResources).Assembly);

    public static CultureInfo Culture { get; set; }

    public static string Common_Fuel => ResourceManager.GetString("Common_Fuel", Culture);
    public static string ConnecttionBoardSearchComplete => ResourceManager.GetString("ConnecttionBoardSearchComplete", Culture);
    public static string ConnecttionBookDateViaNotAvailable => ResourceManager.GetString("ConnecttionBookDateViaNotAvailable", Culture);
}
