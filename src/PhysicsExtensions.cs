using UnityEngine;

/// <summary>
/// Physics queries shaped by a collider in the scene.
/// </summary>
public static class PhysicsExtensions {

	/// <summary>
	/// The colliders that the capsule touches, where it stands in the world.
	/// </summary>
	public static Collider[] OverlapCapsule(CapsuleCollider capsule, int layerMask, QueryTriggerInteraction queryTriggerInteraction) {
		Transform t = capsule.transform;
		Vector3 axis = capsule.direction == 0 ? Vector3.right : (capsule.direction == 1 ? Vector3.up : Vector3.forward);
		Vector3 scale = t.lossyScale;
		float[] scales = { Mathf.Abs(scale.x), Mathf.Abs(scale.y), Mathf.Abs(scale.z) };
		float radius = capsule.radius * Mathf.Max(scales[(capsule.direction + 1) % 3], scales[(capsule.direction + 2) % 3]);
		float halfLine = Mathf.Max(capsule.height * scales[capsule.direction] * 0.5f - radius, 0f);
		Vector3 center = t.TransformPoint(capsule.center);
		Vector3 offset = t.rotation * axis * halfLine;
		return Physics.OverlapCapsule(center - offset, center + offset, radius, layerMask, queryTriggerInteraction);
	}
}
