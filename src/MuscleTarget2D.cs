using UnityEngine;

/// <summary>
/// A part of the animated target tree that a muscle pulls its body toward. The animation moves it,
/// so its body's velocity is taken from how far it moved since the last physics step.
/// </summary>
public class MuscleTarget2D : MonoBehaviour {

	public Rigidbody2D rigidbody2d;

	private Vector2 lastFixedPosition;

	void Awake() {
		if (rigidbody2d == null) {
			rigidbody2d = GetComponent<Rigidbody2D>();
		}
		resetLastFixedPosition();
	}

	void FixedUpdate() {
		Vector2 position = transform.position;
		rigidbody2d.velocity = (position - lastFixedPosition) / Time.deltaTime;
		lastFixedPosition = position;
	}

	/// <summary>
	/// Forgets the earlier position, so a jump of the target gives its body no velocity.
	/// </summary>
	public void resetLastFixedPosition() {
		lastFixedPosition = transform.position;
	}
}
