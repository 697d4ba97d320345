/*
 * Wraps Unity Ads rewarded video: it initializes the SDK with the platform's game id, reports
 * whether a placement is available, shows ads and turns the SDK's show result into a ViewResult
 * for the caller. requestVideo answers availability through isAdReadyForView. viewVideoAd stores
 * the caller's callback, mutes audio and starts the show. The SDK result then passes through
 * viewReadyUnityAds and viewReady, and after a 0.1s delay postLastResult restores audio and
 * orientation, logs analytics and delivers the result. preventSendingViewResult and
 * allowSendingViewResult gate that delivery, and a held result blocks readiness until it is
 * purged.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using System;

/// <summary>
/// A singleton component; all settings are inspector fields.
/// </summary>
public class VideoAdManager : SingletonMonoBehaviour<VideoAdManager>
{
    [System.Serializable]
    public class RequestEvent : UnityEvent<VideoAdManager.RequestResult>
    {
    }

    /// <summary>
    /// In Requestless mode, requests and readiness checks report available without asking the SDK,
    /// unless the caller passes force or onlyReallyLoaded.
    /// </summary>
    public enum Mode
    {
        Request,
        Requestless
    }

    public enum RequestResult
    {
        AVAILABLE,
        NOT_AVAILABLE
    }

    public enum ViewResult
    {
        FAILED,
        SKIPPED,
        FINISHED
    }

    /// <summary>
    /// One set of ids per platform; only unityAdsGameId is read by the code here.
    /// </summary>
    [System.Serializable]
    public class AccountSettings
    {
        public string unityAdsGameId = string.Empty;
        public string fyberGameId = string.Empty;
        public string fyberSecurityToken = string.Empty;
        public string fyberTestGameId = string.Empty;
        public string fyberTestSecurityToken = string.Empty;
        public string moPubAdUnitId = string.Empty;
        public string moPubTestAdUnitId = string.Empty;
    }

    public VideoAdManager.Mode mode;
    public VideoAdManager.AccountSettings iOsSettings;
    public VideoAdManager.AccountSettings androidSettings;
    public VersionMask testVersionMask;

    /// <summary>
    /// When set, every placement id passed to request, readiness and view calls is replaced with
    /// defaultPlacementId.
    /// </summary>
    public bool forceAllVideosToDefaultPlacement;

    public string defaultPlacementId = "rewardedVideo";
    public float maxRequestWaitTime = 3.0f;

    public bool returnOrientationAfterVideo;
    public ScreenOrientation returnOrientation = ScreenOrientation.LandscapeLeft;

    /// <summary>
    /// When true, requests and views fail unless PrivacyManager allows targeted ads.
    /// </summary>
    public bool useTargettedAdsSetting;

    public bool viewDisablesInterstitials;
    public PrefsValueFloat viewDisablesInterstitialsTime;

    private RequestEvent requestCallback = new RequestEvent();

    public bool precacheAfterInit;

    public bool debugModeOnBuild;
    public bool debugModeOnEditor;

    public bool verbose;

    /// <summary>
    /// Volume saved by muteAudio and put back by unMuteAudio; it starts at full volume.
    /// </summary>
    private float audioListenerVolume = 1;

    private Action<ViewResult> resultCallback;

    /// <summary>
    /// While false, finished view results are held in cachedViewResult instead of being passed to
    /// the callback.
    /// </summary>
    private bool canSendViewResult = true;


    /// <summary>
    /// A held result makes isAdReadyForView return false until purgeCachedViewResult delivers it.
    /// </summary>
    private bool viewResultCached;
    private ViewResult cachedViewResult;

    [SerializeField] protected MessageBoxView errorMessage;

    private bool viewAfterRequest;

    private string lastRequestPlacementId;

    private bool viewingAd;

    private bool audioMuted;

    private bool disabled;

    /// <summary>
    /// Set when a show starts, so the next focus gain restores audio, orientation and session
    /// events even if the SDK callback has not yet run.
    /// </summary>
    private bool returnEverythingOnFocus;

    private bool currentGDPRUserConsent;


    //cacheing result for 0.1s, so other systems can react before our callback
    private ViewResult lastResult;

    void Start()
    {
        bool debugMode = debugModeOnBuild;

        if (Advertisement.isSupported)
        {
            Advertisement.debugMode = debugMode;
            // The iOS game id is used on iOS, the Android one elsewhere.
            Advertisement.Initialize((Application.platform == RuntimePlatform.IPhonePlayer ? iOsSettings : androidSettings).unityAdsGameId, debugMode);
            if (verbose)
            {
                Debug.Log("VideoAdManager: UnityAds Inited");
            }
        }
        else
        {
            if (verbose)
            {
                Debug.Log("AdManager: Platform not supported");
            }
        }

        if (verbose)
        {
            // The test mask only chooses which log line is written here.
            if (testVersionMask.isActive())
            {
                Debug.Log("VideoAdManager: Using development settings");
            }
            else
            {
                Debug.Log("VideoAdManager: Using production settings");
            }
        }

        if (verbose)
        {
            Debug.Log("VideoAdManager: Init complete");
        }
    }

    /// <summary>
    /// Sends consent to the SDK as the "gdpr" metadata key "consent" with the string "true" or
    /// "false", and keeps the value locally.
    /// </summary>
    public void setGDPRUserConsent(bool to)
    {
        MetaData userConsentMetaData = new MetaData("gdpr");
        userConsentMetaData.Set("consent", (to ? "true" : "false"));
        Advertisement.SetMetaData(userConsentMetaData);

        currentGDPRUserConsent = to;

        if (verbose)
        {
            Debug.Log("VideoAdManager: Set user consent to: " + to);
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    /// <summary>
    /// The listener is called at most once, synchronously. Checks run in order: offline or disabled
    /// gives NOT_AVAILABLE, Requestless without force gives AVAILABLE, disallowed targeted ads give
    /// NOT_AVAILABLE, and otherwise the SDK readiness decides. Example: in Requestless mode,
    /// online, force false, the answer is AVAILABLE even if nothing is loaded.
    /// </summary>
    public void requestVideo(string placementId, UnityAction<VideoAdManager.RequestResult> listener = null, bool force = false, bool askConsent = true)
    {
        // Offline or disabled, a view would fail, so nothing is reported available.
        if (!NetworkConnections.i.isNetAvailable(false) || disabled)
        {
            if (listener != null)
            {
                listener(VideoAdManager.RequestResult.NOT_AVAILABLE);                
            }
            return;
        }

        if (mode == Mode.Requestless && !force)
        {
            if (listener != null)
            {
                listener(VideoAdManager.RequestResult.AVAILABLE);
            }
            return;
        }

        if (useTargettedAdsSetting && !PrivacyManager.i.areTargettedAdsAllowed(askConsent))
        {
            if (listener != null)
            {
                listener(VideoAdManager.RequestResult.NOT_AVAILABLE);
            }
            return;
        }

        if (forceAllVideosToDefaultPlacement)
        {
            placementId = defaultPlacementId;
        }
        // Stored after substitution; the view-complete analytics event reports this id.
        lastRequestPlacementId = placementId;

        if (listener != null)
        {
            // force is passed as onlyReallyLoaded, so a forced request in Requestless mode still
            // asks the SDK.
            listener(isAdReadyForView(placementId, force) ? VideoAdManager.RequestResult.AVAILABLE : VideoAdManager.RequestResult.NOT_AVAILABLE);
        }

        if (verbose)
        {
            Debug.Log("VideoAdManager: Requested video for '" + placementId + "'");
        }

        Analytics.i.rewardedVideoRequestEvent(placementId);
    }

    /// <summary>
    /// Reports NOT_AVAILABLE to every queued listener and then removes them, so each listener hears
    /// the timeout once.
    /// </summary>
    private void cancelWaitingForRequest()
    {
        viewAfterRequest = false;
        NetworkConnections.i.closeConnection(true);

        requestCallback.Invoke(VideoAdManager.RequestResult.NOT_AVAILABLE);
        requestCallback.RemoveAllListeners();

        Analytics.i.customEvent("VideoAds_Timeout");

        showErrorMessage();
    }


    public bool isAdVisible()
    {
        return Advertisement.isShowing;
    }

    /// <summary>
    /// A held result returns false first. Requestless mode returns true unless onlyReallyLoaded is
    /// set. An uninitialized SDK returns false before IsReady is asked.
    /// </summary>
    public bool isAdReadyForView(string placementID, bool onlyReallyLoaded = false)
    {
        if (viewResultCached)
        {
            return false;
        }
        if (mode == Mode.Requestless && !onlyReallyLoaded)
        {
            return true;
        }
        if (forceAllVideosToDefaultPlacement)
        {
            placementID = defaultPlacementId;
        }
        if (!Advertisement.isInitialized)
        {
            return false;
        }
        return Advertisement.IsReady(placementID);
    }

    public bool isRequesting(string placementID)
    {
        if (forceAllVideosToDefaultPlacement)
        {
            placementID = defaultPlacementId;
        }
        return false;
    }

    /// <summary>
    /// On privacy, network, disabled or not-ready failures the callback gets FAILED at once. On
    /// success it is stored, and the result arrives later through postLastResult.
    /// </summary>
    public void viewVideoAd(string placementID, Action<VideoAdManager.ViewResult> resultCallback, bool doNotRequest = false)
    {
        if (useTargettedAdsSetting && !PrivacyManager.i.areTargettedAdsAllowed(true))
        {
            if (resultCallback != null)
            {
                resultCallback(VideoAdManager.ViewResult.FAILED);
            }
            return;
        }

        bool onLine = NetworkConnections.i.isNetAvailable(true);
        if (!onLine || disabled)
        {
            if (resultCallback != null)
            {
                resultCallback(VideoAdManager.ViewResult.FAILED);
            }
            NetworkConnections.i.closeConnection(true);
            // The error box appears only when the device is online but ads are disabled; offline
            // failures show none.
            if (onLine && disabled)
            {
                showErrorMessage();
            }
            return;
        }

        if (forceAllVideosToDefaultPlacement)
        {
            placementID = defaultPlacementId;
        }
        if (verbose)
        {
            Debug.Log("VideoAdManager: ViewVideoAd at '" + placementID + "'");
        }


        // A held-back result that was not delivered goes to its own callback first, so the ready
        // check below is not blocked by it and the callback can be replaced.
        purgeCachedViewResult();

        // Called without onlyReallyLoaded, so in Requestless mode this branch is always taken and
        // the SDK decides what the show does.
        if (isAdReadyForView(placementID))
        {
            if (verbose)
            {
                Debug.Log("VideoAdManager: ShowVideoAd at '" + placementID + "'");
            }

            // Replaces any earlier callback; delivery uses whatever is stored when the result
            // arrives.
            this.resultCallback = resultCallback;

            ShowOptions options = new ShowOptions();
            options.resultCallback = viewReadyUnityAds;

            Analytics.i.preventSendingSessionEvents();
            muteAudio();
            viewingAd = true;
            returnEverythingOnFocus = true;
            Advertisement.Show(placementID, options);
        }
        else
        {
            NetworkConnections.i.closeConnection(true);
            if (resultCallback != null)
            {
                resultCallback(VideoAdManager.ViewResult.FAILED);
            }
            showErrorMessage();
            if (verbose)
            {
                Debug.Log("VideoAdManager: Adverts are not ready for " + placementID);
            }
            Analytics.i.customEvent("VideoAds_NotReady");
        }
    }

    /// <summary>
    /// Guarded by audioMuted, so a second call cannot overwrite the saved volume with 0. A volume
    /// below 0.1 is saved as 1.0. Example: at volume 0.05, the game plays at 1.0 after the ad.
    /// </summary>
    private void muteAudio()
    {
        if (audioMuted)
        {
            return;
        }

        audioListenerVolume = AudioListener.volume;
        if (audioListenerVolume < 0.1f)
        {
            audioListenerVolume = 1.0f;
        }
        AudioListener.volume = 0;
        audioMuted = true;
    }

    /// <summary>
    /// Does nothing unless muteAudio ran, which lets both the focus handler and result delivery
    /// call it safely.
    /// </summary>
    private void unMuteAudio()
    {
        if (!audioMuted)
        {
            return;
        }

        if (audioListenerVolume < 0.1f)
        {
            audioListenerVolume = 1.0f;
        }
        AudioListener.volume = audioListenerVolume;
        audioMuted = false;
    }

    public void showErrorMessage()
    {
        errorMessage.open();
    }

    /// <summary>
    /// Skipped maps to SKIPPED, Finished to FINISHED, and any other SDK result to FAILED.
    /// </summary>
    private void viewReadyUnityAds(ShowResult result)
    {
        viewingAd = false;
        
        ViewResult viewResult = ViewResult.FAILED;
        if (result == ShowResult.Skipped)
        {
            viewResult = ViewResult.SKIPPED;
        }
        if (result == ShowResult.Finished)
        {
            viewResult = ViewResult.FINISHED;
        }
        viewReady(viewResult);
    }

    /// <summary>
    /// MonoBehaviour.Invoke runs postLastResult by name 0.1s later in Unity's frame loop. Only the
    /// latest lastResult is kept, so two results inside that window both deliver the second.
    /// </summary>
    private void viewReady(ViewResult result)
    {
        lastResult = result;
        Invoke("postLastResult", 0.1f);
    }

    private void postLastResult()
    {
        viewReadyDoNotCallFromVideoSDKThread(lastResult);
    }

    /// <summary>
    /// Restores audio and orientation, closes the connection, opens the error box on FAILED and
    /// logs completion. A FINISHED view can also lock interstitials for
    /// viewDisablesInterstitialsTime.
    /// </summary>
    private void viewReadyDoNotCallFromVideoSDKThread(ViewResult result)
    {
        viewingAd = false;

        returnAudioAndOrientation();

        NetworkConnections.i.closeConnection(true);

        if (result == VideoAdManager.ViewResult.FAILED)
        {
            showErrorMessage();
        }

        // Uses the placement id from the last requestVideo call, not the id passed to viewVideoAd.
        Analytics.i.rewardedVideoViewCompleteEvent(result == VideoAdManager.ViewResult.FINISHED, lastRequestPlacementId);

        if (viewDisablesInterstitials && result == VideoAdManager.ViewResult.FINISHED)
        {
            InterstialAdManager.i.lockUntilUsageTime(viewDisablesInterstitialsTime._value);
        }

        // With no stored callback it returns here, so session events are resumed only by the focus
        // handler.
        if (resultCallback == null)
        {
            return;
        }

        if (canSendViewResult)
        {
            resultCallback(result);
        }
        else
        {
            viewResultCached = true;
            cachedViewResult = result;
        }

        if (verbose)
        {
            Debug.Log("VideoAdManager: Video View Ready: " + result);
        }

        Analytics.i.dontPreventSendingSessionEvents();
    }

    private void OnApplicationFocus(bool focusStatus)
    {
        if (verbose)
        {
            Debug.Log("VideoAdManager: On App Focus " + focusStatus);
        }
        if (focusStatus)
        {
            onFocusReturnAfterVideo();
        }
    }

    private void OnApplicationPause(bool pauseStatus)
    {
        if (verbose)
        {
            Debug.Log("VideoAdManager: On App Pause " + pauseStatus);
        }
    }

    /// <summary>
    /// Runs once per shown ad because the flag is cleared at the end. If it runs before the result
    /// is delivered, the later restore finds audio already unmuted and skips it.
    /// </summary>
    private void onFocusReturnAfterVideo()
    {
        if (returnEverythingOnFocus == false)
        {
            return;
        }

        returnAudioAndOrientation();
        NetworkConnections.i.closeConnection(true);
        Analytics.i.dontPreventSendingSessionEvents();
        returnEverythingOnFocus = false;
        if (verbose)
        {
            Debug.Log("VideoAdManager: Returned everything of Focus Return ");
        }
    }

    private void returnAudioAndOrientation()
    {
        returnOnlyOrientation();
        unMuteAudio();
        if (verbose)
        {
            Debug.Log("VideoAdManager: Returned Audio & Video orientation");
        }
    }

    private void returnOnlyOrientation()
    {
        if (returnOrientationAfterVideo)
        {
            Screen.orientation = returnOrientation;
        }
    }

    /// <summary>
    /// Pair with allowSendingViewResult; results finishing in between are held, not lost.
    /// </summary>
    public void preventSendingViewResult()
    {
        canSendViewResult = false;
    }

    /// <summary>
    /// With purge false, the held result waits for the next viewVideoAd or another call with purge
    /// true.
    /// </summary>
    public void allowSendingViewResult(bool purge = true)
    {
        canSendViewResult = true;
        if (purge)
        {
            purgeCachedViewResult();
        }
    }

    /// <summary>
    /// The flag is cleared only when a callback receives the result; with no callback the result
    /// stays held and readiness keeps returning false.
    /// </summary>
    private void purgeCachedViewResult()
    {
        if (viewResultCached)
        {
            if (resultCallback != null)
            {
                resultCallback(cachedViewResult);
                viewResultCached = false;
            }
        }
    }
}
