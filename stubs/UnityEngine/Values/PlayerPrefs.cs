// Stand-in for the Unity engine's PlayerPrefs: ints, floats and strings kept in
// <persistentDataPath>/PlayerPrefs.json, written through on every change, read lazily on first use and
// read again when persistentDataPath changes or after Reload().
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		private static readonly JsonSerializerOptions options = new JsonSerializerOptions
		{
			WriteIndented = true,
			NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
		};

		private static Store store;
		private static string loadedFrom;

		private static string FilePath(string folder) => Path.Combine(folder, "PlayerPrefs.json");

		private static Store Data
		{
			get
			{
				string folder = Application.persistentDataFolder;
				if (store == null || folder != loadedFrom)
				{
					loadedFrom = folder;
					store = null;
					string file = FilePath(folder);
					if (File.Exists(file))
					{
						try { store = JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options); }
						catch (JsonException e) { Debug.LogWarning("PlayerPrefs: unreadable " + file + ", starting empty: " + e.Message); }
					}
					store = store ?? new Store();
				}
				return store;
			}
		}

		/// <summary>Forgets what was read; the next access reads the file of the current persistentDataPath.</summary>
		public static void Reload() { store = null; }

		public static void Save()
		{
			Store s = Data;
			Directory.CreateDirectory(loadedFrom);
			File.WriteAllText(FilePath(loadedFrom), JsonSerializer.Serialize(s, options));
		}

		private static Store Remove(string key)
		{
			Store s = Data;
			s.ints.Remove(key);
			s.floats.Remove(key);
			s.strings.Remove(key);
			return s;
		}

		/// <summary>
		/// Each setter here writes the file at once through Save. Unity keeps changes in memory
		/// until Save is called or the application quits.
		/// </summary>
		public static void SetInt(string key, int value) { Remove(key).ints[key] = value; Save(); }
		public static void SetFloat(string key, float value) { Remove(key).floats[key] = value; Save(); }
		public static void SetString(string key, string value) { Remove(key).strings[key] = value; Save(); }

		public static int GetInt(string key) => GetInt(key, 0);
		public static int GetInt(string key, int defaultValue) => Data.ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static float GetFloat(string key) => GetFloat(key, 0f);
		public static float GetFloat(string key, float defaultValue) => Data.floats.TryGetValue(key, out float v) ? v : defaultValue;
		public static string GetString(string key) => GetString(key, "");
		public static string GetString(string key, string defaultValue) => Data.strings.TryGetValue(key, out string v) ? v : defaultValue;

		public static bool HasKey(string key)
		{
			Store s = Data;
			return s.ints.ContainsKey(key) || s.floats.ContainsKey(key) || s.strings.ContainsKey(key);
		}
	}
}
