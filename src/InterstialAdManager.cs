/*
 * Gates, precaches and shows Unity Ads interstitials for components using
 * SingletonMonoBehaviour<InterstialAdManager>.i. requestInterstial runs the purchase,
 * subscription, usage and prefs gates, maps the logical id to an SDK placement and polls IsReady
 * each frame. onInterstitialLoadedEvent then marks the ad loaded and, after requestAndShow, shows
 * it at once. showInterstial mutes AudioListener and sends the SDK's result through a 0.1 s Invoke
 * delay; sendResultDoNotCallInSDKThread then restores audio and fires the shared ResultEvent
 * listeners once before clearing them. Start initializes the SDK unless a VideoAdManager exists,
 * then optionally precaches.
 */
using UnityEngine;
using System.Collections;
using System;

public class InterstialAdManager : SingletonMonoBehaviour<InterstialAdManager>
{
	#region classes
	
	[System.Serializable]
	public class AccountSettings
	{
		public string unityAdsGameId = string.Empty;
	}

	[System.Serializable]
	public class InterstialId
	{
		public string placementId = string.Empty;
		public string nativeId = string.Empty;
		public string debugNativeId = string.Empty;
	}
	
	#endregion

	#region Public Variables

	public AccountSettings iOsSettings, androidSettings;

	public InterstialId[] iOsInterstialIds, androidInterstialIds;

	public VersionMask testVersionMask;
	
	public PrefsId disableInterstialsPrefsId;
	
	/// <summary>
	/// The first pair is read by canShowInterstials: at least that many total sessions and session
	/// time strictly above the second value.
	/// </summary>
	public float totalSessionsBeforeInterstials = 1f, sessionUseTimeBeforeInterstials = 30f;
	public float totalSessionsBeforeInterstialsWeb = 0f, sessionUseTimeBeforeInterstialsWeb = 0f;
	
	public bool anyIAPurchaseDisablesInterstialsAndroid = false;
	public bool anyIAPurchaseDisablesInterstialsIOs = true;
	
	public SubscriptionHandler[] subscriptionsThatRemoveInterstials;
	public bool useTargettedAdsSetting = false;
	/// <summary>
	/// With this set, Start requests precacheId with force, so the precache skips every gate.
	/// </summary>
	public bool precacheAfterInit = false;
	public string precacheId;
	
	// disables checks for initial purchase and low playtime
	public bool showInterstialsAlways = false;
	
	public bool verbose = false;
	#endregion

	#region Events

	public enum ViewResult { FAILED, DISABLED, FINISHED, }

	[System.Serializable]
	public class ResultEvent : UnityEngine.Events.UnityEvent<ViewResult>
	{
	}

	ResultEvent resultCallback = new ResultEvent();
	#endregion

	#region Private Variables
	
	/// <summary>
	/// Logical id of the latest request that passed the gates, stored before mapping; null
	/// showInterstial calls and showLastLoadedInterstial use it.
	/// </summary>
	string lastLoadedInterstialId = null;
	bool autoShowInterstialAfterLoading = false;
	/// <summary>
	/// True from the SDK reporting ready until showInterstial reaches Advertisement.Show, so one
	/// load allows one show.
	/// </summary>
	bool interstialLoaded = false;
	bool currentGDPRUserConsent = false;

	float interstitialsLockedUntilUsageTime;
	
	/// <summary>
	/// audioMuted stops a second mute from saving 0 as the volume to restore; audioListenerVolume
	/// is what unMuteAudio puts back.
	/// </summary>
	bool audioMuted = false;
	float audioListenerVolume = 1f;
	
	#endregion
	
	/// <summary>
	/// Volumes under 0.1 are saved as 1 so the game is audible after the ad. Example: volume 0.05
	/// is muted to 0 and later restored to 1, not 0.05.
	/// </summary>
	void muteAudio ()
	{
		if (audioMuted) return;
		
		audioListenerVolume = AudioListener.volume;
		if (audioListenerVolume < 0.1f)
		{
			audioListenerVolume = 1f;
		}
		AudioListener.volume = 0f;
		audioMuted = true;
	}
	void unMuteAudio()
	{
		// Without a prior mute this does nothing, so DISABLED results and FAILED ones sent before
		// Show leave the volume alone.
		if (!audioMuted) return;
		
		if (audioListenerVolume < 0.1f)
		{
			audioListenerVolume = 1f;
		}
		AudioListener.volume = audioListenerVolume;
		audioMuted = false;
	}
	
	/// <summary>
	/// Carries a result to the delayed postLastResult; a second sendResult within 0.1 s overwrites
	/// it and both delayed calls post the newer value.
	/// </summary>
	ViewResult lastResult;
	
	void Start ()
	{
		if (!SingletonMonoBehaviour<VideoAdManager>.hasInstance())
		{
			UnityEngine.Advertisements.Advertisement.Initialize ((Application.platform == RuntimePlatform.IPhonePlayer ? iOsSettings : androidSettings).unityAdsGameId);
		}
		
		if (verbose) Debug.Log ("InterstialAdManager: Init complete");

		precacheIfNeeded();
	}
	
