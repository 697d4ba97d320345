/*
 * Sets every assigned target GameObject inactive at whichever of the Awake, Start, OnEnable and
 * OnDisable messages are flagged. Several flags can be on at once.
 */
using UnityEngine;

/// <summary>
/// Deactivator target on set event.
/// </summary>
public class Deactivator : MonoBehaviour {

	public GameObject[] targets;

	public bool deactivateOnAwake;
	public bool deactivateOnStart;
	public bool deactivateOnEnable;
	public bool deactivateOnDisable;
	
	public void Awake() {
		if (deactivateOnAwake) {
			deactivateAll();
		}
	}
	
	public void Start() {
		if (deactivateOnStart) {
			deactivateAll();
		}
	}
	
	public void OnEnable() {
		if (deactivateOnEnable) {
			deactivateAll();
		}
	}
	
	public void OnDisable() {
		if (deactivateOnDisable) {
			deactivateAll();
		}
	}
	
	private void deactivateAll() {
		// Empty slots in the array are skipped, so unassigned or destroyed targets cause no error.
		foreach (GameObject go in targets) {
			if (go != null) {
				go.SetActive(false);
			}
		}
	}
}
