using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DravaRen.Data;

/// <summary>
/// The app's one JSON format (Newtonsoft). Dates inside property values stay text, so a value
/// written as a string (for example a round-trip "O" timestamp) reads back as the same string.
/// Parse errors are thrown to the caller.
/// </summary>
public partial class JSONDataController
{
    public static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        DateParseHandling = DateParseHandling.None,
        NullValueHandling = NullValueHandling.Include,
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
    };

    public static string GetJSONStringFromData(object data)
    {
        return JsonConvert.SerializeObject(data, Settings);
    }

    public static T LoadDataFromJSON<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json, Settings);
    }

    public static DataItem LoadDataFromJSON(string json)
    {
        return LoadDataFromJSON<DataItem>(json);
    }
}
