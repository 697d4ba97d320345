/*
 * Each physics step applies the constant force to the rigidbody of every collider found
 * overlapping the capsule.
 */
using UnityEngine;

public class WindArea : MonoBehaviour {

	public CapsuleCollider collider;
	public Vector3 force;

	void FixedUpdate() {
		Collider[] hitColliders = PhysicsExtensions.OverlapCapsule(collider, -5, QueryTriggerInteraction.UseGlobal);

		foreach (Collider c in hitColliders) {
			Rigidbody rigid = c.attachedRigidbody;

			if(rigid != null)
				c.attachedRigidbody.AddForce(force);
		}
	}
}
