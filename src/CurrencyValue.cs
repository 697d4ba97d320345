using System;

/// <summary>
/// An amount of one currency.
/// </summary>
[Serializable]
public class CurrencyValue : CommodityValue {

	public CurrencyValue(Currency currency, float amount) : base(currency, amount) {
	}
}
