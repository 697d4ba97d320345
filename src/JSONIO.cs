using System;
using System.Collections;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

/// <summary>
/// Reads JSON objects from the web.
/// </summary>
public static class JSONIO {

	/// <summary>
	/// Reads the URL as a coroutine and hands the callback the JSON object, or null when the read
	/// fails, the answer is not a JSON object or the timeout (in seconds; 0 or less is no limit)
	/// passes; the callback's bool tells whether the timeout passed.
	/// </summary>
	public static IEnumerator readFromWebWithTimeoutCoroutine(string url, Action<JObject, bool> callback, float timeout, bool usePost, bool noCache, bool debug) {
		HttpClient client = new HttpClient();
		client.Timeout = timeout > 0 ? TimeSpan.FromSeconds(timeout) : System.Threading.Timeout.InfiniteTimeSpan;
		HttpRequestMessage request = new HttpRequestMessage(usePost ? HttpMethod.Post : HttpMethod.Get, url);
		if (noCache) {
			request.Headers.CacheControl = new System.Net.Http.Headers.CacheControlHeaderValue { NoCache = true };
		}
		var reading = client.SendAsync(request).ContinueWith(sent => sent.Result.EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);

		while (!reading.IsCompleted) {
			yield return null;
		}
		client.Dispose();

		JObject json = null;
		bool timedOut = false;
		if (reading.IsFaulted) {
			// Only the timeout cancels the read.
			timedOut = reading.Exception.GetBaseException() is System.Threading.Tasks.TaskCanceledException;
			if (debug) {
				Debug.Log("JSONIO: Reading " + url + " failed: " + reading.Exception.GetBaseException().Message);
			}
		} else {
			try {
				json = JsonConvert.DeserializeObject(reading.Result) as JObject;
			} catch (JsonException e) {
				if (debug) {
					Debug.Log("JSONIO: " + url + " is not JSON: " + e.Message);
				}
			}
		}
		callback(json, timedOut);
	}
}
