// Stand-in for Unity's 3D physics, plain: a Rigidbody's force changes its velocity over one
// physics step; OverlapCapsule finds the box colliders (rotation aside) that a capsule touches. A
// collider's body is found on its object or a parent's.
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
		public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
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
				&& distance(box, point0, point1) <= radius).ToArray<Collider>();
		}

		/// <summary>
		/// The distance from the segment to the box. It is convex along the segment, so narrowing
		/// the part of the segment that holds its least value finds it.
		/// </summary>
		private static float distance(BoxCollider box, Vector3 point0, Vector3 point1) {
			Vector3 c = box.transform.TransformPoint(box.center);
			Vector3 half = Vector3.Scale(box.transform.lossyScale, box.size) * 0.5f;
			Func<float, float> at = t => {
				Vector3 p = Vector3.Lerp(point0, point1, t);
				return new Vector3(Math.Max(Math.Abs(p.x - c.x) - half.x, 0), Math.Max(Math.Abs(p.y - c.y) - half.y, 0), Math.Max(Math.Abs(p.z - c.z) - half.z, 0)).magnitude;
			};
			float lo = 0, hi = 1;
			for (int n = 0; n < 40; n++) {
				float a = lo + (hi - lo) / 3, b = hi - (hi - lo) / 3;
				if (at(a) <= at(b)) {
					hi = b;
				} else {
					lo = a;
				}
			}
			return Math.Min(at(lo), at(hi));
		}
	}
}
