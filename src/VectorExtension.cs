using UnityEngine;

/// <summary>
/// Comparisons of a vector's axes with one value.
/// </summary>
public static class VectorExtension {

	public static bool isAllAxesLargerThan(this Vector3 v, float than) {
		return v.x > than && v.y > than && v.z > than;
	}

	public static bool isAnyAxesDifferentThan(this Vector3 v, float than) {
		return v.x != than || v.y != than || v.z != than;
	}

	public static bool isAnyAxesSmallerThan(this Vector2 v, float than) {
		return v.x < than || v.y < than;
	}

	/// <summary>
	/// The vector turned counter-clockwise by degrees.
	/// </summary>
	public static Vector2 Rotate(this Vector2 v, float degrees) {
		return Quaternion.Euler(0, 0, degrees) * v;
	}
}
