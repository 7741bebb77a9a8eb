using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace DravaRen.Data;

/// <summary>
/// One named value of a DataItem's Properties: its key, its value and the kind of the value (the
/// value's own "Kind" field when it is a JSON object that has one, else the value's type name).
/// </summary>
public class DataItemProperty
{
    public DataItemProperty(string key, object value)
    {
        Key = key;
        Value = value;
    }

    public string Key { get; }

    public object Value { get; }

    public string Kind => Value is JObject obj && obj["Kind"] is JValue kind ? kind.ToString() : Value?.GetType().Name;
}

public partial class Properties
{
    /// <summary>
    /// The named values as DataItemProperty rows (in the dictionary's order), of the type asked.
    /// </summary>
    public IEnumerable<T> OfType<T>()
    {
        return (properties ?? new Dictionary<string, object>()).Select(p => new DataItemProperty(p.Key, p.Value)).OfType<T>();
    }
}
