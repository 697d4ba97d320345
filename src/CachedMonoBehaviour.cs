using UnityEngine;

/// <summary>
/// A script that looks up its object's Rigidbody2D once and keeps it.
/// </summary>
public class CachedMonoBehaviour : MonoBehaviour {

	private Rigidbody2D cachedRigidbody2D;

	public Rigidbody2D rigidbody2D {
		get {
			if (cachedRigidbody2D == null) {
				cachedRigidbody2D = GetComponent<Rigidbody2D>();
			}
			return cachedRigidbody2D;
		}
	}
}
