// Stand-in for Unity's Random.
namespace UnityEngine {

	public static class Random {
		private static readonly System.Random generator = new System.Random();
		/// <summary>
		/// Always below 1 here, while Unity's value may also be exactly 1.
		/// </summary>
		public static float value => (float)generator.NextDouble();
	}
}
