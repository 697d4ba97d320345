/*
 * Sends gameplay, purchase, ad and error events to Unity Analytics as named custom events, most of
 * them with a small set of string-valued attributes built in one shared dictionary. Setting
 * deactivate makes the event senders return before sending. Setting debug adds a Debug.Log line
 * for each event. Purchase, rewarded-video and subscription events also notify the Attribution
 * singleton when one exists. Parameters are either passed directly to a customEvent overload or
 * assembled by calling startBuildingCustomEvent, then addParameterForCustomEvent, then
 * sendReadyCustomEvent, in that order.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class Analytics : SingletonMonoBehaviour<Analytics>
{
    public bool debug;
    public bool deactivate;

	/// <summary>
	/// Shared by all attribute-carrying events. The senders clear it before filling it, except
	/// sendReadyCustomEvent, which sends whatever the builder methods left in it.
	/// </summary>
	Dictionary<string, object> attributes = new Dictionary<string, object>();

	/// <summary>
	/// Defaults to true. Only preventSendingSessionEvents and dontPreventSendingSessionEvents
	/// change it, and _sendingSessionEvents exposes it read-only.
	/// </summary>
	bool sendSessionEvents = true;

	#region Init

	void Awake()
	{
		if(deactivate)
			return;
    }

	#endregion

	#region Session

	public bool _sendingSessionEvents
	{
		get
		{
			return sendSessionEvents;
		}
	}

	public void preventSendingSessionEvents()
	{
		sendSessionEvents = false;
	}

	public void dontPreventSendingSessionEvents()
	{
		sendSessionEvents = true;
	}

    #endregion

    #region Before

    public void recordCurrencyBeforeValues()
	{
		
	}

	#endregion

	#region Events

	public void businessEvent(string currency, float amount, float estimateUSDAmount, string itemType, string itemId, string cartType, string receipt)
	{
        if (deactivate)
            return;

        if (debug) Debug.Log("Analytics Business Event: " + currency + " " + amount + " " + itemType + " " + itemId + " " + cartType);

		attributes.Clear();
        attributes.Add("currency", currency);
        // The amount is sent as a string built by concatenation, while the Attribution call below
        // receives the raw float.
        attributes.Add("amount", "" + amount);
        attributes.Add("itemType", itemType);
        attributes.Add("itemId", itemId);

        UnityEngine.Analytics.Analytics.CustomEvent("IAP_Purchase", attributes);

	    // Attribution is optional here; hasInstance guards against reading i when no instance
	    // exists.
	    if(Attribution.hasInstance())
	        Attribution.i.markRevenue(amount, currency);
	}

    public void resourceSinkEvent(string currency, float amount, string itemType, string itemId)
	{
        if (deactivate)
            return;

        // Zero amounts are dropped, but negative amounts pass this check and are sent as they are.
        if (amount == 0)
            return;

        if (debug) Debug.Log("Analytics Sink Event: " + currency + " " + amount + " " + itemId);

		attributes.Clear();
        attributes.Add("currency", currency);
        attributes.Add("amount", "" + amount);
        attributes.Add("itemType", itemType );
        attributes.Add("itemId", itemId );

        UnityEngine.Analytics.Analytics.CustomEvent("ResourceSink", attributes);
    }

    /// <summary>
    /// Uses the same four attributes and the same zero-amount rule as resourceSinkEvent, but
    /// reports them under its own event name.
    /// </summary>
    public void resourceSinkEventCouldNotPurchase(string currency, float amount, string itemType, string itemId)
    {
        if (deactivate)
            return;

        if (amount == 0)
            return;

        if (debug) Debug.Log("Analytics Sink Event Could Not Purchase: " + currency + " " + amount);

		attributes.Clear();
        attributes.Add("currency", currency);
        attributes.Add("amount", "" + amount);
		attributes.Add("itemType", itemType);
        attributes.Add("itemId", itemId);

        UnityEngine.Analytics.Analytics.CustomEvent("ResourceSinkCouldNotPurchase", attributes);
    }

    /// <summary>
    /// Uses the same four attributes and the same zero-amount skip as the sink events, under the
    /// ResourceSource name.
    /// </summary>
    public void resourceSourceEvent(string currency, float amount, string itemType, string itemId)
    {
        if (deactivate)
            return;

        if (amount == 0)
			return;

        if (debug) Debug.Log("Analytics Resource Event: " + currency + " " + amount);

		attributes.Clear();
        attributes.Add("currency", currency);
        attributes.Add("amount", "" + amount);
		attributes.Add("itemType", itemType);
        attributes.Add("itemId", itemId);

        UnityEngine.Analytics.Analytics.CustomEvent("ResourceSource", attributes);
    }

	public void rewardedVideoRequestEvent(string placementId = null)
	{
        if (deactivate)
            return;

        if (debug) Debug.Log("Analytics RewardedVideoRequest Event: " + placementId);

		attributes.Clear();
		if(placementId != null)
			attributes.Add("placement", placementId);

		// Only a non-null placementId puts anything in the dictionary, so a null one sends the
		// plain attribute-less RewardedVideoRequest event.
		if(attributes.Count > 0)
		{
        	UnityEngine.Analytics.Analytics.CustomEvent("RewardedVideoRequest", attributes);
		}
		else
		{
        	UnityEngine.Analytics.Analytics.CustomEvent("RewardedVideoRequest");
		}
	}

	public void rewardedVideoViewCompleteEvent(bool viewComplete, string placementId = null)
	{
        if (deactivate)
            return;

        if (debug) Debug.Log("Analytics RewardedVideoComplete Event: " + viewComplete);

		attributes.Clear();
		// The bool is sent in its string form, "True" or "False".
		attributes.Add("viewComplete", "" + viewComplete);
		if(placementId != null)
			attributes.Add("placement", placementId);

		UnityEngine.Analytics.Analytics.CustomEvent("RewardedVideoComplete", attributes);

		if(Attribution.hasInstance())
			Attribution.i.markRewardedVideoViewComplete(viewComplete);
	}

	public void interstitialAddRequestEvent()
	{
        if (deactivate)
            return;

        if (debug) Debug.Log("Analytics InterstialAddRequest Event");

		UnityEngine.Analytics.Analytics.CustomEvent("InterstialAddRequest");
	}

	public void interstitialAddViewCompleteEvent()
	{
        if (deactivate)
            return;

        if (debug) Debug.Log("Analytics InterstialAddComplete Event");

		UnityEngine.Analytics.Analytics.CustomEvent("InterstialAddComplete");
	}

	public void bannerAddRequestEvent()
	{
        if (deactivate)
            return;

        if (debug) Debug.Log("Analytics BannerAddRequest Event");

		UnityEngine.Analytics.Analytics.CustomEvent("BannerAddRequest");
	}

	public void bannerAddViewCompleteEvent()
	{
        if (deactivate)
            return;

        if (debug) Debug.Log("Analytics BannerAddComplete Event");

		UnityEngine.Analytics.Analytics.CustomEvent("BannerAddComplete");
	}

	public void offerwallOpenEvent()
	{
        if (deactivate)
			return;

		if (debug) Debug.Log("Analytics OfferwallOpen Event");

		UnityEngine.Analytics.Analytics.CustomEvent("OfferwallOpen");
	}

	public void offerwallRewardEvent(string reward)
	{
        if (deactivate)
            return;

        if (debug) Debug.Log("Offerwall Reward Event");

		attributes.Clear();
		attributes.Add("reward", reward);
		UnityEngine.Analytics.Analytics.CustomEvent("OfferwallReward", attributes);
	}

	public void subscriptionStarted(CashCurrencyValue currencyValue, bool freeTrial)
	{
		// The deactivate flag is checked only inside customEvent, so the Attribution calls below
		// still run while it is set.
		i.customEvent("SubscriptionStarted", "ProductID", currencyValue.id, "FreeTrial", "" + freeTrial);

		if(Attribution.hasInstance())
		{
			Attribution.i.markSubscriptionStarted();

			// Revenue is reported only for a paid start, using the store metadata's localized
			// price cast to float and its ISO currency code. A free-trial start only marks the
			// subscription.
			if(!freeTrial)
			{
			    Attribution.i.markSubscriptionRevenue(
			        (float) currencyValue._itemInfo.metadata.localizedPrice,
		            currencyValue._itemInfo.metadata.isoCurrencyCode
			    );
			}
		}
	}

	public void subscriptionEnded(int durationInDays)
	{
		// The int is boxed and turned into a string by customEvent's ToString call, so 30 is sent
		// as "30".
		i.customEvent("SubscriptionEnded", "DurationInDays", durationInDays);
	}

	public void subscriptionFreeTrialEnded(CashCurrencyValue currencyValue)
	{
		i.customEvent("SubscriptionFreeTrialEnded", "ProductID", currencyValue.id);

		if(Attribution.hasInstance())
		{
			// Reports the same localized price and currency code that subscriptionStarted uses for
			// a paid start.
			Attribution.i.markSubscriptionRevenue(
				(float) currencyValue._itemInfo.metadata.localizedPrice,
				currencyValue._itemInfo.metadata.isoCurrencyCode
			);
		}
	}

	public void customEvent(string name)
	{
        if (deactivate)
			return;

		if(debug)
			Debug.Log("Analytics Design Event: " + name);

		UnityEngine.Analytics.Analytics.CustomEvent(name);
    }

    /// <summary>
    /// value.ToString() throws NullReferenceException for a null value, and the same holds for
    /// every value passed to the overloads below.
    /// </summary>
    public void customEvent(string name, string key, object value)
    {
        if (deactivate)
			return;

		if(debug)
			Debug.Log("Analytics Design Event: " + name + " " + key + "=" + value);

        attributes.Clear();
        attributes.Add(key, value.ToString());

        UnityEngine.Analytics.Analytics.CustomEvent(name, attributes);
    }

	public void customEvent(string name, string k1, object v1, string k2, object v2)
    {
        if (deactivate)
			return;

		if(debug)
			Debug.Log("Analytics Design Event: " + name + " " + k1 + " " + v1 + " " + k2 + " " + v2);

        attributes.Clear();
        // k1 and k2 must differ, or the second Add throws ArgumentException.
        attributes.Add(k1, v1.ToString());
        attributes.Add(k2, v2.ToString());

        UnityEngine.Analytics.Analytics.CustomEvent(name, attributes);
    }

	public void customEvent(string name, string k1, object v1, string k2, object v2, string k3, object v3)
    {
        if(deactivate)
			return;

		if (debug) Debug.Log("Analytics Design Event: " + name + " " + k1 + "=" + v1 + " " + k2 + "=" + v2 + " " + k3 + "=" + v3);

        attributes.Clear();
        attributes.Add(k1, v1.ToString());
        attributes.Add(k2, v2.ToString());
        attributes.Add(k3, v3.ToString());

        UnityEngine.Analytics.Analytics.CustomEvent(name, attributes);
    }

	/// <summary>
	/// Starts a build by clearing the dictionary. Any other attribute-carrying event sent before
	/// sendReadyCustomEvent clears it again and discards the parameters added so far.
	/// </summary>
	public void startBuildingCustomEvent()
	{
		if(deactivate)
			return;

		attributes.Clear();
	}

	public void addParameterForCustomEvent(string k1, object v1)
	{
		if(deactivate)
			return;

		// Adding the same key twice within one build throws ArgumentException.
		attributes.Add(k1, v1.ToString());
	}

	public void sendReadyCustomEvent(string name)
	{
		if(deactivate)
			return;

		if(debug)
		{
			string dbgMsg = "Analytics Design Event: " + name;
			foreach(string key in attributes.Keys)
				dbgMsg += " " + key + "=" + attributes[key];

			Debug.Log(dbgMsg);
		}

		// The dictionary is not cleared after sending, so calling this again without
		// startBuildingCustomEvent resends the same parameters.
		UnityEngine.Analytics.Analytics.CustomEvent(name, attributes);
	}

	public void errorEventInfo(string message)
	{
        if (deactivate)
			return;

		// With debug on, each error event is logged twice: once here and once more inside
		// customEvent.
		if(debug)
			Debug.Log("Analytics Error Info Event: " + message);

		customEvent("Error_Info", "message", message);
    }

	public void errorEventWarning(string message)
    {
        if (deactivate)
			return;

		if(debug)
			Debug.Log("Analytics Error Warning Event: " + message);

		customEvent("Error_Warning", "message", message);
    }

	public void errorEventCritical(string message)
    {
        if (deactivate)
			return;

		if(debug)
			Debug.Log("Analytics Error Critical Event: " + message);

		customEvent("Error_Critical", "message", message);
    }

	#endregion
}
