/*
 * Drives the scene of Example.buildScene through the engine's frame loop and checks how
 * CharacterController responds to taps, animation events, trick data, collisions and item values.
 * The constructor builds the scene and runs 10 frames before each test; tests needing another
 * start call Engine.reset and build again. launch and trick fire no frame, so timing comes only
 * from runFor and runFrames.
 */
using UnityEngine;
using Xunit;

public class CharacterTests : SceneTest {

	private CharacterController character => Example.character;
	private Rigidbody2D body => Example.body;
	private Animator animator => character.muscleRoot.animator;
	private GameModeManagerSinglePlayer mode => GameModeManagerSinglePlayer.i;

	public CharacterTests() {
		Example.buildScene();
		Engine.runFrames(10);
	}

	/// <summary>
	/// Replays one jump: the tap, then the four animation events in this order, without stepping
	/// the engine.
	/// </summary>
	private void launch() {
		Example.tap();
		foreach (string e in new[] { "prepare_frontflip", "jump_record_direction_front", "jump_deattach", "jump_launch" }) {
			Example.animationEvent(e);
		}
	}

	/// <summary>
	/// Replaces the current trick's data with a takeoff, a direction and a tuck, then lets
	/// prepareTrick read them.
	/// </summary>
	private void trick(string takeoff, string direction, string tuck = "Tight") {
		GameManager.i.currentTrick.data.entries = new[] {
			new ItemData.Entry { key = "takeOfType", value = takeoff },
			new ItemData.Entry { key = "flipDirection", value = direction },
			new ItemData.Entry { key = "tuck", value = tuck },
		};
		character.prepareTrick();
	}

	/// <summary>
	/// jump(true) ends attached on the checkpoint with a perfect landing and four flips, where
	/// jump(false) below ends in a hit.
	/// </summary>
	[Fact]
	public void aFlipLandsPerfectlyOnTheCheckpoint() {
		Example.jump(true);
		Assert.True(character.attached);
		Assert.Equal(GameModeManagerSinglePlayer.RoundState.Landed, mode._state);
		Assert.True(mode._perfectLanding);
		Assert.True(LevelDetails.i.levelGenerator._currentCheckPoint._perfect);
		Assert.Equal(4, character.lastJumpFlips);
		Assert.Equal(1, GameplayStats.i._totalGameplays);
		Assert.Contains("Landed", animator.triggers);
	}

	[Fact]
	public void aFlipLandingUpsideDownIsHit() {
		Example.jump(false);
		Assert.True(character.hit);
		Assert.Equal(GameModeManagerSinglePlayer.RoundState.Hit, mode._state);
		Assert.Equal(1, ArcadeScore.i._streaksEnded);
		Assert.True(ParticleEffects.i.get("Death").isPlaying);
		Assert.Contains(SoundFXManager.i.getSoundFXMulti("Hit").variants, sound => sound.timesPlayed == 1);
	}

	/// <summary>
	/// Builds a new scene on each call, so the takeoffs below share no state; the backflip sync is
	/// returned only for "StandingBackflip".
	/// </summary>
	private VelocitySync2D launchWith(string takeoff, string direction) {
		Engine.reset();
		Example.buildScene();
		Engine.runFrames(10);
		trick(takeoff, direction);
		launch();
		return takeoff == "StandingBackflip" ? character.jumpVelocitySyncBackflip : character.jumpVelocitySync;
	}

	[Fact]
	public void takeoffsFollowTheTricksData() {
		Assert.Equal(new Vector2(2.6f, 6.65f * character.arrowObjectFrontflip.transform.up.y), launchWith("Standing", "Front").targetVelocity);
		Assert.False(animator.GetBool("Backflip"));
		Engine.runFor(0.5f);
		Assert.True(body.position.y > 2.5f);
		// Running forward: x = (0.25 + 0.34 × 0.75) × 5 = 2.525 and y = 6.65 × 0.85 ≈ 5.65.
		Assert.Equal(new Vector2((0.25f + 0.34f * 0.75f) * 5f, 6.65f * 0.85f), launchWith("Running", "Front").targetVelocity);
		VelocitySync2D backflip = launchWith("StandingBackflip", "Back");
		Assert.True(animator.GetBool("Backflip"));
		Assert.Equal(6.65f, backflip.targetVelocity.y, 3);
		Assert.Equal(500, backflip.targetAngularVelocity);

		// Runs on the backflip launch's scene, where Backflip is true; unknown takeoff and
		// direction values clear it.
		trick("nonsense", "Sideways");
		Assert.False(animator.GetBool("Backflip"));
	}

	[Fact]
	public void theSecondTapWeakensAndCorrectsTheDirection() {
		launch();
		Engine.runFor(0.7f);
		Assert.Equal(-1f, (float)animator.parameters["RotationCorrectionDir"]);
		Example.tap();
		Assert.Equal(2, character._jumpTapAmount);
		Assert.NotEqual(-1f, (float)animator.parameters["RotationCorrectionDir"]);
	}

