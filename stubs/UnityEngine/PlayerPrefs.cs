// Stands in for UnityEngine.PlayerPrefs: values kept in PlayerPrefs.json in Engine.persistentDataPath (the host sets it).
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		sealed class Store
		{
			public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
			public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store = new Store();

		static string FilePath { get { return Path.Combine(Engine.persistentDataPath, "PlayerPrefs.json"); } }

		// Reads the file of the current persistent folder (Engine.SetPaths and Engine.Reset call it).
		internal static void Load()
		{
			store = new Store();
			if (File.Exists(FilePath))
			{
				store = JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) ?? new Store();
			}
		}

		public static void Save()
		{
			if (Engine.persistentDataPath.Length == 0)
			{
				return;
			}
			Directory.CreateDirectory(Engine.persistentDataPath);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(store));
		}

		static void Remove(string key)
		{
			store.ints.Remove(key);
			store.floats.Remove(key);
			store.strings.Remove(key);
		}

		/// <summary>
		/// Each setter and DeleteAll write the whole store to disk at once; Unity keeps changes in
		/// memory and writes them only on Save or when the application quits.
		/// </summary>
		public static void SetInt(string key, int value)
		{
			Remove(key);
			store.ints[key] = value;
			Save();
		}

		public static void SetFloat(string key, float value)
		{
			Remove(key);
			store.floats[key] = value;
			Save();
		}

		public static void SetString(string key, string value)
		{
			Remove(key);
			store.strings[key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return store.ints.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static float GetFloat(string key, float defaultValue)
		{
			float v;
			return store.floats.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue)
		{
			string v;
			return store.strings.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, string.Empty);
		}

		public static void DeleteAll()
		{
			store = new Store();
			Save();
		}
	}
}