	public void setGDPRUserConsent (bool to)
	{
		if (!SingletonMonoBehaviour<VideoAdManager>.hasInstance())
		{
			UnityEngine.Advertisements.MetaData gdprMetaData = new UnityEngine.Advertisements.MetaData ("gdpr");
			gdprMetaData.Set ("consent", (to ? "true" : "false"));
			UnityEngine.Advertisements.Advertisement.SetMetaData (gdprMetaData);
		}
	}
	
	public void precacheIfNeeded ()
	{
		if (precacheAfterInit)
		{
			if (verbose) Debug.Log ("InterstialAdManager: Precachin view");
			requestInterstial (precacheId, true);
		}
	}
	
	/// <summary>
	/// Scans androidInterstialIds on every platform; the last matching entry wins, and null,
	/// reported by callers as FAILED, means no match.
	/// </summary>
	string getNativeId (string placeId)
	{
		string nativeId = null;
		
		foreach (InterstialId iid in androidInterstialIds)
		{
			if (iid.placementId == placeId)
			{
				if (testVersionMask.isActive())
				{
					nativeId = iid.debugNativeId;
				}
				else
				{
					nativeId = iid.nativeId;
				}
			}
		}
		
		return nativeId;
	}
	
	string[] getNativeIds ()
	{
		string[] nativeIds = new string[androidInterstialIds.Length];
		
		for (int i = 0; i < androidInterstialIds.Length; i++)
		{
			if (testVersionMask.isActive())
			{
				nativeIds[i] = androidInterstialIds[i].debugNativeId;
			}
			else
			{
				nativeIds[i] = androidInterstialIds[i].nativeId;
			}
		}
		return nativeIds;
	}
	
	/// <summary>
	/// Example: _totalUseTime 500 and duration 120 lock interstitials until total use time passes
	/// 620; a later call replaces the mark.
	/// </summary>
	public void lockUntilUsageTime (float duration)
	{
		interstitialsLockedUntilUsageTime = 
			SingletonJSONComponent<GameplayStats>.i._totalUseTime + duration;
	}
	
	/// <summary>
	/// No load call is made here; readiness comes only from polling IsReady. force skips both gates
	/// but not the mapping, and DISABLED is delivered synchronously.
	/// </summary>
	public void requestInterstial(string placementId, bool force = false)
	{
		if (!canShowInterstials () && !force)
		{
			sendResultDoNotCallInSDKThread(ViewResult.DISABLED);
			return;
		}
		if (disableInterstialsPrefsId.getBool(false) && !force)
		{
			sendResultDoNotCallInSDKThread(ViewResult.DISABLED);
			return;
		}
		lastLoadedInterstialId = placementId;

		placementId = getNativeId(placementId);
		// An unmapped id reports FAILED, which closes the connection opened by requestAndShow.
		if (placementId != null && placementId != String.Empty)
		{	
			if (verbose) Debug.Log ("InterstialAdManager: Requesting Interstial: " + placementId);
			StartCoroutine (checkWhenUnityAdReady (placementId));

			SingletonMonoBehaviour<Analytics>.i.interstitialAddRequestEvent();
		}
		else
		{
			sendResultDoNotCallInSDKThread(ViewResult.FAILED);
		}
	}
   
   /// <summary>
   /// Polls every frame until the SDK reports the placement ready. There is no timeout, and each
   /// request adds another coroutine.
   /// </summary>
   IEnumerator checkWhenUnityAdReady (string placementId)
   {
   		while (!UnityEngine.Advertisements.Advertisement.IsReady(placementId))
   		{
   			yield return null;
   		}
   		onInterstitialLoadedEvent (placementId);
   }
   
   public bool isInterstialLoaded()
   {
   		return interstialLoaded;
   }
   
   public void showInterstial(string placementId, 
   		UnityEngine.Events.UnityAction<ViewResult> resultAction = null)
   {
   		// Only null falls back to lastLoadedInterstialId; an empty string ends as FAILED.
   		// resultAction is registered only when an ad is loaded, but FAILED still reaches earlier
   		// listeners.
   		if (placementId == null)
   		{
   			placementId = lastLoadedInterstialId;
   		}
   		
   		placementId = getNativeId(placementId);
   		if (interstialLoaded)
   		{
   			if (resultAction != null)
   			{
   				resultCallback.AddListener(resultAction);
   			} 
			if (placementId != null && placementId != String.Empty)
			{
				muteAudio();
				UnityEngine.Advertisements.ShowOptions options = new UnityEngine.Advertisements.ShowOptions();
				// Failed maps to FAILED; every other ShowResult, skipped included, maps to
				// FINISHED.
				options.resultCallback = showResult => sendResult(
					showResult == UnityEngine.Advertisements.ShowResult.Failed ? ViewResult.FAILED : ViewResult.FINISHED);
				UnityEngine.Advertisements.Advertisement.Show (placementId, options);

				interstialLoaded = false;
				
				if (verbose) Debug.Log ("InterstialAdManager: Show Interstial:" + placementId);
			}
			else
			{
				sendResultDoNotCallInSDKThread(ViewResult.FAILED);
				if (verbose) Debug.Log ("InterstialAdManager: No placementID found:" + placementId);
			}
		}
		else
		{
			sendResultDoNotCallInSDKThread(ViewResult.FAILED);
			if (verbose) Debug.Log ("InterstialAdManager: Interstial Not Loaded:" + placementId);
		}
	}
	
