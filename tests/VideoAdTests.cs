/*
 * Drives a VideoAdManager and a VideoAdPlacement in a test scene, where Advertisement.nextResult
 * picks the outcome of each view and Engine.runFrame/runFor advance time. Each test calls
 * manager() before placement() and then runs at least one frame before asking for ads. The tests
 * check that the offer button follows ad readiness and use caps. They also check that finished
 * views pay a growing reward and fill the reward dialog, and that skipped, offline, unconsented or
 * uninitialized views pay nothing. Held-back view results and the interstitial lock after a view
 * are covered too.
 */
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class VideoAdTests : SceneTest {

	private Currency coins;
	private MessageBoxView rewardDialog, errorDialog;
	private GameObject button;

	/// <summary>
	/// Spawns the shared managers and the error dialog first, so the new VideoAdManager can be
	/// pointed at that dialog. It also sets a 60 second default for the interstitial lock.
	/// </summary>
	private VideoAdManager manager(bool viewDisablesInterstitials = false) {
		spawnManagers();
		errorDialog = dialog();
		return spawn<VideoAdManager>(m => {
			m.androidSettings.unityAdsGameId = "1234";
			m.viewDisablesInterstitials = viewDisablesInterstitials;
			m.viewDisablesInterstitialsTime.defaultValue = 60;
			set(m, "errorMessage", errorDialog);
		});
	}

	private VideoAdPlacement placement(int maxUseTimes = 0) {
		coins = spawn<Currency>(c => c._unit.name = "coin", "coins");
		coins._unit.namePlural = "coins";
		rewardDialog = dialog("Got {reward}. Again for {nextReward}?{missing}");
		rewardDialog.type = MessageBox.Type.CUSTOM;
		rewardDialog.openSoundFx = "reward";
		GameObject offer = new GameObject("offer", false);
		button = new GameObject("button");
		button.transform.SetParent(offer.transform);
		VideoAdPlacement p = offer.AddComponent<VideoAdPlacement>();
		p.placementId = "bonus";
		p.reward = new CommodityValue(coins, 50);
		p.rewardInfoView = rewardDialog;
		p.enableObjectIfReady = button;
		// Each "again" view multiplies the last reward. For example, 50 becomes 75, and 75 × 1.5 =
		// 112.5 shows as 113.
		p.againViewRewardMultiply = 1.5f;
		p.notAgainRewardInfoContent = "Got {reward}.";
		p.maxUseTimes.defaultValue = maxUseTimes;
		p.maxUseTimesLimit.id = "bonus_period";
		p.useTimes.id = "bonus_uses";
		rewardDialog.resultListeners.AddListener(p.rewardDialogResult);
		offer.SetActive(true);
		return p;
	}

	[Fact]
	public void placementShowsWhenReadyAndAFinishedViewPaysAndOpensTheDialog() {
		manager().iOsSettings.unityAdsGameId = "5678";
		Application.platform = RuntimePlatform.IPhonePlayer;
		VideoAdPlacement p = placement();
		Assert.False(button.activeSelf);
		// On the first frame the platform is iPhone, so the iOS game id is the one the ad service
		// receives.
		Engine.runFrame();
		Assert.Equal("5678", Advertisement.gameId);
		// Toggling the object re-checks readiness, which now enables the button.
		p.gameObject.SetActive(false);
		p.gameObject.SetActive(true);
		Assert.True(button.activeSelf);

		p.viewAd();
		// Audio is muted while the ad plays and restored after it ends.
		Assert.Equal(0, AudioListener.volume);
		Engine.runFor(0.2f);
		Assert.Equal(1, AudioListener.volume);
		Assert.Equal(50, coins._amount);
		Assert.True(rewardDialog.gameObject.activeSelf);
		Assert.Equal("Got 50 coins. Again for 75 coins?", rewardDialog._shownContent);
		Assert.Equal(75, ((CommodityValue)rewardDialog._valueDisplay2)._amount);
		Assert.Equal(1, p.useTimes.getInt());
		Assert.Contains("RewardedVideoComplete", sentEventNames());
	}

	[Fact]
	public void viewAgainPaysMoreUpToTheLastView() {
		manager();
		VideoAdPlacement p = placement();
		Engine.runFrame();
		p.viewAd();
		Engine.runFor(0.2f);
		// CUSTOM2 is the "again" answer. It pays the next reward, so 50 + 75 = 125.
		rewardDialog.buttonPressed(MessageBox.Result.CUSTOM2);
		Engine.runFor(0.2f);
		Assert.Equal(125, coins._amount);
		Assert.Equal("Got 75 coins. Again for 113 coins?", rewardDialog._shownContent);
		// This view pays 113, for 238 in total. The dialog then switches to the OK form with the
		// plain content, no sound and no second value.
		rewardDialog.buttonPressed(MessageBox.Result.CUSTOM2);
		Engine.runFor(0.2f);
		Assert.Equal(238, coins._amount);
		Assert.Equal(MessageBox.Type.OK, rewardDialog.type);
		Assert.Equal("Got 113 coins.", rewardDialog._shownContent);
		Assert.Equal(string.Empty, rewardDialog.openSoundFx);
		Assert.Null(rewardDialog._valueDisplay2);
		// Pressing OK pays nothing more. All three finished views are counted as uses.
		rewardDialog.buttonPressed(MessageBox.Result.OK);
		Engine.runFor(0.2f);
		Assert.Equal(238, coins._amount);
		Assert.Equal(3, p.useTimes.getInt());
	}

	[Fact]
	public void theUseCapHidesThePlacementUntilThePeriodEnds() {
		manager();
		VideoAdPlacement p = placement(2);
		// Two uses are allowed per 60 second period. After both are used the button stays hidden
		// until the period has passed.
		p.maxUseTimesLimit.periodUseTime = 60;
		Engine.runFrame();
		p.viewAd();
		Engine.runFor(0.2f);
		p.viewAd();
		Engine.runFor(0.2f);
		p.gameObject.SetActive(false);
		p.gameObject.SetActive(true);
		Assert.False(button.activeSelf);
		Engine.runFor(60);
		p.gameObject.SetActive(false);
		p.gameObject.SetActive(true);
		Assert.True(button.activeSelf);
	}

	[Fact]
	public void skippedOfflineOrUnconsentedViewsPayNothing() {
		VideoAdManager m = manager();
		VideoAdPlacement p = placement();
		Engine.runFrame();
		Advertisement.nextResult = ShowResult.Skipped;
		p.viewAd();
		Engine.runFor(0.2f);
		// While offline, requests report NOT_AVAILABLE, and the finished view that follows pays
		// nothing.
		Application.internetReachability = NetworkReachability.NotReachable;
		VideoAdManager.RequestResult? offered = null;
		m.requestVideo("bonus", r => offered = r);
		Assert.Equal(VideoAdManager.RequestResult.NOT_AVAILABLE, offered);
		Advertisement.nextResult = ShowResult.Finished;
		p.viewAd();
		Engine.runFor(0.2f);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		// With targeted ads and a PrivacyManager, viewing opens the consent dialog instead of an
		// ad.
		m.useTargettedAdsSetting = true;
		MessageBoxView consent = dialog();
		spawn<PrivacyManager>(pm => pm.consentDialog = consent);
		p.viewAd();
		Engine.runFor(0.2f);
		Assert.True(consent.gameObject.activeSelf);
		// None of the three earlier attempts paid, counted a use, or opened the error dialog.
		Assert.Equal(0, coins._amount);
		Assert.False(rewardDialog.gameObject.activeSelf);
		Assert.False(errorDialog.gameObject.activeSelf);
		Assert.Equal(0, p.useTimes.getInt());

		// Once consent is given, the next view plays and pays the normal 50.
		consent.buttonPressed(MessageBox.Result.OK);
		p.viewAd();
		Engine.runFor(0.2f);
		Assert.Equal(50, coins._amount);
	}

	[Fact]
	public void beforeTheServiceIsInitializedRequestlessModeNeitherFindsNorPays() {
		Advertisement.isSupported = false;
		VideoAdManager m = manager();
		// The service is unsupported here, so requestless mode answers AVAILABLE to a plain
		// request. Passing true as the third argument reports NOT_AVAILABLE, and views still pay
		// nothing.
		m.mode = VideoAdManager.Mode.Requestless;
		VideoAdPlacement p = placement();
		Engine.runFrame();
		VideoAdManager.RequestResult? got = null;
		m.requestVideo("bonus", r => got = r);
		Assert.Equal(VideoAdManager.RequestResult.AVAILABLE, got);
		m.requestVideo("bonus", r => got = r, true);
		Assert.Equal(VideoAdManager.RequestResult.NOT_AVAILABLE, got);
		p.viewAd();
		Engine.runFor(0.2f);
		Assert.Equal(0, coins._amount);
		Assert.Equal(0, p.useTimes.getInt());
	}

	[Fact]
	public void aHeldBackResultComesWithAllowSendingViewResult() {
		VideoAdManager m = manager();
		Engine.runFrame();
		m.setGDPRUserConsent(true);
		// The consent flag reaches the ad service as gdpr metadata with the value "true".
		Assert.Equal("true", Advertisement.metaData["gdpr"].values["consent"]);
		VideoAdManager.ViewResult? got = null;
		// While results are held back, the callback stays silent and the ad reports not ready
		// until allowSendingViewResult delivers FINISHED.
		m.preventSendingViewResult();
		m.viewVideoAd("bonus", r => got = r);
		Engine.runFor(0.2f);
		Assert.Null(got);
		Assert.False(m.isAdReadyForView("bonus"));
		m.allowSendingViewResult();
		Assert.Equal(VideoAdManager.ViewResult.FINISHED, got);
		Assert.True(m.isAdReadyForView("bonus"));

		got = null;
		m.preventSendingViewResult();
		m.viewVideoAd("bonus", r => got = r);
		Engine.runFor(0.2f);
		// A new view request while a result is held back delivers the held FINISHED to the first
		// callback.
		m.viewVideoAd("bonus", null);
		Assert.Equal(VideoAdManager.ViewResult.FINISHED, got);
	}

	[Fact]
	public void aFinishedViewLocksInterstitialsAndFocusReturnRestoresSessionEvents() {
		// viewDisablesInterstitials is on, so a finished view stops session events until focus
		// returns. Interstitials stay DISABLED inside the 60 second window, even with no
		// session-time wait.
		VideoAdManager m = manager(true);
		InterstialAdManager interstitials = spawn<InterstialAdManager>(i => i.sessionUseTimeBeforeInterstials = 0);
		Engine.runFrame();
		InterstialAdManager.ViewResult? got = null;
		m.viewVideoAd("bonus", null);
		Engine.runFor(0.2f);
		Assert.False(Analytics.i._sendingSessionEvents);
		Engine.broadcast("OnApplicationFocus", true);
		Assert.True(Analytics.i._sendingSessionEvents);
		interstitials.requestAndShow("between", false, r => got = r);
		Assert.Equal(InterstialAdManager.ViewResult.DISABLED, got);
	}
}
