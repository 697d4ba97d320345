/*
 * Creates a copy of proto through placementReference on each enable, and destroys the latest copy
 * on disable.
 */
using UnityEngine;

public class InstantiateWhenEnabled : MonoBehaviour {

	public GameObject proto;
	public PlacementReference placementReference;

	private GameObject instance = null;

	public void OnEnable() {
		this.instance = placementReference.instantiate( proto );
	}

	public void OnDisable() {
		if (instance != null) {
			Object.Destroy(instance);
		}
	}
}
