/*
 * Turns a limb toward its target's orientation by pulling one point, springDistance along the
 * body's local y axis, toward where that point lies on the target, measured relative to the
 * target's parent. Start creates one spring or distance joint connected to attachTo; MOTOR mode
 * instead drives an existing HingeJoint2D with a fixed motor. FixedUpdate recomputes the anchors
 * each step, optionally with the target briefly rotated by a jitter amount. relax, tense and
 * weaken act on the joint along with the base muscle state.
 */
using UnityEngine;
public class RotationMuscle2D : Muscle2D {

	protected HingeJoint2D hingeJoint;
	private JointMotor2D motorSettings;
	
	public void Start(){
		setAttachedToParent(false);
		// In MOTOR mode joints[0] stays null, so only the hinge fetched from this object is used.
		joints = new Joint2D[1];
		if (mode == Mode.SPRING) {
			joints[0] = gameObject.AddComponent<SpringJoint2D>();
		} else if (mode == Mode.DISTANCE) {
			joints[0] = gameObject.AddComponent<DistanceJoint2D>();
		} else if (mode == Mode.MOTOR) {
			hingeJoint = GetComponent<HingeJoint2D>();
		}

		if (joints[0] != null) {
			joints[0].connectedBody = attachTo;
		}

		// The error is only logged; Start goes on.
		if (attachTo == null){
			Debug.LogError("Error on RotationMuscle, attachTo cannot be null:"+this.gameObject.name);
		}

		if (mode == Mode.SPRING) {
			springJoints = new SpringJoint2D[1];
			springJoints[0] = (SpringJoint2D)joints[0];
			springJoints[0].autoConfigureConnectedAnchor = false;
			springJoints[0].autoConfigureDistance = false;
			springJoints[0].distance = freeMoveSize;
			springJoints[0].dampingRatio = dampingRatio;
			springJoints[0].frequency = frequency;
		} else if (mode == Mode.DISTANCE) {
			distJoints = new DistanceJoint2D[1];
			distJoints[0] = (DistanceJoint2D)joints[0];
			distJoints[0].autoConfigureConnectedAnchor = false;
			distJoints[0].autoConfigureDistance = false;
			distJoints[0].distance = freeMoveSize;
		} else if (mode == Mode.MOTOR) {
			hingeJoint.useMotor = true;
			motorSettings = new JointMotor2D();
			motorSettings.motorSpeed = 180;
			motorSettings.maxMotorTorque = 100;
			hingeJoint.motor = motorSettings;
		}
	}

	private Vector2 anchor = new Vector2(0,0);

	public void FixedUpdate(){
		if (relaxed) {
			return;
		}
	
		if (target != null) {
			Quaternion originalRotation = target.transform.rotation;
			// The extra z angle is added to the target only while the anchor is computed, then
			// removed, so a jitter of 5 aims at where the point would be if the target were turned
			// 5 more degrees.
			if (applyJitter && !jitter.isZero()) {
				Quaternion newRot = originalRotation;
				Vector3 v = newRot.eulerAngles;
				v.z += getJitterAmount();
				newRot.eulerAngles = v;
				target.transform.rotation = newRot;
			}
			
			// The local anchor is reset every step, so any filtering applied to it later never
			// builds up across steps.
			anchor.y = springDistance;
			anchor.x = 0;
			Vector2 targetAnchor = target.transform.TransformPoint(anchor);
			
			if (applyJitter && !jitter.isZero()) {
				target.transform.rotation = originalRotation;
			}
			
			// The connected anchor is in targetAttachTo's local space and is applied to the joint
			// connected to attachTo, so the parent's pose in the target setup maps onto the real
			// parent body.
			Vector2 connectedAnchor = targetAttachTo.transform.InverseTransformPoint(targetAnchor);
			if (anchorFilter != null) {
				anchor = anchorFilter.getFilteredLocalPoint(anchor);
				connectedAnchor = anchorFilter.getFilteredLocalPoint(connectedAnchor);
			}

			if (mode == Mode.SPRING) {
				SpringJoint2D joint = springJoints[0];
				joint.anchor = anchor;
				joint.connectedAnchor = connectedAnchor;
				float distance = getJointDistance(joint);
				applyFadeTo(joint, distance);
				// Breaking is gated by musclesCanBrake, not by the pinsCanBrake flag that pins
				// use.
				if (muscleRoot.musclesCanBrake) {
					detectBreaking(joint, distance);
				}
			} else if (mode == Mode.DISTANCE) {
				DistanceJoint2D joint = distJoints[0];
				joint.anchor = anchor;
				joint.connectedAnchor = connectedAnchor;	
			}
		}
	}
	
	public override void relax(){
		base.relax();
		// In MOTOR mode neither relax nor tense changes the hinge motor.
		if (mode == Mode.SPRING) {
			springJoints[0].enabled = false;
		} else if (mode == Mode.DISTANCE) {
			distJoints[0].enabled = false;
		}
	}
	
	public override void tense(){
		base.tense();
		if (mode == Mode.SPRING) {
			springJoints[0].enabled = true;
		} else if (mode == Mode.DISTANCE) {
			distJoints[0].enabled = true;
		}
	}
	
	public override void weaken(float percent){
		base.weaken(percent);
		if (mode == Mode.SPRING) {
			// The null check lets weaken run before Start has created the joints; both values
			// scale from the base values, so 0.5 halves them.
			if (springJoints != null) {
				springJoints[0].dampingRatio = dampingRatio * percent;
				springJoints[0].frequency = frequency * percent;	
			}
		} 
	}
}
