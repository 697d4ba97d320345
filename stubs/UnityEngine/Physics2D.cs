// Stand-in for Unity's 2D physics, plain: a non-kinematic Rigidbody2D integrates gravity, its
// forces, velocity and angular velocity each physics step. Joints hold their settings; they move
// nothing.
using System;

namespace UnityEngine {

	public static partial class Physics2D {
		public static Vector2 gravity = new Vector2(0, -9.81f);
	}

	public sealed class Rigidbody2D : Component {
		public Vector2 velocity;
		public float angularVelocity;
		public bool isKinematic;
		public float mass = 1f;
		public float gravityScale = 1f;
		public float drag;
		public float angularDrag;
		private Vector2 force;

		static Rigidbody2D() {
			Engine.physicsStep += dt => {
				Array.ForEach(FindObjectsOfType<Rigidbody2D>(), body => body.step(dt));
				Physics2D.resolveContacts();
			};
		}

		public Vector2 position {
			get { return transform.position; }
			set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
		}

		/// <summary>Degrees around z.</summary>
		public float rotation {
			get { return transform.rotation.eulerAngles.z; }
			set { transform.rotation = Quaternion.Euler(0, 0, value); }
		}

		/// <summary>
		/// Unity's AddForce also takes a ForceMode2D; this stub has none, and the summed force acts
		/// as force / mass over the next step only, then is cleared.
		/// </summary>
		public void AddForce(Vector2 f) => force += f;
		/// <summary>
		/// Sets the rotation at once, where Unity turns the body during the next physics step.
		/// </summary>
		public void MoveRotation(float angle) => rotation = angle;
		public Vector2 GetRelativePoint(Vector2 relativePoint) => transform.TransformPoint(relativePoint);
		public Vector2 GetPoint(Vector2 point) => transform.InverseTransformPoint(point);

		private void step(float dt) {
			if (!isKinematic) {
				velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
				velocity *= 1f / (1f + drag * dt);
				angularVelocity *= 1f / (1f + angularDrag * dt);
				position += velocity * dt;
				transform.rotation = Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward) * transform.rotation;
			}
			force = Vector2.zero;
		}
	}

	public class Joint2D : Behaviour {
		public Rigidbody2D connectedBody;
		public bool enableCollision;
	}

	public class AnchoredJoint2D : Joint2D {
		public Vector2 anchor;
		public Vector2 connectedAnchor;
		public bool autoConfigureConnectedAnchor = true;
	}

	public class SpringJoint2D : AnchoredJoint2D {
		public bool autoConfigureDistance = true;
		public float distance;
		public float dampingRatio;
		public float frequency;
	}

	public class DistanceJoint2D : AnchoredJoint2D {
		public bool autoConfigureDistance = true;
		public float distance;
		public bool maxDistanceOnly;
	}

	public struct JointMotor2D {
		public float motorSpeed;
		public float maxMotorTorque;
	}

	public struct JointAngleLimits2D {
		public float min;
		public float max;
	}

	public class HingeJoint2D : AnchoredJoint2D {
		public bool useMotor;
		public JointMotor2D motor;
		public bool useLimits;
		public JointAngleLimits2D limits;
	}
}
