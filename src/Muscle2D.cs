using System;
using UnityEngine;

/// <summary>
/// Base of the ragdoll's muscles: joints that pull a body toward its animated target. A muscle can
/// be relaxed, tensed and weakened; its spring eases off near the target and breaks the hold when
/// stretched past breakDistance.
/// </summary>
public class Muscle2D : MonoBehaviour {

	public enum Mode {
		SPRING, DISTANCE, MOTOR, NONE
	}

	[Serializable]
	public class Jitter {
		public float amount;
		public float frequency = 1f;

		public bool isZero() {
			return amount == 0;
		}
	}

	public Mode mode = Mode.SPRING;
	public MuscleRoot2D muscleRoot;
	public MuscleTarget2D target;
	public Rigidbody2D rigidbody2d;
	public Rigidbody2D attachTo;
	public Transform targetAttachTo;
	public float springDistance = 0.5f;
	public float freeMoveSize;
	public float dampingRatio = 0.5f;
	public float frequency = 5f;
	public float fadeDistance;
	public float breakDistance = Mathf.Infinity;
	public bool applyJitter;
	public Jitter jitter;
	public AnchorFilter anchorFilter;

	protected Joint2D[] joints;
	protected SpringJoint2D[] springJoints;
	protected DistanceJoint2D[] distJoints;
	protected bool relaxed;
	protected float weakenedTo = 1f;

	void Awake() {
		if (rigidbody2d == null) {
			rigidbody2d = GetComponent<Rigidbody2D>();
		}
	}

	/// <summary>
	/// Attaches to the parent's body and the target's parent, where none is set or with overwrite.
	/// </summary>
	public void setAttachedToParent(bool overwrite) {
		if ((overwrite || attachTo == null) && transform.parent != null) {
			attachTo = transform.parent.GetComponent<Rigidbody2D>();
		}
		if ((overwrite || targetAttachTo == null) && target != null) {
			targetAttachTo = target.transform.parent;
		}
	}

	/// <summary>
	/// Attaches to the target's own body, where none is set or with overwrite.
	/// </summary>
	public void setAttachedToTarget(bool overwrite) {
		if (overwrite || attachTo == null) {
			attachTo = target.rigidbody2d;
		}
		if (overwrite || targetAttachTo == null) {
			targetAttachTo = target.transform;
		}
	}

	public float getJitterAmount() {
		float frequency = jitter.frequency * muscleRoot.jitterFrequencyOverride.value;
		return jitter.amount * muscleRoot.jitterOverride.value * Mathf.Sin(Time.time * frequency * 2 * Mathf.PI);
	}

	/// <summary>
	/// How far apart the joint's anchor on this body and its connected anchor are, in the world.
	/// </summary>
	protected float getJointDistance(AnchoredJoint2D joint) {
		Vector2 anchor = joint.transform.TransformPoint(joint.anchor);
		Vector2 connectedAnchor = joint.connectedBody != null ? (Vector2)joint.connectedBody.transform.TransformPoint(joint.connectedAnchor) : joint.connectedAnchor;
		return Vector2.Distance(anchor, connectedAnchor);
	}

	/// <summary>
	/// Within fadeDistance of the target the spring's pull eases off toward zero.
	/// </summary>
	protected void applyFadeTo(SpringJoint2D joint, float distance) {
		float fade = fadeDistance > 0 ? Mathf.Clamp01(distance / fadeDistance) : 1f;
		joint.frequency = frequency * muscleRoot.muscleFrequencyMultiplier * weakenedTo * fade;
	}

	protected void detectBreaking(SpringJoint2D joint, float distance) {
		if (distance > breakDistance) {
			muscleRoot.jointBrakes.Invoke(joint, distance);
		}
	}

	public virtual void relax() {
		relaxed = true;
	}

	public virtual void tense() {
		relaxed = false;
	}

	public virtual void weaken(float percent) {
		weakenedTo = percent;
	}
}
