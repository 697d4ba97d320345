using UnityEngine;

/// <summary>
/// The landing zone of a jump: an area of size around the object's position.
/// </summary>
public class CheckPoint : MonoBehaviour {

	public Vector2 size = new Vector2(3f, 1f);

	private bool complete;
	private bool perfect;

	public bool _complete { get { return complete; } }
	public bool _perfect { get { return perfect; } }

	/// <summary>
	/// Whether the point is above or below the zone, within its width.
	/// </summary>
	public bool isPointOver(Vector2 point) {
		return Mathf.Abs(point.x - transform.position.x) <= size.x * 0.5f;
	}

	public bool isPointInside(Vector3 point) {
		return isPointOver(point) && Mathf.Abs(point.y - transform.position.y) <= size.y * 0.5f;
	}

	/// <summary>
	/// How far the point is beside the zone's centre, negative to its left.
	/// </summary>
	public float getPointDistanceFromCenter(Vector3 point) {
		return point.x - transform.position.x;
	}

	public void setComplete(bool perfectLanding) {
		complete = true;
		perfect = perfectLanding;
	}
}
