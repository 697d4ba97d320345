/// <summary>
/// The arcade score, which rewards a streak of good jumps; it counts the streaks ended.
/// </summary>
public class ArcadeScore : SingletonMonoBehaviour<ArcadeScore> {

	private int streaksEnded;

	public int _streaksEnded { get { return streaksEnded; } }

	public void streakEnded() {
		streaksEnded++;
	}
}
