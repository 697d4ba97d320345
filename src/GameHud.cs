using System;
using UnityEngine;

/// <summary>
/// The game's displays, shown and hidden by name.
/// </summary>
public class GameHud : SingletonMonoBehaviour<GameHud> {

	public GameObject[] displays;

	public void showDisplay(string name) {
		setDisplayActive(name, true);
	}

	public void hideDisplay(string name) {
		setDisplayActive(name, false);
	}

	private void setDisplayActive(string name, bool active) {
		GameObject display = Array.Find(displays, d => d.name == name);
		if (display != null) {
			display.SetActive(active);
		}
	}
}
