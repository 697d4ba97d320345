/// <summary>
/// The arcade score's streak of good jumps.
/// </summary>
public class ArcadeScore : SingletonMonoBehaviour<ArcadeScore> {

	private int streak;
	private int streaksEnded;

	public int _streak { get { return streak; } }
	public int _streaksEnded { get { return streaksEnded; } }

	public void streakEnded() {
		streak = 0;
		streaksEnded++;
	}
}
