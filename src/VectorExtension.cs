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
}
