/*
 * Keeps three JSON-file caches of PreloadingData records under the app data directory, one per
 * manager class, each reached through a lazily created singleton. On construction a manager loads
 * its list from its own file; if the file is missing, empty or unparsable it starts an empty list
 * and writes it back at once. Callers change CurrentPreloadingData in memory and must call Save to
 * persist it, since nothing is written automatically.
 */
using Newtonsoft.Json;

namespace RensaTix
{

    /// <summary>
    /// One cached record; Data and LastTokenData are opaque strings, so their contents are up to
    /// the caller.
    /// </summary>
    public class PreloadingData
    {
        public string Guid { get; set; }
        public string Type { get; set; }
        public string Data { get; set; }
        public string LastDate { get; set; }
        public string LastTokenData { get; set; }
    }

    public class PreloadingDataManager
    {
        /// <summary>
        /// Lazy&lt;T&gt; built from a factory is thread-safe by default, so concurrent first reads
        /// of Instance create one manager and read the file once.
        /// </summary>
        private static readonly Lazy<PreloadingDataManager> instanceHolder
                 = new Lazy<PreloadingDataManager>(
                  () =>
                  {
                      return new PreloadingDataManager();
                  });
        public static PreloadingDataManager Instance { get => instanceHolder.Value; }
        public PreloadingDataManager()
        {
            string FilePath = Path.Combine(FileSystem.AppDataDirectory, "PreloadingData.Json");

            if (CurrentPreloadingData == null)
            {
                CurrentPreloadingData = LoadCurrentPreloadingData(FilePath);
            }

            // Covers a missing file, malformed JSON, an empty file and a file holding the JSON
            // literal null; a malformed file is overwritten with an empty list, so its old
            // contents are lost.
            if (CurrentPreloadingData == null)
            {
                CurrentPreloadingData = [];
                SaveCurrentPreloadingData(FilePath, CurrentPreloadingData);
            }
        }

        /// <summary>
        /// Returns null when the file does not exist or holds malformed JSON.
        /// </summary>
        public static List<PreloadingData> LoadCurrentPreloadingData(string path)
        {
            if (File.Exists(path))
            {
                // DateParseHandling.None stops Json.NET from turning date-like text into DateTime
                // while reading, which would otherwise reformat LastDate and similar strings on
                // load.
                var Settings = new JsonSerializerSettings
                {
                    DateParseHandling = DateParseHandling.None
                };

                // Read outside the try, so an IO error here reaches the caller instead of
                // returning null; only JsonException is caught.
                var jsonString = File.ReadAllText(path);
                
                try
                {
                    // An empty file text deserializes to null as well, which the constructor
                    // treats like a missing file.
                    return JsonConvert.DeserializeObject<List<PreloadingData>>(jsonString, Settings);
                }
                catch (JsonException)
                {
                    return null;
                }
            }

            return null;
        }


        public static void SaveCurrentPreloadingData(string path, List<PreloadingData> list)
        {
            // A null list is ignored, leaving any existing file untouched.
            if (list != null)
            {
                var Settings = new JsonSerializerSettings
                {
                    DateParseHandling = DateParseHandling.None
                };

                var json = JsonConvert.SerializeObject(list, Settings);
                
                // WriteAllText replaces the whole file, so each save rewrites the full list, and
                // an IO failure throws to the caller.
                File.WriteAllText(path, json);
            }
        }

        public List<PreloadingData> CurrentPreloadingData { get; set; }


        /// <summary>
        /// Builds the same path as the constructor; the file name in both places must match or
        /// loads and saves diverge.
        /// </summary>
        public void Save()
        {
            string FilePath = Path.Combine(FileSystem.AppDataDirectory, "PreloadingData.Json");

            if (CurrentPreloadingData != null)
            {
                SaveCurrentPreloadingData(FilePath, CurrentPreloadingData);
            }
        }


    }



