using System;
using UnityEngine;

/// <summary>
/// A whole-number setting read from PlayerPrefs, with its default where none is stored.
/// </summary>
[Serializable]
public class PrefsValueInt {

	public string id;
	public int defaultValue;

	public int _value {
		get { return PlayerPrefs.GetInt(id, defaultValue); }
	}
}
