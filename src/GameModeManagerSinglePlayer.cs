/*
 * Follows one round through the character's reports and counts it in the gameplay stats when it
 * ends. A launch resets the round's counters and sets the state to Launched. The first landing,
 * fatal hit or trip after that ends the round, and any later ending report is ignored until the
 * next launch. A standing report puts the state back to Standing after a hit or a trip. After a
 * landing the state stays Landed until the next launch, so the landing result can still be read.
 */
using UnityEngine;

/// <summary>
/// The single-player game mode: it keeps the state of the round from the character's reports, and
/// counts each round that ends in a landing, a fatal hit or a trip.
/// </summary>
public class GameModeManagerSinglePlayer : SingletonMonoBehaviour<GameModeManagerSinglePlayer> {

	public enum RoundState {
		Standing, Launched, Landed, Hit, Tripped
	}

	public bool basicTutorial;
	public bool debug;

	/// <summary>
	/// A new round starts as Standing.
	/// </summary>
	private RoundState state = RoundState.Standing;
	/// <summary>
	/// Nothing in this class clears it once it is set.
	/// </summary>
	private bool userActive;
	private bool missedTarget;
	private int slides;
	private float landingPerfection;
	private bool perfectLanding;
	private float landingSpeed;

	public RoundState _state { get { return state; } }
	public bool _userActive { get { return userActive; } }
	public bool _missedTarget { get { return missedTarget; } }
	public int _slides { get { return slides; } }
	public float _landingPerfection { get { return landingPerfection; } }
	public bool _perfectLanding { get { return perfectLanding; } }
	public float _landingSpeed { get { return landingSpeed; } }

	public static bool isBasicTutorialActive() {
		// i is read only when hasInstance reports an instance; otherwise the result is false.
		return hasInstance() && i.basicTutorial;
	}

	public void onCharacterStanding(CharacterController character) {
		// Example: after a landing, a standing report leaves the state at Landed; after a hit, the
		// same report sets it to Standing.
		if (state != RoundState.Landed) {
			setState(RoundState.Standing);
		}
	}

	public void userActivated(CharacterController character) {
		userActive = true;
	}

	public void onTimeForLaunch(CharacterController character) {
		// These values describe one jump, so each launch clears them.
		missedTarget = false;
		slides = 0;
		setState(RoundState.Launched);
	}

	public void onCharacterFailedToHitTarget(CharacterController character) {
		missedTarget = true;
	}

	public void onCharacterSlided(CharacterController character, bool upwardsFlip) {
		slides++;
	}

	public void onCharacterLanded(CharacterController character, float perfection, bool perfect, float speed) {
		landingPerfection = perfection;
		perfectLanding = perfect;
		landingSpeed = speed;
		endRound(RoundState.Landed);
	}

	public void onCharacterGotFatalHit(CharacterController character) {
		endRound(RoundState.Hit);
	}

	public void onCharacterTripped(CharacterController character) {
		endRound(RoundState.Tripped);
	}

	/// <summary>
	/// A round ends once, at its first ending report after the launch.
	/// </summary>
	private void endRound(RoundState to) {
		// Example: a fatal hit reported after a landing finds the state at Landed and is ignored,
		// so the round is counted once.
		if (state != RoundState.Launched) {
			return;
		}
		setState(to);
		// With no stats instance, the state still changes but nothing is counted.
		if (SingletonJSONComponent<GameplayStats>.hasInstance()) {
			SingletonJSONComponent<GameplayStats>.i.addGameplay();
		}
	}

	private void setState(RoundState to) {
		state = to;
		if (debug) {
			Debug.Log("GameModeManagerSinglePlayer: " + to);
		}
	}
}
