using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using DravaRen.Data;
using Microsoft.Maui.Storage;

namespace DravaRen.Helpers;

/// <summary>
/// The app's local data: four DataItem trees (common settings, reading history, objet chat items,
/// file box), each kept in memory and saved as a JSON file in the app data folder, and the file
/// box folder.
/// </summary>
public partial class LocalStorageController
{
    static readonly Lazy<LocalStorageController> instanceHolder = new Lazy<LocalStorageController>(() => new LocalStorageController());

    public static LocalStorageController Instance => instanceHolder.Value;

    const string CommonDataName = "CommonData";
    const string HistoryDataName = "HistoryData";
    const string ObroLixDataName = "ObroLixData";
    const string FileBoxDataName = "FileBoxData";

    readonly Dictionary<string, DataItem> _roots = new Dictionary<string, DataItem>();
    readonly object _lock = new object();

    /// <summary>
    /// The folder of the files kept in the file box.
    /// </summary>
    public string FileBoxDataPath => Path.Combine(FileSystem.AppDataDirectory, "FileBox");

    /// <summary>
    /// Creates the data folders; run once at start, before the first Get.
    /// </summary>
    public void Init()
    {
        Directory.CreateDirectory(FileSystem.AppDataDirectory);
        Directory.CreateDirectory(FileBoxDataPath);
    }

    string RootFilePath(string name) => Path.Combine(FileSystem.AppDataDirectory, name + ".json");

    /// <summary>
    /// The tree in memory, read from its file the first time; a missing or unreadable file gives
    /// a new empty tree.
    /// </summary>
    DataItem GetRoot(string name)
    {
        lock (_lock)
        {
            if (_roots.TryGetValue(name, out var root))
            {
                return root;
            }
            try
            {
                var path = RootFilePath(name);
                if (File.Exists(path))
                {
                    root = JsonDataController.LoadDataFromJSON<DataItem>(File.ReadAllText(path));
                }
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"LocalStorageController read {name}: {ex.Message}");
            }
            root ??= DataItemHelper.BuildDefaultDataItem(Guid.NewGuid().ToString().ToUpper(), name);
            root.Properties ??= new Properties();
            root.Items ??= new List<DataItem>();
            _roots[name] = root;
            return root;
        }
    }

    void SaveRoot(string name)
    {
        lock (_lock)
        {
            try
            {
                Directory.CreateDirectory(FileSystem.AppDataDirectory);
                File.WriteAllText(RootFilePath(name), JsonDataController.GetJSONStringFromData(GetRoot(name)));
            }
            catch (Exception ex)
            {
                Trace.WriteLine($"LocalStorageController save {name}: {ex.Message}");
            }
        }
    }

    public DataItem GetCommonDataItem() => GetRoot(CommonDataName);
    public void SaveCommonDataItem() => SaveRoot(CommonDataName);

    public DataItem GetHistoryDataItem() => GetRoot(HistoryDataName);
    public void SaveHistoryDataItem() => SaveRoot(HistoryDataName);

    public DataItem GetObroLixDataItem() => GetRoot(ObroLixDataName);
    public void SaveObroLixDataItem() => SaveRoot(ObroLixDataName);

    public DataItem GetFileBoxDataItem() => GetRoot(FileBoxDataName);
    public void SaveFileBoxDataItem() => SaveRoot(FileBoxDataName);

    /// <summary>
    /// The named child of the item, created and added when missing.
    /// </summary>
    public DataItem GetDataItem(DataItem parent, string name)
    {
        var child = parent.GetDataItemByName(name);
        if (child == null)
        {
            child = DataItemHelper.BuildDefaultDataItem(Guid.NewGuid().ToString().ToUpper(), name);
            parent.Items ??= new List<DataItem>();
            parent.Items.Add(child);
        }
        return child;
    }
}
