/*
 * Builds one scene in code, runs its frames, and presses and releases the pointer as a player
 * would. It also sends the animation events a jump clip would send and prints where the character
 * is and how the round stands. buildScene must run first: it fills the two static fields that
 * jump, tap and animationEvent use. Main plays two jumps. The first has a second tap in the air;
 * the second has none, and its result is read from the game mode and the gameplay stats.
 */
using System;
using UnityEngine;

/// <summary>
/// Does the host's part for one game scene: builds it in code as a scene file would, runs its
/// frames, presses and releases the pointer as a player does, sends the animation events that the
/// clips would send, and prints what happens.
/// </summary>
public static class Example {

	/// <summary>
	/// Set by buildScene. The loop in jump reads its attached and hit flags to know when the flight
	/// is over.
	/// </summary>
	public static CharacterController character;
	public static Rigidbody2D body;

	public static void Main() {
		buildScene();
		Engine.runFrames(10);
		Console.WriteLine("Standing at " + body.position);

		jump(true);
		// Printed after the first jump has ended, either on landing or on a hit.
		Console.WriteLine("Round: " + GameModeManagerSinglePlayer.i._state + ", perfection " + GameModeManagerSinglePlayer.i._landingPerfection.ToString("0.00")
			+ ", checkpoint complete " + LevelDetails.i.levelGenerator._currentCheckPoint._complete);
		Engine.runFrames(10);

		jump(false);
		Console.WriteLine("Round: " + GameModeManagerSinglePlayer.i._state + ", rounds played " + GameplayStats.i._totalGameplays);
	}

	/// <summary>
	/// A tap starts the launch, the clip's events throw the character; a second tap in the air,
	/// when given, turns it upright for the landing.
	/// </summary>
	public static void jump(bool secondTap) {
		tap();
		// These events run in this order, one frame apart, as a front-flip launch: first the
		// preparation, then the direction, the detaching, the launch and the sound.
		foreach (string e in new[] { "prepare_frontflip", "jump_record_direction_front", "jump_deattach", "jump_launch", "jump_soundfx" }) {
			animationEvent(e);
		}
		Console.WriteLine("Launch at " + body.position + " with velocity " + body.velocity + ", spin " + body.angularVelocity);
		Engine.runFrames(10);
		animationEvent("jump_launch_complete");
		// Half a second of flight passes before the optional second tap.
		Engine.runFor(0.5f);
		if (secondTap) {
			tap();
		}
		// Capped at 300 frames, so a jump that neither attaches nor hits still returns.
		for (int n = 0; n < 300 && !character.attached && !character.hit; n++) {
			Engine.runFrame();
		}
		Console.WriteLine("Flips: " + character.flipCounter._flips.ToString("0.0"));
		if (character.hit) {
			Console.WriteLine("Hit at " + body.position);
			return;
		}
		Console.WriteLine("Landed at " + body.position + ", upright " + body.transform.up);
		// The landing events are sent only after a landing; a hit returns above without them.
		animationEvent("landing_start");
		Engine.runFrames(10);
		animationEvent("landing_complete");
	}

	public static void tap() {
		// The pointer is held for two frames and then released for two, so the press and the
		// release fall in different frames.
		Input.pointerHeld = true;
		Engine.runFrames(2);
		Input.pointerHeld = false;
		Engine.runFrames(2);
	}

	public static void animationEvent(string name) {
		// The name goes in the event's stringParameter. One frame then runs, so each event takes
		// effect before the next one is sent.
		character.animationEvent(new AnimationEvent { stringParameter = name });
		Engine.runFrame();
	}

	/// <summary>
	/// With no name, the component goes on the given object itself. With a name, it goes on a new
	/// child of that object, and the child is switched on only after it is parented.
	/// </summary>
	private static T add<T>(GameObject to, string name = null) where T : Component, new() {
		GameObject go = to;
		if (name != null) {
			go = new GameObject(name, false);
			go.transform.SetParent(to.transform, false);
			go.SetActive(true);
		}
		return go.AddComponent<T>();
	}

