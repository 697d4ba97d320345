using UnityEngine;

/// <summary>
/// The player's input for a character: the action key is the pointer, and a swipe is the pointer's
/// movement in pixels while it is down.
/// </summary>
public class CharacterControls {

	public bool actionKeyPressedNow;
	public bool actionKeyPressed;
	public bool actionKeyReleasedNow;
	public Vector2 actionSwipeAmountPerFrame;
	public Vector2 actionSwipeAmount;

	private CharacterController controller;
	private Vector2 lastPointerPosition;

	public CharacterControls(CharacterController controller) {
		this.controller = controller;
	}

	/// <summary>
	/// Reads the pointer once a frame.
	/// </summary>
	public void update() {
		actionKeyPressedNow = Input.GetMouseButtonDown(0);
		actionKeyPressed = Input.GetMouseButton(0);
		actionKeyReleasedNow = Input.GetMouseButtonUp(0);

		Vector2 pointer = Input.mousePosition;
		if (actionKeyPressedNow) {
			actionSwipeAmount = Vector2.zero;
			lastPointerPosition = pointer;
		}
		actionSwipeAmountPerFrame = actionKeyPressed || actionKeyReleasedNow ? pointer - lastPointerPosition : Vector2.zero;
		actionSwipeAmount += actionSwipeAmountPerFrame;
		lastPointerPosition = pointer;
	}
}
