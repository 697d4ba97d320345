using UnityEngine;

/// <summary>
/// Helpers for a game object with its children.
/// </summary>
public static class GameObjectExtension {

	/// <summary>
	/// The bounds around all the renderers of the object and its children; false when it has none.
	/// </summary>
	public static bool getCombinedBounds(this GameObject go, out Bounds bounds) {
		Renderer[] renderers = go.GetComponentsInChildren<Renderer>();
		bounds = new Bounds();
		if (renderers.Length == 0) {
			return false;
		}
		bounds = renderers[0].bounds;
		foreach (Renderer r in renderers) {
			bounds.Encapsulate(r.bounds);
		}
		return true;
	}
}
