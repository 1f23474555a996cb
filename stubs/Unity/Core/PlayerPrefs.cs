// Stand-in for the Unity engine: UnityEngine.PlayerPrefs, kept in a JSON file ({"int":{},"string":{}}) whose path is the
// environment variable EATME_PLAYERPREFS or PlayerPrefs.json in the working directory; every change is written at once.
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
			public Dictionary<string, int> @int { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> @string { get; set; } = new Dictionary<string, string>();
		}

		static readonly object gate = new object();
		static Store store;

		static string FilePath
		{
			get
			{
				var p = Environment.GetEnvironmentVariable("EATME_PLAYERPREFS");
				return string.IsNullOrEmpty(p) ? Path.Combine(Directory.GetCurrentDirectory(), "PlayerPrefs.json") : p;
			}
		}

		static Store Data => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

		public static int GetInt(string key, int defaultValue = 0) { lock (gate) return Data.@int.TryGetValue(key, out var v) ? v : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { lock (gate) return Data.@string.TryGetValue(key, out var v) ? v : defaultValue; }
		public static bool HasKey(string key) { lock (gate) return Data.@int.ContainsKey(key) || Data.@string.ContainsKey(key); }

		public static void SetInt(string key, int value) { lock (gate) { Remove(key); Data.@int[key] = value; Save(); } }
		public static void SetString(string key, string value) { lock (gate) { Remove(key); Data.@string[key] = value ?? ""; Save(); } }
		public static void DeleteKey(string key) { lock (gate) { Remove(key); Save(); } }

		static void Remove(string key)
		{
			Data.@int.Remove(key);
			Data.@string.Remove(key);
		}

		public static void Save() { lock (gate) File.WriteAllText(FilePath, JsonSerializer.Serialize(Data)); }

		// Forget the cached values; the file is read again on next use (the path may have changed).
		internal static void Reset() { lock (gate) store = null; }
	}
}
