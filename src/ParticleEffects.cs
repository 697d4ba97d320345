using System;
using UnityEngine;

/// <summary>
/// The game's particle effects, its children, by name.
/// </summary>
public class ParticleEffects : SingletonMonoBehaviour<ParticleEffects> {

	public ParticleSystem get(string name) {
		return Array.Find(GetComponentsInChildren<ParticleSystem>(), p => p.gameObject.name == name);
	}
}
