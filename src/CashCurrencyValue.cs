using System;
using UnityEngine.Purchasing;

/// <summary>
/// A store product, paid with real money; its price comes from the store.
/// </summary>
[Serializable]
public class CashCurrencyValue {

	public string id;

	public Product _itemInfo {
		get { return StoreProducts.WithID(id); }
	}
}
