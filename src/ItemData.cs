using System;
using System.Globalization;

/// <summary>
/// An item's settings, as keys with text values.
/// </summary>
[Serializable]
public class ItemData {

	[Serializable]
	public class Entry {
		public string key;
		public string value;
	}

	public Entry[] entries = new Entry[0];

	/// <summary>
	/// The value of the key, or null when there is none.
	/// </summary>
	public string getString(string key) {
		Entry entry = Array.Find(entries, e => e.key == key);
		return entry != null ? entry.value : null;
	}

	public float getFloat(string key, float defaultValue) {
		float value;
		return float.TryParse(getString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
	}
}
