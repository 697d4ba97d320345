/*
 * Asks InterstialAdManager for an interstitial once enough gameplays have passed since this
 * component's last request, optionally on every enable.
 */
using UnityEngine;

public class InterstialAdRequest : MonoBehaviour 
{
	public PrefsValueInt frequency;
	public int frequencyDefaultWebGL;
	public bool requestOnEnable;
	public bool verbose = false;
	public string placementId = string.Empty;
	/// <summary>
	/// Per-instance mark of total gameplays at the last request, set even if the manager then
	/// reports DISABLED.
	/// </summary>
	int lastInterstialAt = 0;
	
	public void OnEnable()
	{
		if (requestOnEnable)
		{
			request();
		}
	}
	
	public void request ()
	{
		int f = frequency._value;
		
		if (verbose)  Debug.Log ("InterstialAdRequest: Frequency value " + f);
		
		// A negative frequency turns requests off. Example: f 3 with mark 10: total 13 with 3
		// session gameplays requests; total 12 does not.
		if (f > -1)
		{
			if (((SingletonJSONComponent<GameplayStats>.i._totalGameplays - lastInterstialAt) >= f &&
				SingletonJSONComponent<GameplayStats>.i._sessionGameplays >= f) ||
				SingletonMonoBehaviour<InterstialAdManager>.i.showInterstialsAlways)
			{
				lastInterstialAt = SingletonJSONComponent<GameplayStats>.i._totalGameplays;
				SingletonMonoBehaviour<InterstialAdManager>.i.requestInterstial(placementId);
				if (verbose)  Debug.Log ("InterstialAdRequest: Request started " + placementId);
			}
			else
			{
				if (verbose)  Debug.Log ("InterstialAdRequest: No Request needed " + placementId);	
			}
		}
		else
		{
			if (verbose)  Debug.Log ("InterstialAdRequest: Request toggled off " + placementId);
		}
	}
}
