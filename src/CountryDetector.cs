/*
 * Looks up the device's country from a web JSON service and reports it through two inspector
 * events: first the country code, then whether that code is in the GDPR list. startDetection
 * checks NetworkConnections, opens a connection and starts a JSONIO coroutine whose callback is
 * jsonLoaded. That callback leads to countryCodeReceived or to detectionFailed, and each of those
 * closes the connection and fires both events.
 */
using System;
using UnityEngine;
using Newtonsoft.Json.Linq;
using UnityEngine.Events;

public class CountryDetector : MonoBehaviour {

	public string detectionServiceURL;
	public float timeout;

	[Serializable]
	public class CountryDetectionCallback : UnityEvent<string>	{}

	[Serializable]
	public class GDPRDetectionCallback : UnityEvent<bool>	{}

	public CountryDetectionCallback countryDetectionCallback;
	public GDPRDetectionCallback gdprDetectionCallback;
	public bool debug = false;

	public string testCountryCode = string.Empty;

	/// <summary>
	/// Matching is exact and case-sensitive against these upper-case two-letter codes, so a code
	/// not listed here, or a null code, yields false.
	/// </summary>
	private string[] gdprCountries = 
	{ "AT", // Austria
	  "BE", // Belgium
	  "BG", // Bulgaria
	  "CY", // Cyprus
	  "CZ", // Czech Republic
	  "DK", // Denmark
	  "EE", // Estonia
	  "FI", // Finland
	  "FR", // France
	  "DE", // Germany
	  "GR", // Greece
	  "HR", // Croatia
	  "HU", // Hungary
	  "IE", // Ireland
	  "IS", // Iceland
	  "IT", // Italy
	  "LI", // Liechtenstein
	  "LV", // Latvia
	  "LT", // Lithuania
	  "LU", // Luxembourg
	  "MT", // Malta
	  "NO", // Norway
	  "NL", // Netherlands
	  "PL", // Poland
	  "PT", // Portugal
	  "RO", // Romania
	  "SK", // Slovakia
	  "SI", // Slovenia
	  "ES", // Spain
	  "SE", // Sweden
	  "GB", // United Kingdom
	  "AX", // Aland islands
	  "GP", // Guadeloupe
	  "GF", // French guiana
	  "MQ", // Martinique
	  "RE", // Reunion
	  "YT", // Mayotte
	  "MF", // Saint Martin
	  "IM", // Isle of Man
	  "ES", // Spain
	  "GI", // Gibraltar
	  "AD", // Andorra
      "SM" // San Marino
     };

	public void startDetection() {

		if (debug) {
			Debug.Log ("Country detection started");
		}

		// Without a network no request is made, and listeners still get the failure values at
		// once.
		if ( !NetworkConnections.i.isNetAvailable() ) {
			detectionFailed();
			return;
		}

		NetworkConnections.i.openConnection();

		StartCoroutine( JSONIO.readFromWebWithTimeoutCoroutine(detectionServiceURL, jsonLoaded, timeout, false, true, debug) );
	}

	private void jsonLoaded(JObject jObject, bool timedOut) {

		if (jObject != null) {

			if (debug) {
				Debug.Log ("Country JSON: " + jObject);
			}

			JToken country;
			// Only the shape {"country": {"code": ...}} is accepted. A null object (for example
			// after a timeout), a missing key or a non-object country all fall through to
			// detectionFailed.
			if ( jObject.TryGetValue("country", out country) ) {
				if (country is JObject) {
					JToken code;
					if ( ((JObject)country).TryGetValue("code", out code) ) {
						countryCodeReceived( (string)code );
						return;
					}
				}
			}
		}

		detectionFailed();
	}

	private void countryCodeReceived(string code) {

		if (debug) {
			Debug.Log ("Country code received: " + code);
		}

		// The test override applies only after a successful lookup; a failed lookup still reports
		// null.
		if (!String.IsNullOrEmpty(testCountryCode)) {
			code = testCountryCode;
		}

		NetworkConnections.i.closeConnection();

		// Country listeners run before GDPR listeners.
		countryDetectionCallback.Invoke(code);

		bool needsGDPR = false;
		foreach(string gdprCountryCode in gdprCountries) {
			if (gdprCountryCode == code) {
				needsGDPR = true;
			}
		}

		if (debug) {
			Debug.Log ("GDPR needed: " + needsGDPR);
		}

		gdprDetectionCallback.Invoke(needsGDPR);
	}

	private void detectionFailed() {
		if (debug) {
			Debug.Log ("Country detection failed");
		}
		NetworkConnections.i.closeConnection();
		countryDetectionCallback.Invoke(null);
		gdprDetectionCallback.Invoke(false);
	}

}
