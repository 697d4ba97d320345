/// <summary>
/// The single-player game mode.
/// </summary>
public class GameModeManagerSinglePlayer : SingletonMonoBehaviour<GameModeManagerSinglePlayer> {

	public bool basicTutorial;

	public static bool isBasicTutorialActive() {
		return hasInstance() && i.basicTutorial;
	}
}
