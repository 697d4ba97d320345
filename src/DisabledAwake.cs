using UnityEngine;

/// <summary>
/// Sends disabled state awake signal to components in another objects.
/// </summary>
public class DisabledAwake : MonoBehaviour {

	public GameObject[] sendTo;

	public void Awake() {

		if (sendTo != null) {

			foreach(GameObject go in sendTo) {
				// Briefly activating a target runs Awake on targets that were never active, then
				// restores their state.
				bool wasActive = go.activeSelf;
				go.SetActive(true);
				go.SetActive(wasActive);
			}
		}
	}
}
