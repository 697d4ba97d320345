using System;
using UnityEngine;

/// <summary>
/// Plays the game's sound effects by name: its children's audio sources and multi-sounds.
/// </summary>
public class SoundFXManager : SingletonMonoBehaviour<SoundFXManager> {

	public void play(string name) {
		AudioSource sound = Array.Find(GetComponentsInChildren<AudioSource>(), s => s.gameObject.name == name);
		if (sound != null) {
			sound.Play();
		}
	}

	public SoundFXMulti getSoundFXMulti(string name) {
		return Array.Find(GetComponentsInChildren<SoundFXMulti>(), s => s.gameObject.name == name);
	}
}
