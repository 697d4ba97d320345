using UnityEngine;

/// <summary>
/// Shows any behaviour in the inspector.
/// </summary>
public class DebugEnable : MonoBehaviour {

	/// <summary>
	/// Unity shows the enabled checkbox only for scripts with such handlers, so these stay even
	/// though empty.
	/// </summary>
	public void OnEnable() {
	}

	public void OnDisable() {
	}
}
