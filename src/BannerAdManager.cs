/*
 * Gates, loads and shows Unity Ads banners for components that reach it through
 * SingletonMonoBehaviour<BannerAdManager>.i. requestBanner runs the purchase, subscription, usage
 * and prefs gates, maps a logical placement to an SDK id, calls Banner.Load and polls until the
 * SDK reports that placement ready. onBannerLoadedEvent then sets bannerLoaded and, after
 * requestAndShow, shows the banner at once. Callers add listeners to one shared ResultEvent.
 * Disabled and failed requests report at once, while a successful show reports through
 * sendResult's 0.1 s delay, and each result fires the listeners once and then clears them.
 */
using UnityEngine;
using System.Collections;
using System;

public class BannerAdManager : SingletonMonoBehaviour<BannerAdManager>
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

	public InterstialId[] iOsBannerIds, androidBannerIds;

	public VersionMask testVersionMask;
	
	public PrefsId disableBannersPrefsId;
	
	/// <summary>
	/// Read by canShowBanners: total sessions must reach totalSessionsBeforeBanners, and the
	/// current session time must be strictly above sessionUseTimeBeforeBanners.
	/// </summary>
	public float totalSessionsBeforeBanners = 1f, sessionUseTimeBeforeBanners = 30f;
	
	public bool anyIAPurchaseDisablesBannersAndroid = false;
	public bool anyIAPurchaseDisablesBannersIOs = true;
	
	public SubscriptionHandler[] subscriptionsThatRemoveBanners;
	public bool useTargettedAdsSetting = false;
	
	// disables checks for initial purchase and low playtime
	public bool showBannersAlways = false;
	
	public bool verbose = false;
	#endregion

	#region Events

	public enum ViewResult { FAILED, DISABLED, FINISHED, };

	[System.Serializable]
	public class ResultEvent : UnityEngine.Events.UnityEvent<ViewResult>
	{
	}

	/// <summary>
	/// One event shared by all callers; listeners from showBanner and requestAndShow pile up until
	/// the next result, which invokes them all and then removes them.
	/// </summary>
	ResultEvent resultCallback = new ResultEvent();
	#endregion

	#region Private Variables
	/// <summary>
	/// Logical, unmapped id of the latest request that passed the gates, kept even when its mapping
	/// fails; null showBanner calls and showLastLoadedBanner use it.
	/// </summary>
	string lastLoadedBannerId = null;
	/// <summary>
	/// Set by requestAndShow; while true, a delivered result also closes the connection that call
	/// opened.
	/// </summary>
	bool autoShowBannerAfterLoading = false;
	bool bannerLoaded = false;
	bool currentGDPRUserConsent = false;
	
	#endregion
	
	/// <summary>
	/// Carries a result from sendResult to the delayed postLastResult; a second sendResult inside
	/// the 0.1 s window overwrites it, and both delayed calls then post the newer value.
	/// </summary>
	ViewResult lastResult;
	
	void Start ()
	{
		// Skipped when a VideoAdManager exists, so Unity Ads is initialized only once. The iOS game
		// id is used on iOS, the Android one elsewhere.
		if (!SingletonMonoBehaviour<VideoAdManager>.hasInstance())
		{
			UnityEngine.Advertisements.Advertisement.Initialize ((Application.platform == RuntimePlatform.IPhonePlayer ? iOsSettings : androidSettings).unityAdsGameId);
		}
		
		if (verbose) Debug.Log ("BannerAdManager: Init complete");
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
	
	/// <summary>
	/// Scans androidBannerIds on every platform; when several entries share the id the last match
	/// wins, and null is returned when none matches, which callers report as FAILED.
	/// </summary>
	string getNativeId (string placeId)
	{
		string nativeId = null;
		
		foreach (InterstialId iid in androidBannerIds)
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
		string[] nativeIds = new string[androidBannerIds.Length];
		
		for (int i = 0; i < androidBannerIds.Length; i++)
		{
			if (testVersionMask.isActive())
			{
				nativeIds[i] = androidBannerIds[i].debugNativeId;
			}
			else
			{
				nativeIds[i] = androidBannerIds[i].nativeId;
			}
		}
		return nativeIds;
	}
	
	float bannersLockedUntilUsageTime;
	
	/// <summary>
	/// The mark starts at 0 and lives only in this field. Example: with _totalUseTime at 500 and
	/// duration 120 the mark becomes 620, and canShowBanners stays false until total use time
	/// passes 620; a later call replaces the mark rather than adding to it.
	/// </summary>
	public void lockUntilUsageTime (float duration)
	{
		bannersLockedUntilUsageTime = 
			SingletonJSONComponent<GameplayStats>.i._totalUseTime + duration;
	}
	
	/// <summary>
	/// force skips both the canShowBanners and prefs gates but not the id mapping. DISABLED is
	/// delivered synchronously, so a listener from requestAndShow hears it before this returns.
	/// </summary>
	public void requestBanner(string placementId, bool force = false)
	{
		if (!canShowBanners () && !force)
		{
			sendResultDoNotCallInSDKThread(ViewResult.DISABLED);
			return;
		}
		if (disableBannersPrefsId.getBool(false) && !force)
		{
			sendResultDoNotCallInSDKThread(ViewResult.DISABLED);
			return;
		}
		lastLoadedBannerId = placementId;
		
		placementId = getNativeId(placementId);
		// An unmapped placement reports FAILED, which closes the connection opened by requestAndShow.
		if (placementId != null && placementId != String.Empty)
		{	
			if (verbose) Debug.Log ("BannerAdManager: Requesting Banner: " + placementId);
			UnityEngine.Advertisements.Advertisement.Banner.Load (placementId);
			StartCoroutine (checkWhenUnityAdReady (placementId));

			SingletonMonoBehaviour<Analytics>.i.bannerAddRequestEvent();
		}
		else
		{
			sendResultDoNotCallInSDKThread(ViewResult.FAILED);
		}
	}
   
   /// <summary>
   /// Polls every frame until the SDK reports the placement ready. Nothing times out or stops this
   /// coroutine, and repeated requests start additional coroutines.
   /// </summary>
   IEnumerator checkWhenUnityAdReady (string placementId)
   {
   		while (!UnityEngine.Advertisements.Advertisement.IsReady(placementId))
   		{
   			yield return null;
   		}
   		onBannerLoadedEvent (placementId);
   }
   
   public bool isBannerLoaded()
   {
   		return bannerLoaded;
   }
   
   /// <summary>
   /// A null placementId falls back to lastLoadedBannerId, but an empty string does not and ends as
   /// FAILED. resultAction is registered only when a banner is loaded, yet a FAILED result still
   /// reaches listeners added earlier, such as one from requestAndShow.
   /// </summary>
   public void showBanner(string placementId, 
   		UnityEngine.Events.UnityAction<ViewResult> resultAction = null)
   {
   		if (placementId == null)
   		{
   			placementId = lastLoadedBannerId;
   		}
   		placementId = getNativeId(placementId);
   		if (bannerLoaded)
   		{
   			if (resultAction != null)
   			{
   				resultCallback.AddListener(resultAction);
   			} 
			if (placementId != null && placementId != String.Empty)
			{
				UnityEngine.Advertisements.BannerOptions options = new UnityEngine.Advertisements.BannerOptions();
				options.showCallback = () => sendResult(ViewResult.FINISHED);
				UnityEngine.Advertisements.Advertisement.Banner.Show (placementId, options);
				bannerLoaded = false;
				
				if (verbose) Debug.Log ("BannerAdManager: Show Banner:" + placementId);
			}
			else
			{
				sendResultDoNotCallInSDKThread(ViewResult.FAILED);
				if (verbose) Debug.Log ("BannerAdManager: No placementID found:" + placementId);
			}
		}
		else
		{
			sendResultDoNotCallInSDKThread(ViewResult.FAILED);
			if (verbose) Debug.Log ("BannerAdManager: Interstial Not Loaded:" + placementId);
		}
	}
	
	public void requestAndShow(string placementId, 
		bool force = false, UnityEngine.Events.UnityAction<ViewResult> resultAction = null)
	{
		autoShowBannerAfterLoading = true;
		SingletonMonoBehaviour<NetworkConnections>.i.openConnection(true);
		if (resultAction != null)
		{
			resultCallback.AddListener(resultAction);
		}
		requestBanner(placementId, force);
	}
	

	// invoke show banner if you manually want to just show last banner loaded
	public void showLastLoadedBanner(UnityEngine.Events.UnityAction<ViewResult> resultAction = null)
	{
		// Returns with no result when nothing was requested, so resultAction is then neither
		// registered nor called.
		if (lastLoadedBannerId == null || lastLoadedBannerId == String.Empty)
		{
			return;
		}
		
		showBanner(lastLoadedBannerId, resultAction);
	}
	
	private void onBannerLoadedEvent (string adUnitId)
	{
		// A readiness report with no stored id is dropped, leaving both flags as they were.
		if (lastLoadedBannerId == null || lastLoadedBannerId == String.Empty)
		{
			return;
		}
		if (verbose) Debug.Log ("BannerAdManager: Banner Loaded: " + lastLoadedBannerId);
		bannerLoaded = true;
		if (autoShowBannerAfterLoading)
		{
			// Closed here, as the show's result comes after the flag below is reset.
			SingletonMonoBehaviour<NetworkConnections>.i.closeConnection(true);
			showLastLoadedBanner ();
		}
		autoShowBannerAfterLoading = false;
	}
	
	void sendResult(ViewResult result)
	{
		lastResult = result;
		// Invoke defers delivery by 0.1 s so listeners run from Unity's player loop rather than
		// directly inside the SDK show callback.
		Invoke("postLastResult", 0.1f);
	}
	
	void postLastResult()
	{
		sendResultDoNotCallInSDKThread(lastResult);
	}
	
	/// <summary>
	/// Must run on the main thread. Listeners fire once and are then removed, so each request or
	/// show gets exactly one result. The connection opened by requestAndShow is closed here unless
	/// the load already closed it.
	/// </summary>
	private void sendResultDoNotCallInSDKThread (ViewResult res)
	{
		if (autoShowBannerAfterLoading)
		{
			SingletonMonoBehaviour<NetworkConnections>.i.closeConnection(true);
		}
		
		autoShowBannerAfterLoading = false;
		if (resultCallback != null)
		{
			resultCallback.Invoke(res);
			resultCallback.RemoveAllListeners();
		}

		if (res == ViewResult.FINISHED)
		{
			SingletonMonoBehaviour<Analytics>.i.bannerAddViewCompleteEvent();
		}
	}

	/// <summary>
	/// Checks run in order: showBannersAlways short-circuits, then a purchase blocks, then any
	/// subscribed handler, then the usage thresholds. Example: thresholds 1 and 30, one session,
	/// session time 31 and use time past the lock give true; session time exactly 30 gives false
	/// because that test is strict.
	/// </summary>
	bool canShowBanners()
	{
		if (showBannersAlways) return true;
		
		// do not look at any tags if was purchase
		// The Android flag applies on every platform; the iOS flag is never read.
		bool purchaseBlocks = anyIAPurchaseDisablesBannersAndroid;
		if (purchaseBlocks &&
			SingletonStaticCommodity<CashCurrency>.i.hasPurchased())
		{
			if (verbose) Debug.Log ("BannerAdManager: User has purchased, no banners");
			return false;
		}
		
		foreach (SubscriptionHandler sh in subscriptionsThatRemoveBanners)
		{
			if (sh.isSubscribed())
			{
				if (verbose) Debug.Log ("BannerAdManager: User has subscribed, no banners");
				return false;
			}
		}
		
		if (verbose) Debug.Log ("BannerAdManager: sessions: " 
			+ SingletonJSONComponent<GameplayStats>.i._totalSessions
			+ " sessionTime: "
			+ SingletonJSONComponent<GameplayStats>.i._sessionTime);
		
		return (SingletonJSONComponent<GameplayStats>.i._totalSessions >= totalSessionsBeforeBanners &&
			SingletonJSONComponent<GameplayStats>.i._sessionTime > sessionUseTimeBeforeBanners &&
			SingletonJSONComponent<GameplayStats>.i._totalUseTime > bannersLockedUntilUsageTime);
	}
}
