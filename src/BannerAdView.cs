/*
 * Shows the banner BannerAdManager has loaded, on demand or on enable, and does nothing when none
 * is loaded.
 */
using UnityEngine;

public class BannerAdView : MonoBehaviour 
{
	public string placementId = string.Empty;
	public bool lastLoaded;
	public bool viewOnEnable;
	
	public bool verbose = false;
	
	public void OnEnable()
	{
		if (viewOnEnable)
		{
			view();
		}
	}

	public void view ()
	{
		
		if (!SingletonMonoBehaviour<BannerAdManager>.i.isBannerLoaded())
		{
			if (verbose)  Debug.Log ("BannerAdView: No banner loaded for view " + placementId);	
			return;
		}

		viewAdd();
	}
	
	protected void viewAdd ()
	{	
		// lastLoaded or an empty placementId shows the last requested banner; otherwise
		// placementId is mapped again by the manager.
		if (lastLoaded || placementId == null || placementId == string.Empty)
		{
			SingletonMonoBehaviour<BannerAdManager>.i.showLastLoadedBanner(adReady);
		}
		else
		{
			SingletonMonoBehaviour<BannerAdManager>.i.showBanner(placementId, adReady);
		}
		
		if (verbose)  Debug.Log ("BannerAdView: Banner Opened " + placementId);
	}
	
	/// <summary>
	/// Passed as the one-shot result listener; it only logs.
	/// </summary>
	protected void adReady(BannerAdManager.ViewResult result)
	{
		
		if (verbose)  Debug.Log ("BannerAdView: Banner Viewed " + placementId);
	}
}
