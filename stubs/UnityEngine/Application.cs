// Stand-in for Unity's Application, AudioListener and Screen: plain settings the host may change.
namespace UnityEngine {

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum RuntimePlatform { Android, IPhonePlayer }

	public enum ScreenOrientation { Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation }

	public static class Application {
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string version = "1.0";
		/// <summary>
		/// Starts as Android on any machine, where Unity reports the platform the player actually
		/// runs on.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
	}

	public static class AudioListener {
		public static float volume = 1f;
	}

	public static class Screen {
		public static ScreenOrientation orientation = ScreenOrientation.Portrait;
	}
}
