using UnityEngine;

/// <summary>
/// A trigger area's push: each physics step it pushes each body whose collider is inside its
/// trigger collider by amount, along its own up.
/// </summary>
public class TriggerForce2D : MonoBehaviour {

	public float amount;

	void OnTriggerStay2D(Collider2D other) {
		other.attachedRigidbody.AddForce(transform.up * amount);
	}
}
