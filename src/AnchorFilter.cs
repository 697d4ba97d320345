using UnityEngine;

/// <summary>
/// Filters a muscle's joint anchors by axis: each axis of a point is scaled by keepAxes, so 0 drops
/// that axis and 1 keeps it.
/// </summary>
public class AnchorFilter : MonoBehaviour {

	public Vector2 keepAxes = Vector2.one;

	public Vector2 getFilteredLocalPoint(Vector2 point) {
		return new Vector2(point.x * keepAxes.x, point.y * keepAxes.y);
	}
}
