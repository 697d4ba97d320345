using UnityEngine;

/// <summary>
/// Counts the turns a body makes after reset. A turn done past ceilFrom counts whole in
/// _ceiledFlips.
/// </summary>
public class FlipCounter2D : MonoBehaviour {

	public Rigidbody2D body;
	public float ceilFrom = 0.75f;

	private float turnedDegrees;
	private float lastRotation;

	public float _flips {
		get { return Mathf.Abs(turnedDegrees) / 360f; }
	}

	public float _ceiledFlips {
		get { return Mathf.Floor(_flips + 1f - ceilFrom); }
	}

	void FixedUpdate() {
		float rotation = body.rotation;
		turnedDegrees += Mathf.DeltaAngle(lastRotation, rotation);
		lastRotation = rotation;
	}

	public void reset() {
		turnedDegrees = 0;
		lastRotation = body.rotation;
	}
}
