/*
 * Checks that adding CurrencyValues into a MultiValue merges entries for the same currency, and
 * that the MultiValue then adds to or deducts from each target currency. A deduction either
 * succeeds in full or leaves every currency unchanged.
 */
using UnityEngine;
using Xunit;

public class ValueTests : SceneTest {

	private static Currency currency(string name, float amount) {
		return spawn<Currency>(c => set(c, "amount", amount), name);
	}

	[Fact]
	public void multiValueMergesRepeatsAndAddsToEveryTarget() {
		Currency coins = currency("coins", 0), gems = currency("gems", 1);
		MultiValue value = new MultiValue(new CurrencyValue(coins, 100), new CurrencyValue(gems, 5));
		// coins already has an entry, so 100 and 50 merge into one entry of 150 at index 0 and the
		// count stays 2.
		value = value + new CurrencyValue(coins, 50);
		Assert.Equal(2, value.Count);
		Assert.Equal(150, ((CommodityValue)value[0])._amount);

		Assert.True(value.addToTargets());
		Assert.Equal(150, coins._amount);
		Assert.Equal(6, gems._amount);
	}

	[Fact]
	public void multiValueTakesAllOrNothing() {
		Currency coins = currency("coins", 200), gems = currency("gems", 3);
		// The two gems values merge to 2. Coins go 200 - 120 = 80 and gems go 3 - 2 = 1.
		MultiValue price = new CurrencyValue(gems, 2) + new MultiValue(new CurrencyValue(coins, 120), new CurrencyValue(gems, 0));
		Assert.True(price.decFromTargets());
		Assert.Equal(80, coins._amount);
		Assert.Equal(1, gems._amount);

		// Now 80 coins cannot cover 120 and 1 gem cannot cover 2, so the call returns false and
		// nothing is deducted.
		Assert.False(price.decFromTargets());
		Assert.Equal(80, coins._amount);
		Assert.Equal(1, gems._amount);
	}
}
