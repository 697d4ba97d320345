// Stand-in for Unity's Input: a pointer whose state the host sets between frames; a press or a
// release counts on the first frame that sees it.
namespace UnityEngine {

	public static class Input {
		/// <summary>Set by the host: whether the pointer is down, and where, in pixels.</summary>
		public static bool pointerHeld;
		public static Vector2 pointerPosition;

		private static bool held, wasHeld;

		public static Vector3 mousePosition { get; private set; }

		internal static void newFrame() {
			wasHeld = held;
			held = pointerHeld;
			mousePosition = pointerPosition;
		}

		internal static void reset() {
			pointerHeld = held = wasHeld = false;
			pointerPosition = mousePosition = Vector2.zero;
		}

		public static bool GetMouseButton(int button) => held;
		public static bool GetMouseButtonDown(int button) => held && !wasHeld;
		public static bool GetMouseButtonUp(int button) => !held && wasHeld;
	}
}
