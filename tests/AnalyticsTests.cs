/*
 * Checks the game's Analytics singleton against the events that UnityEngine.Analytics.Analytics
 * records in sentEvents and the marks an Attribution component collects in _marks. Each test
 * spawns the components, calls senders through Analytics.i, then checks the event names in sending
 * order, the parameter values, which arrive as strings, and which calls are handed on to
 * attribution.
 */
using System.Collections.Generic;
using UnityEngine.Purchasing;
using Xunit;
using Events = UnityEngine.Analytics.Analytics;

public class AnalyticsTests : SceneTest {

	/// <summary>
	/// The parameters of the latest recorded event; with nothing recorded the index is -1 and the
	/// lookup fails.
	/// </summary>
	private static Dictionary<string, object> last => Events.sentEvents[Events.sentEvents.Count - 1].parameters;

	/// <summary>
	/// Fourteen sender calls give thirteen names, and only businessEvent and
	/// rewardedVideoViewCompleteEvent leave attribution marks.
	/// </summary>
	[Fact]
	public void sendersSendTheirEventsAndHandOnToAttribution() {
		spawn<Analytics>();
		Attribution attribution = spawn<Attribution>();
		Analytics.i.businessEvent("USD", 1.99f, 1.99f, "pack", "coins_1", "shop", "receipt");
		Assert.Equal("coins_1", last["itemId"]);
		Assert.Equal("1.99", last["amount"]);
		// The sink of amount 0 records no event: the expected names hold a single ResourceSink for
		// these two calls.
		Analytics.i.resourceSinkEvent("coins", 0, "t", "id");
		Analytics.i.resourceSinkEvent("coins", 10, "t", "id");
		Analytics.i.resourceSinkEventCouldNotPurchase("coins", 10, "t", "id");
		Analytics.i.resourceSourceEvent("coins", 5, "t", "id");
		Analytics.i.rewardedVideoRequestEvent();
		// Without a placement the request is still sent, with no parameters.
		Assert.Empty(last);
		Analytics.i.rewardedVideoRequestEvent("bonus");
		Assert.Equal("bonus", last["placement"]);
		Analytics.i.rewardedVideoViewCompleteEvent(true, "bonus");
		Analytics.i.interstitialAddRequestEvent();
		Analytics.i.interstitialAddViewCompleteEvent();
		Analytics.i.bannerAddRequestEvent();
		Analytics.i.bannerAddViewCompleteEvent();
		Analytics.i.offerwallOpenEvent();
		Analytics.i.offerwallRewardEvent("5 gems");
		Assert.Equal("IAP_Purchase ResourceSink ResourceSinkCouldNotPurchase ResourceSource RewardedVideoRequest RewardedVideoRequest "
			+ "RewardedVideoComplete InterstialAddRequest InterstialAddComplete BannerAddRequest BannerAddComplete OfferwallOpen OfferwallReward",
			sentEventNames());
		Assert.Equal(new[] { "revenue 1.99 USD", "rewardedVideoViewComplete True" }, attribution._marks);
	}

	/// <summary>
	/// Revenue marks take 4.99 EUR from the "vip" product set in StoreProducts; each
	/// subscriptionStarted, trial or not, marks both started and revenue, while the trial's end and
	/// the subscription's end only send events.
	/// </summary>
	[Fact]
	public void subscriptionsSendTheirProductAndRevenue() {
		spawn<Analytics>();
		Attribution attribution = spawn<Attribution>();
		StoreProducts.WithID("vip").metadata = new ProductMetadata { localizedPrice = 4.99m, isoCurrencyCode = "EUR" };
		CashCurrencyValue vip = new CashCurrencyValue { id = "vip" };
		Analytics.i.subscriptionStarted(vip, true);
		Assert.Equal("True", last["FreeTrial"]);
		Analytics.i.subscriptionFreeTrialEnded(vip);
		Analytics.i.subscriptionStarted(vip, false);
		Analytics.i.subscriptionEnded(30);
		Assert.Equal("30", last["DurationInDays"]);
		Assert.Equal("SubscriptionStarted SubscriptionFreeTrialEnded SubscriptionStarted SubscriptionEnded", sentEventNames());
		Assert.Equal(new[] { "subscriptionStarted", "subscriptionRevenue 4.99 EUR", "subscriptionStarted", "subscriptionRevenue 4.99 EUR" }, attribution._marks);
	}

	[Fact]
	public void customEventsCarryTheirPairs() {
		spawn<Analytics>();
		Analytics.i.customEvent("a");
		Analytics.i.customEvent("b", "k", 1);
		Analytics.i.customEvent("c", "k1", 1, "k2", "two");
		// The float 3.5f arrives as "3.5" and the ints as their digits.
		Analytics.i.customEvent("d", "k1", 1, "k2", 2, "k3", 3.5f);
		Assert.Equal(new Dictionary<string, object> { { "k1", "1" }, { "k2", "2" }, { "k3", "3.5" } }, last);
		// The builder gathers pairs between start and sendReadyCustomEvent, which names the event.
		Analytics.i.startBuildingCustomEvent();
		Analytics.i.addParameterForCustomEvent("level", 4);
		Analytics.i.addParameterForCustomEvent("mode", "arcade");
		Analytics.i.sendReadyCustomEvent("e");
		Assert.Equal(new Dictionary<string, object> { { "level", "4" }, { "mode", "arcade" } }, last);
		Analytics.i.errorEventInfo("i");
		Analytics.i.errorEventWarning("w");
		Analytics.i.errorEventCritical("x");
		Assert.Equal("x", last["message"]);
		Assert.Equal("a b c d e Error_Info Error_Warning Error_Critical", sentEventNames());
	}

	/// <summary>
	/// With deactivate set through spawn's callback, no sender, builder or error event records
	/// anything, and attribution gets no mark.
	/// </summary>
	[Fact]
	public void deactivatedAnalyticsSendsNothing() {
		spawn<Analytics>(a => a.deactivate = true);
		Attribution attribution = spawn<Attribution>();
		Analytics.i.businessEvent("USD", 1, 1, "pack", "p", "shop", "r");
		Analytics.i.rewardedVideoViewCompleteEvent(true);
		Analytics.i.customEvent("x", "k", 1);
		Analytics.i.startBuildingCustomEvent();
		Analytics.i.addParameterForCustomEvent("k", 1);
		Analytics.i.sendReadyCustomEvent("y");
		Analytics.i.errorEventCritical("z");
		Assert.Empty(Events.sentEvents);
		Assert.Empty(attribution._marks);
	}
}
