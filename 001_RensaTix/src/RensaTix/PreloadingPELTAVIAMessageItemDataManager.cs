/*
 * Keeps one process-wide list of PreloadingData in memory, backed by a JSON file in the app data
 * directory. The first read of Instance runs the constructor once, which loads the file or, when
 * nothing loads, creates an empty list and writes it out. Callers then change
 * CurrentPreloadingData and call Save to write the whole list back, with each file write
 * serialized by a static mutex.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Maui.Storage;

namespace RensaTix
{
	public class PreloadingPELTAVIAMessageItemDataManager
	{
		public static PreloadingPELTAVIAMessageItemDataManager Instance => instanceHolder.Value;

		static private Mutex _mutex = new Mutex();

        /// <summary>
        /// Returns null when the file is missing or holds the JSON literal null;
        /// DateParseHandling.None keeps date-like strings as plain strings instead of parsing them.
        /// </summary>
        public static List<PreloadingData> LoadCurrentPreloadingData(string path)
		{
			// ファイルが存在する場合
			if (File.Exists(path))
			{
				// ファイル読み込み
				return JsonConvert.DeserializeObject<List<PreloadingData>>(File.ReadAllText(path), new JsonSerializerSettings() { DateParseHandling = DateParseHandling.None });
			}

			return null;
		}

		public static void SaveCurrentPreloadingData(string path, List<PreloadingData> list)
		{
			// リストがNullでない
			if (list != null)
			{
				// ファイル書き込み
				var json = JsonConvert.SerializeObject(list, new JsonSerializerSettings() { DateParseHandling = DateParseHandling.None } );

				// 複数箇所でアクセスされてファイルに上書きされてしまうのを防ぐため排他制御
				_mutex.WaitOne();
				// The mutex is unnamed, so it only orders writes within this process; releasing it
				// in finally keeps it from staying held if WriteAllText throws.
				try
				{
					File.WriteAllText(path, json);
				}
				finally
				{
					_mutex.ReleaseMutex();
				}
			}
		}

		// インスタンス生成（委譲先に他のスレッドからのアクセスの待ち合わせ処理が実装されている）
		private static readonly Lazy<PreloadingPELTAVIAMessageItemDataManager> instanceHolder = new Lazy<PreloadingPELTAVIAMessageItemDataManager>(() =>
		{
			return new PreloadingPELTAVIAMessageItemDataManager();
		});

		public PreloadingPELTAVIAMessageItemDataManager()
		{
			var path = Path.Combine(FileSystem.AppDataDirectory, "PreloadingPELTAVIAMessageItemData.Json");

			// 現在のプリロードデータがnullの場合
			if (CurrentPreloadingData == null)
			{
				// ファイル読み込み
				CurrentPreloadingData = LoadCurrentPreloadingData(path);
			}

			// まだfileがnullの場合
			if (CurrentPreloadingData == null)
			{
				// CurrentPreloadingDataでリスト作成
				CurrentPreloadingData = new List<PreloadingData>();
				SaveCurrentPreloadingData(path, CurrentPreloadingData);
			}
		}

		public List<PreloadingData> CurrentPreloadingData { get; set; }

		public void Save()
		{
			var path = Path.Combine(FileSystem.AppDataDirectory, "PreloadingPELTAVIAMessageItemData.Json");

			// リストがNullでない
			if (CurrentPreloadingData != null)
			{
				// ファイル書き込み
				SaveCurrentPreloadingData( path, CurrentPreloadingData );
			}
		}
	}
}
