using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class InterstitialAndBannerTests : SceneTest {

	private readonly List<InterstialAdManager.ViewResult> results = new List<InterstialAdManager.ViewResult>();

	private InterstialAdManager interstitials(float sessionTime = 0) {
		spawnManagers();
		spawn<CashCurrency>();
		return spawn<InterstialAdManager>(m => {
			m.sessionUseTimeBeforeInterstials = sessionTime;
			m.androidInterstialIds = new[] { new InterstialAdManager.InterstialId { placementId = "between", nativeId = "video", debugNativeId = "test_video" } };
			m.disableInterstialsPrefsId.id = "no_interstitials";
		});
	}

	private bool refused(InterstialAdManager m, bool force = false) {
		results.Clear();
		m.requestAndShow("between", force, results.Add);
		Engine.runFor(0.2f);
		return results.Contains(InterstialAdManager.ViewResult.DISABLED);
	}

	[Fact]
	public void interstitialsAreRefusedUntilEveryGateIsPassed() {
		InterstialAdManager m = interstitials(30);
		m.totalSessionsBeforeInterstials = 2;
		Engine.runFor(31);
		Assert.True(refused(m));
		Assert.False(refused(m, true));
		m.totalSessionsBeforeInterstials = 1;
		Assert.False(refused(m));

		m.anyIAPurchaseDisablesInterstialsAndroid = true;
		StoreProducts.WithID("coins_pack").hasReceipt = true;
		Assert.True(refused(m));
		m.anyIAPurchaseDisablesInterstialsAndroid = false;

		m.subscriptionsThatRemoveInterstials = new[] { spawn<SubscriptionHandler>(h => h.productId = "vip") };
		StoreProducts.WithID("vip").isSubscribed = true;
		Assert.True(refused(m));
		StoreProducts.WithID("vip").isSubscribed = false;

		PlayerPrefs.SetInt("no_interstitials", 1);
		Assert.True(refused(m));
		Assert.False(refused(m, true));
		PlayerPrefs.SetInt("no_interstitials", 0);

		m.lockUntilUsageTime(10);
		Assert.True(refused(m));
		Engine.runFor(10);
		Assert.False(refused(m));
	}

	[Fact]
	public void aRequestLoadsAndTheViewShowsItOnceWithOneResult() {
		InterstialAdManager m = interstitials();
		GameObject info = new GameObject("info", false);
		InterstialAdRequest request = spawn<InterstialAdRequest>(r => { r.placementId = "between"; r.frequency.defaultValue = 2; });
		InterstialAdView view = spawn<InterstialAdView>(v => { v.placementId = "between"; v.showInfoBeforeView = true; v.infoRoot = info; });
		Engine.runFrame();
		GameplayStats.i.addGameplay();
		request.request();
		Assert.False(m.isInterstialLoaded());
		GameplayStats.i.addGameplay();
		request.request();
		Assert.True(m.isInterstialLoaded());

		view.view();
		Assert.True(info.activeSelf);
		Engine.runFor(1);
		Assert.Equal(new[] { "video" }, Advertisement.shown);
		Assert.Equal(0, AudioListener.volume);
		Engine.runFor(0.2f);
		Assert.Equal(1, AudioListener.volume);
		Assert.False(info.activeSelf);
		Assert.EndsWith("InterstialAddRequest InterstialAddComplete", sentEventNames());

		view.view();
		Engine.runFor(1.2f);
		Assert.Single(Advertisement.shown);

		view.infoRoot = null;
		m.requestInterstial("between", true);
		view.view();
		Engine.runFor(1);
		Assert.Equal(2, Advertisement.shown.Count);
	}

	[Fact]
	public void requestsFollowTheirFrequency() {
		InterstialAdManager m = interstitials();
		InterstialAdRequest never = spawn<InterstialAdRequest>(r => { r.placementId = "between"; r.frequency.defaultValue = -1; });
		Engine.runFrame();
		never.request();
		Assert.False(m.isInterstialLoaded());
		m.showInterstialsAlways = true;
		spawn<InterstialAdRequest>(r => { r.placementId = "between"; r.frequency.defaultValue = 5; r.requestOnEnable = true; });
		Assert.True(m.isInterstialLoaded());
	}

	[Fact]
	public void aPlacementIsPrecachedAfterInit() {
		InterstialAdManager m = interstitials(30);
		m.precacheAfterInit = true;
		m.precacheId = "between";
		m.iOsSettings.unityAdsGameId = "5678";
		Application.platform = RuntimePlatform.IPhonePlayer;
		Engine.runFrame();
		Assert.True(m.isInterstialLoaded());
		Assert.Equal("5678", Advertisement.gameId);
	}

	[Fact]
	public void requestAndShowShowsAsSoonAsLoadedAndUnmappedPlacementsShowNothing() {
		InterstialAdManager m = interstitials();
		Application.version = "0.9.1";
		m.testVersionMask.mask = "0.9.*";
		Engine.runFrame();
		Advertisement.loading.Add("test_video");
		m.requestAndShow("between", false, results.Add);
		Engine.runFor(0.2f);
		Assert.Empty(Advertisement.shown);
		Advertisement.loading.Clear();
		Engine.runFor(0.2f);
		Assert.Equal(new[] { "test_video" }, Advertisement.shown);
		Assert.Equal(new[] { InterstialAdManager.ViewResult.FINISHED }, results);
		Assert.Equal(0, NetworkConnections.i._openConnections);

		m.requestAndShow("unknown", false, results.Add);
		Engine.runFor(0.2f);
		Assert.Single(Advertisement.shown);
		Assert.Equal(InterstialAdManager.ViewResult.FAILED, results[1]);
		Assert.Equal(0, NetworkConnections.i._openConnections);
	}

	[Fact]
	public void bannersAreRequestedEveryNRoundsAndShownWithTheirResult() {
		spawnManagers();
		spawn<InterstialAdManager>();
		BannerAdManager m = spawn<BannerAdManager>(b => {
			b.sessionUseTimeBeforeBanners = 0;
			b.androidBannerIds = new[] { new BannerAdManager.InterstialId { placementId = "bottom", nativeId = "banner" } };
		});
		BannerAdRequest request = spawn<BannerAdRequest>(r => { r.placementId = "bottom"; r.frequency.defaultValue = 1; });
		BannerAdView view = spawn<BannerAdView>();
		Engine.runFrame();
		request.request();
		Assert.False(m.isBannerLoaded());
		GameplayStats.i.addGameplay();
		request.request();
		Assert.True(m.isBannerLoaded());
		view.view();
		Assert.Equal(new[] { "banner" }, Advertisement.shown);
		Assert.False(m.isBannerLoaded());

		List<BannerAdManager.ViewResult> got = new List<BannerAdManager.ViewResult>();
		m.requestAndShow("bottom", false, got.Add);
		Engine.runFor(0.2f);
		Assert.Equal(new[] { BannerAdManager.ViewResult.FINISHED }, got);
		Assert.Equal(0, NetworkConnections.i._openConnections);
		m.lockUntilUsageTime(10);
		m.requestAndShow("bottom", false, got.Add);
		Assert.Equal(BannerAdManager.ViewResult.DISABLED, got[1]);
	}
}
