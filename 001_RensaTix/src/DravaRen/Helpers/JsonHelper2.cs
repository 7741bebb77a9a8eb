using Newtonsoft.Json;

namespace DravaRen.Helpers;

/// <summary>
/// JSON text in the app's format (DravaRen.Data.JSONDataController), indented for reading.
/// </summary>
public static class JsonHelper2
{
    public static string ToIndentedJson(object data)
    {
        return JsonConvert.SerializeObject(data, Formatting.Indented, DravaRen.Data.JSONDataController.Settings);
    }
}
