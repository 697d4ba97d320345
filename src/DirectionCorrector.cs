using UnityEngine;

/// <summary>
/// Turns a falling body so that its up direction points against the direction it should land in.
/// The correction works within correctionArea of the ground, growing by correctionHeightGradient per
/// unit of height; it is proportional to the angle, or to its logarithm with logarithmicForce, and
/// damps the spin.
/// </summary>
public class DirectionCorrector : MonoBehaviour {

	public Rigidbody2D body;
	public float correctionArea = 2f;
	public float correctionHeightGradient = -1f;
	public float dirCorrectionMultiply = 5f;
	public float dirCorrectionDamp = 1f;
	public float dirCorrectionDampAll = 0.3f;
	public float dirCorrectionCenterSmooth = 0.05f;
	public bool logarithmicForce;

	/// <summary>
	/// Corrects one physics step and returns the correction's direction: 0 turning clockwise, 1
	/// counter-clockwise.
	/// </summary>
	public float applyCorrection(Vector2 up, Vector2 dir, float height, float strength, float damping) {
		Vector2 wantedUp = -dir.normalized;
		float angle = Mathf.Atan2(up.x * wantedUp.y - up.y * wantedUp.x, Vector2.Dot(up, wantedUp)) * Mathf.Rad2Deg;
		float heightFactor = Mathf.Clamp01(1f + correctionHeightGradient * (height - correctionArea) / correctionArea);
		// Near zero the logarithmic force equals the angle; large angles are pulled less.
		float force = logarithmicForce ? Mathf.Sign(angle) * Mathf.Log(1f + Mathf.Abs(angle) / 10f) * 10f : angle;
		body.angularVelocity -= body.angularVelocity * Mathf.Clamp01(dirCorrectionDampAll + dirCorrectionDamp * damping * heightFactor * Time.deltaTime);
		body.angularVelocity += force * dirCorrectionMultiply * strength * heightFactor;
		return angle > 0 ? 1f : 0f;
	}
}