    /// <summary>
    /// Second store, backed by PreloadingFeedItemData.Json, with the same load-or-create behavior
    /// as the first.
    /// </summary>
    public class PreloadingFeedItemDataManager
    {
        private static readonly Lazy<PreloadingFeedItemDataManager> instanceHolder
                 = new Lazy<PreloadingFeedItemDataManager>(
                  () =>
                  {
                      return new PreloadingFeedItemDataManager();
                  });
        public static PreloadingFeedItemDataManager Instance { get => instanceHolder.Value; }
        public PreloadingFeedItemDataManager()
        {
            string FilePath = Path.Combine(FileSystem.AppDataDirectory, "PreloadingFeedItemData.Json");

            if (CurrentPreloadingData == null)
            {
                CurrentPreloadingData = LoadCurrentPreloadingData(FilePath);
            }

            if (CurrentPreloadingData == null)
            {
                CurrentPreloadingData = [];
                SaveCurrentPreloadingData(FilePath, CurrentPreloadingData);
            }
        }

        // The same file format and rules as the first store.
        public static List<PreloadingData> LoadCurrentPreloadingData(string path) => PreloadingDataManager.LoadCurrentPreloadingData(path);


        /// <summary>
        /// A separate copy of the first store's save logic, so changes to PreloadingDataManager's
        /// serializer settings do not carry over here.
        /// </summary>
        public static void SaveCurrentPreloadingData(string path, List<PreloadingData> list)
        {
            if (list != null)
            {
                var Settings = new JsonSerializerSettings
                {
                    DateParseHandling = DateParseHandling.None
                };

                var json = JsonConvert.SerializeObject(list, Settings);

                File.WriteAllText(path, json);
            }
        }

        public List<PreloadingData> CurrentPreloadingData { get; set; }


        public void Save()
        {
            string FilePath = Path.Combine(FileSystem.AppDataDirectory, "PreloadingFeedItemData.Json");

            if (CurrentPreloadingData != null)
            {
                SaveCurrentPreloadingData(FilePath, CurrentPreloadingData);
            }
        }
    }


    /// <summary>
    /// Third store, backed by PreloadingObjetFeedItemData.Json, following the same pattern.
    /// </summary>
    public class PreloadingObjetFeedItemDataManager
    {
        private static readonly Lazy<PreloadingObjetFeedItemDataManager> instanceHolder
                 = new Lazy<PreloadingObjetFeedItemDataManager>(
                  () =>
                  {
                      return new PreloadingObjetFeedItemDataManager();
                  });
        public static PreloadingObjetFeedItemDataManager Instance { get => instanceHolder.Value; }
        public PreloadingObjetFeedItemDataManager()
        {
            string FilePath = Path.Combine(FileSystem.AppDataDirectory, "PreloadingObjetFeedItemData.Json");

            if (CurrentPreloadingData == null)
            {
                CurrentPreloadingData = LoadCurrentPreloadingData(FilePath);
            }

            if (CurrentPreloadingData == null)
            {
                CurrentPreloadingData = [];
                SaveCurrentPreloadingData(FilePath, CurrentPreloadingData);
            }
        }

        // The same file format and rules as the first store.
        public static List<PreloadingData> LoadCurrentPreloadingData(string path) => PreloadingDataManager.LoadCurrentPreloadingData(path);


        public static void SaveCurrentPreloadingData(string path, List<PreloadingData> list)
        {
            if (list != null)
            {
                // Produces the same output as the other two stores; the settings object is just
                // created inline.
                var json = JsonConvert.SerializeObject(list, new JsonSerializerSettings
                {
                    DateParseHandling = DateParseHandling.None
                });

                System.IO.File.WriteAllText(path, json);
            }
        }

        public List<PreloadingData> CurrentPreloadingData { get; set; }


        public void Save()
        {
            string FilePath = Path.Combine(FileSystem.AppDataDirectory, "PreloadingObjetFeedItemData.Json");

            if (CurrentPreloadingData != null)
            {
                SaveCurrentPreloadingData(FilePath, CurrentPreloadingData);
            }
        }

    }
}
