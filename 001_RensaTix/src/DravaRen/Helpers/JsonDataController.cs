using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Microsoft.Maui.Storage;

namespace DravaRen.Helpers;

/// <summary>
/// The app's JSON format (that of DravaRen.Data.JSONDataController) plus the local JSON files
/// kept in the app data folder (name + ".json").
/// </summary>
public partial class JsonDataController : DravaRen.Data.JSONDataController
{
    public static T GetJSONDataFromString<T>(string json)
    {
        return LoadDataFromJSON<T>(json);
    }

    static string LocalJsonFilePath(string name)
    {
        return Path.Combine(FileSystem.AppDataDirectory, name + ".json");
    }

    /// <summary>
    /// The list saved under the name; an empty list when there is no file or it cannot be read.
    /// </summary>
    public static List<T> LoadDataEntityToJsonFile<T>(string name)
    {
        try
        {
            var path = LocalJsonFilePath(name);
            if (File.Exists(path))
            {
                return LoadDataFromJSON<List<T>>(File.ReadAllText(path)) ?? new List<T>();
            }
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"LoadDataEntityToJsonFile {name}: {ex.Message}");
        }
        return new List<T>();
    }

    /// <summary>
    /// Saves the whole list under the name, replacing the earlier file.
    /// </summary>
    public static void SaveChatItemsJsonData<T>(string name, List<T> items)
    {
        try
        {
            Directory.CreateDirectory(FileSystem.AppDataDirectory);
            File.WriteAllText(LocalJsonFilePath(name), GetJSONStringFromData(items));
        }
        catch (Exception ex)
        {
            Trace.WriteLine($"SaveChatItemsJsonData {name}: {ex.Message}");
        }
    }
}
