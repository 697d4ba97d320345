/*
 * Pins a body to its target's pose with one joint, or two when pinRotation is set. Start creates
 * spring or distance joints according to mode and connects them to the world, to muscleRoot's body
 * or to attachTo, according to pinTo. Each physics step, updateAnchors moves the joint anchors to
 * match the target's transform, and updateVelocity blends the body's velocity toward the target's.
 * With WORLD pinning, FixedUpdate returns early, so anchors are written only by Start and attach.
 * drop and attach switch the joints together with relax and tense, and weaken rescales the spring
 * frequency.
 */
using UnityEngine;
public class PinMuscle2D : Muscle2D {


    public enum PinTo{WORLD,MUSCLEROOT,MUSCLEROOT_LOCAL,PARENT};
	public PinTo pinTo;
	public float damping;
	public float matchVelocityAmount;

	public Vector2 worldAnchorPower = Vector2.one;
	public bool pinRotation = true;
	private int jointAmount = 1;
	private Vector2 anchor = new Vector2(0,0);
	
	public void Start(){	
		// WORLD calls neither setter; the other three modes each clear one attachment.
		if (pinTo == PinTo.MUSCLEROOT || pinTo == PinTo.MUSCLEROOT_LOCAL) {
			setAttachedToTarget(false);
		}else if (pinTo == PinTo.PARENT) {
			setAttachedToParent(false);
		}

		// The second joint holds a point springDistance along the target's local y axis, so the
		// pair constrains orientation as well as position.
		jointAmount = (pinRotation)?2:1;
		joints = new Joint2D[jointAmount];
		
		if (mode == Mode.SPRING) {
			springJoints = new SpringJoint2D[jointAmount];
			for(int i=0;i<jointAmount;i++){
				joints[i] = gameObject.AddComponent<SpringJoint2D>();
				springJoints[i] = (SpringJoint2D)joints[i];
			}
		} else if (mode == Mode.DISTANCE) {
			distJoints = new DistanceJoint2D[jointAmount];
			for(int i=0;i<jointAmount;i++){
				joints[i] = gameObject.AddComponent<DistanceJoint2D>();
				distJoints[i] = (DistanceJoint2D)joints[i];
			}
		}

		if (mode != Mode.NONE) {
			for(int i=0;i<jointAmount;i++){
				// With no connectedBody, Unity reads connectedAnchor as a world point, which is
				// why the WORLD and MUSCLEROOT anchors below stay in world space.
				if (pinTo == PinTo.WORLD || pinTo == PinTo.MUSCLEROOT) {
					joints[i].enableCollision = true;
				} else if (pinTo == PinTo.MUSCLEROOT_LOCAL) {
					joints[i].connectedBody = muscleRoot.rigidbody2D;
				} else {
					joints[i].connectedBody = attachTo;
				}

				if (mode == Mode.SPRING) {
					// Auto-configuration is off so that the anchors and distances written by
					// updateAnchors are not recomputed by the physics engine.
					springJoints[i].autoConfigureDistance = false;
					springJoints[i].autoConfigureConnectedAnchor = false;
					springJoints[i].enableCollision = true;
					springJoints[i].distance = freeMoveSize;
					springJoints[i].dampingRatio = dampingRatio;
					springJoints[i].frequency = frequency;

				} else if (mode == Mode.DISTANCE) {
					distJoints[i].autoConfigureDistance = false;
					distJoints[i].autoConfigureConnectedAnchor = false;
					distJoints[i].enableCollision = true;
					// A zero distance with maxDistanceOnly only limits separation: the body is
					// pulled onto the anchor but never pushed away from it.
					distJoints[i].distance = 0;
					distJoints[i].maxDistanceOnly = true;
				}
			}
		}
	
		updateAnchors();
	}
	
	public void FixedUpdate () {
	
		if (pinTo == PinTo.WORLD) {
			return;
		}
		updateAnchors();
		updateVelocity();
	}
	
