/*
 * Moves a singleton pointer transform to a world position, optionally pausing time.
 */
using UnityEngine;

public class DebugPointer : SingletonMonoBehaviour<DebugPointer> {

    public Transform pointer;

	public void move(Vector3 to, bool stopTime = false) {
		pointer.position = to;
		if (stopTime) {
			Time.timeScale = 0f;
		}
	}
}
