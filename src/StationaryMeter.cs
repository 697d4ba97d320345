using UnityEngine;

/// <summary>
/// The limits under which a body counts as stationary: how far and how much it may move and turn
/// per second, and for how long.
/// </summary>
public class StationaryMeter : MonoBehaviour {

	public float rbMaxTimeStationary;
	public float rbMovementLimitPerSecond;
	public float rbRotationLimitPerSecond;
}