	private void updateAnchors(){
		if (mode == Mode.NONE) {
			return;
		}
		if (relaxed) {
			return;
		}
		if (target != null) {
			// jointAmount is 1 or 2, so the anchors are the target's origin and, for rotation
			// pinning, a point springDistance up its local y axis.
			for(int i=0;i<jointAmount;i++){
				if (i == 0) {
					anchor.Set(0, 0);
				} else if (i == 1) {
					anchor.Set(0, springDistance);
				} else if (i == 2) {
					anchor.Set(springDistance, 0);
				} else if (i == 3) {
					anchor.Set(0, -springDistance);
				}else if (i == 3) {
					anchor.Set(-springDistance, 0);
				}
				
				Vector2 targetAnchor = target.transform.TransformPoint(anchor);
				Vector2 connectedAnchor;
				if (pinTo == PinTo.PARENT) {
					// The target point is expressed in targetAttachTo's local space and applied to
					// the joint connected to attachTo, so the body follows the target's pose
					// relative to its parent rather than its world position.
					connectedAnchor = targetAttachTo.transform.InverseTransformPoint(targetAnchor);	
				} else if (pinTo == PinTo.MUSCLEROOT_LOCAL) {
					connectedAnchor = muscleRoot.transform.InverseTransformPoint(targetAnchor);
				} else {
					// Each axis blends the body's current point with the target point by
					// worldAnchorPower; with x power 0.5, body x 2 and target x 4, the anchor x is
					// 0.5*2+0.5*4=3, and a power of 0 exerts no pull on that axis.
					connectedAnchor = targetAnchor;
					if (worldAnchorPower.isAnyAxesSmallerThan(1)) {
						Vector2 pointAtBody = rigidbody2d.GetRelativePoint(anchor);
						connectedAnchor.Set(((1-worldAnchorPower.x)*pointAtBody.x)+(connectedAnchor.x*worldAnchorPower.x), ((1-worldAnchorPower.y)*pointAtBody.y)+(connectedAnchor.y*worldAnchorPower.y));
					}

				}
				if (anchorFilter != null) {
					anchor = anchorFilter.getFilteredLocalPoint(anchor);
					connectedAnchor = anchorFilter.getFilteredLocalPoint(connectedAnchor);
				}
				if (mode == Mode.SPRING) {
					SpringJoint2D joint = springJoints[i];
					joint.anchor = anchor;
					joint.connectedAnchor = connectedAnchor;
					// Only spring joints get fading and break detection, and breaking also
					// requires muscleRoot.pinsCanBrake.
					float distance = getJointDistance(joint);
					applyFadeTo(joint, distance);
					if (muscleRoot.pinsCanBrake) {
						detectBreaking(joint, distance);
					}
				} else if (mode == Mode.DISTANCE) {
					DistanceJoint2D joint = distJoints[i];
					joint.anchor = anchor;
					joint.connectedAnchor = connectedAnchor;				
				}
			}
		}
	}
	
	private void updateVelocity(){
		if (relaxed) {
			return;
		}
		
		// Vector2.Lerp clamps matchVelocityAmount to 0..1; at 0.25 the velocity moves a quarter of
		// the way toward the target's each step.
		if (weakenedTo >= 1) {
			rigidbody2d.velocity = Vector2.Lerp(rigidbody2d.velocity, target.rigidbody2d.velocity, matchVelocityAmount);
		}
	}
	
	/// <summary>
	/// Does nothing while the component is disabled; otherwise it relaxes the muscle and disables
	/// every joint.
	/// </summary>
	public void drop(){
		if (!enabled) {
			return;
		}
		relax();
		for(int i=0;i<jointAmount;i++){
			if (mode == Mode.SPRING) {
				springJoints[i].enabled = false;
			} else if (mode == Mode.DISTANCE) {
				distJoints[i].enabled = false;
			}
		}
	}
	
	public void attach(){
		if (!enabled) {
			return;
		}
		tense();
		for(int i=0;i<jointAmount;i++){
			if (mode == Mode.SPRING) {
				springJoints[i].enabled = true;
			} else if (mode == Mode.DISTANCE) {
				distJoints[i].enabled = true;
			}
		}
		// Refreshing the anchors and velocity right away keeps the re-enabled joints from acting
		// on the anchors left from before drop.
		updateAnchors();
		updateVelocity();
		target.resetLastFixedPosition();
	}


	public override void weaken(float percent){
		base.weaken(percent);
		if (!enabled) {
			return;
		}
		// Frequency is scaled from the unweakened base value, so weaken(0.5) twice still leaves
		// half the frequency, not a quarter.
		if (mode == Mode.SPRING) {
			for(int i=0;i<jointAmount;i++){
				springJoints[i].frequency = frequency * percent;
			}
		} 
	}
}
