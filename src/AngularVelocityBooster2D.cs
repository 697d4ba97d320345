using UnityEngine;

/// <summary>
/// Speeds up a body's spin, in the way it turns, while enabled.
/// </summary>
public class AngularVelocityBooster2D : MonoBehaviour {

	public Rigidbody2D body;
	public float angularAcceleration;

	void FixedUpdate() {
		body.angularVelocity += Mathf.Sign(body.angularVelocity) * angularAcceleration * Time.deltaTime;
	}

	public void disable() {
		enabled = false;
	}
}
