using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class OfferwallTests : SceneTest {

	private Currency coins, gems;
	private MessageBoxView award, awardError, connectionError;

	private OfferWallManager manager() {
		spawnManagers();
		coins = spawn<Currency>(c => { c._unit.name = "coin"; c._unit.namePlural = "coins"; }, "Gold");
		gems = spawn<Currency>(c => { c._unit.name = "gem"; c._unit.namePlural = "gems"; }, "Gems");
		award = dialog("You earned {amount}!");
		awardError = dialog();
		connectionError = dialog();
		return spawn<OfferWallManager>(m => {
			m.awardCurrencies = new Currency[] { coins, gems };
			m.androidPlacementSettings = new[] { new OfferWallManager.PlacementSettings { name = "shop", id = "shop_wall", debugId = "test_wall" } };
			m.currencyAwardMessage = award;
			m.currencyAwardErrorMessage = awardError;
			m.connectionErrorMessage = connectionError;
		});
	}

	[Fact]
	public void aKnownPlacementOpensTheOfferwallWithAudioMuted() {
		OfferWallManager m = manager();
		Application.internetReachability = NetworkReachability.NotReachable;
		m.startLoadingOfferwall("unknown");
		Assert.False(connectionError.gameObject.activeSelf);
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		m.startLoadingOfferwall("unknown");
		Assert.True(connectionError.gameObject.activeSelf);
		Assert.Empty(Offerwall.opened);

		m.startLoadingOfferwall("shop");
		Application.version = "2.0-beta";
		m.testVersionMask.mask = "*-beta";
		m.startLoadingOfferwall("shop");
		Assert.Equal(new[] { "shop_wall", "test_wall" }, Offerwall.opened);
		Assert.Equal(0, AudioListener.volume);
		Assert.Equal("OfferwallOpen OfferwallOpen", sentEventNames());
		Offerwall.close();
		Assert.Equal(1, AudioListener.volume);
	}

	[Fact]
	public void earnedRewardsAreCreditedWhenChecked() {
		OfferWallManager m = manager();
		Offerwall.credit("GOLD", 100);
		Offerwall.credit("Gem", 1);
		spawn<OfferwallRewardChecker>();
		Assert.Equal(100, coins._amount);
		Assert.Equal(1, gems._amount);
		Assert.True(award.gameObject.activeSelf);
		Assert.Equal("You earned 1 gem!", award._shownContent);
		Assert.Equal(1, ((CommodityValue)award._valueDisplay)._amount);

		award.gameObject.SetActive(false);
		m.useNativeAwardDialog = true;
		Offerwall.credit("coins", 50);
		Offerwall.credit("stars", 10);
		m.checkRewards();
		Assert.Equal(150, coins._amount);
		Assert.False(award.gameObject.activeSelf);
		Assert.True(awardError.gameObject.activeSelf);
		Assert.Equal("OfferwallReward OfferwallReward OfferwallReward", sentEventNames());
		m.checkRewards();
		Assert.Equal(150, coins._amount);
	}
}
