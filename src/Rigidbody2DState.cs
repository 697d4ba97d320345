/*
 * Snapshots a rigidbody's transform pose, velocities and kinematic flag, and writes them back on
 * returnState. recordState always captures every value, while the record flags choose which values
 * are restored. Awake falls back to the component's own Rigidbody2D and records at once if
 * recordOnStart is set.
 */
using UnityEngine;

public class Rigidbody2DState : MonoBehaviour {

	public Rigidbody2D target;
	public bool recordOnStart = true;
	public bool recordPosition = true;
	public bool recordRotation = true;
	public bool recordKinematic = true;
	public bool zeroVelocities = false;
	
	private bool recorded = false;
	private Vector3 position;
	private Quaternion rotation;
	private Vector2 velocity;
	private float angularVelocity;
	private bool kinematic;

	void Awake(){
		if (target == null) {
			target = GetComponent<Rigidbody2D>();
		}
		if (recordOnStart) {
			recordState();
		}
	}
	
	public void recordState(){
		if (target == null) {
			return;
		}
		position = target.transform.position;
		rotation = target.transform.rotation;
		velocity = target.velocity;
		angularVelocity = target.angularVelocity;
		kinematic = target.isKinematic;
		recorded = true;
	}
	
	public void returnState(){
		// Without a snapshot this returns, so default field values are never applied.
		if (target == null || !recorded) {
			return;
		}
		if (recordPosition) {
			target.transform.position = position;
		}
		if (recordRotation) {
			target.transform.rotation = rotation;
		}
		if (recordKinematic) {
			target.isKinematic = kinematic;
		}
		// Velocities are restored regardless of the record flags, either as zero or as the values
		// recorded.
		if (zeroVelocities) {
			target.velocity = Vector2.zero;
			target.angularVelocity = 0;
		} else {
			target.velocity = velocity;
			target.angularVelocity = angularVelocity;
		}
	}
}
