// Stand-in for Unity's QualitySettings and QualityLevel: the level is a setting the host may change.
namespace UnityEngine {

	public enum QualityLevel { Fastest, Fast, Simple, Good, Beautiful, Fantastic }

	public static class QualitySettings {
		private static int level = (int)QualityLevel.Good;
		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = index;
	}
}