	public static void buildScene() {
		GameObject managers = new GameObject("Managers", false);
		add<GameplayStats>(managers);
		add<Tutorials>(managers);
		add<GameHud>(managers);
		add<ArcadeScore>(managers);
		add<SoundFXManager>(managers);
		// The hit sound has two variants, each an AudioSource on its own child of the managers.
		add<SoundFXMulti>(managers, "Hit").variants = new[] { add<AudioSource>(managers, "HitSoft"), add<AudioSource>(managers, "HitHard") };
		add<ParticleEffects>(managers);
		foreach (string effect in new[] { "Hit", "Death", "Landing" }) {
			add<ParticleSystem>(managers, effect);
		}
		GameManager game = add<GameManager>(managers);
		game.modeManager = add<GameModeManagerSinglePlayer>(managers);
		game.currentCharacter = add<Item>(managers, "Character");
		game.currentTrick = add<Item>(managers, "Trick");
		// These entries give the trick's settings as text, read by key through ItemData.
		game.currentTrick.data.entries = new[] {
			new ItemData.Entry { key = "takeOfType", value = "StandingBackflip" },
			new ItemData.Entry { key = "flipDirection", value = "Front" },
		};

		GameObject ground = new GameObject("Ground");
		// The box is 1 high and centred at y = -0.5, so its top lies at y = 0 and it spans x from
		// -30 to 30.
		ground.transform.position = new Vector3(0, -0.5f, 0);
		ground.AddComponent<BoxCollider2D>().size = new Vector2(60, 1);

		LevelDetails level = add<LevelDetails>(managers);
		level.levelGenerator = add<LevelGenerator>(managers);
		level.cameraManager = add<CameraManager>(managers);
		CheckPoint checkPoint = new GameObject("CheckPoint").AddComponent<CheckPoint>();
		// With CheckPoint's default width of 3, the landing zone covers x from 1 to 4.
		checkPoint.transform.position = new Vector3(2.5f, 0, 0);
		level.levelGenerator.currentCheckPoint = checkPoint;
		// The managers are switched on only once every manager and its references are set.
		managers.SetActive(true);

		GameObject root = new GameObject("Character", false);
		root.transform.position = new Vector3(0, 1, 0);
		body = root.AddComponent<Rigidbody2D>();
		MuscleRoot2D muscleRoot = root.AddComponent<MuscleRoot2D>();
		muscleRoot.animator = root.AddComponent<Animator>();
		// Mask 1 selects layer 0 only. The ground stays on that layer, while the character's own
		// parts are moved to layer 8 further down.
		muscleRoot.groundLayers = 1;
		GameObject targetTree = new GameObject("TargetTree", false);
		muscleRoot.targetTreeRoot = targetTree.AddComponent<Rigidbody2D>();
		muscleRoot.targetTreeRoot.isKinematic = true;
		// Pins hold the arm and wrist, rotation muscles turn the calf and head; each pulls toward
		// the part of the same name in the target tree. The pinned parts' bodies are kinematic, as
		// the stand-in's joints move nothing: they ride on the root.
		foreach (var part in new[] { ("Arm", 0.5f, true), ("Wrist", 0.1f, true), ("Calf", -0.5f, false), ("Head", 0.8f, false) }) {
			// Each part gets a kinematic target of the same name under the target tree, at the
			// same local height as the muscle.
			Rigidbody2D targetBody = add<Rigidbody2D>(targetTree, part.Item1);
			targetBody.isKinematic = true;
			Muscle2D muscle;
			if (part.Item3) {
				Rigidbody2D partBody = add<Rigidbody2D>(root, part.Item1);
				partBody.isKinematic = true;
				PinMuscle2D pin = partBody.gameObject.AddComponent<PinMuscle2D>();
				pin.pinTo = PinMuscle2D.PinTo.PARENT;
				pin.breakDistance = 0.5f;
				muscle = pin;
			} else {
				muscle = add<RotationMuscle2D>(root, part.Item1);
			}
			muscle.transform.localPosition = targetBody.transform.localPosition = new Vector3(0, part.Item2, 0);
			muscle.muscleRoot = muscleRoot;
			muscle.target = targetBody.gameObject.AddComponent<MuscleTarget2D>();
		}
		targetTree.SetActive(true);
		GameObject head = muscleRoot.getMuscle("Head").gameObject;
		// The head sits at y = 1 + 0.8 = 1.8 and has a radius of 0.25.
		head.tag = "FatalCollider";
		head.AddComponent<CircleCollider2D>().radius = 0.25f;
		CircleCollider2D feet = add<CircleCollider2D>(root, "Feet");
		feet.radius = 0.2f;
		// Feet at local y = -0.8 with a radius of 0.2 reach down to 1 - 0.8 - 0.2 = 0, the top of
		// the ground.
		feet.transform.localPosition = new Vector3(0, -0.8f, 0);
		muscleRoot.supportPoints = new[] { feet.transform };

		character = root.AddComponent<CharacterController>();
		character.muscleRoot = muscleRoot;
		character.directionCorrector = add<DirectionCorrector>(root);
		character.directionCorrector.body = body;
		character.flipVelocityBooster = add<AngularVelocityBooster2D>(root);
		character.rollVelocityBooster = add<AngularVelocityBooster2D>(root);
		character.flipVelocityBooster.body = character.rollVelocityBooster.body = body;
		character.spinRoot = add<CopyTransform>(root, "SpinRoot");
		character.spinRoot.source = root.transform;
		character.jumpVelocitySync = add<VelocitySync2D>(root);
		character.jumpVelocitySyncBackflip = add<VelocitySync2D>(root);
		character.rollVelocitySync = add<VelocitySync2D>(root);
		character.jumpVelocitySync.body = character.jumpVelocitySyncBackflip.body = character.rollVelocitySync.body = body;
		character.flipCounter = add<FlipCounter2D>(root, "FlipCounter");
		character.flipCounter.body = body;
		character.arrowObjectFrontflip = new GameObject("ArrowFront");
		character.arrowObjectFrontflip.transform.SetParent(root.transform, false);
		// The front arrow is turned -30 degrees about z; the back arrow keeps its parent's
		// rotation.
		character.arrowObjectFrontflip.transform.localRotation = Quaternion.Euler(0, 0, -30);
		character.arrowObjectBackflip = new GameObject("ArrowBack");
		character.arrowObjectBackflip.transform.SetParent(root.transform, false);
		// This runs after every part is added, so all of them move to layer 8.
		foreach (Transform t in root.GetComponentsInChildren<Transform>()) {
			t.gameObject.layer = 8;
		}
		// The character is switched on last, once all of its references are assigned.
		root.SetActive(true);
	}
}
