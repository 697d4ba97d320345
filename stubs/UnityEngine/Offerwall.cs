// Stand-in for the offerwall service: it records the placements opened and holds only the rewards
// that a test or the example credits to it, until the game takes them. No offers are shown.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements {

	public static class Offerwall {
		public static readonly List<string> opened = new List<string>();
		private static readonly List<(string currency, int amount)> earned = new List<(string, int)>();
		private static Action closedCallback;

		/// <summary>Opens the offerwall of a placement; closedCallback runs when the player closes it.</summary>
		public static void Show(string placementId, Action closed) {
			opened.Add(placementId);
			closedCallback = closed;
		}

		/// <summary>The player closes the offerwall.</summary>
		public static void close() {
			Action closed = closedCallback;
			closedCallback = null;
			closed?.Invoke();
		}

		/// <summary>The player earns a reward on the service.</summary>
		public static void credit(string currency, int amount) => earned.Add((currency, amount));

		/// <summary>The rewards earned since the last call.</summary>
		public static List<(string currency, int amount)> takeEarnedRewards() {
			List<(string, int)> rewards = new List<(string, int)>(earned);
			earned.Clear();
			return rewards;
		}

		public static void reset() {
			opened.Clear();
			earned.Clear();
			closedCallback = null;
		}
	}
}
