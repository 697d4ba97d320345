/*
 * Keeps its GameObject active only when the current quality index exceeds disableFrom.
 */
using UnityEngine;

public class DisableBasedOnQualityLevel : MonoBehaviour {

	public QualityLevel disableFrom = QualityLevel.Simple; 

	// Use this for initialization
	void Awake () {
		gameObject.SetActive( QualitySettings.GetQualityLevel() > (int)disableFrom);
	}
}
