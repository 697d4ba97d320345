using UnityEngine;

/// <summary>
/// Counts sessions, rounds played and time in use, over all sessions and in this one. The totals
/// are kept in PlayerPrefs.
/// </summary>
public class GameplayStats : SingletonJSONComponent<GameplayStats> {

	[JSONTransferrable] [SerializeField] private int totalSessions;
	[JSONTransferrable] [SerializeField] private int totalGameplays;
	[JSONTransferrable] [SerializeField] private float totalUseTime;

	private int sessionGameplays;
	private float sessionTime;

	public int _totalSessions { get { return totalSessions; } }
	public int _totalGameplays { get { return totalGameplays; } }
	public float _totalUseTime { get { return totalUseTime; } }
	public int _sessionGameplays { get { return sessionGameplays; } }
	public float _sessionTime { get { return sessionTime; } }

	/// <summary>
	/// A session starts with the game.
	/// </summary>
	void Awake() {
		load();
		totalSessions++;
		save();
	}

	void Update() {
		sessionTime += Time.deltaTime;
		totalUseTime += Time.deltaTime;
	}

	/// <summary>
	/// Counts one round played.
	/// </summary>
	public void addGameplay() {
		totalGameplays++;
		sessionGameplays++;
		save();
	}

	void OnApplicationPause(bool paused) {
		if (paused) {
			save();
		}
	}
}
