using System;
using UnityEngine;

/// <summary>
/// A key of one value in PlayerPrefs.
/// </summary>
[Serializable]
public class PrefsId {

	public string id;

	public bool getBool(bool defaultValue) {
		return PlayerPrefs.GetInt(id, defaultValue ? 1 : 0) != 0;
	}

	public int getInt() {
		return PlayerPrefs.GetInt(id);
	}

	public void setInt(int value) {
		PlayerPrefs.SetInt(id, value);
	}

	public void setAsChanged() {
		PlayerPrefs.Save();
	}
}
