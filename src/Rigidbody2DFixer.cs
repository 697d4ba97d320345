/*
 * Holds a body in place in one of two ways: a hinge joint anchored at the body's origin and
 * attached to a world point or to another body, or, with fixWithAnimation, by rotating it each
 * physics step to the muscle target's rotation. Start can fix at once, schedule fix after
 * fixAfterTime, and fetch the target. fixTo always calls unfix first, so at most one hinge exists.
 */
using UnityEngine;

public class Rigidbody2DFixer : CachedMonoBehaviour {
	public Rigidbody2D fixToBody;
	public bool fixedAtStart;
	public float fixAfterTime;
	public bool fixOn;
	public bool fixWithAnimation;
	protected MuscleTarget2D animationTarget;

	private HingeJoint2D joint;
	public float jointPointDistance = 10;

	// Use this for initialization
	void Start () {
		if (fixedAtStart) {
			fixTo(fixToBody);	
		}
		if (fixAfterTime > 0) {
			// Invoke finds the method by its name string, so renaming fix would silently stop the
			// delayed call.
			Invoke("fix",fixAfterTime);
		}

		if (fixWithAnimation) {
			Muscle2D m = gameObject.GetComponent<Muscle2D>();
			if (m != null) {
				animationTarget = m.target;
			} else {
				Debug.LogError("Fix with Animation needs muscle and target");
			}
		}
	}
	

	public void fix(){
		fixTo(null);
	}

	public void fixTo(Rigidbody2D body, bool fixRotation = false){
		unfix();
		fixToBody = body;
		if (!fixWithAnimation) {
			joint = gameObject.AddComponent<HingeJoint2D>();
			
			if (fixToBody != null) {
				joint.connectedBody = fixToBody;
			}
			
			Vector2 anchor = new Vector2(0,0);
			joint.anchor = anchor;
			Vector2 worldPoint = rigidbody2D.GetRelativePoint(anchor);
			if (fixToBody == null) {
				joint.connectedAnchor = worldPoint;
			} else {
				// GetPoint turns the world point into the connected body's local space, where a
				// connected anchor must be given.
				joint.connectedAnchor = fixToBody.GetPoint(worldPoint);
			}
			
			joint.useLimits = true;
			
			if (fixRotation) {
				float angle = body.rotation + 90;
				joint.limits = new JointAngleLimits2D(){ max = angle+1, min = angle};
			} else {
				// The limits leave a range of only one degree, which nearly locks the hinge's
				// angle.
				joint.limits = new JointAngleLimits2D(){ max = 1, min = 0};
			}
			
			joint.enableCollision = true;
		}
		fixOn = true;
	}
	
	public void unfix(){
		if (!fixOn) {
			return;
		}
		if (fixWithAnimation) {
			rigidbody2D.isKinematic = false;
		}
		if (joint != null) {
			joint.enabled = false;
			Destroy(joint);
			joint = null;
		}
		fixOn = false;
	}

	public void FixedUpdate () {
		if (fixOn) {
			if (fixWithAnimation) {
				// Runs only while fixed, and needs animationTarget, which Start sets only when a
				// Muscle2D is found.
				rigidbody2D.MoveRotation(animationTarget.rigidbody2d.rotation);
			}
		}
	}
}
