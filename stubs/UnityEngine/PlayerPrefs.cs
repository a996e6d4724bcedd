// Stand-in for UnityEngine.PlayerPrefs (Unity engine): values kept in memory and written to PlayerPrefs.json in
// Application.persistentDataPath (read on first use), so they survive a restart.
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static readonly object sync = new object();
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string loadedFrom;

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, FileName); }
		}

		// Reads the file the first time, and again when the data folder has changed.
		static void EnsureLoaded()
		{
			string path = FilePath;
			if (path == loadedFrom)
				return;
			loadedFrom = path;
			values.Clear();
			if (!File.Exists(path))
				return;
			JsonObject root;
			try
			{
				root = JsonNode.Parse(File.ReadAllText(path)) as JsonObject;
			}
			catch (JsonException e)
			{
				Debug.LogWarning("PlayerPrefs: " + path + " is not readable, starting empty: " + e.Message);
				return;
			}
			if (root == null)
				return;
			foreach (KeyValuePair<string, JsonNode> pair in root["int"] as JsonObject ?? new JsonObject())
				values[pair.Key] = (int)pair.Value;
			foreach (KeyValuePair<string, JsonNode> pair in root["float"] as JsonObject ?? new JsonObject())
				values[pair.Key] = (float)pair.Value;
			foreach (KeyValuePair<string, JsonNode> pair in root["string"] as JsonObject ?? new JsonObject())
				values[pair.Key] = (string)pair.Value;
		}

		static void WriteFile()
		{
			JsonObject ints = new JsonObject();
			JsonObject floats = new JsonObject();
			JsonObject strings = new JsonObject();
			foreach (KeyValuePair<string, object> pair in values)
			{
				if (pair.Value is int)
					ints[pair.Key] = (int)pair.Value;
				else if (pair.Value is float)
					floats[pair.Key] = (float)pair.Value;
				else
					strings[pair.Key] = (string)pair.Value;
			}
			JsonObject root = new JsonObject { ["int"] = ints, ["float"] = floats, ["string"] = strings };
			File.WriteAllText(FilePath, root.ToJsonString(new JsonSerializerOptions { WriteIndented = true, Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (sync)
			{
				EnsureLoaded();
				object value;
				return values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
			}
		}

		static void Set(string key, object value)
		{
			lock (sync)
			{
				EnsureLoaded();
				values[key] = value;
				// This stub writes the file on every set, while Unity keeps changes in memory
				// until Save is called or the application quits.
				WriteFile();
			}
		}

		public static int GetInt(string key, int defaultValue = 0)
		{
			return Get(key, defaultValue);
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Get(key, defaultValue);
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Get(key, defaultValue);
		}

		public static void SetInt(string key, int value)
		{
			Set(key, value);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, value);
		}

		public static void SetString(string key, string value)
		{
			Set(key, value ?? "");
		}

		public static void Save()
		{
			lock (sync)
			{
				EnsureLoaded();
				WriteFile();
			}
		}
	}
}
