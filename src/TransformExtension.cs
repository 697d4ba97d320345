using UnityEngine;

/// <summary>
/// Helpers for a transform's children.
/// </summary>
public static class TransformExtension {

	/// <summary>
	/// Destroys every child object but except, at the end of the frame.
	/// </summary>
	public static void destroyAllChildrenExcept(this Transform transform, Transform except) {
		for (int n = 0; n < transform.childCount; n++) {
			Transform child = transform.GetChild(n);
			if (child != except) {
				Object.Destroy(child.gameObject);
			}
		}
	}
}
