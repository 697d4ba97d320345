using UnityEngine;

/// <summary>
/// Follows another transform's position and rotation, turned further by rotationOffset.
/// </summary>
public class CopyTransform : MonoBehaviour {

	public Transform source;
	public Quaternion rotationOffset = Quaternion.identity;

	void LateUpdate() {
		transform.position = source.position;
		transform.rotation = source.rotation * rotationOffset;
	}
}
