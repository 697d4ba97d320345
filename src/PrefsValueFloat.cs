using System;
using UnityEngine;

/// <summary>
/// A number setting read from PlayerPrefs, with its default where none is stored.
/// </summary>
[Serializable]
public class PrefsValueFloat {

	public string id;
	public float defaultValue;

	public float _value {
		get { return PlayerPrefs.GetFloat(id, defaultValue); }
	}
}
