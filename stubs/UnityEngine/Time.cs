// Stand-in for Unity's Time: game time that the engine's frame loop advances by a fixed step.
namespace UnityEngine {

	public static class Time {
		public static float time => (float)Engine.gameTime;
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime = Engine.STEP;
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
	}
}
