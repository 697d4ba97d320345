using System;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// The root body of a ragdoll, which its muscles belong to. A muscle's joint stretched past its limit
/// is reported to the jointBrakes listeners.
/// </summary>
public class MuscleRoot2D : CachedMonoBehaviour {

	[Serializable]
	public class JointBrakeEvent : UnityEvent<SpringJoint2D, float> {
	}

	public bool musclesCanBrake = true;
	public bool pinsCanBrake = true;
	public JointBrakeEvent jointBrakes = new JointBrakeEvent();
}
