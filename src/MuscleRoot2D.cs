using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The root body of a ragdoll, which its muscles, the children named after their body parts,
/// belong to. It stands the root on the ground below its balance centre, weakens and drops its
/// muscles, and reports a muscle's joint stretched past its limit to the jointBrakes listeners.
/// </summary>
public class MuscleRoot2D : CachedMonoBehaviour {

	[Serializable]
	public class JointBrakeEvent : UnityEvent<SpringJoint2D, float> {
	}

	public bool musclesCanBrake = true;
	public bool pinsCanBrake = true;
	public JointBrakeEvent jointBrakes = new JointBrakeEvent();

	public Animator animator;
	public LayerMask groundLayers;
	/// <summary>The feet: the balance centre is between them.</summary>
	public Transform[] supportPoints;
	/// <summary>How high the root stands above the ground.</summary>
	public float standHeight = 1f;
	public bool returnRootYSmoothing = true;
	public Rigidbody2D targetTreeRoot;
	public float muscleDampingMultiplier = 1f;
	public float muscleFrequencyMultiplier = 1f;
	public ValueOverride jitterOverride = new ValueOverride();
	public ValueOverride jitterFrequencyOverride = new ValueOverride();

	private Vector3 latestGroundReturnHit;

	public Vector3 _latestGroundReturnHit {
		get { return latestGroundReturnHit; }
	}

	public Rigidbody2D _targetTreeRootRigidbody {
		get { return targetTreeRoot; }
	}

	public Muscle2D getMuscle(string name) {
		return Array.Find(GetComponentsInChildren<Muscle2D>(), muscle => muscle.gameObject.name == name);
	}

	public Vector2 getUpDirection() {
		return transform.up;
	}

	public Vector3 calculateBalanceSupportCenter() {
		if (supportPoints.Length == 0) {
			return transform.position;
		}
		Vector3 center = Vector3.zero;
		foreach (Transform point in supportPoints) {
			center += point.position;
		}
		return center / supportPoints.Length;
	}

	/// <summary>
	/// Pushes the root and every muscle's body with the same force.
	/// </summary>
	public void applyCombinedForce(Vector2 force) {
		rigidbody2D.AddForce(force);
		foreach (Muscle2D muscle in GetComponentsInChildren<Muscle2D>()) {
			if (muscle.rigidbody2d != null && muscle.rigidbody2d != rigidbody2D) {
				muscle.rigidbody2d.AddForce(force);
			}
		}
	}

	/// <summary>
	/// Looks for ground below the balance centre, or below from. The root stands on it when its
	/// feet are no higher above it than -sinkDepth; then the ground point is kept, followGround
	/// moves the root to standing height (by smoothing, or at once without returnRootYSmoothing),
	/// and stopBody stills it (keeping its sideways speed with keepSpeed). onlyDownwards finds no
	/// ground while the root still moves up.
	/// </summary>
	public bool returnRootPositionToGroundedCenterpoint(bool followGround, bool onlyDownwards, float sinkDepth, float smoothing, bool stopBody, bool keepSpeed, Transform from = null) {
		if (onlyDownwards && rigidbody2D.velocity.y > 0) {
			return false;
		}
		Vector2 origin = from != null ? from.position : calculateBalanceSupportCenter();
		origin.y = transform.position.y;
		RaycastHit2D hit = Physics2D.Raycast(origin, Vector2.down, Mathf.Infinity, groundLayers);
		if (hit.collider == null || transform.position.y - standHeight - hit.point.y > -sinkDepth) {
			return false;
		}
		latestGroundReturnHit = hit.point;
		if (followGround) {
			Vector2 position = rigidbody2D.position;
			position.y = Mathf.Lerp(position.y, hit.point.y + standHeight, returnRootYSmoothing ? smoothing : 1f);
			rigidbody2D.position = position;
		}
		if (stopBody) {
			rigidbody2D.velocity = keepSpeed ? new Vector2(rigidbody2D.velocity.x, 0) : Vector2.zero;
			rigidbody2D.angularVelocity = 0;
		}
		return true;
	}

	public void dropAllPins() {
		foreach (PinMuscle2D pin in GetComponentsInChildren<PinMuscle2D>()) {
			pin.drop();
		}
	}

	/// <summary>
	/// Attaches every pin and turns breaking and the root's smoothing back on.
	/// </summary>
	public void attachAllPins() {
		musclesCanBrake = pinsCanBrake = returnRootYSmoothing = true;
		foreach (PinMuscle2D pin in GetComponentsInChildren<PinMuscle2D>()) {
			pin.attach();
		}
	}

	public void weakenAllMuscles(float percent) {
		foreach (Muscle2D muscle in GetComponentsInChildren<Muscle2D>()) {
			if (!(muscle is PinMuscle2D)) {
				muscle.weaken(percent);
			}
		}
	}

	public void weakenAllPins(float percent) {
		foreach (PinMuscle2D pin in GetComponentsInChildren<PinMuscle2D>()) {
			pin.weaken(percent);
		}
	}

	public void releaseWeakenForAllMuscles() {
		weakenAllMuscles(1f);
	}

	public void releaseWeakenForAllPins() {
		weakenAllPins(1f);
	}

	/// <summary>
	/// Damps the movement of the root and the muscles' bodies.
	/// </summary>
	public void setDamping(float damping) {
		foreach (Rigidbody2D body in GetComponentsInChildren<Rigidbody2D>()) {
			body.drag = damping * muscleDampingMultiplier;
			body.angularDrag = damping * muscleDampingMultiplier;
		}
	}

	public void disableBreakingAndBalancing() {
		musclesCanBrake = false;
		pinsCanBrake = false;
	}

	public void resetTargetTreeRotationTo(Quaternion rotation) {
		targetTreeRoot.transform.rotation = rotation;
	}
}
