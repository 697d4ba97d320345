using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class MuscleTests : SceneTest {

	private MuscleRoot2D root;
	private MuscleTarget2D target;
	private Rigidbody2D body;

	/// <summary>A root with one body under it, and the target tree the animation moves.</summary>
	private T rig<T>(System.Action<T> setup) where T : Muscle2D, new() {
		root = new GameObject("root").AddComponent<MuscleRoot2D>();
		root.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		root.transform.position = new Vector3(1, 0, 0);
		GameObject targetRoot = new GameObject("targetRoot");
		targetRoot.transform.position = new Vector3(0, 1, 0);
		target = new GameObject("target", false).AddComponent<MuscleTarget2D>();
		target.gameObject.AddComponent<Rigidbody2D>().isKinematic = true;
		target.transform.SetParent(targetRoot.transform);
		target.transform.position = new Vector3(2, 3, 0);
		target.gameObject.SetActive(true);
		GameObject part = new GameObject("part", false);
		part.transform.SetParent(root.transform);
		part.transform.position = new Vector3(1, 3, 0);
		body = part.AddComponent<Rigidbody2D>();
		body.gravityScale = 0;
		return spawnOn(part, setup);
	}

	private T spawnOn<T>(GameObject part, System.Action<T> setup) where T : Muscle2D, new() {
		T muscle = part.AddComponent<T>();
		muscle.muscleRoot = root;
		muscle.target = target;
		setup(muscle);
		part.SetActive(true);
		Engine.runFrame();
		return muscle;
	}

	[Fact]
	public void pinsSetTheirAnchorsFromTheTarget() {
		PinMuscle2D world = rig<PinMuscle2D>(m => m.pinTo = PinMuscle2D.PinTo.WORLD);
		SpringJoint2D[] joints = world.GetComponentsInChildren<SpringJoint2D>();
		Assert.Equal(new Vector2(2, 3), joints[0].connectedAnchor);
		Assert.Equal(new Vector2(2, 3.5f), joints[1].connectedAnchor);
		Assert.Equal(new Vector2(0, 0.5f), joints[1].anchor);
		target.transform.position = new Vector3(4, 3, 0);
		Engine.runFrame();
		Assert.Equal(new Vector2(2, 3), joints[0].connectedAnchor);

		PinMuscle2D toRoot = rig<PinMuscle2D>(m => { m.pinTo = PinMuscle2D.PinTo.MUSCLEROOT; m.pinRotation = false; m.worldAnchorPower = new Vector2(0.5f, 1); });
		SpringJoint2D joint = toRoot.GetComponent<SpringJoint2D>();
		Assert.Single(toRoot.GetComponentsInChildren<SpringJoint2D>());
		Assert.Equal(new Vector2(1.5f, 3), joint.connectedAnchor);

		PinMuscle2D local = rig<PinMuscle2D>(m => { m.pinTo = PinMuscle2D.PinTo.MUSCLEROOT_LOCAL; m.mode = Muscle2D.Mode.DISTANCE; });
		DistanceJoint2D distance = local.GetComponent<DistanceJoint2D>();
		Assert.Same(root.rigidbody2D, distance.connectedBody);
		Assert.Equal(new Vector2(1, 3), distance.connectedAnchor);
		Assert.True(distance.maxDistanceOnly);

		PinMuscle2D parent = rig<PinMuscle2D>(m => { m.pinTo = PinMuscle2D.PinTo.PARENT; m.frequency = 4; m.matchVelocityAmount = 0.5f; });
		joint = parent.GetComponent<SpringJoint2D>();
		Assert.Same(root.rigidbody2D, joint.connectedBody);
		Assert.Equal(new Vector2(2, 2), joint.connectedAnchor);
		target.transform.position += new Vector3(0.2f, 0, 0);
		Engine.runFrame();
		Assert.Equal(new Vector2(2.2f, 2), joint.connectedAnchor);
		Assert.Equal(5f, body.velocity.x, 3);

		parent.weaken(0.5f);
		Assert.Equal(2, joint.frequency);
		parent.drop();
		Assert.False(joint.enabled);
		parent.attach();
		Assert.True(joint.enabled);
	}

	[Fact]
	public void rotationMusclesSetTheirJointAndRelaxTenseAndWeaken() {
		RotationMuscle2D spring = rig<RotationMuscle2D>(m => { m.frequency = 4; m.dampingRatio = 0.8f; m.freeMoveSize = 0.1f; });
		SpringJoint2D joint = spring.GetComponent<SpringJoint2D>();
		Assert.Same(root.rigidbody2D, joint.connectedBody);
		Assert.Equal(0.1f, joint.distance);
		Assert.Equal(new Vector2(0, 0.5f), joint.anchor);
		Assert.Equal(new Vector2(2, 2.5f), joint.connectedAnchor);
		spring.weaken(0.5f);
		Assert.Equal(0.4f, joint.dampingRatio);
		Assert.Equal(2, joint.frequency);
		spring.relax();
		Assert.False(joint.enabled);
		spring.tense();
		Assert.True(joint.enabled);

		RotationMuscle2D distance = rig<RotationMuscle2D>(m => { m.mode = Muscle2D.Mode.DISTANCE; m.freeMoveSize = 0.2f; m.anchorFilter = m.gameObject.AddComponent<AnchorFilter>(); m.anchorFilter.keepAxes = new Vector2(0, 1); });
		Assert.Equal(0.2f, distance.GetComponent<DistanceJoint2D>().distance);
		Assert.Equal(new Vector2(0, 2.5f), distance.GetComponent<DistanceJoint2D>().connectedAnchor);

		GameObject hinged = new GameObject("hinged", false);
		HingeJoint2D hinge = hinged.AddComponent<HingeJoint2D>();
		spawnOn<RotationMuscle2D>(hinged, m => { m.mode = Muscle2D.Mode.MOTOR; m.attachTo = root.rigidbody2D; m.targetAttachTo = root.transform; });
		Assert.True(hinge.useMotor);
		Assert.Equal(180, hinge.motor.motorSpeed);
	}

	[Fact]
	public void aJointStretchedPastItsLimitBreaksTheHold() {
		List<float> breaks = new List<float>();
		PinMuscle2D pin = rig<PinMuscle2D>(m => { m.pinTo = PinMuscle2D.PinTo.MUSCLEROOT; m.pinRotation = false; m.breakDistance = 2; });
		root.jointBrakes.AddListener((joint, distance) => breaks.Add(distance));
		Engine.runFrame();
		Assert.Empty(breaks);
		target.transform.position = new Vector3(4, 1, 0);
		Engine.runFrame();
		Assert.Equal(3.61f, breaks[0], 2);
		root.disableBreakingAndBalancing();
		Engine.runFrame();
		Assert.Single(breaks);
		root.attachAllPins();
		Assert.Equal(2, breaks.Count);
	}
}
