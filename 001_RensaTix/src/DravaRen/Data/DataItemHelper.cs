using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;

namespace DravaRen.Data;

/// <summary>
/// Typed reads and writes of DataItem properties (all stored as text) and loading of DataItem
/// trees from JSON.
/// </summary>
public partial class DataItemHelper
{
    /// <summary>
    /// A new item with the given guid and name and empty property and child collections.
    /// </summary>
    public static DataItem BuildDefaultDataItem(string guid, string name)
    {
        return new DataItem()
        {
            Guid = guid,
            Name = name,
            Properties = new Properties(),
            Items = new List<DataItem>(),
        };
    }

    /// <summary>
    /// The property as text; missing, non-text or a null item give null.
    /// </summary>
    public static string GetString(DataItem data, string key)
    {
        return data?.Properties?.Get(key) as string;
    }

    public static void SetString(DataItem data, string key, string value)
    {
        data?.SetString(key, value);
    }

    /// <summary>
    /// The property parsed as an integer; missing or unparsable text gives dvalue.
    /// </summary>
    public static int GetInt(DataItem data, string key, int dvalue = 0)
    {
        var text = GetString(data, key);
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var value) ? value : dvalue;
    }

    /// <summary>
    /// The property read as a hex colour ("#RRGGBB" / "#AARRGGBB"); missing or unparsable text
    /// gives dvalue (black when none is given).
    /// </summary>
    public static Color GetColor(DataItem data, string key, Color dvalue = null)
    {
        var text = GetString(data, key);
        if (!string.IsNullOrEmpty(text) && Color.TryParse(text, out var color))
        {
            return color;
        }
        return dvalue ?? Colors.Black;
    }

    /// <summary>
    /// The property parsed as a date with offset (round-trip "O" text); found is false when it is
    /// missing or unparsable.
    /// </summary>
    public static (bool found, DateTimeOffset? dateTimeoffset) GetDateTime(DataItem data, string key)
    {
        var text = GetString(data, key);
        if (!string.IsNullOrEmpty(text) &&
            DateTimeOffset.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var value))
        {
            return (true, value);
        }
        return (false, null);
    }

    /// <summary>
    /// Parses a JSON text into a DataItem; empty text gives null.
    /// </summary>
    public static DataItem FromJsonString(string json)
    {
        if (string.IsNullOrWhiteSpace(json)) return null;
        return JSONDataController.LoadDataFromJSON<DataItem>(json);
    }

    /// <summary>
    /// Reads a DataItem from a local JSON file (a relative name is taken inside the app data
    /// folder). A missing file or unreadable content gives null.
    /// </summary>
    public static async Task<DataItem> FromJSONAsync(string file)
    {
        if (string.IsNullOrEmpty(file)) return null;
        try
        {
            var path = Path.IsPathRooted(file) ? file : Path.Combine(FileSystem.AppDataDirectory, file);
            if (!File.Exists(path)) return null;
            var json = await File.ReadAllTextAsync(path);
            return FromJsonString(json);
        }
        catch (Exception)
        {
            return null;
        }
    }
}
