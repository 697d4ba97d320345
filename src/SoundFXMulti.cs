using UnityEngine;

/// <summary>
/// A sound with variants, one picked by a normalized index.
/// </summary>
public class SoundFXMulti : MonoBehaviour {

	public AudioSource[] variants;

	private int index;

	public SoundFXMulti setClipNormalizedIndex(float normalizedIndex) {
		index = Mathf.RoundToInt(Mathf.Clamp01(normalizedIndex) * (variants.Length - 1));
		return this;
	}

	public void play() {
		variants[index].Play();
	}
}
