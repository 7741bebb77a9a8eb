using System.Text.Json;

namespace RensaTix.Helpers;

/// <summary>Turns a posting's keyed dialog properties into the text column they are stored in.</summary>
public static class PropertiesDictionaryToStringConverter
{
    /// <summary>The entries as a JSON list of {"Key":…, "Value":…}, in the dictionary's order.</summary>
    public static string ConvertPropertiesDictToList(Dictionary<string, string> properties)
    {
        var list = (properties ?? new()).Select(x => new { x.Key, x.Value }).ToList();
        return JsonSerializer.Serialize(list);
    }
}
