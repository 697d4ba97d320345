using UnityEngine;

/// <summary>
/// Builds the level's jumps; holds the checkpoint of the current one.
/// </summary>
public class LevelGenerator : MonoBehaviour {

	public CheckPoint currentCheckPoint;

	public CheckPoint _currentCheckPoint {
		get { return currentCheckPoint; }
	}
}
