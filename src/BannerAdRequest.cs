/*
 * Asks BannerAdManager for a banner once enough gameplays have passed since this component's last
 * request, optionally on every enable.
 */
using UnityEngine;

public class BannerAdRequest : MonoBehaviour 
{
	public PrefsValueInt frequency;
	public bool requestOnEnable;
	public bool verbose = false;
	public string placementId = string.Empty;
	
	int lastBannerAt = 0;
	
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
		
		if (verbose)  Debug.Log ("BannerAdRequest: Frequency value " + f);
		
		// A negative frequency turns requests off, and showInterstialsAlways on
		// InterstialAdManager overrides the counts. Example: f 3 with lastBannerAt 10 requests at
		// total 13 when the session has 3 gameplays, but not at total 12.
		if (f > -1)
		{
			if (((SingletonJSONComponent<GameplayStats>.i._totalGameplays - lastBannerAt) >= f &&
				SingletonJSONComponent<GameplayStats>.i._sessionGameplays >= f) ||
				SingletonMonoBehaviour<InterstialAdManager>.i.showInterstialsAlways)
			{
				lastBannerAt = SingletonJSONComponent<GameplayStats>.i._totalGameplays;
				SingletonMonoBehaviour<BannerAdManager>.i.requestBanner(placementId);
				if (verbose)  Debug.Log ("BannerAdRequest: Request started " + placementId);
			}
			else
			{
				if (verbose)  Debug.Log ("BannerAdRequest: No Request needed " + placementId);	
			}
		}
		else
		{
			if (verbose)  Debug.Log ("BannerAdRequest: Request toggled off " + placementId);
		}
	}
}