	public void requestAndShow(string placementId, 
		bool force = false, UnityEngine.Events.UnityAction<ViewResult> resultAction = null)
	{
		// Flag and connection are set before requesting so a gate failure, a mapping failure or
		// the load report can close the connection.
		autoShowInterstialAfterLoading = true;
		SingletonMonoBehaviour<NetworkConnections>.i.openConnection(true);
		if (resultAction != null)
		{
			resultCallback.AddListener(resultAction);
		}
		requestInterstial(placementId, force);
	}
	
	// invoke show interstial if you manually want to just show last interstial loaded
	public void showLastLoadedInterstial(UnityEngine.Events.UnityAction<ViewResult> resultAction = null)
	{
		if (lastLoadedInterstialId == null || lastLoadedInterstialId == String.Empty)
		{
			return;
		}
		
		showInterstial(lastLoadedInterstialId, resultAction);
	}
	
	private void onInterstitialLoadedEvent (string adUnitId)
	{
		if (lastLoadedInterstialId == null || lastLoadedInterstialId == String.Empty)
		{
			return;
		}
		if (verbose) Debug.Log ("InterstialAdManager: Interstial Loaded: " + lastLoadedInterstialId);
		interstialLoaded = true;
		if (autoShowInterstialAfterLoading)
		{
			SingletonMonoBehaviour<NetworkConnections>.i.closeConnection(true);
			showLastLoadedInterstial();
		}
		autoShowInterstialAfterLoading = false;
	}
	
	void sendResult(ViewResult result)
	{
		lastResult = result;
		// Invoke delays delivery by 0.1 s so listeners run from Unity's player loop rather than
		// inside the SDK result callback.
		Invoke("postLastResult", 0.1f);
	}
	
	void postLastResult()
	{
		sendResultDoNotCallInSDKThread(lastResult);
	}
	
	/// <summary>
	/// Audio is restored before listeners run, so they see the original volume; analytics logs
	/// completion only for FINISHED.
	/// </summary>
	private void sendResultDoNotCallInSDKThread (ViewResult res)
	{
		unMuteAudio();
		if (autoShowInterstialAfterLoading)
		{
			SingletonMonoBehaviour<NetworkConnections>.i.closeConnection(true);
			
			autoShowInterstialAfterLoading = false;
		}
		if (resultCallback != null)
		{
			resultCallback.Invoke(res);
			resultCallback.RemoveAllListeners();
		}
		if (res == ViewResult.FINISHED)
		{
			SingletonMonoBehaviour<Analytics>.i.interstitialAddViewCompleteEvent();
		}
	}

	/// <summary>
	/// Checks in order: showInterstialsAlways, a purchase, any subscribed handler, then thresholds.
	/// Example: thresholds 1 and 30 with one session and session time 31 pass if use time exceeds
	/// the lock; session time 30 fails the strict test.
	/// </summary>
	bool canShowInterstials()
	{
		if (showInterstialsAlways) return true;
		
		// do not look at any tags if was purchase
		// The Android purchase flag is used on all platforms; the iOS flag is never consulted.
		bool purchaseBlocks = anyIAPurchaseDisablesInterstialsAndroid;
		if (purchaseBlocks &&
			SingletonStaticCommodity<CashCurrency>.i.hasPurchased())
		{
			if (verbose) Debug.Log ("InterstialAdManager: User has purchased, no interstials");
			return false;
		}
		
		foreach (SubscriptionHandler sh in subscriptionsThatRemoveInterstials)
		{
			if (sh.isSubscribed())
			{
				if (verbose) Debug.Log ("InterstialAdManager: User has subscribed, no interstials");
				return false;
			}
		}
		
		if (verbose) Debug.Log ("InterstialAdManager: sessions: " 
			+ SingletonJSONComponent<GameplayStats>.i._totalSessions
			+ " sessionTime: "
			+ SingletonJSONComponent<GameplayStats>.i._sessionTime);
		
		return (SingletonJSONComponent<GameplayStats>.i._totalSessions >= totalSessionsBeforeInterstials &&
			SingletonJSONComponent<GameplayStats>.i._sessionTime > sessionUseTimeBeforeInterstials 
			&& SingletonJSONComponent<GameplayStats>.i._totalUseTime > interstitialsLockedUntilUsageTime);
	}

}
