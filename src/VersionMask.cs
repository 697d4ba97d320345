using System;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// Matches the application's version against a mask, where * stands for any characters: "0.9.*".
/// </summary>
[Serializable]
public class VersionMask {

	public string mask = string.Empty;

	public bool isActive() {
		if (string.IsNullOrEmpty(mask)) {
			return false;
		}
		return Regex.IsMatch(Application.version, "^" + Regex.Escape(mask).Replace("\\*", ".*") + "$");
	}
}
