// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file (PlayerPrefs.json) under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
		}

		static readonly object s_lock = new object();
		static Store s_store;

		static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

		static Store Data
		{
			get
			{
				if (s_store != null) return s_store;
				try { s_store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : null; }
				catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
				return s_store ?? (s_store = new Store());
			}
		}

		/// <summary>Forgets the in-memory values; the file is read again on next use.</summary>
		internal static void ClearCache() { lock (s_lock) s_store = null; }

		static void Remove(Store d, string key) { d.Strings.Remove(key); d.Ints.Remove(key); }

		/// <summary>
		/// This stub writes the file as soon as any value is set. Unity keeps changes in memory
		/// until PlayerPrefs.Save is called or the application quits.
		/// </summary>
		public static void SetString(string key, string value) { lock (s_lock) { var d = Data; Remove(d, key); d.Strings[key] = value ?? ""; Write(); } }
		public static void SetInt(string key, int value) { lock (s_lock) { var d = Data; Remove(d, key); d.Ints[key] = value; Write(); } }
		public static string GetString(string key, string defaultValue) { lock (s_lock) return Data.Strings.TryGetValue(key, out var v) ? v : defaultValue; }
		public static int GetInt(string key, int defaultValue) { lock (s_lock) return Data.Ints.TryGetValue(key, out var v) ? v : defaultValue; }
		public static void Save() { lock (s_lock) Write(); }

		static void Write()
		{
			try
			{
				var tmp = FilePath + ".tmp";
				File.WriteAllText(tmp, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
				File.Move(tmp, FilePath, true);
			}
			catch (Exception e) { Debug.LogWarning("PlayerPrefs not saved: " + e.Message); }
		}
	}
}
