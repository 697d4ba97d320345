using System.Linq;
using UnityEngine.Purchasing;

/// <summary>
/// Real money: what the player pays in the store.
/// </summary>
public class CashCurrency : SingletonStaticCommodity<CashCurrency> {

	/// <summary>
	/// Whether the store holds a purchase of any product.
	/// </summary>
	public bool hasPurchased() {
		return StoreProducts.all.Any(product => product.hasReceipt);
	}
}
