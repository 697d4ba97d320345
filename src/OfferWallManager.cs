/*
 * Opens an offerwall placement and credits the currencies it reports as earned.
 * startLoadingOfferwall checks the network, resolves a placement name to an id from the Android
 * placement list, mutes the audio listener and shows the offerwall, passing unMuteAudio as the
 * callback that restores volume. checkRewards credits each earned reward by matching its currency
 * name to a configured Currency, then shows an award message or an error message. The audioMuted
 * flag pairs muteAudio with unMuteAudio, so a second mute can't overwrite the saved volume with
 * zero.
 */
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Scripting;

using UnityEngine.Advertisements;


 public class OfferWallManager : SingletonMonoBehaviour<OfferWallManager>
{

 
    public OfferwallSettings iOsSettings;
    public OfferwallSettings androidSettings;
    public PlacementSettings[] iOsPlacementSettings;
    public PlacementSettings[] androidPlacementSettings;

    public Currency[] awardCurrencies;
    public MessageBoxView currencyAwardMessage;
    public MessageBoxView currencyAwardErrorMessage;
    public MessageBoxView connectionErrorMessage;
    
    public VersionMask testVersionMask;
    
    public bool useNativeAwardDialog;
    
    public bool debug;

    /// <summary>
    /// Id resolved by the last startLoadingOfferwall call; stays null when the name lookup fails.
    /// </summary>
    private string requestPlacementId;
    private bool audioMuted;
    /// <summary>
    /// Volume to restore after the offerwall; starts at full volume 1.
    /// </summary>
    private float audioListenerVolume = 1;


    [System.Serializable]
    public class OfferwallSettings
    {
        public string SDKKey;
        public string debugSDKKey;

        /// <summary>
        /// The debug flag selects debugSDKKey; otherwise the release SDKKey is returned.
        /// </summary>
        public string getSDKKey(bool debug)
        {
            if (debug)
            {
                return debugSDKKey;
            }
            else
            {
                return SDKKey;
            }
        }
    }


    [System.Serializable]
    public class PlacementSettings
    {
        public string name;
        public string id;
        public string debugId;

        public string getPlacementId(bool debug)
        {
            if (debug)
            {
                return debugId;
            }
            else
            {
                return id;
            }
        }
    }

    public void Start()
    {
       

    }

    private OfferwallSettings getSettings()
    {
           return androidSettings;
    }
    
    /// <summary>
    /// Scans every entry without breaking, so if two settings share a name the last one wins; the
    /// test version mask picks debugId over id. Returns null when no name matches.
    /// </summary>
    private string getPlacementId(string placement)
    {
        string placementId = null;
        
        foreach (PlacementSettings setting in androidPlacementSettings)
        {
            if (setting.name == placement)
            {
                placementId = setting.getPlacementId(testVersionMask.isActive());
            }
        }
        if (debug && placementId == null)
        {
        
            Debug.Log("OfferWallManager: Placement not found!:" + placement);
        }
        return placementId;

    }

    public void startLoadingOfferwall(string placement)
    {
        if (!NetworkConnections.i.isNetAvailable(true))
        {
            return;
        }
        requestPlacementId = getPlacementId(placement);
        // An unknown placement is reported through the connection error dialog and nothing is
        // shown.
        if (requestPlacementId == null)
        {
            connectionErrorMessage.open();
            return;
        }

        if (debug)
        {
         
            Debug.Log("OfferWallManager: Requested " + requestPlacementId);
        }

        // Audio is muted before Show and unMuteAudio is handed to Show as its callback, so the
        // saved volume comes back through that call.
        muteAudio();
        Analytics.i.offerwallOpenEvent();
        Offerwall.Show(requestPlacementId, unMuteAudio);
    }

    public void checkRewards()
    {
        foreach (var reward in Offerwall.takeEarnedRewards())
        {
            // Each returned reward is credited separately, so two rewards in the same currency
            // produce two award messages.
            giveEarnedCurrency(reward.currency, reward.amount);
        }
    }
    
    private void giveEarnedCurrency(string currencyName, int amount)
    {
        Currency currency = getAwardCurrency(currencyName);
        // A currency name with no configured match credits nothing and opens the award error
        // dialog instead.
        if (currency != null)
        {
            CurrencyValue value = new CurrencyValue(currency, amount);
            giveEarnedValue(value);
            
            Analytics.i.offerwallRewardEvent(value.getAmountString(true));
        }
        else
        {
            if (debug)
            {
            
                Debug.Log("OfferWallManager: Currency named " + currencyName + " was not found");
            }

            currencyAwardErrorMessage.open();
        }
    }

    private void giveEarnedValue(CurrencyValue value)
    {
        value.addToTarget(false);

        // With the native dialog enabled the value is still credited; only the in-game message is
        // skipped.
        if (useNativeAwardDialog)
        {
            return;
        }
        
        
        currencyAwardMessage.setValueDisplay(value);
        currencyAwardMessage.fillTemplates("amount", value.getAmountString(true));
        currencyAwardMessage.open();

    }

    public Currency getAwardCurrency(string currencyName)
    {
        // Case-insensitive match against the asset name, the unit's singular name or its plural
        // name, first match in array order; for example "Coins" matches a unit whose plural is
        // "coins". currencyName must not be null.
        currencyName = currencyName.ToLower();
        foreach (Currency currency in awardCurrencies)
        {
            if (currencyName == currency.name.ToLower()||
                currencyName == currency._unit.getName().ToLower() ||
                currencyName == currency._unit.getNamePlural().ToLower())
            {
                return currency;
            }
        }

        return null;
    }
    
    private void muteAudio()
    {
        // Returning early keeps the volume saved by the first mute instead of the 0 set since.
        if (audioMuted)
        {
            return;
        }

        audioListenerVolume = AudioListener.volume;
        // A near-silent volume is saved as 1: a listener at 0.05 is restored to 1, while 0.6 is
        // restored to 0.6.
        if (audioListenerVolume < 0.1f)
        {
            audioListenerVolume = 1;
        }

        AudioListener.volume = 0;
        audioMuted = true;
    }

    private void unMuteAudio()
    {
        if (!audioMuted)
        {
            return;
        }

        // Repeats the floor so a saved value under 0.1 can't leave the game nearly silent after
        // the offerwall.
        if (audioListenerVolume < 0.1f)
        {
            audioListenerVolume = 1;
        }

        AudioListener.volume = audioListenerVolume;
        audioMuted = false;
    }

    
}
