/// <summary>
/// The level's parts that the character reaches: its generator and its camera.
/// </summary>
public class LevelDetails : SingletonMonoBehaviour<LevelDetails> {

	public LevelGenerator levelGenerator;
	public CameraManager cameraManager;
}
