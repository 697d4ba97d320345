// Stand-in for the Unity Analytics service: each custom event is recorded with a copy of its
// parameters, for the tests and the example to read; nothing is sent.
using System.Collections.Generic;

namespace UnityEngine.Analytics {

	public static class Analytics {
		public static readonly List<(string name, Dictionary<string, object> parameters)> sentEvents = new List<(string, Dictionary<string, object>)>();

		public static void CustomEvent(string customEventName) {
			sentEvents.Add((customEventName, new Dictionary<string, object>()));
		}

		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) {
			sentEvents.Add((customEventName, new Dictionary<string, object>(eventData)));
		}
	}
}
