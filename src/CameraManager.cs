using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps what the camera looks at.
/// </summary>
public class CameraManager : MonoBehaviour {

	public Transform[] defaultLookAtObjects;

	private List<Transform> lookAtObjects = new List<Transform>();

	public List<Transform> _lookAtObjects { get { return lookAtObjects; } }

	/// <summary>
	/// Looks at the default objects again; the camera stands still, so immediate changes nothing.
	/// </summary>
	public void resetLookAtObjects(bool immediate) {
		lookAtObjects = new List<Transform>(defaultLookAtObjects);
	}
}
