// Stand-in for Unity's 3D physics, plain: a Rigidbody's force changes its velocity over one
// physics step; OverlapCapsule finds the box colliders (rotation aside) that a capsule touches.
using System;
using System.Linq;

namespace UnityEngine {

	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public sealed class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1f;

		public void AddForce(Vector3 force) => velocity += force / mass * Time.fixedDeltaTime;
	}

	public class Collider : Component {
		public bool isTrigger;
		public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class CapsuleCollider : Collider {
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		/// <summary>The axis of the capsule's height: 0 x, 1 y, 2 z.</summary>
		public int direction = 1;
	}

	public static class Physics {
		public static Collider[] OverlapCapsule(Vector3 point0, Vector3 point1, float radius, int layerMask, QueryTriggerInteraction queryTriggerInteraction) {
			return Object.FindObjectsOfType<BoxCollider>().Where(box =>
				(layerMask & (1 << box.gameObject.layer)) != 0
				&& !(box.isTrigger && queryTriggerInteraction == QueryTriggerInteraction.Ignore)
				&& distance(box, point0, point1) <= radius).ToArray<Collider>();
		}

		private static float distance(BoxCollider box, Vector3 point0, Vector3 point1) {
			Vector3 c = box.transform.TransformPoint(box.center);
			Vector3 half = Vector3.Scale(box.transform.lossyScale, box.size) * 0.5f;
			float nearest = float.MaxValue;
			for (int n = 0; n <= 16; n++) {
				Vector3 p = Vector3.Lerp(point0, point1, n / 16f);
				Vector3 outside = new Vector3(Math.Max(Math.Abs(p.x - c.x) - half.x, 0), Math.Max(Math.Abs(p.y - c.y) - half.y, 0), Math.Max(Math.Abs(p.z - c.z) - half.z, 0));
				nearest = Math.Min(nearest, outside.magnitude);
			}
			return nearest;
		}
	}
}
