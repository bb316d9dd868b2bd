// Stand-in for the Unity engine (UnityEngine.PlayerPrefs): kept in a JSON file (env UNITY_PLAYERPREFS), written on every change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;

		static string FilePath
		{
			get { return Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS") ?? Path.Combine(Path.GetTempPath(), "chunghak-playerprefs.json"); }
		}

		static Store Data
		{
			get
			{
				if (store == null)
					store = File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();
				return store;
			}
		}

		// Host-facing: forget the in-memory copy so the next use reads the file again (a restart).
		public static void Reload() { store = null; }

		static void Write()
		{
			string dir = Path.GetDirectoryName(Path.GetFullPath(FilePath));
			Directory.CreateDirectory(dir);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
		}

		static void Remove(string key)
		{
			Data.ints.Remove(key);
			Data.floats.Remove(key);
			Data.strings.Remove(key);
		}

		/// <summary>
		/// Each setter rewrites the whole file at once, whereas Unity keeps changes in memory until
		/// Save or application quit.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key); store.ints[key] = value; Write(); }
		public static void SetFloat(string key, float value) { Remove(key); store.floats[key] = value; Write(); }
		public static void SetString(string key, string value) { Remove(key); store.strings[key] = value; Write(); }

		public static int GetInt(string key, int defaultValue = 0) { return Data.ints.TryGetValue(key, out int v) ? v : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0f) { return Data.floats.TryGetValue(key, out float v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return Data.strings.TryGetValue(key, out string v) ? v : defaultValue; }

		public static bool HasKey(string key) { return Data.ints.ContainsKey(key) || store.floats.ContainsKey(key) || store.strings.ContainsKey(key); }
		public static void DeleteKey(string key) { Remove(key); Write(); }
		public static void DeleteAll() { store = new Store(); Write(); }
		public static void Save() { Write(); }
	}
}
