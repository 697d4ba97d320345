using UnityEngine;
using Xunit;

public class PlacementAndPhysicsTests : SceneTest {

	private static GameObject crate() {
		GameObject proto = new GameObject("crate");
		GameObject mesh = new GameObject("mesh");
		mesh.transform.SetParent(proto.transform);
		mesh.AddComponent<Renderer>().localBounds = new Bounds(Vector3.zero, new Vector3(2, 1, 1));
		return proto;
	}

	[Fact]
	public void placementFitsSpawnedObjectsIntoItsBounds() {
		GameObject proto = crate();
		PlacementReference place = spawn<PlacementReference>(p => {
			p.transform.position = new Vector3(5, 0, 0);
			p.bounds = new Bounds(new Vector3(0, 1, 0), Vector3.one);
		});
		GameObject fitted = place.instantiate(proto);
		Assert.Same(place.transform, fitted.transform.parent);
		Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), fitted.transform.localScale);
		Assert.Equal(new Vector3(5, 1, 0), fitted.transform.position);

		place.preserveAspect = false;
		GameObject stretched = place.setPlacementFor(Object.Instantiate(proto), 2);
		Assert.Equal(new Vector3(1, 2, 2), stretched.transform.localScale);
		Assert.Equal(new Vector3(5, 2, 0), stretched.transform.position);
		Engine.runFrame();
		Assert.True(fitted == null);
		Assert.Equal(1, place.transform.childCount);

		place.fixedScale = 3;
		Resources.assets["crate"] = proto;
		Assert.Equal(new Vector3(3, 3, 3), place.instantiateAndSetPlacementFor("crate", false).transform.localScale);
		Assert.Null(place.instantiateAndSetPlacementFor("missing", false));

		spawn<ObjectPooler>(o => o.prototypes = new[] { proto });
		GameObject pooled = place.instantiateAndSetPlacementFor("crate", true);
		place.freeObject(pooled);
		Assert.Null(pooled.transform.parent);
		pooled.SetActive(false);
		Assert.Same(pooled, ObjectPooler.getObject("crate"));
	}

	[Fact]
	public void instantiateWhenEnabledSpawnsOnEnableAndDestroysOnDisable() {
		PlacementReference place = spawn<PlacementReference>();
		InstantiateWhenEnabled spawner = spawn<InstantiateWhenEnabled>(s => { s.proto = crate(); s.placementReference = place; });
		Assert.Equal(1, place.transform.childCount);
		spawner.gameObject.SetActive(false);
		Engine.runFrame();
		Assert.Equal(0, place.transform.childCount);
	}

	private static Transform at(float x, float y) {
		GameObject marker = new GameObject("marker");
		marker.transform.position = new Vector3(x, y, 0);
		return marker.transform;
	}

	[Fact]
	public void trampolineGivesItsSurfaceBoostAndSafetyNets() {
		TriggerForce2D push = spawn<TriggerForce2D>(t => { t.amount = 10; t.gameObject.AddComponent<BoxCollider2D>().isTrigger = true; });
		Rigidbody2D body = spawn<Rigidbody2D>(b => { b.gravityScale = 0; b.gameObject.AddComponent<CircleCollider2D>().radius = 0.1f; });
		GameObject nets = new GameObject("nets", false);
		Trampoline trampoline = spawn<Trampoline>(t => {
			t.surfaceMarkers = new[] { at(0, 1), at(4, 3), at(6, 0), at(10, 2) };
			t.edges = new[] { at(-2, 0), at(12, 0) };
			t.jumpTriggers = new[] { push };
			t.safetyNetsRoot = nets;
			t.boostMultiply = 2;
		});
		Assert.Equal(2, trampoline.getSurfaceY(new Vector3(2, 9, 0)));
		Assert.Equal(3, trampoline.getSurfaceY(new Vector3(5, 9, 0)));
		Assert.Equal(0.5f, trampoline.distanceToSurface(new Vector3(9, 2, 0)));
		Assert.Equal(0.5f, trampoline.getNormalizedXposition(new Vector3(3, 0, 0)));
		Assert.Equal(1.1f, trampoline.getNormalizedXposition(new Vector3(5, 0, 0)));
		Assert.Equal(-1, trampoline.getNormalizedXposition(new Vector3(-2, 0, 0)));
		Vector3 random = trampoline.getRandomPositionAt(1);
		Assert.InRange(random.x, -2, 12);
		Assert.Equal(trampoline.getSurfaceY(random) + 1, random.y);

		Assert.Equal(0, push.amount);
		trampoline.activateJumpBoost();
		Assert.Equal(20, push.amount);
		Engine.runFrames(2);
		Assert.Equal(new Vector2(0, 20 * Engine.STEP), body.velocity);
		Engine.runFor(1);
		Assert.Equal(0, push.amount);
		body.position = Vector2.zero;
		body.velocity = Vector2.zero;
		Engine.runFrames(2);
		Assert.Equal(Vector2.zero, body.velocity);

		Powerups powerups = spawn<Powerups>();
		trampoline.prepare();
		Assert.False(nets.activeSelf);
		powerups.activatedPowerups.Add(spawn<Item>(i => i.id = "powerup_safetynet"));
		trampoline.prepare();
		Assert.True(nets.activeSelf);
		trampoline.disableSafetyNetsIfNeeded();
		Assert.True(nets.activeSelf);
		powerups.activatedPowerups.Clear();
		trampoline.disableSafetyNetsIfNeeded();
		Assert.False(nets.activeSelf);
	}

	[Fact]
	public void windPushesOnlyTheBodiesInsideItsCapsule() {
		Rigidbody inside = spawn<BoxCollider>(b => b.transform.position = new Vector3(0, 1.5f, 0)).gameObject.AddComponent<Rigidbody>();
		Rigidbody outside = spawn<BoxCollider>(b => b.transform.position = new Vector3(2, 0, 0)).gameObject.AddComponent<Rigidbody>();
		spawn<WindArea>(w => { w.collider = w.gameObject.AddComponent<CapsuleCollider>(); w.force = new Vector3(50, 0, 0); });
		Engine.runFrame();
		Assert.Equal(new Vector3(1, 0, 0), inside.velocity);
		Assert.Equal(Vector3.zero, outside.velocity);
	}

	[Fact]
	public void rigidbodyStateReturnsAMovedBody() {
		Rigidbody2D body = new GameObject("body", false).AddComponent<Rigidbody2D>();
		body.velocity = new Vector2(1, 0);
		Rigidbody2DState state = body.gameObject.AddComponent<Rigidbody2DState>();
		body.gameObject.SetActive(true);
		Engine.runFrames(10);
		Assert.NotEqual(Vector2.zero, body.position);
		state.returnState();
		Assert.Equal(Vector2.zero, body.position);
		Assert.Equal(new Vector2(1, 0), body.velocity);
		state.zeroVelocities = true;
		state.returnState();
		Assert.Equal(Vector2.zero, body.velocity);
	}

	[Fact]
	public void fixerHingesToTheWorldOrABodyAndUnfixes() {
		Rigidbody2D anchor = new GameObject("anchor").AddComponent<Rigidbody2D>();
		anchor.transform.position = new Vector3(1, 1, 0);
		GameObject go = new GameObject("fixed", false);
		go.transform.position = new Vector3(3, 1, 0);
		go.AddComponent<Rigidbody2D>();
		Rigidbody2DFixer fixer = go.AddComponent<Rigidbody2DFixer>();
		fixer.fixedAtStart = true;
		fixer.fixAfterTime = 0.5f;
		go.SetActive(true);
		Engine.runFrame();
		HingeJoint2D joint = go.GetComponent<HingeJoint2D>();
		Assert.Equal(new Vector2(3, 1), joint.connectedAnchor);
		Assert.Equal(1, joint.limits.max);

		fixer.fixTo(anchor);
		Engine.runFrame();
		joint = go.GetComponent<HingeJoint2D>();
		Assert.Same(anchor, joint.connectedBody);
		Assert.Equal(new Vector2(2, 0), joint.connectedAnchor);

		Engine.runFor(0.5f);
		Assert.Null(go.GetComponent<HingeJoint2D>().connectedBody);
		fixer.unfix();
		Assert.False(fixer.fixOn);
		Engine.runFrame();
		Assert.Null(go.GetComponent<HingeJoint2D>());
	}

	[Fact]
	public void fixerWithAnimationFollowsTheTargetsRotation() {
		GameObject targetObject = new GameObject("target", false);
		targetObject.AddComponent<Rigidbody2D>().isKinematic = true;
		MuscleTarget2D target = targetObject.AddComponent<MuscleTarget2D>();
		targetObject.SetActive(true);
		GameObject go = new GameObject("limb", false);
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		go.AddComponent<Muscle2D>().target = target;
		Rigidbody2DFixer fixer = go.AddComponent<Rigidbody2DFixer>();
		fixer.fixWithAnimation = true;
		fixer.fixedAtStart = true;
		go.SetActive(true);
		target.transform.rotation = Quaternion.Euler(0, 0, 30);
		Engine.runFrames(2);
		Assert.Equal(30, go.GetComponent<Rigidbody2D>().rotation, 3);
		Assert.Null(go.GetComponent<HingeJoint2D>());
	}
}
