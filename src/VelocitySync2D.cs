using UnityEngine;

/// <summary>
/// Once applied, sets a body's velocity to its target and brings its spin to the target spin for
/// applyTime seconds: each physics step closes the spin's gap by all but angularSmooth of it.
/// </summary>
public class VelocitySync2D : MonoBehaviour {

	public Rigidbody2D body;
	public float angularSmooth = 0.3f;
	public float applyTime = 0.15f;
	public float targetAngularVelocity;
	public Vector2 targetVelocity;

	private float applyUntil = -1f;

	public void apply() {
		applyUntil = Time.time + applyTime;
		body.velocity = targetVelocity;
	}

	void FixedUpdate() {
		if (Time.time <= applyUntil) {
			body.velocity = targetVelocity;
			body.angularVelocity = Mathf.Lerp(body.angularVelocity, targetAngularVelocity, 1f - angularSmooth);
		}
	}
}
