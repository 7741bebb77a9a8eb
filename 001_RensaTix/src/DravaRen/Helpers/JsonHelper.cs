using System.Threading.Tasks;

namespace DravaRen.Helpers;

public static class JsonHelper
{
    /// <summary>
    /// A deep copy made by a JSON round trip (off the calling thread).
    /// </summary>
    public static Task<T> CloneAsync<T>(T source)
    {
        return Task.Run(() => source == null ? default : JsonDataController.LoadDataFromJSON<T>(JsonDataController.GetJSONStringFromData(source)));
    }
}
