using System;
using System.Collections.Generic;

namespace DravaRen.Data;

/// <summary>
/// The named values of a DataItem. The dictionary itself is public (and so is what JSON stores),
/// Get/Set are the usual way in.
/// </summary>
public partial class Properties
{
    public Dictionary<string, object> properties { get; set; } = new Dictionary<string, object>();

    /// <summary>
    /// The stored value, or null when the key is missing.
    /// </summary>
    public object Get(string key)
    {
        if (key == null || properties == null) return null;
        return properties.TryGetValue(key, out var value) ? value : null;
    }

    /// <summary>
    /// Adds or replaces the value under the key.
    /// </summary>
    public void Set<T>(string key, T value)
    {
        properties ??= new Dictionary<string, object>();
        properties[key] = value;
    }

    public bool Remove(string key)
    {
        return properties != null && key != null && properties.Remove(key);
    }

    public bool Contains(string key)
    {
        return properties != null && key != null && properties.ContainsKey(key);
    }
}
