using System;
using System.Collections.Generic;
using System.Linq;

namespace DravaRen.Data;

/// <summary>
/// One node of the app's document tree: a guid, a name, a bag of named properties and child
/// items. Books, chats, history and settings are all stored as DataItem trees and saved as JSON.
/// </summary>
public partial class DataItem
{
    public string Guid { get; set; }

    public string Name { get; set; }

    public Properties Properties { get; set; } = new Properties();

    public List<DataItem> Items { get; set; } = new List<DataItem>();

    /// <summary>
    /// The first direct child with this name, or null.
    /// </summary>
    public DataItem GetDataItemByName(string name)
    {
        return Items?.FirstOrDefault(e => e != null && e.Name == name);
    }

    /// <summary>
    /// The first direct child with this guid, or null.
    /// </summary>
    public DataItem GetDataItemByGuid(string guid)
    {
        return Items?.FirstOrDefault(e => e != null && e.Guid == guid);
    }

    /// <summary>
    /// The property as text; a missing or non-text value gives null.
    /// </summary>
    public string GetString(string key)
    {
        return Properties?.Get(key) as string;
    }

    public void SetString(string key, string value)
    {
        Properties ??= new Properties();
        Properties.Set<string>(key, value);
    }
}
