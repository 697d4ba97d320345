/*
 * Shows the interstitial InterstialAdManager has loaded, optionally after displaying infoRoot for
 * infoDuration, and hides that overlay once the ad's result arrives.
 */
using UnityEngine;

public class InterstialAdView : MonoBehaviour 
{
	public string placementId = string.Empty;
	public bool lastLoaded;
	public bool viewOnEnable, showInfoBeforeView;
	public float infoDuration = 1f;
	public GameObject infoRoot;
	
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
		
		if (!SingletonMonoBehaviour<InterstialAdManager>.i.isInterstialLoaded())
		{
			if (verbose)  Debug.Log ("InterstialAdView: No Interstial loaded for view " + placementId);	
			return;
		}
		
		if (showInfoBeforeView && infoRoot != null)
		{
			showInfo ();
		}
		else
		{
			viewAdd();
		}
	}
	
	protected void showInfo ()
	{
		infoRoot.SetActive (true);
		// Invoke calls viewAdd after infoDuration; the loaded check in view is not repeated then.
		Invoke ("viewAdd", infoDuration);
	}
	
	protected void hideInfo ()
	{
		infoRoot.SetActive (false);
	}
	
	protected void viewAdd ()
	{	
		// lastLoaded or an empty placementId shows the last requested interstitial; otherwise
		// placementId is mapped again by the manager.
		if (lastLoaded || placementId == null || placementId == string.Empty)
		{
			SingletonMonoBehaviour<InterstialAdManager>.i.showLastLoadedInterstial(adReady);
		}
		else
		{
			SingletonMonoBehaviour<InterstialAdManager>.i.showInterstial(placementId, adReady);
		}
		
		if (showInfoBeforeView && infoRoot != null)
		{
			// A 0.5 s fallback hide; adReady cancels it and hides at once when the result comes
			// first.
			Invoke ("hideInfo", 0.5f);
		}
		
		if (verbose)  Debug.Log ("InterstialAdView: Interstial Opened " + placementId);
	}
	
	protected void adReady(InterstialAdManager.ViewResult result)
	{
		if (showInfoBeforeView && infoRoot != null)
		{
			CancelInvoke ("hideInfo");
			hideInfo ();
		}
		
		if (verbose)  Debug.Log ("InterstialAdView: Interstial Viewed " + placementId);
	}
}
