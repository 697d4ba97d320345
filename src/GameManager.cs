using UnityEngine;

/// <summary>
/// The game's state: its mode, the chosen character and trick, and whether a game is running.
/// </summary>
public class GameManager : SingletonMonoBehaviour<GameManager> {

	public GameModeManagerSinglePlayer modeManager;
	public Item currentCharacter;
	public Item currentTrick;
	public bool isInGame = true;

	public Item _currentCharacter {
		get { return currentCharacter; }
	}

	public Item _currentTrick {
		get { return currentTrick; }
	}
}
