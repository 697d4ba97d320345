// Stand-in for Unity's PlayerPrefs: kept in memory.
using System.Collections.Generic;

namespace UnityEngine {

	public static class PlayerPrefs {
		private static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) => values.TryGetValue(key, out object v) ? (int)v : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static float GetFloat(string key, float defaultValue = 0f) => values.TryGetValue(key, out object v) ? (float)v : defaultValue;
		public static void SetFloat(string key, float value) => values[key] = value;
		public static string GetString(string key, string defaultValue = "") => values.TryGetValue(key, out object v) ? (string)v : defaultValue;
		public static void SetString(string key, string value) => values[key] = value;
		public static void DeleteAll() => values.Clear();
		/// <summary>
		/// Does nothing, where Unity writes the preferences to persistent storage.
		/// </summary>
		public static void Save() { }
	}
}
