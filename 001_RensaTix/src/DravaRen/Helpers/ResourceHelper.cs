/*
 * Reads a typed value from the running application's resource dictionary, falling back to
 * default(T) when there is no application, no such key or no matching type.
 */
namespace DravaRen.Helpers;

public static class ResourceHelper
{
    public static T FindResource<T>(string resourceKey)
    {
        if (Microsoft.Maui.Controls.Application.Current?.Resources is not null)
        {
            if (Microsoft.Maui.Controls.Application.Current.Resources.TryGetValue(resourceKey, out object value))
            {
                if (value is T typedResult)
                    return typedResult;

                // An OnPlatform<T> entry is returned through its implicit conversion to T, which
                // yields the value for the current platform.
                if (value is Microsoft.Maui.Controls.OnPlatform<T> platformResult)
                    return platformResult;
            }
        }

        return default;
    }
}
