// Stand-in for Unity's 2D colliders, casts and collisions, plain: boxes (rotation aside) and
// circles. Raycast and CircleCast find the nearest collider on the layers asked for. After each
// physics step a circle of a moving body that overlaps a collider of another body is pushed out of
// it, loses its speed into it, and on first touch OnCollisionEnter2D goes to the body's scripts. A
// trigger collider pushes nothing: its scripts get OnTriggerStay2D for each body's collider that
// overlaps it (a box by its centre).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {

	public struct LayerMask {
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	/// <summary>
	/// Unlike Unity's, this has no conversion to bool, so a miss is told by a null collider.
	/// </summary>
	public struct RaycastHit2D {
		public Collider2D collider;
		public Vector2 point;
		public Vector2 normal;
		public float distance;
	}

	public struct ContactPoint2D {
		public Vector2 point;
		public Vector2 normal;
	}

	public class Collision2D {
		/// <summary>The collider that was touched.</summary>
		public Collider2D collider;
		/// <summary>The collider of the body that receives the message.</summary>
		public Collider2D otherCollider;
		public ContactPoint2D[] contacts;
		public Vector2 relativeVelocity;

		public int GetContacts(ContactPoint2D[] into) {
			int count = Math.Min(into.Length, contacts.Length);
			Array.Copy(contacts, into, count);
			return count;
		}
	}

	public abstract class Collider2D : Behaviour {
		public Vector2 offset;
		public bool isTrigger;

		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

		internal Vector2 center => transform.TransformPoint(offset);

		/// <summary>Where a ray of a circle of this radius first touches this collider, if it does.</summary>
		internal abstract bool cast(Vector2 origin, Vector2 dir, float radius, out float distance, out Vector2 normal);

		/// <summary>How a circle overlaps this collider: the direction out of it and the depth.</summary>
		internal abstract bool overlap(Vector2 circleCenter, float radius, out Vector2 normal, out float depth);
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = Vector2.one;

		private Vector2 half => new Vector2(Math.Abs(size.x * transform.lossyScale.x), Math.Abs(size.y * transform.lossyScale.y)) * 0.5f;

		internal override bool cast(Vector2 origin, Vector2 dir, float radius, out float distance, out Vector2 normal) {
			Vector2 lo = center - half - Vector2.one * radius, hi = center + half + Vector2.one * radius;
			float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
			normal = Vector2.zero;
			distance = 0;
			for (int axis = 0; axis < 2; axis++) {
				float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? dir.x : dir.y;
				float min = axis == 0 ? lo.x : lo.y, max = axis == 0 ? hi.x : hi.y;
				if (Math.Abs(d) < 1e-9) {
					if (o < min || o > max) return false;
					continue;
				}
				float t0 = (min - o) / d, t1 = (max - o) / d;
				Vector2 n = axis == 0 ? new Vector2(-Math.Sign(d), 0) : new Vector2(0, -Math.Sign(d));
				if (t0 > t1) { float t = t0; t0 = t1; t1 = t; }
				if (t0 > enter) { enter = t0; normal = n; }
				exit = Math.Min(exit, t1);
			}
			distance = Math.Max(enter, 0);
			return enter <= exit && exit >= 0;
		}

		internal override bool overlap(Vector2 circleCenter, float radius, out Vector2 normal, out float depth) {
			Vector2 c = center, h = half;
			Vector2 nearest = new Vector2(Mathf.Clamp(circleCenter.x, c.x - h.x, c.x + h.x), Mathf.Clamp(circleCenter.y, c.y - h.y, c.y + h.y));
			Vector2 away = circleCenter - nearest;
			if (away.sqrMagnitude > 1e-12) {
				normal = away.normalized;
				depth = radius - away.magnitude;
			} else {
				// A circle centred inside the box is always pushed up through the top face, where
				// Unity pushes it out along the shallowest way.
				float up = c.y + h.y - circleCenter.y;
				normal = Vector2.up;
				depth = up + radius;
			}
			return depth > 0;
		}
	}

	public class CircleCollider2D : Collider2D {
		public float radius = 0.5f;

		internal float worldRadius => radius * Math.Max(Math.Abs(transform.lossyScale.x), Math.Abs(transform.lossyScale.y));

		internal override bool cast(Vector2 origin, Vector2 dir, float castRadius, out float distance, out Vector2 normal) {
			float r = worldRadius + castRadius;
			Vector2 toOrigin = origin - center;
			float b = Vector2.Dot(toOrigin, dir), c = toOrigin.sqrMagnitude - r * r;
			float disc = b * b - c;
			distance = 0;
			normal = Vector2.zero;
			if (disc < 0) return false;
			distance = Math.Max(-b - (float)Math.Sqrt(disc), 0);
			if (-b + Math.Sqrt(disc) < 0) return false;
			normal = (origin + dir * distance - center).normalized;
			return true;
		}

		internal override bool overlap(Vector2 circleCenter, float otherRadius, out Vector2 normal, out float depth) {
			Vector2 away = circleCenter - center;
			normal = away.sqrMagnitude > 1e-12 ? away.normalized : Vector2.up;
			depth = worldRadius + otherRadius - away.magnitude;
			return depth > 0;
		}
	}

	public static partial class Physics2D {
		private static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => CircleCast(origin, 0, direction, distance, layerMask);

		public static RaycastHit2D CircleCast(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask) {
			RaycastHit2D nearest = new RaycastHit2D { distance = float.PositiveInfinity };
			Vector2 dir = direction.normalized;
			foreach (Collider2D c in Object.FindObjectsOfType<Collider2D>()) {
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0
					&& c.cast(origin, dir, radius, out float d, out Vector2 normal) && d <= distance && d < nearest.distance) {
					nearest = new RaycastHit2D { collider = c, distance = d, normal = normal, point = origin + dir * d - normal * radius };
				}
			}
			return nearest.collider != null ? nearest : new RaycastHit2D();
		}

		internal static void resolveContacts() {
			Collider2D[] all = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToArray();
			foreach (CircleCollider2D circle in all.OfType<CircleCollider2D>()) {
				Rigidbody2D body = circle.attachedRigidbody;
				// Only circles on dynamic bodies are moved; unlike in Unity, a box on a body
				// passes through everything.
				if (body == null || body.isKinematic || circle.isTrigger) continue;
				foreach (Collider2D other in all) {
					if (other.isTrigger || other.attachedRigidbody == body) continue;
					var pair = (circle, other);
					if (!other.overlap(circle.center, circle.worldRadius, out Vector2 normal, out float depth)) {
						touching.Remove(pair);
						continue;
					}
					// relativeVelocity is this body's own velocity, where Unity subtracts the
					// other body's.
					Vector2 velocity = body.velocity;
					body.position += normal * depth;
					float into = Vector2.Dot(body.velocity, normal);
					if (into < 0) body.velocity -= normal * into;
					// Only the circle's body gets OnCollisionEnter2D; Unity also tells the other
					// object and sends OnCollisionStay2D and OnCollisionExit2D.
					if (touching.Add(pair)) {
						Collision2D collision = new Collision2D {
							collider = other, otherCollider = circle, relativeVelocity = velocity,
							contacts = new[] { new ContactPoint2D { point = circle.center - normal * circle.worldRadius, normal = normal } }
						};
						foreach (MonoBehaviour mb in body.gameObject.GetComponents<MonoBehaviour>()) {
							Engine.send(mb, "OnCollisionEnter2D", collision);
						}
					}
				}
			}
			// Only the trigger's scripts hear, and only OnTriggerStay2D each step; Unity also
			// sends OnTriggerEnter2D and OnTriggerExit2D, to both objects.
			foreach (Collider2D trigger in all.Where(c => c.isTrigger)) {
				Rigidbody2D triggerBody = trigger.attachedRigidbody;
				foreach (Collider2D other in all) {
					Rigidbody2D body = other.attachedRigidbody;
					if (body != null && body != triggerBody
						&& trigger.overlap(other.center, other is CircleCollider2D circle ? circle.worldRadius : 0, out _, out _)) {
						foreach (MonoBehaviour mb in trigger.gameObject.GetComponents<MonoBehaviour>()) {
							Engine.send(mb, "OnTriggerStay2D", other);
						}
					}
				}
			}
		}

		internal static void reset() => touching.Clear();
	}
}