	[Fact]
	public void fallSpeedStepsOneLevelAtATime() {
		launch();
		Engine.runFor(0.2f);
		body.position = new Vector2(0, 50);
		body.velocity = new Vector2(0, -17);
		Engine.runFrame();
		Assert.Equal(CharacterController.FallSpeed.RollNeeded, character.fallSpeed);
		Engine.runFrame();
		Assert.True(animator.GetBool("FallSpeed.Fatal"));
		body.velocity = new Vector2(0, -10);
		Engine.runFrame();
		Assert.Equal(CharacterController.FallSpeed.RollNeeded, character.fallSpeed);
	}

	[Fact]
	public void aLandingBesideTheCheckpointIsAMiss() {
		LevelDetails.i.levelGenerator._currentCheckPoint.transform.position = new Vector3(10, 0, 0);
		Example.jump(true);
		Assert.True(character.hit);
		Assert.True(mode._missedTarget);
	}

	/// <summary>
	/// otherCollider is the circle on the object tagged ownTag, collider the box on the one tagged
	/// otherTag.
	/// </summary>
	private Collision2D collision(string ownTag, string otherTag) {
		GameObject own = new GameObject("own") { tag = ownTag }, other = new GameObject("other") { tag = otherTag };
		return new Collision2D {
			otherCollider = own.AddComponent<CircleCollider2D>(), collider = other.AddComponent<BoxCollider2D>(),
			contacts = new[] { new ContactPoint2D { point = Vector2.zero } }
		};
	}

	[Fact]
	public void hardCollisionsSlideOrHit() {
		launch();
		character.gotHardCollision(collision("FatalCollider", "Untagged"), 10);
		Assert.False(character.hit);
		Engine.runFor(1);
		character.gotHardCollision(collision("Untagged", "Slide"), 10);
		Assert.Equal(1, mode._slides);
		Assert.False(character.hit);
		character.gotHardCollision(collision("FatalCollider", "Untagged"), 10);
		Assert.True(character.hit);
		Assert.Equal(1, ParticleEffects.i.get("Hit").emitted);
	}

	[Fact]
	public void aBrokenJointOrLostBalanceDropsTheHold() {
		Engine.runFrames(30);
		Assert.True(character.attached);
		character.balanceLost(1);
		Assert.False(character.attached);
		Assert.False(animator.GetBool("Attached"));

		Engine.reset();
		Example.buildScene();
		Engine.runFrames(10);
		Example.jump(true);
		Assert.True(character.muscleRoot.returnRootYSmoothing);
		character.muscleRoot.getMuscle("Arm").transform.localPosition += new Vector3(0.6f, 0, 0);
		Engine.runFrame();
		Assert.False(character.attached);
	}

	[Fact]
	public void tripsAndOutOfBoundsEndTheRun() {
		launch();
		character.setAsTripped();
		Assert.Equal(GameModeManagerSinglePlayer.RoundState.Tripped, mode._state);
		Assert.Contains("Tripped", animator.triggers);
		Example.animationEvent("tripped_complete");
		Assert.True(character.reattaching);
		character.setFailedToOutOfBounds();
		Assert.True(character.outOfBounds);
		Assert.Contains("trigger_outofbounds", animator.triggers);
	}

	[Fact]
	public void aCompletedRollCountsAsALanding() {
		launch();
		character.startRolling();
		Assert.True(character.attached);
		Assert.True(animator.GetBool("Rolling"));
		Example.animationEvent("roll_complete");
		Assert.False(character.rolling);
		Assert.Equal(GameModeManagerSinglePlayer.RoundState.Landed, mode._state);
	}

	[Fact]
	public void aSpinTuckSpinsOnceAPress() {
		trick("StandingBackflip", "Front", "Spin");
		launch();
		Engine.runFor(0.3f);
		Example.tap();
		Assert.True(character.isSpinning());
		Assert.NotEqual(Quaternion.identity.ToString(), character.spinRoot.rotationOffset.ToString());
		Engine.runFrames(60);
		Assert.False(character.isSpinning());
		Assert.False(animator.GetBool("bool_spinning"));
	}

	[Fact]
	public void itemValuesAdjustTheCharacter() {
		LeveledValueItem item = spawn<LeveledValueItem>(i => i.leveledValues = new[] {
			new LeveledValueItem.LeveledValue { name = "jump_power", valuesPerLevel = new[] { 1f, 1.5f } },
			new LeveledValueItem.LeveledValue { name = "tuck_power", valuesPerLevel = new[] { 1.35f, 2f } },
		});
		item.level = 1;
		GameManager.i.currentCharacter.data.entries = new[] { new ItemData.Entry { key = "muscleFrequencyMultiplier", value = "2" } };
		character.adjustVariablesFromItem(item);
		Assert.Equal(5.5f * 1.65f, character.directionCorrector.dirCorrectionMultiply, 3);
		Assert.Equal(2 * 1.65f, character.muscleRoot.muscleFrequencyMultiplier, 3);
		launch();
		Assert.Equal(6.65f * 1.25f, character.jumpVelocitySyncBackflip.targetVelocity.y, 3);
	}
}
