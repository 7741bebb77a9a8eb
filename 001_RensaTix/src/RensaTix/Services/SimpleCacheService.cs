using System.Collections.Concurrent;

namespace RensaTix.Services
{
    /// <summary>
    /// A process-wide cache of built views and data, by key; a key's group is every key starting
    /// with it.
    /// </summary>
    public static class SimpleCacheService
    {
        static readonly ConcurrentDictionary<string, object> _cache = new ConcurrentDictionary<string, object>();

        /// <summary>
        /// Drops the entries of the group (the key itself and the keys starting with it).
        /// </summary>
        public static void Cache_Clean(string key)
        {
            foreach (var cached in _cache.Keys.Where(k => k.StartsWith(key, StringComparison.Ordinal)).ToList())
            {
                _cache.TryRemove(cached, out _);
            }
        }
    }
}
