/*
 * A single instance, created lazily, loads a PreloadingData list from its JSON file in the app
 * data directory on first access. If nothing loads, it creates an empty list and saves it. Save
 * rewrites the whole file from CurrentPreloadingData.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Collections.Generic;
using Microsoft.Maui.Storage;

namespace RensaTix
{
	public class PreloadingSelviMexItemDataManager
	{
		public static PreloadingSelviMexItemDataManager Instance => instanceHolder.Value;

		/// <summary>
		/// A null result means there is no file or the file holds a JSON null, and the constructor
		/// then falls back to an empty list.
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
				var json = JsonConvert.SerializeObject(list, new JsonSerializerSettings() { DateParseHandling = DateParseHandling.None });

				File.WriteAllText(path, json);
			}
		}

		// インスタンス生成（委譲先に他のスレッドからのアクセスの待ち合わせ処理が実装されている）
		private static readonly Lazy<PreloadingSelviMexItemDataManager> instanceHolder = new Lazy<PreloadingSelviMexItemDataManager>(() =>
		{
			return new PreloadingSelviMexItemDataManager();
		});

		public PreloadingSelviMexItemDataManager()
		{
			var path = Path.Combine(FileSystem.AppDataDirectory, "PreloadingSelviMexItemData.Json");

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
				// Writing the empty list at once means the file exists for later loads, even if
				// Save is never called.
				SaveCurrentPreloadingData(path, CurrentPreloadingData);
			}
		}

		public List<PreloadingData> CurrentPreloadingData { get; set; }

		/// <summary>
		/// Does nothing while CurrentPreloadingData is null, so setting it to null leaves the last
		/// written file as it was.
		/// </summary>
		public void Save()
		{
			var path = Path.Combine(FileSystem.AppDataDirectory, "PreloadingSelviMexItemData.Json");

			// リストがNullでない
			if (CurrentPreloadingData != null)
			{
				// ファイル書き込み
				SaveCurrentPreloadingData(path, CurrentPreloadingData);
			}
		}
	}
}
