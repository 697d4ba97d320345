using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// One subscription product of the store.
/// </summary>
public class SubscriptionHandler : MonoBehaviour {

	public string productId;

	public bool isSubscribed() {
		return StoreProducts.WithID(productId).isSubscribed;
	}
}
