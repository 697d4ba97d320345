using System;
using UnityEngine;

/// <summary>
/// A period of use time that starts when marked used. While it lasts, the limit is in force.
/// </summary>
[Serializable]
public class GameplayStatLimitter {

	public string id;
	public float periodUseTime = 24 * 60 * 60;

	public bool isLimited(bool verbose) {
		float usedAt = PlayerPrefs.GetFloat(id, -1f);
		bool limited = usedAt >= 0f && SingletonJSONComponent<GameplayStats>.i._totalUseTime - usedAt < periodUseTime;
		if (verbose) {
			Debug.Log("GameplayStatLimitter: " + id + " limited: " + limited);
		}
		return limited;
	}

	public void markUsed() {
		PlayerPrefs.SetFloat(id, SingletonJSONComponent<GameplayStats>.i._totalUseTime);
	}
}
