// Stand-in for the platform's key/value stores (Essentials Preferences and SecureStorage): values kept
// as JSON files in the host's local folder, one file per store and shared name.
using System.Text.Json;
using Microsoft.Maui.Storage;

namespace RensaTix.Host.Platform;

sealed class JsonStore(string path)
{
    readonly object _lock = new();

    public Dictionary<string, string> Load()
    {
        lock (_lock)
            return File.Exists(path)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new()
                : new();
    }

    public void Save(Dictionary<string, string> values)
    {
        lock (_lock)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    public void Update(Action<Dictionary<string, string>> change)
    {
        lock (_lock)
        {
            var values = Load();
            change(values);
            Save(values);
        }
    }
}

public sealed class HostPreferences(string folder) : IPreferences
{
    JsonStore Store(string sharedName) => new(Path.Combine(folder, $"preferences{(string.IsNullOrEmpty(sharedName) ? "" : "." + sharedName)}.json"));

    public bool ContainsKey(string key, string sharedName = null) => Store(sharedName).Load().ContainsKey(key);

    public void Remove(string key, string sharedName = null) => Store(sharedName).Update(v => v.Remove(key));

    public void Clear(string sharedName = null) => Store(sharedName).Save(new());

    /// <summary>
    /// Any type of value is stored through its invariant string, unlike MAUI's Preferences, which
    /// throws NotSupportedException for a type outside its supported list.
    /// </summary>
    public void Set<T>(string key, T value, string sharedName = null)
    {
        Store(sharedName).Update(v =>
        {
            if (value is null)
                v.Remove(key);
            else
                v[key] = value is DateTime dt ? dt.ToBinary().ToString() : Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
        });
    }

    public T Get<T>(string key, T defaultValue, string sharedName = null)
    {
        if (!Store(sharedName).Load().TryGetValue(key, out var text))
            return defaultValue;
        var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        if (type == typeof(string))
            return (T)(object)text;
        if (type == typeof(DateTime))
            return (T)(object)DateTime.FromBinary(long.Parse(text));
        if (type == typeof(DateTimeOffset))
            return (T)(object)DateTimeOffset.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        return (T)Convert.ChangeType(text, type, System.Globalization.CultureInfo.InvariantCulture);
    }
}

public sealed class HostSecureStorage(string folder) : ISecureStorage
{
    /// <summary>
    /// Values are written as plain JSON text, unlike the platform's SecureStorage, which keeps them
    /// encrypted with the device's key store.
    /// </summary>
    readonly JsonStore _store = new(Path.Combine(folder, "securestorage.json"));

    public Task<string> GetAsync(string key) => Task.FromResult(_store.Load().TryGetValue(key, out var v) ? v : null);

    public Task SetAsync(string key, string value)
    {
        _store.Update(v => v[key] = value);
        return Task.CompletedTask;
    }

    public bool Remove(string key)
    {
        var removed = false;
        _store.Update(v => removed = v.Remove(key));
        return removed;
    }

    public void RemoveAll() => _store.Save(new());
}
